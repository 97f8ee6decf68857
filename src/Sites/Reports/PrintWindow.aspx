<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrintWindow.aspx.cs" Inherits="IxtaBex.Sites.Reports.PrintWindow" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>प्रिन्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Panel ID="ReportPanel" runat="server" Border="false">
        <TopBar>
            <ext:Toolbar ID="ReportToolBar" runat="server">
                <Items>
                    <ext:Button ID="PrintButton" runat="server" Text="प्रिन्ट गर्नुहोस्" Icon="Printer" Handler="window.print();" />
                    <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                    <ext:Hidden ID="IdHiddenField" runat="server" />
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Content>
            <%-- DataSet1 is the print-out's rows for each FT; DataSet2-4 are the further sets some FT fill
                 (customer details, maintenance records, signature and fingerprint images). --%>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="DataSet2" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource4" Name="DataSet3" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource5" Name="DataSet4" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT NULL AS Id WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT NULL AS Id WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource4" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT NULL AS Id WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource5" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT NULL AS Id WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
</form>
</body>
</html>
