<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StaffAddModify.aspx.cs" Inherits="IxtaBex.Sites.Staffs.StaffAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>कर्मचारी</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // A staff member who has left shows the leaving date and remarks.
        Ext.onReady(function () {
            var left = Ext.getCmp('StaffStatusComboBox').getValue() !== '1';
            Ext.getCmp('DateOfResignTextField').setVisible(left);
            Ext.getCmp('RemarksTextField').setVisible(left);
        });
    </script>
    <asp:SqlDataSource ID="RolesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RoleId, RoleName FROM Roles WHERE Status=1 ORDER BY RoleId;" />
    <asp:SqlDataSource ID="JobRolesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT JobRoleId, JobRoleName FROM JobRoles WHERE IsActive=1 ORDER BY JobRoleId;" />
    <asp:SqlDataSource ID="GendersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT GenderId, GenderName FROM Genders ORDER BY GenderId;" />
    <asp:SqlDataSource ID="RelationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RelationId, RelationName FROM Relations ORDER BY RelationId;" />
    <asp:SqlDataSource ID="DistrictsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DistrictId, DistrictName FROM Districts ORDER BY DistrictId;" />
    <asp:SqlDataSource ID="StaffStatusSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StatusId, StatusName FROM StaffStatus ORDER BY StatusId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                Handler="#{AddModifyFormPanel}.reset(); #{JobRoleComboBox}.focus();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="ImagePathHiddenField" runat="server" />
                            <ext:Hidden ID="MaxActiveStaffsHiddenField" runat="server" />
                            <ext:CompositeField ID="PostCF" runat="server" FieldLabel="दर्जा / पद">
                                <Items>
                                    <ext:ComboBox ID="JobRoleComboBox" runat="server" DisplayField="JobRoleName" ValueField="JobRoleId"
                                        AllowBlank="false" EmptyText="दर्जा छान्नुहोस्..." Width="200">
                                        <Store>
                                            <ext:Store ID="Store1" runat="server" DataSourceID="JobRolesSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="RoleComboBox" runat="server" DisplayField="RoleName" ValueField="RoleId"
                                        AllowBlank="false" EmptyText="पद छान्नुहोस्..." Width="200">
                                        <Store>
                                            <ext:Store ID="RoleStore" runat="server" DataSourceID="RolesSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="StaffCF" runat="server" FieldLabel="कर्मचारीको नाम">
                                <Items>
                                    <ext:TextField ID="StaffNameTextField" runat="server" AllowBlank="false" Width="200" />
                                    <ext:ToolTip ID="ToolTip9" runat="server" Target="StaffNameTextField" Html="नाम (नेपालीमा)" />
                                    <asp:TextBox ID="StaffNameEnglishTextField" runat="server" Width="200" placeholder="Name in English" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextField ID="AddressTextField" runat="server" FieldLabel="ठेगाना" Width="405" />
                            <ext:TextField ID="ContactNumberTextField" runat="server" FieldLabel="सम्पर्क नं." Width="200" />
                            <ext:ComboBox ID="GenderComboBox" runat="server" FieldLabel="लिङ्ग" DisplayField="GenderName" ValueField="GenderId"
                                EmptyText="लिङ्ग छान्नुहोस्..." Width="200">
                                <Store>
                                    <ext:Store ID="GendersStore" runat="server" DataSourceID="GendersSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:CompositeField ID="DOBCompositeField" runat="server" FieldLabel="जन्म मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" AllowBlank="false" Width="60" MinValue="1990" MaxValue="2100" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:NumberField ID="RetireAgeField" runat="server" AllowBlank="false" EmptyText="अवकाश उमेर" Width="80" MinValue="1" MaxValue="100">
                                        <DirectEvents><Change OnEvent="RetireAgeField_Change" /></DirectEvents>
                                    </ext:NumberField>
                                </Items>
                            </ext:CompositeField>
                            <ext:FileUploadField ID="PhotoUpload" runat="server" FieldLabel="फोटो" EmptyText="कर्मचारीको फोटो छान्नुहोस्..." Width="405" />
                            <ext:CompositeField ID="FamilyInfoCF" runat="server" FieldLabel="बुबा / इच्छाइएको व्यक्ति">
                                <Items>
                                    <ext:TextField ID="FatherNameTextField" runat="server" Width="150" />
                                    <ext:ToolTip ID="ToolTip15" runat="server" Target="FatherNameTextField" Html="बुबाको नाम" />
                                    <ext:TextField ID="NomineeNameTextField" runat="server" Width="150" />
                                    <ext:ToolTip ID="ToolTip20" runat="server" Target="NomineeNameTextField" Html="इच्छाइएको व्यक्तिको नाम" />
                                    <ext:ComboBox ID="RelationComboBox" runat="server" DisplayField="RelationName" ValueField="RelationId" EmptyText="नाता..." Width="100">
                                        <Store>
                                            <ext:Store ID="RelationsStore" runat="server" DataSourceID="RelationsSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip21" runat="server" Target="RelationComboBox" Html="इच्छाइएको व्यक्तिसंगको नाता" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="JobDetailsCF" runat="server" FieldLabel="नियुक्ति / अवकाश मिति">
                                <Items>
                                    <ext:TextField ID="DateOfJoinTextField" runat="server" EmptyText="२०८०/०१/०१" Width="100" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="DateOfJoinTextField" Html="नियुक्ति मिति (वि.सं. साल/महिना/गते)" />
                                    <ext:TextField ID="DateOfRetireTextField" runat="server" Width="100" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="DateOfRetireTextField" Html="अवकाश मिति (वि.सं.)" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CitizenshipInfoCompositeField" runat="server" FieldLabel="नागरिकता">
                                <Items>
                                    <ext:TextField ID="CitizenshipNumberTextField" runat="server" Width="120" />
                                    <ext:ToolTip ID="ToolTip17" runat="server" Target="CitizenshipNumberTextField" Html="नागरिकता नं." />
                                    <ext:TextField ID="CitizenshipIssueDateTextField" runat="server" Width="100" />
                                    <ext:ToolTip ID="ToolTip18" runat="server" Target="CitizenshipIssueDateTextField" Html="जारी मिति (वि.सं.)" />
                                    <ext:ComboBox ID="CitizenshipIssueDistrictComboBox" runat="server" DisplayField="DistrictName" ValueField="DistrictId"
                                        EmptyText="जारी जिल्ला..." Width="150">
                                        <Store>
                                            <ext:Store ID="Store2" runat="server" DataSourceID="DistrictsSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip19" runat="server" Target="CitizenshipIssueDistrictComboBox" Html="जारी जिल्ला" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="BankDetails" runat="server" FieldLabel="बैंक / खाता नं.">
                                <Items>
                                    <ext:TextField ID="BankNameTextField" runat="server" Width="200" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="BankNameTextField" Html="बैंकको नाम" />
                                    <ext:TextField ID="BankAccountNumberField" runat="server" Width="200" />
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="BankAccountNumberField" Html="खाता नं." />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="BankDetails2CF" runat="server" FieldLabel="बैंक २ / खाता नं.">
                                <Items>
                                    <ext:TextField ID="BankName2TextField" runat="server" Width="200" />
                                    <ext:ToolTip ID="ToolTip13" runat="server" Target="BankName2TextField" Html="बैंकको नाम" />
                                    <ext:TextField ID="BankAccountNumber2Field" runat="server" Width="200" />
                                    <ext:ToolTip ID="ToolTip14" runat="server" Target="BankAccountNumber2Field" Html="खाता नं." />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="PFNLCF" runat="server" FieldLabel="सञ्चय कोष / ना.ल.को. / प्यान">
                                <Items>
                                    <ext:NumberField ID="ProvidentFundNumber" runat="server" Width="130" />
                                    <ext:ToolTip ID="ToolTip10" runat="server" Target="ProvidentFundNumber" Html="सञ्चय कोष नं." />
                                    <ext:NumberField ID="NagariklaganiKoshNumberField" runat="server" Width="130" />
                                    <ext:ToolTip ID="ToolTip12" runat="server" Target="NagariklaganiKoshNumberField" Html="नागरिक लगानी कोष नं." />
                                    <ext:NumberField ID="PanNumberField" runat="server" Width="130" />
                                    <ext:ToolTip ID="ToolTip16" runat="server" Target="PanNumberField" Html="प्यान नं." />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="RankDetails" runat="server" FieldLabel="क्रम / ग्रेड / किसिम">
                                <Items>
                                    <ext:NumberField ID="RankOrderField" runat="server" Width="60" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="RankOrderField" Html="क्रम संख्या" />
                                    <ext:NumberField ID="GradeField" runat="server" Width="60" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="GradeField" Html="ग्रेड संख्या" />
                                    <ext:ComboBox ID="StaffTypeComboBox" runat="server" AllowBlank="false" EmptyText="किसिम..." Width="120">
                                        <Items>
                                            <ext:ListItem Text="स्थायी" Value="1" />
                                            <ext:ListItem Text="अस्थायी" Value="2" />
                                            <ext:ListItem Text="ज्यालादारी" Value="3" />
                                            <ext:ListItem Text="करार" Value="4" />
                                        </Items>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="StaffStatusCF" runat="server" FieldLabel="अवस्था">
                                <Items>
                                    <ext:ComboBox ID="StaffStatusComboBox" runat="server" DisplayField="StatusName" ValueField="StatusId"
                                        AllowBlank="false" Value="1" Width="120">
                                        <Store>
                                            <ext:Store ID="Store3" runat="server" DataSourceID="StaffStatusSqlDataSource" />
                                        </Store>
                                        <DirectEvents><Select OnEvent="StaffStatusComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip8" runat="server" Target="StaffStatusComboBox" Html="कर्मचारीको अवस्था" />
                                    <ext:TextField ID="DateOfResignTextField" runat="server" EmptyText="सेवा छोडेको मिति" Width="110" Hidden="true" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="DateOfResignTextField" Html="राजीनामा/सेवा छोडेको मिति (वि.सं.)" />
                                    <ext:TextField ID="RemarksTextField" runat="server" EmptyText="कैफियत" Width="200" Hidden="true" />
                                    <ext:ToolTip ID="ToolTip11" runat="server" Target="RemarksTextField" Html="कैफियत" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="KoshKarCF" runat="server" FieldLabel="कोष / कर">
                                <Items>
                                    <ext:Checkbox ID="AllowKarmachariSanchyeKoshCheckBox" runat="server" BoxLabel="कर्मचारी सञ्चय कोष" />
                                    <ext:Checkbox ID="AllowSaSuKoshCheckbox" runat="server" BoxLabel="सामाजिक सुरक्षा कोष" />
                                    <ext:Checkbox ID="AllowBimaCheckbox" runat="server" BoxLabel="बीमा" />
                                    <ext:Checkbox ID="AllowNagarikLaganiKoshCheckbox" runat="server" BoxLabel="नागरिक लगानी कोष" />
                                    <ext:Checkbox ID="AllowKalyanKoshCheckbox" runat="server" BoxLabel="कल्याणकारी कोष" />
                                    <ext:Checkbox ID="AllowSasuKarCheckbox" runat="server" BoxLabel="सामाजिक सुरक्षा कर" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
