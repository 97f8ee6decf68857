<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OrganizationInfo.aspx.cs" Inherits="IxtaBex.Sites.Core.OrganizationInfo" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>संस्थाको जानकारी</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="DistrictsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DistrictId, DistrictName, IsMyDistrict FROM Districts ORDER BY DistrictName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="संस्थाको जानकारी सेटिङ्ग">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents>
                                    <Click OnEvent="SaveButton_Click" IsUpload="true" Before="return addRecord(#{AddModifyFormPanel});" />
                                </DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowRefresh" Handler="#{AddModifyFormPanel}.reset(); #{PhotoUpload}.reset();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:6px" Border="false">
                        <Items>
                            <ext:Hidden ID="OrganizationInfoIdHiddenField" runat="server" />
                            <ext:TextField ID="TitleTextField" runat="server" FieldLabel="नारा (Title)" Width="500" />
                            <ext:TextField ID="OrganizationNameTextField" runat="server" FieldLabel="संस्थाको नाम" AllowBlank="false" Width="500" />
                            <ext:TextField ID="OrganizationNameEnglishTextField" runat="server" FieldLabel="संस्थाको नाम (अंग्रेजीमा)" AllowBlank="false" Width="500" />
                            <ext:TextField ID="OrganizationShortNameTextField" runat="server" FieldLabel="संस्थाको छोटो नाम" Width="300" />
                            <ext:TextField ID="OrganizationAddressTextField" runat="server" FieldLabel="ठेगाना" AllowBlank="false" Width="500" />
                            <ext:TextField ID="OrganizationAddressEnglishTextField" runat="server" FieldLabel="ठेगाना (अंग्रेजीमा)" Width="500" />
                            <ext:ComboBox ID="DistrictNameComboBox" runat="server" FieldLabel="जिल्ला" DisplayField="DistrictName" ValueField="DistrictId" Width="300">
                                <Store>
                                    <ext:Store ID="DistrictsStore" runat="server" DataSourceID="DistrictsSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsMyDistrict) { c.setValue(r.data.DistrictId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:TextField ID="ContactNumberTextField" runat="server" FieldLabel="सम्पर्क नम्बर" Width="300" />
                            <ext:TextField ID="ContactNumberEnglishTextField" runat="server" FieldLabel="सम्पर्क नम्बर (अंग्रेजीमा)" Width="300" />
                            <ext:TextField ID="EstablishedDateTextField" runat="server" FieldLabel="स्थापना मिति" Width="300" />
                            <ext:TextField ID="FaxNumberTextField" runat="server" FieldLabel="फ्याक्स नम्बर" Width="300" />
                            <ext:TextField ID="EmailAddressTextField" runat="server" FieldLabel="ईमेल ठेगाना" Width="300" />
                            <ext:TextField ID="URLTextField" runat="server" FieldLabel="वेबसाइट" Width="300" />
                            <ext:TextField ID="RegistrationNumberTextField" runat="server" FieldLabel="दर्ता नम्बर" Width="300" />
                            <ext:NumberField ID="PanNumberField" runat="server" FieldLabel="प्यान नम्बर" Width="300" />
                            <ext:TextField ID="BankNameTextField" runat="server" FieldLabel="बैंकको नाम" Width="300" />
                            <ext:TextField ID="BankAddressTextField" runat="server" FieldLabel="बैंकको ठेगाना" Width="300" />
                            <ext:TextField ID="BankAccountNumberTextField" runat="server" FieldLabel="बैंक खाता नम्बर" Width="300" />
                        </Items>
                    </ext:FormPanel>
                    <ext:FormPanel ID="FileUploadForm" runat="server" BodyStyle="padding:6px" Border="false">
                        <Items>
                            <ext:CompositeField ID="PhotoUploadCompositeField" runat="server" FieldLabel="संस्थाको लोगो">
                                <Items>
                                    <ext:FileUploadField ID="PhotoUpload" runat="server" EmptyText="संस्थाको लोगो छान्नुहोस्..." AllowBlank="false" Width="300" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ToolTip ID="ToolTip9" runat="server" Target="PhotoUpload" Html="लोगो: .jpg, .png" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
