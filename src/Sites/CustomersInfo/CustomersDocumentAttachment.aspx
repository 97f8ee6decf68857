<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomersDocumentAttachment.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomersDocumentAttachment" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहकको कागजात</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ग्राहकको कागजात समावेश" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="180">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="NeighbourCustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="MeterReadingSNFromHiddenField" runat="server" />
                            <ext:Hidden ID="MeterReadingSNToHiddenField" runat="server" />
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड / नाम / ठेगाना">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" AllowBlank="false" Width="80">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="180" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="180" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                        <ext:FileUploadField ID="CitizenshipFrontFUF" runat="server" FieldLabel="नागरिकता (अगाडि)" Width="420" />
                        <ext:FileUploadField ID="CitizenshipBackFUF" runat="server" FieldLabel="नागरिकता (पछाडि)" Width="420" />
                        <ext:FileUploadField ID="LalpurjaFrontFUF" runat="server" FieldLabel="लालपुर्जा (अगाडि)" Width="420" />
                        <ext:FileUploadField ID="LalpurjaBackFUF" runat="server" FieldLabel="लालपुर्जा (पछाडि)" Width="420" />
                        <ext:FileUploadField ID="SifarisFUF" runat="server" FieldLabel="सिफारिस" Width="420" />
                        <ext:FileUploadField ID="PassportFUF" runat="server" FieldLabel="राहदानी" Width="420" />
                        <ext:FileUploadField ID="DrivingLicenseFUF" runat="server" FieldLabel="सवारी चालक अनुमतिपत्र" Width="420" />
                        <ext:FileUploadField ID="NationalIdCardFUF" runat="server" FieldLabel="राष्ट्रिय परिचयपत्र" Width="420" />
                        <ext:FileUploadField ID="FormFrontFUF" runat="server" FieldLabel="फारम (अगाडि)" Width="420" />
                        <ext:FileUploadField ID="FormBackFUF" runat="server" FieldLabel="फारम (पछाडि)" Width="420" />
                        <ext:FileUploadField ID="SajhedaiSamitikoSifarisFUF" runat="server" FieldLabel="उपभोक्ता समितिको सिफारिस" Width="420" />
                        </Items>
                        <Buttons>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="कागजातहरु सुरक्षित राख्नुहोस् (F2)" />
                        </Buttons>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
