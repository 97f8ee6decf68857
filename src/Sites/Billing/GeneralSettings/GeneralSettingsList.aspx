<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GeneralSettingsList.aspx.cs" Inherits="IxtaBex.Sites.Billing.GeneralSettings.GeneralSettingsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सामान्य सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TapTypes WHERE 1=0;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="धाराको प्रकार, प्रयोजन र पाईपको साईज">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:ComboBox ID="SettingsTypeComboBox" runat="server" FieldLabel="सेटिङ्गको प्रकार" EmptyText="छान्नुहोस्">
                                <Items>
                                    <ext:ListItem Text="धाराको प्रकार" Value="TapType" />
                                    <ext:ListItem Text="धाराको प्रयोजन" Value="TapUsage" />
                                    <ext:ListItem Text="पाईपको साईज" Value="PipeSize" />
                                </Items>
                                <DirectEvents><Select OnEvent="SettingsTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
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
                                <ext:Column DataIndex="Name" Header="नाम" Width="250" />
                                <ext:CheckColumn DataIndex="IsActive" Header="सक्रिय" Width="60" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.Id); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners><RowDblClick Handler="Ext.net.DirectMethods.Edit();" /></Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="500" Height="250" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
