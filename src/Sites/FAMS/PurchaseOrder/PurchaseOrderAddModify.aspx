<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DemandFormAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.PurchaseOrder.PurchaseOrderAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>खरिद आदेश</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="PurchaseOrderSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempPurchaseOrders WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE IsParentItem=0 AND IsActive=1 ORDER BY StockItemName;" />
    <asp:SqlDataSource ID="ItemUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ItemUsageId, UsageName FROM ItemUsages WHERE IsActive=1;" />
    <asp:SqlDataSource ID="SuppliersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SupplierId, SupplierName FROM SuppliersInfo WHERE IsActive=1 ORDER BY SupplierName;" />
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM FiscalYears WHERE IsActive = 1 OR IsStoreClosed = 0 ORDER BY IsActive DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="खरिद आदेश सुरक्षित राख्नुहोस् (F2)" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
                            <ext:Hidden ID="SelectedId" runat="server" />
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="UnitIdHiddenField" runat="server" />
                            <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="250" AllowBlank="false">
                                <Store><ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                                <DirectEvents><Select OnEvent="FiscalYearComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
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
                            <ext:CompositeField ID="DemandFormCF" runat="server" FieldLabel="माग फारम नं.">
                                <Items>
                                    <ext:NumberField ID="DemandFormNumberField" runat="server" Width="90" AllowBlank="false" EmptyText="माग फारम नं.">
                                        <DirectEvents><Blur OnEvent="DemandFormNumberField_Blur" /></DirectEvents>
                                    </ext:NumberField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="DemandFormNumberField" Html="खरिद प्रयोजनको माग फारम नं." />
                                    <ext:TextField ID="StaffNameTextField" runat="server" Width="200" ReadOnly="true" EmptyText="कर्मचारी" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="StaffNameTextField" Html="माग गर्ने कर्मचारी" />
                                    <ext:TextField ID="ItemUsageTextField" runat="server" Width="150" ReadOnly="true" EmptyText="प्रयोजन" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="ItemUsageTextField" Html="प्रयोजन" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="SuppliersComboBox" runat="server" FieldLabel="आपूर्तिकर्ता" DisplayField="SupplierName" ValueField="SupplierId" Width="400" AllowBlank="false" EmptyText="आपूर्तिकर्ता छान्नुहोस्...">
                                <Store><ext:Store ID="SuppliersStore" runat="server" DataSourceID="SuppliersSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="220">
                                <Store>
                                    <ext:Store ID="PurchaseOrderStore" runat="server" DataSourceID="PurchaseOrderSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="ItemName" Header="सामाग्री/सम्पत्ति" Width="300" />
                                        <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="90" Align="Right" Format="0,000.00" />
                                        <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="90" />
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel>
                                    <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                                </SelectionModel>
                            </ext:GridPanel>
                            <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="कैफियत" Width="500" Height="50" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{SaveButton}.fire('click');" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
