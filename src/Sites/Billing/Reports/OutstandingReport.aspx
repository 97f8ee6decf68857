<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OutstandingReport.aspx.cs" Inherits="IxtaBex.Sites.Billing.Reports.OutstandingReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>बक्यौता रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="WardNumberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT WardNumber FROM CustomersInfo WHERE WardNumber IS NOT NULL ORDER BY WardNumber;" />
    <asp:SqlDataSource ID="AreaNumberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT AreaNumber FROM CustomersInfo WHERE AreaNumber IS NOT NULL ORDER BY AreaNumber;" />
    <asp:SqlDataSource ID="MeterReadersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MeterReaderUserId, FullName FROM MeterReadingRangeListView ORDER BY SNFrom;" />
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthSN, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <ext:Panel ID="Panel1" runat="server" Title="बक्यौता रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="SNFromHiddenField" runat="server" />
                    <ext:Hidden ID="SNToHiddenField" runat="server" />
                    <ext:ComboBox ID="ReportTypeComboBox" runat="server" FieldLabel="रिपोर्टको प्रकार" Width="120" Value="1">
                        <Items>
                            <ext:ListItem Text="सबै" Value="1" />
                            <ext:ListItem Text="वडा अनुसार" Value="2" />
                            <ext:ListItem Text="मिटर रिडर अनुसार" Value="3" />
                            <ext:ListItem Text="ईकाइ अनुसार" Value="4" />
                        </Items>
                        <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="WardNumberComboBox" runat="server" FieldLabel="वडा नं." DisplayField="WardNumber" ValueField="WardNumber" Width="60" Hidden="true">
                        <Store><ext:Store ID="WardNumberStore" runat="server" DataSourceID="WardNumberSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="AreaNumberComboBox" runat="server" FieldLabel="ईकाइ नं." DisplayField="AreaNumber" ValueField="AreaNumber" Width="60" Hidden="true">
                        <Store><ext:Store ID="AreaNumberStore" runat="server" DataSourceID="AreaNumberSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MeterReadersComboBox" runat="server" FieldLabel="मिटर रिडर" DisplayField="FullName" ValueField="MeterReaderUserId" Width="150" Hidden="true">
                        <Store><ext:Store ID="MeterReadersStore" runat="server" DataSourceID="MeterReadersSqlDataSource" /></Store>
                        <DirectEvents><Select OnEvent="MeterReadersComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="OutstandingCalculationTypeComboBox" runat="server" FieldLabel="गणना" Width="130" Value="1">
                        <Items>
                            <ext:ListItem Text="नाघेका दिन अनुसार" Value="1" />
                            <ext:ListItem Text="आ.व. र महिना सम्म" Value="2" />
                        </Items>
                        <DirectEvents><Select OnEvent="OutstandingCalculationTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="OutstandingTypeCF" runat="server" FieldLabel="बक्यौताको प्रकार">
                        <Items>
                            <ext:MultiCombo ID="OutstandingTypeComboBox" runat="server" Width="150">
                                <Items>
                                    <ext:ListItem Text="पानी महशुल" Value="1" />
                                    <ext:ListItem Text="उधारो बिक्री" Value="2" />
                                    <ext:ListItem Text="अन्य शुल्क" Value="3" />
                                </Items>
                            </ext:MultiCombo>
                            <ext:Checkbox ID="AllOutstandingTypeCheckBox" runat="server" BoxLabel="सबै" Checked="true">
                                <DirectEvents><Check OnEvent="AllOutstandingTypeCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="SelectedFYMonthCF" runat="server" FieldLabel="आ.व./महिना" Hidden="true">
                        <Items>
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="MonthsComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                                <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:NumberField ID="LapsedDaysField" runat="server" FieldLabel="नाघेका दिन" Width="50" Text="0" />
                    <ext:CompositeField ID="AmountCF" runat="server" FieldLabel="बक्यौता रकम देखि">
                        <Items>
                            <ext:NumberField ID="AmountFrom" runat="server" Width="70" Text="1" />
                            <ext:Label ID="Label5" runat="server" Text="सम्म" />
                            <ext:NumberField ID="AmountTo" runat="server" Width="80" Text="10000000" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="DaysFieldCF" runat="server" FieldLabel="SMS: भुक्तानी गर्ने दिन">
                        <Items>
                            <ext:NumberField ID="DaysField" runat="server" Width="40" Text="7" />
                            <ext:NumberField ID="SendMessageToDaysCrossedField" runat="server" Width="40" Text="1" />
                            <ext:Label ID="Label1" runat="server" Text="दिन नाघेकालाई" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CF2" runat="server">
                        <Items>
                            <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                                <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ShowDueLetterButton" runat="server" Text="बक्यौता चिठ्ठी" Icon="Printer">
                                <DirectEvents><Click OnEvent="ShowDueLetterButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="SendSMSButton" runat="server" Text="SMS पठाउनुहोस्" Icon="Email">
                                <DirectEvents><Click OnEvent="SendSMSButton_Click" Before="showMask();" /></DirectEvents>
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
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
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
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Maximizable="true" />
</form>
</body>
</html>
