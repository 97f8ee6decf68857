<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaySlipForm.aspx.cs" Inherits="IxtaBex.Sites.Payroll.PaySlipForm" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>तलब भरपाई</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthId, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM PaySlips WHERE 1=0;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="तलब भरपाई">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="500">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar1" runat="server">
                                <Items>
                                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                        <Store>
                                            <ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" />
                                        </Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:CompositeField ID="CF" runat="server" FieldLabel="महिना">
                                        <Items>
                                            <ext:ComboBox ID="MonthsComboBox" runat="server" DisplayField="MonthName" ValueField="MonthId" EmptyText="महिना छान्नुहोस्..." Width="120">
                                                <Store>
                                                    <ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" />
                                                </Store>
                                            </ext:ComboBox>
                                            <ext:Button ID="ShowReportButton" runat="server" Text="तलब भरपाई हेर्नुहोस्" Icon="Table">
                                                <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                                            </ext:Button>
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:ToolbarSeparator ID="TS5" runat="server" />
                                    <ext:Button ID="Voucher1EntryButton" runat="server" Text="तलबी भौचर १" Icon="Money" Disabled="true">
                                        <DirectEvents><Click OnEvent="Voucher1EntryButton_Click" /></DirectEvents>
                                    </ext:Button>
                                    <ext:Button ID="Voucher2EntryButton" runat="server" Text="तलबी भौचर २" Icon="Money" Disabled="true">
                                        <DirectEvents><Click OnEvent="Voucher2EntryButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="PaySlipStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="StaffName" Header="कर्मचारीको नाम" Width="180" />
                                <ext:Column DataIndex="RoleName" Header="पद" Width="120" />
                                <ext:NumberColumn DataIndex="BaseSalary" Header="तलब स्केल" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="GradeAmount" Header="ग्रेड रकम" Width="80" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="TotalWorkingDays" Header="काम गरेको दिन" Width="70" Align="Right" />
                                <ext:NumberColumn DataIndex="TotalSalary" Header="जम्मा तलब" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="ProvidentFundAdd" Header="सञ्चय कोष थप" Width="80" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="InsuranceAdd" Header="बीमा थप" Width="70" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="SpecialAllowanceAdd" Header="विशेष भत्ता" Width="80" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="FestivalAllowanceAdd" Header="चाडपर्व भत्ता" Width="80" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="TotalSalaryAllowance" Header="भत्ता सहित जम्मा" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="TotalDeductAmount" Header="जम्मा कट्टी" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="GrandTotalSalary" Header="खुद पाउने" Width="90" Align="Right" Format="0,000.00" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Application" />
</form>
</body>
</html>
