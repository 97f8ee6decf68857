<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ItemsList.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryItems.ItemsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सामाग्री दाखिला</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT PurchaseRecordId, DateAD, DateBS, PurchaseType, PurchaseNumber, BillNumber, SupplierName, Remarks, ItemType, SUM(Quantity * Rate) AS TotalAmount, PurchaseRecordNumber FROM PurchaseRecordsView WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1) GROUP BY PurchaseRecordId, DateAD, DateBS, PurchaseType, ItemType, PurchaseNumber, BillNumber, SupplierName, Remarks, PurchaseRecordNumber ORDER BY DateAD, PurchaseRecordNumber;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सामाग्री/सम्पत्ति दाखिला">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ दाखिला" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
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
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="ShowButton" runat="server" Text="प्रिन्ट" Icon="Printer" Disabled="true">
                                <DirectEvents><Click OnEvent="ShowButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="आर्थिक वर्ष र प्रकार छानी 'सुची' थिच्नुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="सामाग्री/सम्पत्ति दाखिला">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="200">
                                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="TypeComboBox" runat="server" FieldLabel="प्रकार" Width="220" Value="0">
                                        <Items>
                                            <ext:ListItem Text="सबै" Value="0" />
                                            <ext:ListItem Text="खरिद आदेश" Value="1" />
                                            <ext:ListItem Text="कोटेशन" Value="2" />
                                            <ext:ListItem Text="टेण्डर" Value="3" />
                                            <ext:ListItem Text="अनुदान" Value="4" />
                                            <ext:ListItem Text="अन्य श्रोत" Value="5" />
                                        </Items>
                                    </ext:ComboBox>
                                    <ext:Button ID="ListButton" runat="server" Text="सुची" Icon="Magnifier">
                                        <DirectEvents><Click OnEvent="ListButton_Click" /></DirectEvents>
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
                                <ext:Column DataIndex="PurchaseRecordNumber" Header="दाखिला नं." Width="80" />
                                <ext:Column DataIndex="DateBS" Header="मिति" Width="90" />
                                <ext:Column DataIndex="PurchaseType" Header="प्रकार" Width="60" />
                                <ext:Column DataIndex="PurchaseNumber" Header="आदेश/कोटेशन नं." Width="100" />
                                <ext:Column DataIndex="BillNumber" Header="बिल नं." Width="90" />
                                <ext:Column DataIndex="SupplierName" Header="आपूर्तिकर्ता" Width="180" />
                                <ext:NumberColumn DataIndex="TotalAmount" Header="जम्मा रकम" Width="110" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="200" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.PurchaseRecordId); #{EditButton}.enable(); #{ShowButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents><RowDblClick OnEvent="EditButton_Click" /></DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
