<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdvanceDepositDiscountSettings.aspx.cs" Inherits="IxtaBex.Sites.Billing.AdvanceDepositDiscountSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>अग्रिम जम्मा छुट सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="AdvnaceDepositDiscountSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM AdvanceDepositDiscountSettings ORDER BY AdvanceDepositDiscountSettingsId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="अग्रिम जम्मामा छुट">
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
                            <ext:Hidden ID="OrderIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="CF2" runat="server" FieldLabel="रकम देखि / सम्म">
                                <Items>
                                    <ext:NumberField ID="AmountFromField" runat="server" ReadOnly="true" Width="90" />
                                    <ext:NumberField ID="AmountToField" runat="server" Width="90" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CF" runat="server" FieldLabel="छुट %">
                                <Items>
                                    <ext:NumberField ID="DiscountPercentNumberField" runat="server" Width="70" />
                                    <ext:Checkbox ID="NoDiscountToMinUnitCheckBox" runat="server" BoxLabel="न्युनतम युनिटमा छुट नदिने" />
                                    <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.Save();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="थप्नुहोस् (F2)" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="300">
                        <Store>
                            <ext:Store ID="AdvnaceDepositDiscountStore" runat="server" DataSourceID="AdvnaceDepositDiscountSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:NumberColumn DataIndex="AmountFrom" Header="रकम देखि" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="AmountTo" Header="रकम सम्म" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="DiscountPercent" Header="छुट %" Width="70" Align="Right" Format="0.00" />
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
                            <Command Handler="Ext.net.DirectMethods.RemoveAdvanceDepositDiscountSettings(record.data.AdvanceDepositDiscountSettingsId);" />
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
