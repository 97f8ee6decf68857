<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ItemAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryItems.ItemAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सामाग्री/सम्पत्ति दाखिला</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears WHERE IsStoreClosed=0 ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="SuppliersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SupplierId, SupplierName FROM SuppliersInfo WHERE IsActive=1 ORDER BY SupplierName;" />
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo ORDER BY StaffName;" />
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM StockItems WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="GridSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempPurchaseRecords WHERE 1=0;"
        UpdateCommand="UPDATE TempPurchaseRecords SET IsRecentGridChange=0 WHERE UserSessionId=@UserSessionId; UPDATE TempPurchaseRecords SET Quantity=@Quantity, Rate=@Rate, RateWithoutVAT=@RateWithoutVAT, VATPercent=@VATPercent, IsRecentGridChange=1 WHERE TempId=@TempId AND UserSessionId=@UserSessionId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="UnitIdHiddenField" runat="server" />
                    <ext:Hidden ID="DemandFormDetailIdHiddenField" runat="server" />
                    <ext:Hidden ID="StockOfStaffHiddenField" runat="server" />
                    <ext:Hidden ID="IsAssetTreatedAsItemHF" runat="server" />
                    <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="250" AllowBlank="false">
                        <Store><ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" /></Store>
                        <Listeners>
                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                        </Listeners>
                    </ext:ComboBox>
                    <ext:CompositeField ID="DateCF" runat="server" FieldLabel="मिति (वि.सं.)">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="Label1" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                            <ext:Label ID="Label2" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TypeCF" runat="server" FieldLabel="दाखिलाको प्रकार">
                        <Items>
                            <ext:ComboBox ID="TypeComboBox" runat="server" Width="130" AllowBlank="false" EmptyText="प्रकार...">
                                <Items>
                                    <ext:ListItem Text="खरिद" Value="1" />
                                    <ext:ListItem Text="अनुदान" Value="4" />
                                    <ext:ListItem Text="अन्य श्रोत" Value="5" />
                                </Items>
                                <DirectEvents><Select OnEvent="TypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="PurchaseTypeComboBox" runat="server" Width="130" Hidden="true" EmptyText="खरिद प्रकार...">
                                <Items>
                                    <ext:ListItem Text="खरिद आदेश" Value="1" />
                                    <ext:ListItem Text="कोटेशन" Value="2" />
                                    <ext:ListItem Text="टेण्डर" Value="3" />
                                </Items>
                                <DirectEvents><Select OnEvent="PurchaseTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:NumberField ID="FormNumberField" runat="server" FieldLabel="खरिद आदेश नं." Width="90" Hidden="true" EmptyText="नं.">
                                <DirectEvents><Blur OnEvent="FormNumberField_Blur" /></DirectEvents>
                            </ext:NumberField>
                            <ext:ComboBox ID="StaffNameComboBox" runat="server" DisplayField="StaffName" ValueField="StaffId" Width="200" Hidden="true" EmptyText="कर्मचारी...">
                                <Store><ext:Store ID="StaffsStore" runat="server" DataSourceID="StaffsSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="StaffNameComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="SupplierCF" runat="server" FieldLabel="आपूर्तिकर्ता/बिल नं.">
                        <Items>
                            <ext:ComboBox ID="SuppliersComboBox" runat="server" DisplayField="SupplierName" ValueField="SupplierId" Width="250" EmptyText="आपूर्तिकर्ता...">
                                <Store><ext:Store ID="SuppliersStore" runat="server" DataSourceID="SuppliersSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:TextField ID="BillNumberTextField" runat="server" Width="120" EmptyText="बिल नं." />
                        </Items>
                    </ext:CompositeField>
                    <ext:ComboBox ID="ItemTypeComboBox" runat="server" FieldLabel="सामाग्री/सम्पत्ति" Width="250" EmptyText="छान्नुहोस्...">
                        <Items>
                            <ext:ListItem Text="सामाग्री" Value="1" />
                            <ext:ListItem Text="सम्पत्ति" Value="2" />
                        </Items>
                        <DirectEvents><Select OnEvent="ItemTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="ItemsCF" runat="server" FieldLabel="सामाग्री छान्नुहोस्">
                        <Items>
                            <ext:ComboBox ID="StockItemsComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="200">
                                <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="StockItemsComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:TextField ID="UnitTextField" runat="server" Width="70" ReadOnly="true" EmptyText="ईकाइ" />
                            <ext:NumberField ID="QuantityField" runat="server" Width="70" EmptyText="परिमाण" />
                            <ext:NumberField ID="RateField" runat="server" Width="80" EmptyText="दर" />
                            <ext:NumberField ID="DepreciationRateField" runat="server" Width="70" EmptyText="ह्रास %" />
                            <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddToTableButton_Click" /></DirectEvents>
                            </ext:Button>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="AssetsDetailsCF" runat="server" FieldLabel="कम्पनी/मोडल">
                        <Items>
                            <ext:TextField ID="CompanyNameTextField" runat="server" Width="150" EmptyText="कम्पनी" />
                            <ext:TextField ID="ModelTextField" runat="server" Width="150" EmptyText="मोडल" />
                        </Items>
                    </ext:CompositeField>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="200">
                        <Store>
                            <ext:Store ID="GridStore" runat="server" DataSourceID="GridSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ItemName" Header="सामाग्री/सम्पत्ति" Width="200" />
                                <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="60" />
                                <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="70" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="QuantityGridField" runat="server" /></Editor>
                                </ext:NumberColumn>
                                <ext:NumberColumn DataIndex="VATPercent" Header="भ्याट %" Width="60" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="VATPercentGridField" runat="server" /></Editor>
                                </ext:NumberColumn>
                                <ext:NumberColumn DataIndex="RateWithoutVAT" Header="दर (भ्याट बाहेक)" Width="100" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="RateWithoutVatNumberField" runat="server" /></Editor>
                                </ext:NumberColumn>
                                <ext:NumberColumn DataIndex="Rate" Header="दर" Width="90" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="RateGridField" runat="server" /></Editor>
                                </ext:NumberColumn>
                                <ext:NumberColumn DataIndex="TotalAmount" Header="जम्मा" Width="100" Align="Right" Format="0,000.00" />
                                <ext:CommandColumn Width="60">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveItem(record.data.TempId);" />
                        </Listeners>
                        <DirectEvents>
                            <AfterEdit OnEvent="RateGridField_Blur" />
                        </DirectEvents>
                        <BottomBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:Button ID="RateWithoutVATButton" runat="server" Text="भ्याट बाहेकको दरबाट दर निकाल्नुहोस्" Icon="Calculator">
                                        <DirectEvents><Click OnEvent="RateWithoutVatNumberField_Blur" /></DirectEvents>
                                    </ext:Button>
                                    <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                                    <ext:DisplayField ID="TotalLabel" runat="server" Text="जम्मा:" />
                                    <ext:DisplayField ID="QuantityDisplayField" runat="server" Width="70" />
                                    <ext:DisplayField ID="RateWithoutVATDisplayField" runat="server" Width="90" />
                                    <ext:DisplayField ID="RateDisplayField" runat="server" Width="90" />
                                    <ext:DisplayField ID="TotalAmountDisplayField" runat="server" Width="100" />
                                </Items>
                            </ext:Toolbar>
                        </BottomBar>
                    </ext:GridPanel>
                    <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="कैफियत" Width="500" Height="50" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
