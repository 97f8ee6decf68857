<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetsApalekhan.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryItems.AssetsApalekhan" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सम्पत्ति अपलेखन</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE IsActive=1 AND ParentStockItemId=2 ORDER BY StockItemName;" />
    <asp:SqlDataSource ID="AssetsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT '' AS CodeNumber, StockItemId, StockItemName FROM StockItems WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="LocationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT LocationId, LocationName FROM Locations WHERE Status=1 ORDER BY LocationName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सम्पत्ति अपलेखन">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="CurrentFiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="UnitIdHiddenField" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" AllowBlank="false" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="साल" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" AllowBlank="false" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" AllowBlank="false" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="AssetsCompositeField" runat="server" FieldLabel="सम्पत्ति">
                                <Items>
                                    <ext:ComboBox ID="AssetsGroupComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="170" EmptyText="ग्रुप...">
                                        <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="AssetsGroupComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="AssetsComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="220" EmptyText="सम्पत्ति...">
                                        <Store><ext:Store ID="AssetsStore" runat="server" DataSourceID="AssetsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="AssetsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="QuantityCF" runat="server" FieldLabel="अपलेखन रकम">
                                <Items>
                                    <ext:NumberField ID="AmountField" runat="server" Width="150" EmptyText="रकम" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                        <Buttons>
                            <ext:Button ID="SaveButton" runat="server" Text="अपलेखन गर्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                        </Buttons>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
