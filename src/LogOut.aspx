<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LogOut.aspx.cs" Inherits="IxtaBex.LogOut" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Log out</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
