<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerReportByMeterReadingRemarks.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.Reports.CustomerReportByMeterReadingRemarks" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>कैफियत अनुसार मिटर रिडिङ्ग रिपोर्ट</title>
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
    <asp:SqlDataSource ID="MeterReadingRemarksSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RemarksId, Remarks FROM MeterReadingRemarks WHERE IsActive=1 ORDER BY RemarksId;" />
    <asp:SqlDataSource ID="MeterReadersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MeterReaderUserId, FullName FROM MeterReadingRangeListView ORDER BY SNFrom;" />
    <ext:Panel ID="Panel1" runat="server" Title="कैफियत अनुसार मिटर रिडिङ्ग रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="SNFromHiddenField" runat="server" />
                    <ext:Hidden ID="SNToHiddenField" runat="server" />
                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" EmptyText="आर्थिक वर्ष..." DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="110">
                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MonthsComboBox" runat="server" EmptyText="महिना..." DisplayField="MonthName" ValueField="MonthSN" Width="110">
                        <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:CompositeField ID="MeterReaderCF" runat="server" FieldLabel="मिटर रिडर">
                        <Items>
                            <ext:ComboBox ID="MeterReadersComboBox" runat="server" EmptyText="मिटर रिडर..." DisplayField="FullName" ValueField="MeterReaderUserId" Width="160">
                                <Store><ext:Store ID="MeterReadersStore" runat="server" DataSourceID="MeterReadersSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="MeterReadersComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:Checkbox ID="ShowAllCheckBox" runat="server" BoxLabel="सबै">
                                <DirectEvents><Check OnEvent="ShowAllCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CF3" runat="server" FieldLabel="कैफियत">
                        <Items>
                            <ext:ComboBox ID="RemarksComboBox" runat="server" EmptyText="कैफियत..." DisplayField="Remarks" ValueField="RemarksId" Width="160">
                                <Store><ext:Store ID="MeterReadingRemarksStore" runat="server" DataSourceID="MeterReadingRemarksSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="ShowAllRemarksCheckBox" runat="server" BoxLabel="सबै कैफियत">
                                <DirectEvents><Check OnEvent="ShowAllRemarksCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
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
