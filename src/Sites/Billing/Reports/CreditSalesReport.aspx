<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CreditSalesReport.aspx.cs" Inherits="IxtaBex.Sites.Billing.Reports.CreditSalesReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>उधारो बिक्री रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsFromSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthSN, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <asp:SqlDataSource ID="MonthsToSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="ParticularsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings ORDER BY OtherTariffSettingId;" />
    <ext:Panel ID="Panel1" runat="server" Title="उधारो बिक्री रिपोर्ट">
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
                    <ext:ComboBox ID="MonthsFromComboBox" runat="server" FieldLabel="महिना देखि" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                        <Store><ext:Store ID="MonthsFromStore" runat="server" DataSourceID="MonthsFromSqlDataSource" /></Store>
                        <DirectEvents><Select OnEvent="MonthsFromComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MonthsToComboBox" runat="server" FieldLabel="महिना सम्म" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                        <Store><ext:Store ID="MonthsToStore" runat="server" DataSourceID="MonthsToSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:Checkbox ID="AllItemsCheckBox" runat="server" BoxLabel="सबै शिर्षक">
                        <DirectEvents><Check OnEvent="AllItemsCheckBox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:ComboBox ID="ParticularsComboBox" runat="server" FieldLabel="शिर्षक" DisplayField="TariffName" ValueField="OtherTariffSettingId" Width="150">
                        <Store><ext:Store ID="ParticularsStore" runat="server" DataSourceID="ParticularsSqlDataSource" /></Store>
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
