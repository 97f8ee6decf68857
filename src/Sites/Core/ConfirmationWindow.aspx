<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConfirmationWindow.aspx.cs" Inherits="IxtaBex.Sites.Core.ConfirmationWindow" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>उपयोगकर्ता प्रमाणित गर्नुहोस्</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <ext:Viewport ID="Viewport1" runat="server">
            <Items>
                <ext:Panel ID="Panel1" runat="server" Border="false">
                    <TopBar>
                        <ext:Toolbar ID="Toolbar1" runat="server">
                            <Items>
                                <ext:Button ID="SaveButton" runat="server" Text="प्रमाणित गर्नुहोस्" Icon="Accept">
                                    <DirectEvents>
                                        <Click OnEvent="SaveButton_Click" Before="return addRecord(#{ChangePasswordFormPanel});" />
                                    </DirectEvents>
                                </ext:Button>
                                <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                                <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            </Items>
                        </ext:Toolbar>
                    </TopBar>
                    <Items>
                        <ext:Hidden ID="SelectedId" runat="server" />
                        <ext:FormPanel ID="ChangePasswordFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                            <Items>
                                <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                                <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                                <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                                <ext:Hidden ID="CustomerCodeHiddenField" runat="server" />
                                <ext:TextField ID="UserNameTextField" runat="server" FieldLabel="उपयोगकर्ताको नाम" AllowBlank="false" />
                                <ext:TextField ID="PasswordTextField" runat="server" InputType="Password" FieldLabel="पासवर्ड" AllowBlank="false" />
                            </Items>
                        </ext:FormPanel>
                    </Items>
                </ext:Panel>
            </Items>
        </ext:Viewport>
    </form>
</body>
</html>
