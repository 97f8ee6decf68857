<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CashCollectionReport.aspx.cs" Inherits="IxtaBex.Sites.Billing.Reports.CashCollectionReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>नगद संकलन रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsFromSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RIGHT('0' + CAST(MonthSN AS nvarchar(2)), 2) AS MonthSN, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <asp:SqlDataSource ID="MonthsToSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RIGHT('0' + CAST(MonthSN AS nvarchar(2)), 2) AS MonthSN, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <asp:SqlDataSource ID="ParticularsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings ORDER BY OtherTariffSettingId;" />
    <asp:SqlDataSource ID="UsersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UserId, FullName FROM Users WHERE Status=1 ORDER BY FullName;" />
    <asp:SqlDataSource ID="ComissionUsersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UserId, FullName FROM Users WHERE Status=1 AND RoleId<>1 ORDER BY FullName;" />
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
    <ext:Hidden ID="ReceiptNumberHiddenField" runat="server" />
    <ext:Panel ID="Panel1" runat="server" Title="नगद संकलन रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:ComboBox ID="ReportTypeComboBox" runat="server" FieldLabel="रिपोर्टको प्रकार" Width="150" Value="1">
                        <Items>
                            <ext:ListItem Text="दैनिक (मिति अनुसार)" Value="1" />
                            <ext:ListItem Text="मासिक" Value="2" />
                            <ext:ListItem Text="वार्षिक" Value="3" />
                            <ext:ListItem Text="रसिद नं. अनुसार" Value="4" />
                            <ext:ListItem Text="संकलनकर्ता अनुसार" Value="5" />
                            <ext:ListItem Text="शिर्षक अनुसार" Value="6" />
                            <ext:ListItem Text="महिना देखि महिना सम्म" Value="7" />
                            <ext:ListItem Text="कमिसन" Value="8" />
                        </Items>
                        <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                        <Listeners>
                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                        </Listeners>
                    </ext:ComboBox>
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
                    <ext:CompositeField ID="MonthsCF" runat="server" FieldLabel="महिना" Hidden="true">
                        <Items>
                            <ext:ComboBox ID="MonthsFromComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                                <Store><ext:Store ID="MonthsFromStore" runat="server" DataSourceID="MonthsFromSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="MonthsFromComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="MonthsToComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" Width="100">
                                <Store><ext:Store ID="MonthsToStore" runat="server" DataSourceID="MonthsToSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="ReceiptCF" runat="server" FieldLabel="रसिद नं. देखि" Hidden="true">
                        <Items>
                            <ext:TextField ID="ReceiptNumberFrom" runat="server" Width="60" />
                            <ext:Label ID="ReceiptToLabel" runat="server" Text="सम्म" />
                            <ext:TextField ID="ReceiptNumberTo" runat="server" Width="60" />
                        </Items>
                    </ext:CompositeField>
                    <ext:MultiCombo ID="UsersComboBox" runat="server" FieldLabel="नगद संकलनकर्ता" DisplayField="FullName" ValueField="UserId" Width="150" Hidden="true">
                        <Store><ext:Store ID="UsersStore" runat="server" DataSourceID="UsersSqlDataSource" /></Store>
                    </ext:MultiCombo>
                    <ext:ComboBox ID="ParticularsComboBox" runat="server" FieldLabel="शिर्षक" DisplayField="TariffName" ValueField="OtherTariffSettingId" Width="150" Hidden="true">
                        <Store><ext:Store ID="ParticularsStore" runat="server" DataSourceID="ParticularsSqlDataSource" /></Store>
                    </ext:ComboBox>
                </Items>
            </ext:Toolbar>
        </TopBar>
        <BottomBar>
            <ext:Toolbar ID="Toolbar2" runat="server">
                <Items>
                    <ext:Checkbox ID="ShowSummaryOnlyCheckbox" runat="server" BoxLabel="सारांश मात्र">
                        <DirectEvents><Check OnEvent="ShowSummaryOnlyCheckbox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:Checkbox ID="DetailedReportOnlyCheckbox" runat="server" BoxLabel="विस्तृत रिपोर्ट">
                        <DirectEvents><Check OnEvent="DetailedReportOnlyCheckbox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:Checkbox ID="HolidayCollectionCheckbox" runat="server" BoxLabel="बिदाको दिनको संकलन" Disabled="true" />
                    <ext:Checkbox ID="ShowAmountAdjustedFromAdvanceCheckBox" runat="server" BoxLabel="अग्रिमबाट समायोजन">
                        <DirectEvents><Check OnEvent="ShowAmountAdjustedFromAdvanceCheckBox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:Checkbox ID="ShowOutstandingAmountAdjustedCheckbox" runat="server" BoxLabel="बक्यौता समायोजन">
                        <DirectEvents><Check OnEvent="ShowOutstandingAmountAdjustedCheckbox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:CompositeField ID="OnlineCF" runat="server">
                        <Items>
                            <ext:Checkbox ID="OnlineCollectionReportOnlyCheckbox" runat="server" BoxLabel="अनलाईन संकलन मात्र">
                                <DirectEvents><Check OnEvent="OnlineCollectionReportOnlyCheckbox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:ComboBox ID="OnlineGatewayComboBox" runat="server" Width="110" Hidden="true">
                                <Items>
                                    <ext:ListItem Text="सबै" Value="0" />
                                    <ext:ListItem Text="eSewa" Value="eSewa" />
                                    <ext:ListItem Text="Khalti" Value="Khalti" />
                                    <ext:ListItem Text="ConnectIPS" Value="ConnectIPS" />
                                    <ext:ListItem Text="IMEPay" Value="IMEPay" />
                                    <ext:ListItem Text="FonePay" Value="FonePay" />
                                </Items>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                    <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                        <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                    </ext:Button>
                    <ext:Button ID="VoucherEntryButton" runat="server" Text="भौचर दाखिला" Icon="Money">
                        <DirectEvents><Click OnEvent="VoucherEntryButton_Click" /></DirectEvents>
                    </ext:Button>
                    <ext:Button ID="ChartButton" runat="server" Text="चार्ट" Icon="Table">
                        <Menu>
                            <ext:Menu ID="ChartMenu" runat="server">
                                <Items>
                                    <ext:MenuItem ID="ChartLineMenuItem" runat="server" Text="लाईन चार्ट">
                                        <DirectEvents><Click OnEvent="ChartLineMenuItem_Click" /></DirectEvents>
                                    </ext:MenuItem>
                                    <ext:MenuItem ID="ChartBarMenuItem" runat="server" Text="बार चार्ट">
                                        <DirectEvents><Click OnEvent="ChartBarMenuItem_Click" /></DirectEvents>
                                    </ext:MenuItem>
                                </Items>
                            </ext:Menu>
                        </Menu>
                    </ext:Button>
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:Toolbar>
        </BottomBar>
        <Content>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="CancelledReceipts" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource4" Name="OnlineCollection" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempCashCollectionReport WHERE 1=0;" />
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempCancelledReceiptReport WHERE 1=0;" />
    <asp:SqlDataSource ID="SqlDataSource4" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempOnlineCashCollectionReportView WHERE 1=0;" />
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="1000" Height="600" Maximizable="true" />
</form>
</body>
</html>
