<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SoftwareRegistration.aspx.cs" Inherits="IxtaBex.Sites.Core.SoftwareRegistration" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>सफ्टवेयर दर्ता</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <script>
            // The licence form, with this page's Type (Blank or LicenseIssue) passed on.
            Ext.onReady(function () {
                var m = /[?&]Type=([^&#]*)/.exec(window.location.search);
                var w = Ext.getCmp('SoftwareRegistrationWindow');
                w.load({ url: '/Sites/LandingPage/LicenseForm.aspx', params: { Type: m ? decodeURIComponent(m[1]) : '' } });
                w.show();
            });
        </script>
        <ext:Window ID="SoftwareRegistrationWindow" runat="server" Title="सफ्टवेयर दर्ता" Width="600" Height="420"
            Modal="true" Closable="false" Icon="Key">
        </ext:Window>
    </form>
</body>
</html>
