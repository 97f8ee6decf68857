<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerCategorizationsList.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerCategorizations.CustomerCategorizationsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक वर्गीकरण</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="CustomerSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM CustomerCategorizationView ORDER BY CategorizationName, MeterReadingSN;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ग्राहक वर्गीकरण">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="AddNewButton" Html="नयाँ ग्राहक वर्गीकरणमा थप्नुहोस्" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:ToolTip ID="ToolTip2" runat="server" Target="EditButton" Html="क्र.सं. सम्पादन गर्नुहोस्" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true">
                                <Menu>
                                    <ext:Menu ID="DeleteMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="RemoveCustomerFromCategorization" runat="server" Text="ग्राहकलाई वर्गीकरणबाट हटाउनुहोस्" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                                            <ext:ToolTip ID="ToolTip3" runat="server" Target="RemoveCustomerFromCategorization" Html="छानेको ग्राहक मात्र" />
                                            <ext:MenuItem ID="RemoveCategorization" runat="server" Text="पुरै वर्गीकरण हटाउनुहोस्" Handler="Ext.net.DirectMethods.ConfirmBox2();" />
                                            <ext:ToolTip ID="ToolTip4" runat="server" Target="RemoveCategorization" Html="छानेको वर्गीकरणका सबै ग्राहक" />
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsSystemDefaultHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="CategorizationNameHiddenField" runat="server" />
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="ग्राहकहरुलाई मिटर रिडिङ्गको लागि समूहमा राख्नुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" EmptyText="ग्राहक कोड..." Width="100" />
                                    <ext:TextField ID="CategorizationNameTextField" runat="server" EmptyText="वर्गीकरणको नाम..." Width="160" />
                                    <ext:Button ID="SearchButton" runat="server" Text="खोज्नुहोस्" Icon="Zoom" Handler="Ext.net.DirectMethods.SearchRecord();" />
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="CustomerStore" runat="server" DataSourceID="CustomerSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="CategorizationName" Header="वर्गीकरण" Width="150" />
                                <ext:Column DataIndex="MeterReadingSN" Header="क्र.सं." Width="60" />
                                <ext:Column DataIndex="CustomerCode" Header="ग्राहक कोड" Width="80" />
                                <ext:Column DataIndex="CustomerName" Header="ग्राहकको नाम" Width="180" />
                                <ext:Column DataIndex="Address" Header="ठेगाना" Width="200" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.CustomerCategorizationId); #{CategorizationNameHiddenField}.setValue(record.data.CategorizationName); #{CustomerIdHiddenField}.setValue(record.data.CustomerId); #{EditButton}.enable(); #{DeleteButton}.enable();" />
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
        <ext:KeyBinding Keys="ENTER" Handler="Ext.net.DirectMethods.SearchRecord();" />
    </ext:KeyMap>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="600" Height="300" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{CustomerStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
