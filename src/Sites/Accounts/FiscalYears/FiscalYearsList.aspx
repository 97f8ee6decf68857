<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FiscalYearsList.aspx.cs" Inherits="IxtaBex.Sites.Accounts.FiscalYears.FiscalYearsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>आर्थिक वर्षहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // The confirm boxes call these after 'yes': post the buttons' click without asking again.
        Ext.onReady(function () {
            Ext.net.DirectMethods.FiscalClosingButton_Click = function () { Ext.net.post('FiscalClosingButton', 'click', {}); };
            Ext.net.DirectMethods.StoreClosingButton_Click = function () { Ext.net.post('StoreClosingButton', 'click', {}); };
        });
    </script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM [FiscalYears] ORDER BY IsActive DESC, FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="आर्थिक वर्षहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="FiscalClosingButton" runat="server" Text="आ.व. बन्द" Icon="Lock" Disabled="true">
                                <DirectEvents><Click OnEvent="FiscalClosingButton_Click" Before="Ext.net.DirectMethods.ConfirmFiscalClosingBox(); return false;" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="StoreClosingButton" runat="server" Text="स्टोर बन्द" Icon="Lock" Disabled="true">
                                <DirectEvents><Click OnEvent="StoreClosingButton_Click" Before="Ext.net.DirectMethods.ConfirmStoreFiscalClosingBox(); return false;" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="SelectedDataValueHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalCloseStatusHiddenField" runat="server" />
                            <ext:Hidden ID="StoreCloseStatusHF" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="TBAccountHeadIdHiddenField" runat="server" />
                            <ext:Hidden ID="OpeningBalanceHiddenField" runat="server" />
                            <ext:Hidden ID="DebitAmountHiddenField" runat="server" />
                            <ext:Hidden ID="CreditAmountHiddenField" runat="server" />
                            <ext:Hidden ID="ValueDateADHiddenField" runat="server" />
                            <ext:Hidden ID="TotalAmountHiddenField" runat="server" />
                            <ext:Hidden ID="NetAmountHiddenField" runat="server" />
                            <ext:Hidden ID="MasterAccountHeadIdHiddenField" runat="server" />
                            <ext:Hidden ID="ParentAccountHeadIdHiddenField" runat="server" />
                            <ext:Hidden ID="ParentAccountHeadNameHiddenField" runat="server" />
                            <ext:ComboBox ID="SearchComboBox" runat="server" StoreID="Store1" DisplayField="FiscalYearName" ValueField="FiscalYearId"
                                EmptyText="आ.व. खोज्नुहोस्..." Width="200">
                                <Listeners>
                                    <Select Handler="#{SelectedDataIdHiddenField}.setValue(record.data.FiscalYearId); #{StatusHiddenField}.setValue(record.data.IsActive); #{FiscalCloseStatusHiddenField}.setValue(record.data.IsClosed); #{StoreCloseStatusHF}.setValue(record.data.IsStoreClosed); #{EditButton}.enable(); #{FiscalClosingButton}.enable(); #{StoreClosingButton}.enable();" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="निष्क्रिय आ.व. लाई मात्र बन्द गर्न सकिन्छ ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="FiscalYearName" Header="आर्थिक वर्ष" Width="120" />
                                <ext:Column DataIndex="StartDateNep" Header="शुरु मिति" Width="100" />
                                <ext:Column DataIndex="EndDateNep" Header="अन्तिम मिति" Width="100" />
                                <ext:Column DataIndex="FiscalYearRank" Header="क्रम" Width="60" />
                                <ext:CheckColumn DataIndex="IsActive" Header="सक्रिय" Width="60" />
                                <ext:CheckColumn DataIndex="IsClosed" Header="हिसाब बन्द" Width="80" />
                                <ext:CheckColumn DataIndex="IsStoreClosed" Header="स्टोर बन्द" Width="80" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.FiscalYearId); #{SelectedDataValueHiddenField}.setValue(record.data.FiscalYearName); #{StatusHiddenField}.setValue(record.data.IsActive); #{FiscalCloseStatusHiddenField}.setValue(record.data.IsClosed); #{StoreCloseStatusHF}.setValue(record.data.IsStoreClosed); #{EditButton}.enable(); #{FiscalClosingButton}.enable(); #{StoreClosingButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="520" Height="300" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
