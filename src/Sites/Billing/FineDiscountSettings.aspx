<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FineDiscountSettings.aspx.cs" Inherits="IxtaBex.Sites.Billing.FineDiscountSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>जरिवाना / छुट सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FineDiscountSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM FineDiscountSettingsView ORDER BY SettingId;" />
    <asp:SqlDataSource ID="OtherTariffSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings WHERE IsActive=1 AND OtherTariffSettingId > 4 ORDER BY TariffName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ढिला भुक्तानीको जरिवाना / छिटो भुक्तानीको छुट">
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
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="DayCF" runat="server" FieldLabel="दिन देखि / सम्म">
                                <Items>
                                    <ext:NumberField ID="DayFromField" runat="server" ReadOnly="true" Width="70" />
                                    <ext:NumberField ID="DayToField" runat="server" Width="70" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="PercentageCompositeField" runat="server" FieldLabel="छुट / जरिवाना">
                                <Items>
                                    <ext:Checkbox ID="DiscountCheckBox" runat="server" BoxLabel="छुट">
                                        <DirectEvents><Check OnEvent="DiscountCheckBox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                    <ext:NumberField ID="DiscountPercentageNumberField" runat="server" EmptyText="छुट %" Width="70" Disabled="true" />
                                    <ext:Checkbox ID="NoDiscountToMinUnitCheckBox" runat="server" BoxLabel="न्युनतम युनिटमा छुट नदिने" Disabled="true" />
                                    <ext:Checkbox ID="FineCheckbox" runat="server" BoxLabel="जरिवाना">
                                        <DirectEvents><Check OnEvent="FineCheckbox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                    <ext:NumberField ID="FinePercentageNumberField" runat="server" EmptyText="जरिवाना %" Width="70" Disabled="true" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ParticularsCF" runat="server" FieldLabel="थप शुल्क">
                                <Items>
                                    <ext:ComboBox ID="ParticularsComboBox" runat="server" DisplayField="TariffName" ValueField="OtherTariffSettingId" Disabled="true" Width="200">
                                        <Store><ext:Store ID="OtherTariffSettingsStore" runat="server" DataSourceID="OtherTariffSettingsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="ParticularsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:TextField ID="AmountTextField" runat="server" ReadOnly="true" Disabled="true" Width="80" />
                                    <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.Save();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="थप्नुहोस् (F2)" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="300">
                        <Store>
                            <ext:Store ID="FineDiscountSettingsStore" runat="server" DataSourceID="FineDiscountSettingsSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="DayFrom" Header="दिन देखि" Width="70" Align="Right" />
                                <ext:Column DataIndex="DayTo" Header="दिन सम्म" Width="70" Align="Right" />
                                <ext:NumberColumn DataIndex="DiscountPercent" Header="छुट %" Width="70" Align="Right" Format="0.00" />
                                <ext:NumberColumn DataIndex="FinePercent" Header="जरिवाना %" Width="80" Align="Right" Format="0.00" />
                                <ext:Column DataIndex="TariffName" Header="थप शुल्क" Width="150" />
                                <ext:CheckColumn DataIndex="NoDiscountForMinUnit" Header="न्युनतममा छुट नदिने" Width="110" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveFineDiscountSettings(record.data.SettingId);" />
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
