<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BillRateSettingsList.aspx.cs" Inherits="IxtaBex.Sites.Billing.BillRateSettings.BillRateSettingsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>युनिट महशुल सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM UnitTariffSettingView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="TapTypesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapTypes WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="PipeSizesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM PipeSizes WHERE IsActive=1 ORDER BY Id;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="युनिट महशुल सेटिङ्ग">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="AddNewButton" Html="नयाँ महशुल स्ल्याब थप्नुहोस् (F2)" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsSystemDefaultHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="धाराको प्रकार र पाईपको साईज छानी सूची हेर्नुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ComboBox ID="TapTypesComboBox" runat="server" FieldLabel="धाराको प्रकार" DisplayField="Name" ValueField="Id" EmptyText="छान्नुहोस्">
                                        <Store><ext:Store ID="TapTypesStore" runat="server" DataSourceID="TapTypesSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="PipeSizesComboBox" runat="server" FieldLabel="पाईपको साईज" DisplayField="Name" ValueField="Id" EmptyText="छान्नुहोस्">
                                        <Store><ext:Store ID="PipeSizesStore" runat="server" DataSourceID="PipeSizesSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:Button ID="ListButton" runat="server" Text="सूची" Icon="Table">
                                        <DirectEvents><Click OnEvent="ListButton_Click" /></DirectEvents>
                                    </ext:Button>
                                    <ext:ToolbarSeparator ID="TS1" runat="server" />
                                    <ext:Button ID="ApplyNewRateButton" runat="server" Text="नयाँ दर लागु गर्नुहोस्" Icon="Accept" Disabled="true">
                                        <DirectEvents><Click OnEvent="ApplyNewRateButton_Click" /></DirectEvents>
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
                                <ext:Column DataIndex="TapTypeName" Header="धाराको प्रकार" Width="130" />
                                <ext:Column DataIndex="PipeSizeName" Header="पाईपको साईज" Width="110" />
                                <ext:Column DataIndex="ChargeType" Header="महशुलको प्रकार" Width="110" />
                                <ext:NumberColumn DataIndex="StartingUnit" Header="युनिट देखि" Width="80" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="EndingUnit" Header="युनिट सम्म" Width="80" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="RatePerUnit" Header="दर" Width="90" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="RateField" runat="server" /></Editor>
                                </ext:NumberColumn>
                                <ext:NumberColumn DataIndex="DiscountPercent" Header="छुट %" Width="70" Align="Right" Format="0.00" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.UnitTariffSettingId);" />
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
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.AddNew();" />
    </ext:KeyMap>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="750" Height="500" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
