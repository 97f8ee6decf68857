<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportPreview.aspx.cs" Inherits="IxtaBex.Sites.FAMS.Reports.ReportPreview" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>स्टोर तथा सम्पत्ति रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM StockItems WHERE 1=0;" />
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo ORDER BY StaffName;" />
    <asp:SqlDataSource ID="ItemUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ItemUsageId, UsageName FROM ItemUsages ORDER BY ItemUsageId;" />
    <asp:SqlDataSource ID="MaintenanceTopicsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MaintenanceTopicId, MaintenanceTopicName FROM MaintenanceTopics ORDER BY MaintenanceTopicName;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <asp:SqlDataSource ID="MonthsToSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <ext:Panel ID="Panel1" runat="server" Title="स्टोर तथा सम्पत्ति रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:CompositeField ID="ReportTypeCF" runat="server" FieldLabel="रिपोर्ट">
                        <Items>
                            <ext:ComboBox ID="ReportTypeComboBox" runat="server" Width="260" EmptyText="रिपोर्टको प्रकार छान्नुहोस्...">
                                <Items>
                                    <ext:ListItem Text="सामाग्री मौज्दात" Value="1" />
                                    <ext:ListItem Text="सामाग्री मौज्दात (ग्रुप अनुसार)" Value="2" />
                                    <ext:ListItem Text="सामाग्री मौज्दात सारांश" Value="3" />
                                    <ext:ListItem Text="सम्पत्ति मौज्दात" Value="4" />
                                    <ext:ListItem Text="कर्मचारीको जिम्मा" Value="5" />
                                    <ext:ListItem Text="प्रयोजन अनुसार माग" Value="6" />
                                    <ext:ListItem Text="सम्पत्ति मौज्दात (ग्रुप अनुसार)" Value="7" />
                                    <ext:ListItem Text="सम्पत्ति मौज्दात सारांश" Value="8" />
                                    <ext:ListItem Text="सम्पत्ति मौज्दात (स्थान अनुसार)" Value="9" />
                                    <ext:ListItem Text="मर्मत रिपोर्ट" Value="10" />
                                    <ext:ListItem Text="ह्रास कट्टी सारांश (ग्रुप अनुसार)" Value="11" />
                                    <ext:ListItem Text="मासिक खर्च रिपोर्ट" Value="12" />
                                    <ext:ListItem Text="ह्रास कट्टी विवरण" Value="13" />
                                    <ext:ListItem Text="सम्पत्ति अवस्था अनुसार" Value="14" />
                                    <ext:ListItem Text="सामाग्री सरह सम्पत्ति (स्थान अनुसार)" Value="15" />
                                    <ext:ListItem Text="मर्मत सारांश" Value="16" />
                                </Items>
                                <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store><ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                                <DirectEvents><Select OnEvent="FiscalYearComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="DateCompositeField" runat="server" FieldLabel="मिति देखी">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYearFrom" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="NepaliDateSepLabel1" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonthFrom" runat="server" Width="35" MinValue="1" MaxValue="12" />
                            <ext:Label ID="NepaliDateSepLabel2" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDateFrom" runat="server" Width="35" MinValue="1" MaxValue="32" />
                            <ext:Label ID="DateToLabel" runat="server" Text="सम्म" />
                            <ext:NumberField ID="NepaliDateBSYearTo" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="NepaliDateSepLabel3" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonthTo" runat="server" Width="35" MinValue="1" MaxValue="12" />
                            <ext:Label ID="NepaliDateSepLabel4" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDateTo" runat="server" Width="35" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
                    <ext:ComboBox ID="StockItemsComboBox" runat="server" FieldLabel="ग्रुप" DisplayField="StockItemName" ValueField="StockItemId" Width="180" Hidden="true">
                        <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:CompositeField ID="StaffCF" runat="server" FieldLabel="कर्मचारी" Hidden="true">
                        <Items>
                            <ext:ComboBox ID="StaffNameComboBox" runat="server" DisplayField="StaffName" ValueField="StaffId" Width="180">
                                <Store><ext:Store ID="Store1" runat="server" DataSourceID="StaffsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="ShowAllStaffCheckBox" runat="server" BoxLabel="सबै कर्मचारी">
                                <DirectEvents><Check OnEvent="ShowAllStaffCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:ComboBox ID="ItemUsagesComboBox" runat="server" FieldLabel="प्रयोजन" DisplayField="UsageName" ValueField="ItemUsageId" Width="150" Hidden="true">
                        <Store><ext:Store ID="ItemUsagesStore" runat="server" DataSourceID="ItemUsagesSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MaintenanceTopicsComboBox" runat="server" FieldLabel="मर्मत शीर्षक" DisplayField="MaintenanceTopicName" ValueField="MaintenanceTopicId" Width="180" Hidden="true">
                        <Store><ext:Store ID="MaintenanceTopicsStore" runat="server" DataSourceID="MaintenanceTopicsSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:CompositeField ID="MonthsCF" runat="server" FieldLabel="महिना" Hidden="true">
                        <Items>
                            <ext:ComboBox ID="MonthsFromComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                                <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="MonthsFromComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="MonthsToComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                                <Store><ext:Store ID="MonthsToStore" runat="server" DataSourceID="MonthsToSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:ComboBox ID="AssetsStatusComboBox" runat="server" FieldLabel="अवस्था" Width="120" Value="1" Hidden="true">
                        <Items>
                            <ext:ListItem Text="चालु" Value="1" />
                            <ext:ListItem Text="बिग्रेको" Value="0" />
                        </Items>
                    </ext:ComboBox>
                    <ext:Checkbox ID="IsNameWiseCombinedReportCheckBox" runat="server" BoxLabel="नाम अनुसार एकै ठाउँमा" Hidden="true" />
                    <ext:CompositeField ID="ButtonCF" runat="server">
                        <Items>
                            <ext:Button ID="Button1" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                                <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="Button2" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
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
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT NULL AS Id WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
</form>
</body>
</html>
