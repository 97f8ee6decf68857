<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryLedger.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryItems.InventoryLedger" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>जिन्सी खाता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE ItemType=1 AND IsActive=1 AND IsParentItem=0 ORDER BY StockItemName;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempStockLedgerWithCumulative WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="जिन्सी खाता">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store><ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                                <DirectEvents><Select OnEvent="FiscalYearComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="DateCompositeField" runat="server" FieldLabel="मिति देखी">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYearFrom" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonthFrom" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDateFrom" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                    <ext:Label ID="Label3" runat="server" Text="सम्म" />
                                    <ext:NumberField ID="NepaliDateBSYearTo" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label4" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonthTo" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label5" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDateTo" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="StockItemsComboBox" runat="server" FieldLabel="सामाग्री" DisplayField="StockItemName" ValueField="StockItemId" Width="200" EmptyText="सामाग्री छान्नुहोस्...">
                                <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Button ID="SearchButton" runat="server" Text="खोज्नुहोस्" Icon="Magnifier">
                                <DirectEvents><Click OnEvent="SearchButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="PrintPreviewButton" runat="server" Text="प्रिन्ट" Icon="Printer">
                                <DirectEvents><Click OnEvent="PrintPreviewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ExportButton" runat="server" Text="निर्यात" Icon="PageSave">
                                <Menu>
                                    <ext:Menu ID="ExportMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="ExcelExport" runat="server" Text="एक्सेल (XLS)" Icon="PageExcel">
                                                <DirectEvents><Click OnEvent="ToExcel" IsUpload="true" Before="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" /></DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="PdfExport" runat="server" Text="पीडीएफ (PDF)" Icon="PageWhiteAcrobat">
                                                <DirectEvents><Click OnEvent="ToPdf" IsUpload="true" Before="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" /></DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="जिन्सी खाता">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:Column DataIndex="SN" Header="क्र.सं." Width="50" />
                                <ext:Column DataIndex="DateBS" Header="मिति" Width="90" />
                                <ext:Column DataIndex="Particulars" Header="विवरण" Width="250" />
                                <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="70" />
                                <ext:NumberColumn DataIndex="PurchasedQuantity" Header="आम्दानी परिमाण" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="PurchasedAmount" Header="आम्दानी रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="ExpensesQuantity" Header="खर्च परिमाण" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="ExpensesAmount" Header="खर्च रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="CumulativeBalanceQuantity" Header="बाँकी परिमाण" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="CumulativeBalanceAmount" Header="बाँकी रकम" Width="100" Align="Right" Format="0,000.00" />
                            </Columns>
                        </ColumnModel>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
