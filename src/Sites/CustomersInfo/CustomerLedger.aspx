<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerLedger.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerLedger" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक लेजर</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="LedgerSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempLedgerPrintWithCumulative WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="AdditionalLedgerSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" />
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
    <ext:Hidden ID="ReceiptNumberHiddenField" runat="server" />
    <ext:Panel ID="CustomerLedgerPanel" runat="server" Border="false">
        <Items>
            <ext:TableLayout ID="CenterTableLayout" runat="server" Columns="1">
                <Items>
                    <ext:FormPanel ID="LedgerPanel" runat="server" Border="false">
                        <TopBar>
                            <ext:Toolbar ID="TB1" runat="server">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="120">
                                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:Button ID="ShowLedgerButton" runat="server" Text="लेजर देखाउनुहोस्" Icon="Table">
                                        <DirectEvents><Click OnEvent="ShowLedgerButton_Click" /></DirectEvents>
                                    </ext:Button>
                                    <ext:ToolbarSeparator ID="TBS1" runat="server" />
                                    <ext:Button ID="PrintLedgerButton" runat="server" Text="प्रिन्ट" Icon="Printer">
                                        <DirectEvents><Click OnEvent="PrintLedgerButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Items>
                            <ext:GridPanel ID="LedgerGridPanel" runat="server" Height="420">
                                <Store><ext:Store ID="LedgerStore" runat="server" DataSourceID="LedgerSqlDataSource" /></Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:Column DataIndex="SN" Header="क्र.सं." Width="45" />
                                        <ext:Column DataIndex="DateBS" Header="मिति" Width="85" />
                                        <ext:Column DataIndex="Particulars" Header="विवरण" Width="220" />
                                        <ext:NumberColumn DataIndex="PayableAmount" Header="तिर्नुपर्ने" Width="90" Align="Right" Format="0,000.00" />
                                        <ext:NumberColumn DataIndex="PaidAmount" Header="तिरेको" Width="90" Align="Right" Format="0,000.00" />
                                        <ext:NumberColumn DataIndex="CumulativeBalance" Header="बाँकी" Width="90" Align="Right" Format="0,000.00" />
                                        <ext:Column DataIndex="Remarks" Header="कैफियत" Width="150" />
                                    </Columns>
                                </ColumnModel>
                            </ext:GridPanel>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:TableLayout>
        </Items>
    </ext:Panel>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" />
</form>
</body>
</html>
