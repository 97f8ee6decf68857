<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CreditSalesEntry.aspx.cs" Inherits="IxtaBex.Sites.Billing.CreditSalesEntry" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>उधारो बिक्री</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="CreditSalesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM CreditSalesView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="OtherTariffSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings WHERE IsActive=1 ORDER BY OtherTariffSettingId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="उधारो बिक्री">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:8px" Border="false">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsInstallmentwiseHiddenField" runat="server" />
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="वर्ष" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" Width="100">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CF1" runat="server" FieldLabel="विवरण / परिमाण / रकम">
                                <Items>
                                    <ext:ComboBox ID="ParticularsComboBox" runat="server" DisplayField="TariffName" ValueField="OtherTariffSettingId" Width="200">
                                        <Store><ext:Store ID="OtherTariffSettingsStore" runat="server" DataSourceID="OtherTariffSettingsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="ParticularsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="QuantityField" runat="server" Width="60" Value="1" />
                                    <ext:NumberField ID="AmountTextField" runat="server" Width="100" />
                                    <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस् (F2)" Icon="Add" Handler="Ext.net.DirectMethods.Save();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="उधारोमा थप्नुहोस्" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="300">
                        <Store><ext:Store ID="CreditSalesStore" runat="server" DataSourceID="CreditSalesSqlDataSource" /></Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="CreditSalesDateBS" Header="मिति" Width="80" />
                                <ext:Column DataIndex="FiscalYearName" Header="आ.व." Width="80" />
                                <ext:Column DataIndex="MonthName" Header="महिना" Width="80" />
                                <ext:Column DataIndex="TariffName" Header="विवरण" Width="200" />
                                <ext:NumberColumn DataIndex="Amount" Header="रकम" Width="100" Format="0,000.00" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveCreditSales(record.data.CreditSalesId);" />
                        </Listeners>
                        <BottomBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                                    <ext:TextField ID="TotalAmount" runat="server" FieldLabel="जम्मा" ReadOnly="true" Width="120" />
                                </Items>
                            </ext:Toolbar>
                        </BottomBar>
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
