<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="IxtaBex.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><asp:Literal ID="PageTitle" runat="server" /></title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <link rel="stylesheet" href="/Resources/Styles/IxtaBex.css" />
</head>
<body class="login">
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <div class="login-box">
            <h1>पाठशाला</h1>
            <p><input type="text" id="UserName" runat="server" autofocus="autofocus" /></p>
            <p><input type="password" id="Password" runat="server" /></p>
            <p><asp:Button ID="LoginButton" runat="server" Text="Login" OnClick="LoginButton_Click" /></p>
            <p><a id="ForgotPasswordLink" runat="server" href="#">Forgot password?</a></p>
            <p class="copyright"><asp:Label ID="CompanyInfoLabel" runat="server" /></p>
        </div>
    </form>
</body>
</html>
