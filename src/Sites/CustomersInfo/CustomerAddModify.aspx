<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerAddModify.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // The signature, fingerprints and photo removal belong to a saved customer.
        Ext.onReady(function () {
            if (!Ext.getCmp('SelectedId').getValue()) { Ext.getCmp('SignatureButton').disable(); Ext.getCmp('FingerPrintButton').disable(); }
        });
        function saveCustomer() {
            if (addRecord(Ext.getCmp('AddModifyFormPanel'))) { Ext.net.DirectMethods.Save(); }
        }
    </script>
    <asp:SqlDataSource ID="TapTypesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapTypes WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="TapUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapUsages WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="PipeSizesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM PipeSizes WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="GendersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT GenderId, GenderName FROM Genders ORDER BY GenderId;" />
    <asp:SqlDataSource ID="CategoriesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT CategoryId, CategoryName FROM Categorizations ORDER BY CategoryId;" />
    <asp:SqlDataSource ID="DistrictsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DistrictId, DistrictName, IsMyDistrict FROM Districts ORDER BY DistrictName;" />
    <asp:SqlDataSource ID="RelationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RelationId, RelationName FROM Relations ORDER BY RelationId;" />
    <asp:SqlDataSource ID="TapTransferTypesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT TapTransferTypeId, TapTransferTypeName FROM TapTransferTypes WHERE IsActive=1 ORDER BY TapTransferTypeId;" />
    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="SelectedId" runat="server" />
    <ext:Hidden ID="PhotoStorageIdHiddenField" runat="server" />
    <ext:Hidden ID="MeterReadingSNHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="160">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk" Handler="saveCustomer();" />
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset(); #{CustomerNameNepaliTextField}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CapturePhotoButton" runat="server" Text="फोटो खिच्नुहोस्" Icon="User">
                                <DirectEvents><Click OnEvent="CapturePhotoButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="DeletePhotoButton" runat="server" Text="फोटो हटाउनुहोस्" Icon="UserDelete" Handler="Ext.net.DirectMethods.ConfirmBoxPhoto();" />
                            <ext:Button ID="SignatureButton" runat="server" Text="दस्तखत" Icon="TextSignature">
                                <DirectEvents><Click OnEvent="SignatureButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="RemoveSignatureButton" runat="server" Text="दस्तखत हटाउनुहोस्" Icon="Delete" Handler="Ext.net.DirectMethods.ConfirmBoxSignature();" />
                            <ext:Button ID="FingerPrintButton" runat="server" Text="औँठाछाप" Icon="FingerPointing">
                                <DirectEvents><Click OnEvent="FingerPrintButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:TextField ID="CustomerCodeTextField" runat="server" FieldLabel="ग्राहक कोड" Hidden="true" Width="120" />
                    <ext:ComboBox ID="TapTransferTypeComboBox" runat="server" FieldLabel="नामसारीको प्रकार" Hidden="true" Width="250"
                        DisplayField="TapTransferTypeName" ValueField="TapTransferTypeId" EmptyText="नामसारीको प्रकार छान्नुहोस्...">
                        <Store><ext:Store ID="TapTransferTypesStore" runat="server" DataSourceID="TapTransferTypesSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="धारा जडान मिति (वि.सं.)">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYear" runat="server" AllowBlank="false" Width="60" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="Label1" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonth" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="12" />
                            <ext:Label ID="Label2" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDate" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TapInfoCompositeField" runat="server" FieldLabel="धारा / प्रयोग / पाइप">
                        <Items>
                            <ext:ComboBox ID="TapTypeComboBox" runat="server" DisplayField="Name" ValueField="Id" AllowBlank="false" EmptyText="धाराको प्रकार..." Width="150">
                                <Store><ext:Store ID="TapTypesStore" runat="server" DataSourceID="TapTypesSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="TapUsageComboBox" runat="server" DisplayField="Name" ValueField="Id" AllowBlank="false" EmptyText="प्रयोग..." Width="130">
                                <Store><ext:Store ID="TapUsagesStore" runat="server" DataSourceID="TapUsagesSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="PipeSizeComboBox" runat="server" DisplayField="Name" ValueField="Id" AllowBlank="false" EmptyText="पाइपको साइज..." Width="130">
                                <Store><ext:Store ID="PipeSizesStore" runat="server" DataSourceID="PipeSizesSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="NameCompositeField" runat="server" FieldLabel="ग्राहकको नाम">
                        <Items>
                            <ext:TextField ID="CustomerNameNepaliTextField" runat="server" AllowBlank="false" EmptyText="नाम (नेपालीमा)" Width="210" />
                            <asp:TextBox ID="CustomerNameEnglishTextField" runat="server" Width="210" placeholder="Name in English" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="PersonalCompositeField" runat="server" FieldLabel="लिङ्ग / जात / जन्म मिति">
                        <Items>
                            <ext:ComboBox ID="GenderComboBox" runat="server" DisplayField="GenderName" ValueField="GenderId" AllowBlank="false" EmptyText="लिङ्ग..." Width="110">
                                <Store><ext:Store ID="GendersStore" runat="server" DataSourceID="GendersSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="GenderComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="CategoryComboBox" runat="server" DisplayField="CategoryName" ValueField="CategoryId" EmptyText="जातीय वर्ग..." Width="150">
                                <Store><ext:Store ID="CategoriesStore" runat="server" DataSourceID="CategoriesSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:TextField ID="DOBTextField" runat="server" EmptyText="जन्म मिति (yyyy/mm/dd)" Width="150" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="ContactCompositeField" runat="server" FieldLabel="मोबाइल / अन्य नं. / इमेल">
                        <Items>
                            <ext:NumberField ID="MobileNumberField" runat="server" Width="120" />
                            <ext:TextField ID="OtherNumberTextField" runat="server" Width="110" />
                            <ext:TextField ID="EmailAddressTextField" runat="server" Width="190" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="AddressCompositeField" runat="server" FieldLabel="घर नं. / क्षेत्र / वडा / टोल">
                        <Items>
                            <ext:TextField ID="HouseNumberTextField" runat="server" EmptyText="घर नं." Width="70" />
                            <ext:TextField ID="AreaNumberField" runat="server" EmptyText="क्षेत्र" Width="50" />
                            <ext:NumberField ID="WardNumberField" runat="server" AllowBlank="false" EmptyText="वडा" Width="50" MinValue="0" />
                            <ext:TextField ID="ToleNameTextField" runat="server" AllowBlank="false" EmptyText="टोल" Width="150" />
                            <ext:TextField ID="StreetNameTextField" runat="server" EmptyText="बाटो" Width="120" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="MunicipalityCompositeField" runat="server" FieldLabel="गा.पा./न.पा. / जिल्ला">
                        <Items>
                            <ext:TextField ID="VDCMunicipalityNameTextField" runat="server" AllowBlank="false" Width="210" />
                            <ext:ComboBox ID="DistrictNameComboBox" runat="server" DisplayField="DistrictName" ValueField="DistrictId" AllowBlank="false" Width="150">
                                <Store><ext:Store ID="DistrictsStore" runat="server" DataSourceID="DistrictsSqlDataSource" /></Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsMyDistrict) { c.setValue(r.data.DistrictId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="FamilyCompositeField" runat="server" FieldLabel="बाजे / बुबा / पति-पत्नी">
                        <Items>
                            <ext:TextField ID="GrandFatherNameTextField" runat="server" Width="150" />
                            <ext:TextField ID="FatherNameTextField" runat="server" Width="150" />
                            <ext:TextField ID="SpouseNameTextField" runat="server" Width="150" />
                            <ext:NumberField ID="FamilyNumberField" runat="server" EmptyText="परिवार संख्या" Width="90" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CitizenshipCompositeField" runat="server" FieldLabel="नागरिकता नं. / जिल्ला / मिति">
                        <Items>
                            <ext:TextField ID="CitizenshipNumberTextField" runat="server" Width="130" />
                            <ext:ComboBox ID="CitizenshipIssueDistrictComboBox" runat="server" DisplayField="DistrictName" ValueField="DistrictId" EmptyText="जारी जिल्ला..." Width="150">
                                <Store><ext:Store ID="CitizenshipDistrictsStore" runat="server" DataSourceID="DistrictsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:TextField ID="CitizenshipIssueDateTextField" runat="server" EmptyText="जारी मिति" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="NomineeCompositeField" runat="server" FieldLabel="इच्छाएको व्यक्ति / नाता">
                        <Items>
                            <ext:TextField ID="NomineeNameTextField" runat="server" Width="210" />
                            <ext:ComboBox ID="RelationComboBox" runat="server" DisplayField="RelationName" ValueField="RelationId" EmptyText="नाता..." Width="120">
                                <Store><ext:Store ID="RelationsStore" runat="server" DataSourceID="RelationsSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="LandCompositeField" runat="server" FieldLabel="नक्सा नं. / कित्ता नं. / क्षेत्रफल">
                        <Items>
                            <ext:TextField ID="MapNumberTextField" runat="server" Width="100" />
                            <ext:TextField ID="KittaNumberTextField" runat="server" Width="100" />
                            <ext:TextField ID="KittaAreaTextField" runat="server" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="NeighbourInfoCompositeField" runat="server" FieldLabel="पूर्व/उत्तर, पश्चिम/दक्षिण छिमेकी">
                        <Items>
                            <ext:TextField ID="ENNeighbourCodeTextField" runat="server" EmptyText="कोड" Width="60">
                                <DirectEvents><Change OnEvent="ENNeighbourCodeTextField_Change" /></DirectEvents>
                            </ext:TextField>
                            <ext:TextField ID="ENNeighbourNameTextField" runat="server" ReadOnly="true" Width="150" />
                            <ext:TextField ID="WSNeighbourCodeTextField" runat="server" EmptyText="कोड" Width="60">
                                <DirectEvents><Change OnEvent="WSNeighbourCodeTextField_Change" /></DirectEvents>
                            </ext:TextField>
                            <ext:TextField ID="WSNeighbourNameTextField" runat="server" ReadOnly="true" Width="150" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="MeterReadingNeighbourCompositeField" runat="server" FieldLabel="रिडिङ्गमा अघिल्लो छिमेकी">
                        <Items>
                            <ext:TextField ID="MeterReadingNeighbourCodeTextField" runat="server" EmptyText="कोड" Width="60">
                                <DirectEvents><Change OnEvent="MeterReadingNeighbourCodeTextField_Change" /></DirectEvents>
                            </ext:TextField>
                            <ext:TextField ID="MeterReadingNeighbourNameTextField" runat="server" ReadOnly="true" Width="150" />
                            <ext:TextField ID="MeterReadingNeighbourAddressTextField" runat="server" ReadOnly="true" Width="200" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="OtherDetailsCF" runat="server" FieldLabel="मिटर नं. / दुरी (फिट, मिटर) / सेडल" Hidden="true">
                        <Items>
                            <ext:NumberField ID="MeterSNField" runat="server" Width="100" />
                            <ext:NumberField ID="FeetField" runat="server" Width="60" />
                            <ext:NumberField ID="MeterField" runat="server" Width="60" />
                            <ext:TextField ID="SedalSizeTextField" runat="server" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="PaymentCompositeField" runat="server" FieldLabel="पेश्की / बक्यौता रकम" Hidden="true">
                        <Items>
                            <ext:NumberField ID="AdvanceAmountField" runat="server" Width="100" />
                            <ext:NumberField ID="OutstandingAmountField" runat="server" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="UnitInfoCompositeField" runat="server" FieldLabel="शुरु यूनिट / छुट यूनिट / छुट %" Hidden="true">
                        <Items>
                            <ext:NumberField ID="StartingUnitNumberField" runat="server" Width="80" />
                            <ext:NumberField ID="DiscountUnitNumberField" runat="server" Width="80" />
                            <ext:NumberField ID="DiscountPercentField" runat="server" Width="60" />
                            <ext:Checkbox ID="DiscountFromUnitCheckBox" runat="server" BoxLabel="न्यूनतमबाट यूनिट छुट" />
                        </Items>
                    </ext:CompositeField>
                    <ext:FileUploadField ID="PhotoUpload" runat="server" FieldLabel="फोटो" EmptyText="ग्राहकको फोटो छान्नुहोस्..." Width="420" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" />
    <ext:Window ID="CapturePhotoWindow" runat="server" Modal="true" Width="700" Height="450" Hidden="true" />
</form>
</body>
</html>
