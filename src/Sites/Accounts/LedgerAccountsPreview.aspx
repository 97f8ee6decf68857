<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LedgerAccountsPreview.aspx.cs" Inherits="IxtaBex.Sites.Accounts.LedgerAccountsPreview" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>खाता प्रिन्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Button ID="ReturnBackButton" runat="server" Text="पछाडि जानुहोस्" Icon="ArrowLeft">
        <DirectEvents>
            <Click OnEvent="ReturnBackButton_Click" />
        </DirectEvents>
    </ext:Button>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
        <LocalReport>
            <DataSources>
                <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" />
                <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="OrganizationInfo" />
                <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="ReportFooters" />
            </DataSources>
        </LocalReport>
    </rsweb:ReportViewer>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM ReportFooters WHERE ShowInAccount=1 ORDER BY ReportFooterId;" />
</form>
</body>
</html>
