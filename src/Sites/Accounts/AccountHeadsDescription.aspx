<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AccountHeadsDescription.aspx.cs" Inherits="IxtaBex.Sites.Accounts.AccountHeadsDescription" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>लेखा शिर्षकहरुको विवरण</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
        <LocalReport ReportPath="Sites/Reports/Accounts/AccountHeadsDescription.rdlc">
            <DataSources>
                <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" />
                <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="OrganizationInfo" />
            </DataSources>
        </LocalReport>
    </rsweb:ReportViewer>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
</form>
</body>
</html>
