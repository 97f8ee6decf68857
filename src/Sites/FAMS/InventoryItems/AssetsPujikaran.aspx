<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetsPujikaran.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryItems.AssetsPujikaran" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सम्पत्ति पुँजीकरण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="AssetsGroupSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE IsActive=1 AND ParentStockItemId=2 ORDER BY StockItemName;" />
    <asp:SqlDataSource ID="SuppliersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SupplierId, SupplierName FROM SuppliersInfo WHERE IsActive=1 ORDER BY SupplierName;" />
    <asp:SqlDataSource ID="AssetsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT '' AS CodeNumber, StockItemId, StockItemName FROM StockItems WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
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
                            <ext:ComboBox ID="PujikaranTypeComboBox" runat="server" FieldLabel="पुँजीकरणको प्रकार" Width="300" Value="1">
                                <Items>
                                    <ext:ListItem Text="मर्मत माग फारम बाट" Value="0" />
                                    <ext:ListItem Text="सिधै पुँजीकरण" Value="1" />
                                </Items>
                                <DirectEvents><Select OnEvent="PujikaranTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:NumberField ID="MaintenanceDemandFromNumberField" runat="server" FieldLabel="मर्मत माग फारम नं." Width="200" Hidden="true">
                                <DirectEvents><Blur OnEvent="MaintenanceDemandFromNumberField_Blur" /></DirectEvents>
                            </ext:NumberField>
                            <ext:CompositeField ID="AssetsCompositeField" runat="server" FieldLabel="सम्पत्ति">
                                <Items>
                                    <ext:ComboBox ID="AssetsGroupComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="170" EmptyText="ग्रुप...">
                                        <Store><ext:Store ID="AssetsGroupStore" runat="server" DataSourceID="AssetsGroupSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="AssetsGroupComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="AssetsComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="220" EmptyText="सम्पत्ति...">
                                        <Store><ext:Store ID="AssetsStore" runat="server" DataSourceID="AssetsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="AmountCF" runat="server" FieldLabel="बिल नं./आपूर्तिकर्ता/रकम">
                                <Items>
                                    <ext:TextField ID="BillField" runat="server" Width="90" EmptyText="बिल नं." />
                                    <ext:ComboBox ID="SuppliersComboBox" runat="server" DisplayField="SupplierName" ValueField="SupplierId" Width="200" EmptyText="आपूर्तिकर्ता...">
                                        <Store><ext:Store ID="SuppliersStore" runat="server" DataSourceID="SuppliersSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="AmountField" runat="server" Width="110" EmptyText="रकम" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="कैफियत" Width="500" Height="50" />
                        </Items>
                        <Buttons>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                        </Buttons>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
