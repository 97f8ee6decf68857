<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AccountHeadAddModify.aspx.cs" Inherits="IxtaBex.Sites.Accounts.AccountHeads.AccountHeadAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>लेखा शिर्षक</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <asp:SqlDataSource ID="PayrollParticularsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ParticularsId, ParticularsName FROM PayrollSettings ORDER BY ParticularsId;" />
    <asp:SqlDataSource ID="TariffNameSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings ORDER BY OtherTariffSettingId;" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="ParentAccountHeadsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM AccountHeads WHERE IsActive=1 ORDER BY AccountHeadName;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                Handler="#{AddModifyFormPanel}.reset(); #{MasterAccountHeadComboBox}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                    <ext:ComboBox ID="MasterAccountHeadComboBox" runat="server" FieldLabel="मुख्य लेखा शिर्षक" AllowBlank="false"
                        EmptyText="मुख्य लेखा शिर्षक छान्नुहोस्..." Width="350">
                        <Items>
                            <ext:ListItem Text="सम्पत्ति" Value="1" />
                            <ext:ListItem Text="दायित्व" Value="2" />
                            <ext:ListItem Text="आम्दानी" Value="3" />
                            <ext:ListItem Text="खर्च" Value="4" />
                        </Items>
                        <DirectEvents><Select OnEvent="MasterAccountHeadComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="ParentAccountHeadComboBox" runat="server" FieldLabel="मूल लेखा शिर्षक" DisplayField="AccountHeadName"
                        ValueField="AccountHeadId" AllowBlank="false" EmptyText="मूल लेखा शिर्षक छान्नुहोस्..." Width="350">
                        <Store>
                            <ext:Store ID="ParentAccountHeadStore" runat="server" DataSourceID="ParentAccountHeadsSqlDataSource" />
                        </Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="AccountMappingComboBox" runat="server" FieldLabel="लेखा म्यापिङ्ग" EmptyText="म्यापिङ्ग नगर्ने" Width="350">
                        <Items>
                            <ext:ListItem Text="आम्दानी शिर्षक (महसुल)" Value="1" />
                            <ext:ListItem Text="तलबी शिर्षक" Value="2" />
                        </Items>
                        <DirectEvents><Select OnEvent="AccountMappingComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="TariffNameComboBox" runat="server" FieldLabel="आम्दानी शिर्षक" Hidden="true" Width="350" DisplayField="TariffName" ValueField="OtherTariffSettingId">
                        <Store>
                            <ext:Store ID="TariffNameStore" runat="server" DataSourceID="TariffNameSqlDataSource" />
                        </Store>
                        <DirectEvents><Select OnEvent="TariffNameComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="PayrollParticularsComboBox" runat="server" FieldLabel="तलबी शिर्षक" Hidden="true" Width="350" DisplayField="ParticularsName" ValueField="ParticularsId">
                        <Store>
                            <ext:Store ID="PayrollParticularsStore" runat="server" DataSourceID="PayrollParticularsSqlDataSource" />
                        </Store>
                        <DirectEvents><Select OnEvent="PayrollParticularsComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:TextField ID="AccountHeadNameTextField" runat="server" FieldLabel="लेखा शिर्षक" AllowBlank="false" Width="350" />
                    <ext:TextField ID="AccountHeadNameEnglishTextField" runat="server" FieldLabel="लेखा शिर्षक (अंग्रेजी)" Width="350" />
                    <ext:ComboBox ID="AccountTypeComboBox" runat="server" FieldLabel="शिर्षकको प्रकार" AllowBlank="false" Width="350">
                        <Items>
                            <ext:ListItem Text="साधारण" Value="1" />
                            <ext:ListItem Text="बैंक" Value="2" />
                            <ext:ListItem Text="नगद" Value="3" />
                            <ext:ListItem Text="अन्य दायित्व (भुक्तानी दिनुपर्ने)" Value="4" />
                            <ext:ListItem Text="ऋण" Value="5" />
                            <ext:ListItem Text="ऋणको ब्याज" Value="6" />
                            <ext:ListItem Text="समायोजन" Value="7" />
                        </Items>
                    </ext:ComboBox>
                    <ext:NumberField ID="OpeningBalanceField" runat="server" FieldLabel="शुरु मौज्दात" Width="250" />
                    <ext:CompositeField ID="DepreciationCF" runat="server" FieldLabel="ह्रास कट्टी" Hidden="true">
                        <Items>
                            <ext:Checkbox ID="AllowDepreciationCheckBox" runat="server" BoxLabel="ह्रास कट्टी गर्ने" />
                            <ext:NumberField ID="DepreciationRateField" runat="server" Width="80" MinValue="0" MaxValue="100" EmptyText="दर %" />
                        </Items>
                    </ext:CompositeField>
                    <ext:ComboBox ID="BudgetMasterAccountHeadComboBox" runat="server" FieldLabel="बजेटको प्रकार" EmptyText="बजेट नहुने" Width="350">
                        <Items>
                            <ext:ListItem Text="आम्दानी बजेट" Value="1" />
                            <ext:ListItem Text="खर्च बजेट" Value="2" />
                        </Items>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MonthlyPratibedanComboBox" runat="server" FieldLabel="मासिक प्रतिवेदनमा" Width="350">
                        <Items>
                            <ext:ListItem Text="नदेखाउने" Value="0" />
                            <ext:ListItem Text="आम्दानी" Value="1" />
                            <ext:ListItem Text="खर्च" Value="2" />
                        </Items>
                    </ext:ComboBox>
                    <ext:NumberField ID="ReportSNField" runat="server" FieldLabel="रिपोर्ट क्र.सं." Width="250" />
                    <ext:TextField ID="ContactNameTextField" runat="server" FieldLabel="सम्पर्क व्यक्ति" Width="350" />
                    <ext:TextField ID="AddressTextField" runat="server" FieldLabel="ठेगाना" Width="350" />
                    <ext:TextField ID="ContactNumberTextField" runat="server" FieldLabel="सम्पर्क नं." Width="250" />
                    <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="विवरण" Width="450" Height="60" />
                    <ext:Checkbox ID="IsActiveCheckBox" runat="server" BoxLabel="सक्रिय" Checked="true" Hidden="true" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
