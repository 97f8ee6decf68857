<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UsersList.aspx.cs" Inherits="IxtaBex.Sites.Users.UsersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>उपयोगकर्ताहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="UsersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM [UsersView] ORDER BY UserId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="उपयोगकर्ताहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="UserAdd">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="UserEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:ComboBox ID="SearchComboBox" runat="server" StoreID="UsersStore" DisplayField="UserName" ValueField="UserId"
                                EmptyText="उपयोगकर्ता खोज्नुहोस्..." Width="200">
                                <Listeners>
                                    <Select Handler="#{SelectedDataIdHiddenField}.setValue(this.getValue()); #{EditButton}.enable();" />
                                </Listeners>
                            </ext:ComboBox>
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="UsersStore" runat="server" DataSourceID="UsersSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="UserName" Header="उपयोगकर्ताको नाम" Width="130" />
                                <ext:Column DataIndex="FullName" Header="पुरा नाम" Width="180" />
                                <ext:Column DataIndex="RoleName" Header="पद" Width="120" />
                                <ext:Column DataIndex="ContactNumber" Header="सम्पर्क नं." Width="100" />
                                <ext:Column DataIndex="EmailAddress" Header="इमेल" Width="160" />
                                <ext:CheckColumn DataIndex="Status" Header="सक्रिय" Width="60" />
                                <ext:CheckColumn DataIndex="IsOnline" Header="अनलाइन" Width="60" />
                                <ext:CommandColumn Header="लग आउट" Width="90">
                                    <Commands>
                                        <ext:GridCommand CommandName="Logout" Text="लग आउट गर्नुहोस्" Icon="DoorOut" />
                                    </Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.UserId); #{StatusHiddenField}.setValue(record.data.Status); #{EditButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="EditButton_Click" />
                            <Command OnEvent="LogoutUser_Click" Before="return command == 'Logout';">
                                <ExtraParams>
                                    <ext:Parameter Name="UserId" Value="record.data.UserId" Mode="Raw" />
                                </ExtraParams>
                            </Command>
                        </DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="720" Height="480" Hidden="true" Icon="User">
        <Listeners><Hide Handler="#{UsersStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
