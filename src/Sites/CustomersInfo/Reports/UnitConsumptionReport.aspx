<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnitConsumptionReport.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.Reports.UnitConsumptionReport" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>युनिट खपत</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT CAST(MonthSN AS int) AS MonthSN, MonthName FROM NepaliMonths ORDER BY MonthId;" />
    <ext:Panel ID="Panel1" runat="server" Title="युनिट खपत">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="ReportTypeComboBox" runat="server" EmptyText="रिपोर्टको प्रकार..." Width="170" Value="1">
                        <Items>
                            <ext:ListItem Text="मासिक युनिट खपत" Value="1" />
                            <ext:ListItem Text="वडागत युनिट खपत" Value="2" />
                            <ext:ListItem Text="ईकाइगत युनिट खपत" Value="3" />
                            <ext:ListItem Text="युनिटगत खपत (मासिक)" Value="4" />
                            <ext:ListItem Text="युनिटगत खपत (वार्षिक)" Value="5" />
                        </Items>
                        <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" EmptyText="आर्थिक वर्ष..." DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="110">
                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:CompositeField ID="MonthsCF" runat="server">
                        <Items>
                            <ext:ComboBox ID="MonthsComboBox" runat="server" EmptyText="महिना..." DisplayField="MonthName" ValueField="MonthSN" Width="110">
                                <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="AllMonthsCheckBox" runat="server" BoxLabel="सबै महिना">
                                <DirectEvents><Check OnEvent="AllMonthsCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="UnitCF" runat="server" FieldLabel="खपत यूनिट">
                        <Items>
                            <ext:NumberField ID="UnitFrom" runat="server" EmptyText="देखि" Width="70" MinValue="0" Text="0" />
                            <ext:Label ID="Label5" runat="server" Text="-" />
                            <ext:NumberField ID="UnitTo" runat="server" EmptyText="सम्म" Width="90" MinValue="0" Text="999999999" />
                        </Items>
                    </ext:CompositeField>
                    <ext:Checkbox ID="ShowSummaryCheckBox" runat="server" BoxLabel="सारांश मात्र" />
                    <ext:CompositeField ID="CF2" runat="server">
                        <Items>
                            <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                                <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:CompositeField>
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Content>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{ShowReportButton}.fire('click');" />
    </ext:KeyMap>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" />
</form>
</body>
</html>
