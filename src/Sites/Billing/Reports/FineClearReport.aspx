<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FineClearReport.aspx.cs" Inherits="IxtaBex.Sites.Billing.Reports.FineClearReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>जरिवाना छुट रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthSN, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <ext:Panel ID="Panel1" runat="server" Title="जरिवाना छुट रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                        <Listeners>
                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                        </Listeners>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MonthsComboBox" runat="server" FieldLabel="महिना" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                        <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                        <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                    </ext:Button>
                    <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Content>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
</form>
</body>
</html>
