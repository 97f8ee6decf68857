<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerProfileView.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerProfileView" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक प्रोफाइल</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server" Layout="border">
        <Items>
            <ext:Panel ID="ProfilePanel" runat="server" Region="West" Width="200" BodyStyle="padding:8px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="ProfileButton" runat="server" Text="ग्राहक विवरण" Icon="User">
                                <Menu>
                                    <ext:Menu ID="ProfileMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="ProfileMenuItem" runat="server" Text="ग्राहक विवरण">
                                                <DirectEvents><Click OnEvent="ProfileMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="LedgerMenuItem" runat="server" Text="ग्राहक लेजर">
                                                <DirectEvents><Click OnEvent="LedgerMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Image ID="ProfileImage" runat="server" Width="150" Height="170" />
                    <ext:Label ID="StudentCodeLabel" runat="server" FieldLabel="ग्राहक कोड" StyleSpec="font-size:14px; font-weight:bold;" />
                    <ext:Label ID="DisplayNameLabel" runat="server" FieldLabel="नाम" StyleSpec="font-size:14px; font-weight:bold;" />
                    <ext:Label ID="TapStatusLabel" runat="server" FieldLabel="धाराको अवस्था" />
                    <ext:Label ID="OutstandingAmountLabel" runat="server" FieldLabel="बक्यौता रकम" />
                    <ext:Label ID="AdvanceAmountLabel" runat="server" FieldLabel="पेश्की रकम" />
                </Items>
            </ext:Panel>
            <ext:Panel ID="CenterPanel" runat="server" Region="Center" />
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
