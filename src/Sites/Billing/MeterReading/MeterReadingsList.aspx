<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingsList.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मिटर रिडिङ</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MeterReadingSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM MeterReadingEntryView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="मिटर रिडिङ">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="AddNewButton" Html="नयाँ मिटर रिडिङ (F2)" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:ToolTip ID="ToolTip2" runat="server" Target="EditButton" Html="छानिएको रिडिङ सम्पादन गर्नुहोस्" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsSystemDefaultHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="भुक्तानी भईसकेको वा पछिल्लो रिडिङ भएको महिना हटाउन मिल्दैन ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:Hidden ID="CustomerCodeHiddenField" runat="server" />
                                    <ext:Hidden ID="PaymentStatusHiddenField" runat="server" />
                                    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId">
                                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" FieldLabel="ग्राहक नं." Width="180" />
                                    <ext:Button ID="ListAllButton" runat="server" Text="सूची" Icon="Table" Handler="Ext.net.DirectMethods.ListAllRecords();" />
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="MeterReadingStore" runat="server" DataSourceID="MeterReadingSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="FiscalYearName" Header="आ.व." Width="70" />
                                <ext:Column DataIndex="MonthName" Header="महिना" Width="70" />
                                <ext:Column DataIndex="MeterReadingDateBS" Header="मिति" Width="90" />
                                <ext:Column DataIndex="CustomerCode" Header="ग्राहक नं." Width="70" />
                                <ext:Column DataIndex="CustomerName" Header="ग्राहकको नाम" Width="150" />
                                <ext:NumberColumn DataIndex="PreviousUnit" Header="साविक" Width="60" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="CurrentUnit" Header="हाल" Width="60" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="TotalUnit" Header="खपत" Width="60" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="TotalAmount" Header="महशुल" Width="80" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="PaidAmountFromAdvance" Header="अग्रिमबाट" Width="80" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="Discount" Header="छुट" Width="60" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="TotalAmountToPay" Header="तिर्नुपर्ने" Width="80" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="TapStatusName" Header="धाराको अवस्था" Width="90" />
                                <ext:Column DataIndex="PaymentStatus" Header="भुक्तानी" Width="60" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="120" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.MeterReadingEntryId); #{CustomerCodeHiddenField}.setValue(record.data.CustomerCode); #{PaymentStatusHiddenField}.setValue(record.data.PaymentStatus); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners><RowDblClick Handler="Ext.net.DirectMethods.Edit();" /></Listeners>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.AddNew();" />
    </ext:KeyMap>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="800" Height="500" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{MeterReadingStore}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="ConfirmationWindow" runat="server" Modal="true" Width="400" Height="250" Hidden="true" Icon="Key">
        <Listeners><Hide Handler="#{MeterReadingStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
