<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AboutSoftware.aspx.cs" Inherits="IxtaBex.Sites.Core.AboutSoftware" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>सफ्टवेयरको जानकारी</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <ext:Panel ID="Panel1" runat="server" Border="false" BodyStyle="padding:10px; text-align:center;">
            <Content>
                <p><asp:Label ID="SoftwareNameLabel" runat="server" Font-Bold="true" Font-Size="X-Large" /></p>
                <p><asp:Label ID="SoftwareTypeLabel" runat="server" /></p>
                <p><asp:Label ID="OrganizationNameLabel" runat="server" Font-Bold="true" /><br />
                    <asp:Label ID="AddressLabel" runat="server" /><br />
                    <asp:Label ID="EmailLabel" runat="server" /><br />
                    <asp:Label ID="URLLabel" runat="server" /></p>
            </Content>
        </ext:Panel>
    </form>
</body>
</html>
