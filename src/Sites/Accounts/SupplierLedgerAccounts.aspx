<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SupplierLedgerAccounts.aspx.cs" Inherits="IxtaBex.Sites.Accounts.SupplierLedgerAccounts" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>आपूर्तिकर्ता खाता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempSuppliersReport WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SuppliersInfoSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SupplierId, SupplierName FROM SuppliersInfo WHERE IsActive=1 ORDER BY SupplierName;" />
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="आपूर्तिकर्ता खाता">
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
                                Handler="Ext.Msg.alert('आपूर्तिकर्ता खाता', 'आर्थिक वर्ष, मिति र आपूर्तिकर्ता (वा सबै आपूर्तिकर्ता) छानेर खोज्नुहोस् । भौचर हेर्न पङ्क्तिमा दुई पटक क्लिक गर्नुहोस् ।');" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="आपूर्तिकर्ता खाता" Height="420">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar1" runat="server">
                                <Items>
                                    <ext:Hidden ID="VoucherTypeHiddenField" runat="server" />
                                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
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
                                    <ext:CompositeField ID="SupplierCF" runat="server" FieldLabel="आपूर्तिकर्ता">
                                        <Items>
                                            <ext:ComboBox ID="SuppliersComboBox" runat="server" DisplayField="SupplierName" ValueField="SupplierId" Width="220"
                                                EmptyText="आपूर्तिकर्ता छान्नुहोस्...">
                                                <Store>
                                                    <ext:Store ID="SuppliersStore" runat="server" DataSourceID="SuppliersInfoSqlDataSource" />
                                                </Store>
                                            </ext:ComboBox>
                                            <ext:Checkbox ID="ShowAllSuppliersCheckBox" runat="server" BoxLabel="सबै आपूर्तिकर्ता">
                                                <DirectEvents>
                                                    <Check OnEvent="ShowAllSuppliersCheckBox_Check" />
                                                </DirectEvents>
                                            </ext:Checkbox>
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
                                <ext:Column DataIndex="VoucherDateBS" Header="मिति" Width="85" />
                                <ext:Column DataIndex="VoucherNumber" Header="भौचर नं." Width="65" />
                                <ext:Column DataIndex="SupplierName" Header="आपूर्तिकर्ता" Width="160" />
                                <ext:Column DataIndex="PanVATNumber" Header="प्यान/भ्याट नं." Width="90" />
                                <ext:Column DataIndex="AccountHeadName" Header="लेखा शिर्षक" Width="140" />
                                <ext:Column DataIndex="Particulars" Header="विवरण" Width="200" />
                                <ext:NumberColumn DataIndex="BillAmount" Header="बिल रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="VatAmount" Header="भ्याट" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="DepositedVatAmount" Header="जम्मा गरिएको भ्याट" Width="100" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="NetAmount" Header="खुद रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="TDSAmount" Header="टि.डि.एस." Width="90" Align="Right" Format="0,000.00" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.VoucherNumber); #{ShowVoucherDetailButton}.setDisabled(!(record.data.VoucherNumber > 0));" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="GridPanel1_RowDblClick" Before="return record.data.VoucherNumber > 0;" />
                        </DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="100" />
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
