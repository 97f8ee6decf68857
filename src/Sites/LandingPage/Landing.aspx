<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Landing.aspx.cs" Inherits="IxtaBex.Sites.LandingPage.LandingPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>पाठशाला</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <ext:Window ID="SoftwareRegistrationWindow" runat="server" Title="पाठशाला" Width="400" Height="180"
            Hidden="false" Modal="true" Closable="false" BodyStyle="padding:10px;">
            <Items>
                <ext:Label ID="InfoLabel" runat="server" Text="पाठशालामा स्वागत छ । काम सुरु गर्न ठिक छ थिच्नुहोस् ।" />
            </Items>
            <Buttons>
                <ext:Button ID="OkButton" runat="server" Text="ठिक छ" Icon="Accept"
                    Handler="window.top.location.href = '/Sites/Default.aspx';" />
            </Buttons>
        </ext:Window>
    </form>
</body>
</html>
