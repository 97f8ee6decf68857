<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BillRateSettingAddModify.aspx.cs" Inherits="IxtaBex.Sites.Billing.BillRateSettings.BillRateSettingAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>युनिट महशुल</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="UnitTariffSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM UnitTariffSettingView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="TapTypesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapTypes WHERE IsActive=1 ORDER BY Id;" />
    <asp:SqlDataSource ID="PipeSizesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM PipeSizes WHERE IsActive=1 ORDER BY Id;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="OrderIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="CF1" runat="server" FieldLabel="धाराको प्रकार / पाईप">
                                <Items>
                                    <ext:ComboBox ID="TapTypesComboBox" runat="server" DisplayField="Name" ValueField="Id" EmptyText="धाराको प्रकार">
                                        <Store><ext:Store ID="TapTypesStore" runat="server" DataSourceID="TapTypesSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="TapTypesComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="PipeSizesComboBox" runat="server" DisplayField="Name" ValueField="Id" EmptyText="पाईपको साईज">
                                        <Store><ext:Store ID="PipeSizesStore" runat="server" DataSourceID="PipeSizesSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="PipeSizesComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CF2" runat="server" FieldLabel="महशुल / युनिट">
                                <Items>
                                    <ext:ComboBox ID="ChargeTypeComboBox" runat="server" EmptyText="महशुलको प्रकार">
                                        <Items>
                                            <ext:ListItem Text="न्युनतम" Value="1" />
                                            <ext:ListItem Text="प्रतियुनिट" Value="2" />
                                        </Items>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="UnitFromField" runat="server" ReadOnly="true" Width="70" />
                                    <ext:NumberField ID="UnitToField" runat="server" EmptyText="सम्म" Width="70" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="RateDiscountCF" runat="server" FieldLabel="दर / छुट">
                                <Items>
                                    <ext:NumberField ID="RatePerUnitField" runat="server" EmptyText="दर" Width="90" />
                                    <ext:Checkbox ID="AllowDiscount" runat="server" BoxLabel="छुट">
                                        <DirectEvents><Check OnEvent="AllowDiscount_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                    <ext:NumberField ID="DiscountPercentNumberField" runat="server" EmptyText="छुट %" Width="70" Disabled="true" />
                                    <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.Save();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="स्ल्याब थप्नुहोस् (F2)" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="280">
                        <Store>
                            <ext:Store ID="UnitTariffSettingsStore" runat="server" DataSourceID="UnitTariffSettingsSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ChargeType" Header="महशुलको प्रकार" Width="110" />
                                <ext:NumberColumn DataIndex="StartingUnit" Header="युनिट देखि" Width="80" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="EndingUnit" Header="युनिट सम्म" Width="80" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="RatePerUnit" Header="दर" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="DiscountPercent" Header="छुट %" Width="70" Align="Right" Format="0.00" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveUnitTariffSetting(record.data.UnitTariffSettingId);" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
