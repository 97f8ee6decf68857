<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PostReadingFromApi.aspx.cs" Inherits="IxtaBex.Sites.Core.PostReadingFromApi" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Post readings to API</title></head>
<body style="font: 13px sans-serif; padding: 10px;">
<form id="form1" runat="server">
    <p>
        <asp:Label ID="ApiLinkLabel" runat="server" AssociatedControlID="ApiLinkTextBox" Text="API URL: " />
        <asp:TextBox ID="ApiLinkTextBox" runat="server" Width="400" required="required" />
        <asp:Button ID="ExecuteButton" runat="server" Text="Post readings" OnClick="ExecuteButton_Click" />
    </p>
    <p><asp:Label ID="StatusLabel" runat="server" /></p>
</form>
</body>
</html>
