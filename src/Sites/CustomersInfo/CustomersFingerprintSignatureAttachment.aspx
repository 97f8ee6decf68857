<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomersFingerprintSignatureAttachment.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomersFingerprintSignatureAttachment" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>औँठाछाप तथा दस्तखत</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ग्राहकको औँठाछाप तथा दस्तखत" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="FingerPrintButton" runat="server" Text="औँठाछाप" Icon="FingerPointing">
                                <DirectEvents><Click OnEvent="FingerPrintButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="TS1" runat="server" />
                            <ext:Button ID="SignatureButton" runat="server" Text="दस्तखत" Icon="TextSignature">
                                <DirectEvents><Click OnEvent="SignatureButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ShowFormButton" runat="server" Text="फारम देखाउनुहोस्" Icon="Printer">
                                <DirectEvents><Click OnEvent="ShowFormButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड / नाम / ठेगाना">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" Width="80">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="180" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="180" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="#{SignatureButton}.fire('click');" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="650" Height="420" Hidden="true" />
</form>
</body>
</html>
