<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OtherRepairsList.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.TapRepairs.OtherRepairsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>अन्य मर्मत</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="OtherRepairSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TapRepairView WHERE IsCompleted=0 ORDER BY TapRepairId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="अन्य मर्मत">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="AddNewButton" Html="नयाँ मर्मत विवरण" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:ToolTip ID="ToolTip2" runat="server" Target="EditButton" Html="मर्मत विवरण सम्पादन" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsSystemDefaultHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="पूरा नभएका मर्मत पहिले देखिन्छन् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                        <Store><ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="ListTypeComboBox" runat="server" Width="120" Value="0">
                                        <Items>
                                            <ext:ListItem Text="बाँकी" Value="0" />
                                            <ext:ListItem Text="पूरा भएका" Value="1" />
                                        </Items>
                                    </ext:ComboBox>
                                    <ext:Button ID="ShowButton" runat="server" Text="देखाउनुहोस्" Icon="Zoom" Handler="Ext.net.DirectMethods.ShowRecord();" />
                                    <ext:ToolbarSeparator ID="TS1" runat="server" />
                                    <ext:Button ID="ListAllButton" runat="server" Text="बाँकी सबै" Icon="Table" Handler="Ext.net.DirectMethods.ShowRecord();" />
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="TapRepairStore" runat="server" DataSourceID="OtherRepairSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ComplainDateBS" Header="उजुरी मिति" Width="85" />
                                <ext:Column DataIndex="RepairDescription" Header="मर्मत विवरण" Width="200" />
                                <ext:Column DataIndex="CustomerCode" Header="ग्राहक कोड" Width="70" />
                                <ext:Column DataIndex="CustomerName" Header="ग्राहकको नाम" Width="160" />
                                <ext:Column DataIndex="Address" Header="ठेगाना" Width="160" />
                                <ext:Column DataIndex="ComplainTypeName" Header="उजुरीको प्रकार" Width="130" />
                                <ext:Column DataIndex="StaffName" Header="मर्मत गर्ने" Width="120" />
                                <ext:Column DataIndex="RepairDateBS" Header="मर्मत मिति" Width="85" />
                                <ext:CheckColumn DataIndex="IsCompleted" Header="पूरा" Width="50" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.TapRepairId); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <RowDblClick Handler="Ext.net.DirectMethods.Edit();" />
                        </Listeners>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="ENTER" Handler="Ext.net.DirectMethods.ShowRecord();" />
    </ext:KeyMap>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="850" Height="600" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{TapRepairStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
