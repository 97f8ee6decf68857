<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetsLocationChange.aspx.cs" Inherits="IxtaBex.Sites.FAMS.Locations.AssetsLocationChange" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सम्पत्तिको स्थानान्तरण</title>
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
            <ext:Panel ID="Panel1" runat="server" Title="सम्पत्तिको स्थानान्तरण">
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
                                    <ext:TextField ID="CurrentLocationTextField" runat="server" Width="150" ReadOnly="true" EmptyText="हालको स्थान" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="LocationCF" runat="server" FieldLabel="नयाँ स्थान">
                                <Items>
                                    <ext:ComboBox ID="LocationComboBox" runat="server" DisplayField="LocationName" ValueField="LocationId" Width="250" EmptyText="स्थान छान्नुहोस्...">
                                        <Store><ext:Store ID="Store1" runat="server" DataSourceID="LocationsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="QuantityCF" runat="server" FieldLabel="परिमाण" Hidden="true">
                                <Items>
                                    <ext:NumberField ID="QuantityField" runat="server" Width="90" />
                                    <ext:TextField ID="UnitTextField" runat="server" Width="90" ReadOnly="true" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                        <Buttons>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                        </Buttons>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
