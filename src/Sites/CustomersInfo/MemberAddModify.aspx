<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberAddModify.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.MemberAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सदस्य</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="GendersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT GenderId, GenderName FROM Genders ORDER BY GenderId;" />
    <asp:SqlDataSource ID="RelationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT RelationId, RelationName FROM Relations ORDER BY RelationId;" />
    <asp:SqlDataSource ID="DistrictsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT DistrictId, DistrictName, IsMyDistrict FROM Districts ORDER BY DistrictName;" />
    <asp:SqlDataSource ID="TapTypesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT Id, Name FROM TapTypes WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="TapUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT Id, Name FROM TapUsages WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="PipeSizesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT Id, Name FROM PipeSizes WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="TapStatusSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT TapStatusId, TapStatusName FROM TapStatus ORDER BY TapStatusId;" />
    <asp:SqlDataSource ID="CategorizationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT CategoryId, CategoryName FROM Categorizations ORDER BY CategoryId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk" Handler="if (addRecord(#{AddModifyFormPanel})) { Ext.net.DirectMethods.Save(); }" />
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="सुरक्षित राख्नुहोस् (F2)" />
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="160">
                        <Items>
                            <ext:Hidden ID="PhotoStorageIdHiddenField" runat="server" />
                            <ext:TextField ID="CustomerCodeTextField" runat="server" FieldLabel="सदस्य कोड" Hidden="true" Disabled="true" Width="120" />
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="सदस्यता मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" AllowBlank="false" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CustomerNameCF" runat="server" FieldLabel="सदस्यको नाम">
                                <Items>
                                    <ext:TextField ID="CustomerNameNepaliTextField" runat="server" AllowBlank="false" Width="210" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="CustomerNameNepaliTextField" Html="नाम (नेपालीमा)" />
                                    <asp:TextBox ID="CustomerNameEnglishTextField" runat="server" Width="210" placeholder="Name in English" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="GenderCategoryCF" runat="server" FieldLabel="लिङ्ग / जातीय वर्ग">
                                <Items>
                                    <ext:ComboBox ID="GenderComboBox" runat="server" DisplayField="GenderName" ValueField="GenderId" AllowBlank="false" Width="120">
                                        <Store><ext:Store ID="GendersStore" runat="server" DataSourceID="GendersSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="GenderComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="CategoryComboBox" runat="server" DisplayField="CategoryName" ValueField="CategoryId" Width="150">
                                        <Store><ext:Store ID="Store2" runat="server" DataSourceID="CategorizationsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="PhotoCF" runat="server" FieldLabel="फोटो">
                                <Items>
                                    <ext:FileUploadField ID="PhotoUpload" runat="server" EmptyText="फोटो छान्नुहोस्..." Width="250" />
                                    <ext:Button ID="DeletePhotoButton" runat="server" Text="फोटो हटाउनुहोस्" Icon="UserDelete">
                                        <DirectEvents><Click OnEvent="DeletePhotoButton_Click" /></DirectEvents>
                                    </ext:Button>
                                    <ext:Button ID="CapturePhotoButton" runat="server" Text="फोटो खिच्नुहोस्" Icon="User">
                                        <DirectEvents><Click OnEvent="CapturePhotoButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="AddressCompositeField" runat="server" FieldLabel="क्षेत्र / वडा / घर नं. / टोल">
                                <Items>
                                    <ext:TextField ID="AreaNumberField" runat="server" Width="50" />
                                    <ext:ToolTip ID="ToolTip39" runat="server" Target="AreaNumberField" Html="क्षेत्र नं." />
                                    <ext:NumberField ID="WardNumberField" runat="server" AllowBlank="false" Width="50" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="WardNumberField" Html="वडा नं." />
                                    <ext:TextField ID="HouseNumberTextField" runat="server" Width="60" />
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="HouseNumberTextField" Html="घर नं." />
                                    <ext:TextField ID="ToleNameTextField" runat="server" AllowBlank="false" Width="130" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="ToleNameTextField" Html="टोल" />
                                    <ext:TextField ID="StreetNameTextField" runat="server" Width="110" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="StreetNameTextField" Html="बाटो" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="MunicipalityCF" runat="server" FieldLabel="गा.पा./न.पा. / जिल्ला">
                                <Items>
                                    <ext:TextField ID="VDCMunicipalityNameTextField" runat="server" AllowBlank="false" Width="210" />
                                    <ext:ToolTip ID="ToolTip8" runat="server" Target="VDCMunicipalityNameTextField" Html="गा.पा./न.पा." />
                                    <ext:ComboBox ID="DistrictNameComboBox" runat="server" DisplayField="DistrictName" ValueField="DistrictId" AllowBlank="false" Width="150">
                                        <Store><ext:Store ID="DistrictsStore" runat="server" DataSourceID="DistrictsSqlDataSource" /></Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsMyDistrict) { c.setValue(r.data.DistrictId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip9" runat="server" Target="DistrictNameComboBox" Html="जिल्ला" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ContactNumberCompositeField" runat="server" FieldLabel="मोबाइल / अन्य नं. / इमेल">
                                <Items>
                                    <ext:NumberField ID="MobileNumberField" runat="server" Width="120" />
                                    <ext:ToolTip ID="ToolTip10" runat="server" Target="MobileNumberField" Html="मोबाइल नं." />
                                    <ext:TextField ID="OtherNumberTextField" runat="server" Width="110" />
                                    <ext:ToolTip ID="ToolTip11" runat="server" Target="OtherNumberTextField" Html="अन्य नं." />
                                    <ext:TextField ID="EmailAddressTextField" runat="server" Width="190" />
                                    <ext:ToolTip ID="ToolTip12" runat="server" Target="EmailAddressTextField" Html="इमेल" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="FamilyInfoCompositeField" runat="server" FieldLabel="परिवार / बाजे / बुबा / पति-पत्नी">
                                <Items>
                                    <ext:NumberField ID="FamilyNumberField" runat="server" Width="50" />
                                    <ext:ToolTip ID="ToolTip13" runat="server" Target="FamilyNumberField" Html="परिवार संख्या" />
                                    <ext:TextField ID="GrandFatherNameTextField" runat="server" Width="140" />
                                    <ext:ToolTip ID="ToolTip14" runat="server" Target="GrandFatherNameTextField" Html="बाजेको नाम" />
                                    <ext:TextField ID="FatherNameTextField" runat="server" Width="140" />
                                    <ext:ToolTip ID="ToolTip15" runat="server" Target="FatherNameTextField" Html="बुबाको नाम" />
                                    <ext:TextField ID="SpouseNameTextField" runat="server" Width="140" />
                                    <ext:ToolTip ID="ToolTip16" runat="server" Target="SpouseNameTextField" Html="पति/पत्नीको नाम" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CitizenshipInfoCompositeField" runat="server" FieldLabel="नागरिकता नं. / मिति / जिल्ला">
                                <Items>
                                    <ext:TextField ID="CitizenshipNumberTextField" runat="server" Width="130" />
                                    <ext:ToolTip ID="ToolTip17" runat="server" Target="CitizenshipNumberTextField" Html="नागरिकता नं." />
                                    <ext:TextField ID="CitizenshipIssueDateTextField" runat="server" Width="100" />
                                    <ext:ToolTip ID="ToolTip18" runat="server" Target="CitizenshipIssueDateTextField" Html="जारी मिति" />
                                    <ext:ComboBox ID="CitizenshipIssueDistrictComboBox" runat="server" DisplayField="DistrictName" ValueField="DistrictId" Width="150">
                                        <Store><ext:Store ID="Store1" runat="server" DataSourceID="DistrictsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip19" runat="server" Target="CitizenshipIssueDistrictComboBox" Html="जारी जिल्ला" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="NomineeInfoCompositeField" runat="server" FieldLabel="इच्छाएको व्यक्ति / नाता">
                                <Items>
                                    <ext:TextField ID="NomineeNameTextField" runat="server" Width="210" />
                                    <ext:ToolTip ID="ToolTip20" runat="server" Target="NomineeNameTextField" Html="इच्छाएको व्यक्ति" />
                                    <ext:ComboBox ID="RelationComboBox" runat="server" DisplayField="RelationName" ValueField="RelationId" Width="120">
                                        <Store><ext:Store ID="RelationsStore" runat="server" DataSourceID="RelationsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip21" runat="server" Target="RelationComboBox" Html="नाता" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="TapInfoCompositeField" runat="server" FieldLabel="धारा / प्रयोग / पाइप">
                                <Items>
                                    <ext:ComboBox ID="TapTypeComboBox" runat="server" DisplayField="Name" ValueField="Id" AllowBlank="false" Width="150">
                                        <Store><ext:Store ID="TapTypesStore" runat="server" DataSourceID="TapTypesSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip22" runat="server" Target="TapTypeComboBox" Html="धाराको प्रकार" />
                                    <ext:ComboBox ID="TapUsageComboBox" runat="server" DisplayField="Name" ValueField="Id" AllowBlank="false" Width="130">
                                        <Store><ext:Store ID="TapUsagesStore" runat="server" DataSourceID="TapUsagesSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip23" runat="server" Target="TapUsageComboBox" Html="प्रयोग" />
                                    <ext:ComboBox ID="PipeSizeComboBox" runat="server" DisplayField="Name" ValueField="Id" AllowBlank="false" Width="130">
                                        <Store><ext:Store ID="PipeSizesStore" runat="server" DataSourceID="PipeSizesSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ToolTip ID="ToolTip24" runat="server" Target="PipeSizeComboBox" Html="पाइपको साइज" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="LandInfoCompositeField" runat="server" FieldLabel="नक्सा नं. / कित्ता नं. / क्षेत्रफल">
                                <Items>
                                    <ext:TextField ID="MapNumberTextField" runat="server" Width="100" />
                                    <ext:ToolTip ID="ToolTip25" runat="server" Target="MapNumberTextField" Html="नक्सा नं." />
                                    <ext:TextField ID="KittaNumberTextField" runat="server" Width="100" />
                                    <ext:ToolTip ID="ToolTip26" runat="server" Target="KittaNumberTextField" Html="कित्ता नं." />
                                    <ext:TextField ID="KittaAreaTextField" runat="server" Width="100" />
                                    <ext:ToolTip ID="ToolTip27" runat="server" Target="KittaAreaTextField" Html="क्षेत्रफल" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="NeighbourInfoCompositeField" runat="server" FieldLabel="पूर्व/उत्तर, पश्चिम/दक्षिण छिमेकी">
                                <Items>
                                    <ext:TextField ID="ENNeighbourCodeTextField" runat="server" Width="60">
                                        <DirectEvents><Change OnEvent="ENNeighbourCodeTextField_Change" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip28" runat="server" Target="ENNeighbourCodeTextField" Html="पूर्व/उत्तर छिमेकीको कोड" />
                                    <ext:TextField ID="ENNeighbourNameTextField" runat="server" ReadOnly="true" Width="150" />
                                    <ext:ToolTip ID="ToolTip29" runat="server" Target="ENNeighbourNameTextField" Html="पूर्व/उत्तर छिमेकीको नाम" />
                                    <ext:TextField ID="WSNeighbourCodeTextField" runat="server" Width="60">
                                        <DirectEvents><Change OnEvent="WSNeighbourCodeTextField_Change" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip30" runat="server" Target="WSNeighbourCodeTextField" Html="पश्चिम/दक्षिण छिमेकीको कोड" />
                                    <ext:TextField ID="WSNeighbourNameTextField" runat="server" ReadOnly="true" Width="150" />
                                    <ext:ToolTip ID="ToolTip31" runat="server" Target="WSNeighbourNameTextField" Html="पश्चिम/दक्षिण छिमेकीको नाम" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="if (addRecord(#{AddModifyFormPanel})) { Ext.net.DirectMethods.Save(); }" />
    </ext:KeyMap>
    <ext:Window ID="CapturePhotoWindow" runat="server" Modal="true" Width="700" Height="450" Hidden="true" />
</form>
</body>
</html>
