<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ElectionNameList2.aspx.cs" Inherits="IxtaBex.Sites.Election.ElectionNameList2" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>मतदाता नामावली (बक्यौता चुक्ता)</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RIGHT('0' + CAST(MonthSN AS nvarchar(2)), 2) AS MonthSN, MonthName FROM NepaliMonths ORDER BY MonthId;" />
    <asp:SqlDataSource ID="WardNumberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT WardNumber FROM CustomersInfo WHERE WardNumber IS NOT NULL ORDER BY WardNumber;" />
    <asp:SqlDataSource ID="AreaNumberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT AreaNumber FROM CustomersInfo WHERE AreaNumber IS NOT NULL ORDER BY AreaNumber;" />
    <asp:SqlDataSource ID="TapUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapUsages ORDER BY Name;" />
    <ext:Panel ID="Panel1" runat="server" Title="मतदाता नामावली (बक्यौता चुक्ता गरेका)">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="WardAreaTypeComboBox" runat="server" FieldLabel="वडा/ईकाइ" Value="1" Width="90">
                        <Items>
                            <ext:ListItem Text="वडा" Value="1" />
                            <ext:ListItem Text="ईकाइ" Value="2" />
                        </Items>
                        <DirectEvents><Select OnEvent="WardAreaTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="WardCF" runat="server" FieldLabel="वडा नं.">
                        <Items>
                            <ext:ComboBox ID="WardNumberComboBox" runat="server" DisplayField="WardNumber" ValueField="WardNumber" Width="60">
                                <Store><ext:Store ID="WardNumberStore" runat="server" DataSourceID="WardNumberSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="AreaNumberComboBox" runat="server" DisplayField="AreaNumber" ValueField="AreaNumber" Width="60" Hidden="true">
                                <Store><ext:Store ID="AreaNumberStore" runat="server" DataSourceID="AreaNumberSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="ShowAllWardCheckBox" runat="server" BoxLabel="सम्पूर्ण वडाको रिपोर्ट">
                                <DirectEvents><Check OnEvent="ShowAllWardCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TapInstallationDateCF" runat="server" FieldLabel="धारा जडान मिति सम्म">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYearFrom" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="NepaliDateSepLabel1" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonthFrom" runat="server" Width="35" MinValue="1" MaxValue="12" />
                            <ext:Label ID="NepaliDateSepLabel2" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDateFrom" runat="server" Width="35" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="DuesCF" runat="server" FieldLabel="बक्यौता महिना सम्म">
                        <Items>
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" EmptyText="आर्थिक वर्ष..." DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="90">
                                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="MonthsComboBox" runat="server" EmptyText="महिना..." DisplayField="MonthName" ValueField="MonthSN" Width="90">
                                <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CashPaidDateCF" runat="server" FieldLabel="भुक्तानी मिति अघि">
                        <Items>
                            <ext:NumberField ID="CashPaidYearBS" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="Label1" runat="server" Text="/" />
                            <ext:NumberField ID="CashPaidMonthBS" runat="server" Width="35" MinValue="1" MaxValue="12" />
                            <ext:Label ID="Label2" runat="server" Text="/" />
                            <ext:NumberField ID="CashPaidDateBS" runat="server" Width="35" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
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
</form>
</body>
</html>
