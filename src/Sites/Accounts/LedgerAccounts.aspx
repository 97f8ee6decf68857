<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LedgerAccounts.aspx.cs" Inherits="IxtaBex.Sites.Accounts.LedgerAccounts" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>लेखा खाता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempAccountLedgers WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="AccountHeadSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM [AccountHeadView] WHERE IsActive=1 ORDER BY AccountHeadName;" />
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="लेखा खाता">
                <TopBar>
                    <ext:Toolbar ID="Toolbar12" runat="server">
                        <Items>
                            <ext:Button ID="ExportButton" runat="server" Text="निर्यात" Icon="PageSave">
                                <Menu>
                                    <ext:Menu ID="ExportMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="ExcelExport" runat="server" Text="एक्सेल (XLS)" Icon="PageExcel">
                                                <DirectEvents>
                                                    <Click OnEvent="ToExcel" IsUpload="true" Before="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="PdfExport" runat="server" Text="पीडीएफ (PDF)" Icon="PageWhiteAcrobat">
                                                <DirectEvents>
                                                    <Click OnEvent="ToPdf" IsUpload="true" Before="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ShowVoucherDetailButton" runat="server" Text="भौचर हेर्नुहोस्" Icon="ApplicationForm" Disabled="true">
                                <DirectEvents>
                                    <Click OnEvent="ShowVoucherDetailButton_Click" />
                                </DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="PrintPreviewButton" runat="server" Text="प्रिन्ट" Icon="Printer">
                                <DirectEvents>
                                    <Click OnEvent="PrintPreviewButton_Click" />
                                </DirectEvents>
                            </ext:Button>
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help"
                                Handler="Ext.Msg.alert('लेखा खाता', 'आर्थिक वर्ष, मिति र लेखा शिर्षक छानेर खोज्नुहोस् । भौचर हेर्न पङ्क्तिमा दुई पटक क्लिक गर्नुहोस् ।');" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="लेखा खाता" Height="420">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar1" runat="server">
                                <Items>
                                    <ext:Hidden ID="VoucherTypeHiddenField" runat="server" />
                                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                                    <ext:Hidden ID="MasterAccountHeadIdHiddenField" runat="server" />
                                    <ext:Hidden ID="AccountHeadIdHiddenField" runat="server" />
                                    <ext:Hidden ID="AccountHeadNameHiddenField" runat="server" />
                                    <ext:Hidden ID="NameHiddenField" runat="server" />
                                    <ext:Hidden ID="AddressHiddenField" runat="server" />
                                    <ext:Hidden ID="ContactNumberHiddenField" runat="server" />
                                    <ext:Hidden ID="RemarksHiddenField" runat="server" />
                                    <ext:Hidden ID="CumulativeBalanceHiddenField" runat="server" />
                                    <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                        <Store>
                                            <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                        </Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                        <DirectEvents>
                                            <Select OnEvent="FiscalYearComboBox_Select" />
                                        </DirectEvents>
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
                                    <ext:ComboBox ID="AccountHeadComboBox" runat="server" FieldLabel="लेखा शिर्षक" DisplayField="AccountHeadName" ValueField="AccountHeadId" Width="220"
                                        EmptyText="लेखा शिर्षक छान्नुहोस्...">
                                        <Store>
                                            <ext:Store ID="AccountHeadStore" runat="server" DataSourceID="AccountHeadSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:CompositeField ID="FilterCF" runat="server">
                                        <Items>
                                            <ext:Checkbox ID="HideOpeningBalanceCheckBox" runat="server" BoxLabel="सुरु मौज्दात नदेखाउने" />
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:CompositeField ID="ButtonCF" runat="server">
                                        <Items>
                                            <ext:Button ID="ShowReportButton" runat="server" Text="खोज्नुहोस्" Icon="Magnifier">
                                                <DirectEvents>
                                                    <Click OnEvent="SearchButton_Click" Before="showMask();" />
                                                </DirectEvents>
                                            </ext:Button>
                                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                                            <ext:Button ID="Button1" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                                        </Items>
                                    </ext:CompositeField>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ValueDate" Header="मिति" Width="85" />
                                <ext:Column DataIndex="VoucherNumber" Header="भौचर नं." Width="65" />
                                <ext:Column DataIndex="VoucherType" Header="भौचरको प्रकार" Width="90" />
                                <ext:Column DataIndex="Particulars" Header="विवरण" Width="260" />
                                <ext:NumberColumn DataIndex="DebitAmount" Header="डेबिट" Width="110" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="CreditAmount" Header="क्रेडिट" Width="110" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="CumulativeBalanceAmount" Header="बाँकी" Width="120" Align="Right" Format="0,000.00" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.VoucherNumber); #{VoucherTypeHiddenField}.setValue(record.data.VoucherType); #{ShowVoucherDetailButton}.setDisabled(!(record.data.VoucherNumber > 0));" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="GridPanel1_RowDblClick" Before="return record.data.VoucherNumber > 0;" />
                        </DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="100">
                                <Items>
                                    <ext:DisplayField ID="DebitTotalField" runat="server" FieldLabel="डेबिट जम्मा" />
                                    <ext:ToolbarSeparator ID="TBS" runat="server" />
                                    <ext:DisplayField ID="CreditTotalField" runat="server" FieldLabel="क्रेडिट जम्मा" />
                                    <ext:ToolbarSeparator ID="ToolbarSeparator5" runat="server" />
                                    <ext:DisplayField ID="BalanceTotalField" runat="server" FieldLabel="बाँकी" />
                                </Items>
                            </ext:PagingToolbar>
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="ShowVoucherDetailWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" Icon="ApplicationForm" />
</form>
</body>
</html>
