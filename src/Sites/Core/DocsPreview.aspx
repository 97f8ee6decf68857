<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DocsPreview.aspx.cs" Inherits="IxtaBex.Sites.Core.DocsPreview" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>कागजात</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
    <ext:Panel ID="CustomerLedgerPanel" runat="server" Title="कागजात" BodyStyle="text-align:center;">
        <TopBar>
            <ext:Toolbar ID="TB1" runat="server">
                <Items>
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Items>
            <ext:Image ID="DocsImage" runat="server" StyleSpec="max-width:100%;" />
        </Items>
    </ext:Panel>
</form>
</body>
</html>
