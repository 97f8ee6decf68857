<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShowVoucherDetail.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Vouchers.ShowVoucherDetail" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>भौचर विवरण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Panel ID="Panel1" runat="server" Border="false">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Button ID="PrintButton" runat="server" Text="प्रिन्ट गर्नुहोस्" Icon="Printer" Handler="window.print();" />
                    <ext:Button ID="ShowDocsButton" runat="server" Text="कागजात हेर्नुहोस्" Icon="Zoom">
                        <DirectEvents><Click OnEvent="ShowDocsButton_Click" /></DirectEvents>
                    </ext:Button>
                    <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Content>
            <ext:Image ID="DocsImage" runat="server" Hidden="true" />
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="OrganizationInfo" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="ReportFooters" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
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
