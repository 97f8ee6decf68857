<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="IxtaBex.Sites.Core.ChangePassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>पासवर्ड परिवर्तन</title>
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
                                <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                    <DirectEvents>
                                        <Click OnEvent="SaveButton_Click" Before="return addRecord(#{ChangePasswordFormPanel});" />
                                    </DirectEvents>
                                </ext:Button>
                                <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                    Handler="#{ChangePasswordFormPanel}.reset(); #{OldPasswordTextField}.focus();" />
                                <ext:Hidden ID="ButtonClicked" runat="server" />
                                <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                                <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            </Items>
                        </ext:Toolbar>
                    </TopBar>
                    <Items>
                        <ext:Hidden ID="SelectedId" runat="server" />
                        <ext:FormPanel ID="ChangePasswordFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                            <Items>
                                <ext:Hidden ID="UserIdHiddenField" runat="server" />
                                <ext:TextField ID="OldPasswordTextField" runat="server" InputType="Password"
                                    FieldLabel="पुरानो पासवर्ड" AllowBlank="false" />
                                <ext:TextField ID="NewPasswordTextField" runat="server" InputType="Password"
                                    FieldLabel="नयाँ पासवर्ड" AllowBlank="false" />
                                <ext:TextField ID="ReenterNewPasswordTextField" runat="server" InputType="Password"
                                    FieldLabel="नयाँ पासवर्ड पुन: हाल्नुहोस्" AllowBlank="false" />
                            </Items>
                        </ext:FormPanel>
                    </Items>
                </ext:Panel>
            </Items>
        </ext:Viewport>
    </form>
</body>
</html>
