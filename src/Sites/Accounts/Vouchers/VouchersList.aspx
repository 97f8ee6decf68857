<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VouchersList.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Vouchers.VouchersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>भौचरहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT JournalVoucherId, ValueDateBS, ValueDateAD, FiscalYearId, VoucherNumber, Narration, AmountInWords,
            SUM(DebitAmount) AS Amount, VoucherPreparedBy, FullName, VoucherType
            FROM JournalVoucherView WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1)
            GROUP BY JournalVoucherId, ValueDateBS, ValueDateAD, FiscalYearId, VoucherNumber, Narration, AmountInWords,
            VoucherPreparedBy, FullName, VoucherType ORDER BY VoucherNumber;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="भौचरहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ भौचर" Icon="Add">
                                <Menu>
                                    <ext:Menu ID="AddNewMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="GeneralVoucherEntryMenuItem" runat="server" Text="गोश्वारा भौचर">
                                                <DirectEvents><Click OnEvent="GeneralVoucherEntryMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="PaymentVoucherEntryMenuItem" runat="server" Text="खर्च भौचर">
                                                <DirectEvents><Click OnEvent="PaymentVoucherEntryMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="ReceiptVoucherEntryMenuItem" runat="server" Text="आम्दानी भौचर">
                                                <DirectEvents><Click OnEvent="ReceiptVoucherEntryMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="NoteEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:Button ID="CopyVoucherButton" runat="server" Text="प्रतिलिपि" Icon="PageWhite" Disabled="true">
                                <DirectEvents><Click OnEvent="CopyVoucherButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ShowVoucherDetailButton" runat="server" Text="भौचर हेर्नुहोस्" Icon="Magnifier" Disabled="true">
                                <DirectEvents><Click OnEvent="ShowVoucherDetailButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="ChequeReprintButton" runat="server" Text="चेक पुन प्रिन्ट" Icon="Printer" Disabled="true">
                                <DirectEvents><Click OnEvent="ChequeReprintButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator5" runat="server" />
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
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="सहायता" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="भौचरहरु" Height="450">
                        <TopBar>
                            <ext:Toolbar runat="server">
                                <Items>
                                    <ext:Hidden ID="CurrentFiscalYearIdHiddenField" runat="server" />
                                    <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                                    <ext:Hidden ID="VoucherTypeHiddenField" runat="server" />
                                    <ext:Hidden ID="JournalVoucherIdHiddenField" runat="server" />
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
                                    <ext:ComboBox ID="VoucherTypeComboBox" runat="server" FieldLabel="प्रकार" Width="100" Value="All">
                                        <Items>
                                            <ext:ListItem Text="सबै" Value="All" />
                                            <ext:ListItem Text="गोश्वारा" Value="गोश्वारा" />
                                            <ext:ListItem Text="खर्च" Value="खर्च" />
                                            <ext:ListItem Text="आम्दानी" Value="आम्दानी" />
                                        </Items>
                                    </ext:ComboBox>
                                    <ext:CompositeField ID="DateCompositeField" runat="server" FieldLabel="मिति देखी">
                                        <Items>
                                            <ext:NumberField ID="NepaliDateBSYearFrom" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                            <ext:Label ID="NepaliDateSepLabel1" runat="server" Text="/" />
                                            <ext:NumberField ID="NepaliDateBSMonthFrom" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                            <ext:Label ID="NepaliDateSepLabel2" runat="server" Text="/" />
                                            <ext:NumberField ID="NepaliDateBSDateFrom" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:CompositeField ID="DateToCF" runat="server" FieldLabel="सम्म">
                                        <Items>
                                            <ext:NumberField ID="NepaliDateBSYearTo" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                            <ext:Label ID="NepaliDateSepLabel3" runat="server" Text="/" />
                                            <ext:NumberField ID="NepaliDateBSMonthTo" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                            <ext:Label ID="NepaliDateSepLabel4" runat="server" Text="/" />
                                            <ext:NumberField ID="NepaliDateBSDateTo" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:Button ID="ListVouchersButton" runat="server" Text="सूची" Icon="Table">
                                        <DirectEvents><Click OnEvent="ListVouchersButton_Click" /></DirectEvents>
                                    </ext:Button>
                                    <ext:ToolbarSeparator ID="ToolbarSeparator4" runat="server" />
                                    <ext:NumberField ID="VoucherNumberField" runat="server" EmptyText="भौचर नं." Width="70" MinValue="1" />
                                    <ext:Button ID="SearchButton" runat="server" Text="खोज्नुहोस्" Icon="Find">
                                        <DirectEvents><Click OnEvent="SearchButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="VoucherNumber" Header="भौचर नं." Width="70" />
                                <ext:Column DataIndex="ValueDateBS" Header="मिति" Width="80" />
                                <ext:Column DataIndex="VoucherType" Header="प्रकार" Width="70" />
                                <ext:Column DataIndex="Narration" Header="व्यहोरा" Width="300" />
                                <ext:NumberColumn DataIndex="Amount" Header="रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="FullName" Header="तयार गर्ने" Width="120" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.VoucherNumber); #{JournalVoucherIdHiddenField}.setValue(record.data.JournalVoucherId); #{FiscalYearIdHiddenField}.setValue(record.data.FiscalYearId); #{VoucherTypeHiddenField}.setValue(record.data.VoucherType); #{EditButton}.enable(); #{DeleteButton}.enable(); #{CopyVoucherButton}.enable(); #{ShowVoucherDetailButton}.enable(); #{ChequeReprintButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="GridPanel1_RowDblClick" />
                        </DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="900" Height="560" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="ShowVoucherDetailWindow" runat="server" Modal="true" Width="900" Height="560" Hidden="true" Icon="Application" />
</form>
</body>
</html>
