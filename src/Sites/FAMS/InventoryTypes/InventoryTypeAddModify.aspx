<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryTypeAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryTypes.InventoryTypeAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सामाग्री/सम्पत्ति</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="ParentInventorySqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM [StockItems] WHERE IsActive=1 AND IsParentItem=1 ORDER BY StockItemName;" />
    <asp:SqlDataSource ID="UnitSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UnitId, UnitShortName, UnitFullName FROM Units ORDER BY UnitFullName;" />
    <asp:SqlDataSource ID="LocationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT LocationId, LocationName FROM Locations WHERE Status=1 ORDER BY LocationName;" />
    <%-- Tariffs belong to Billing (OtherTariffSettings), which is not brought in yet. --%>
    <asp:SqlDataSource ID="TariffsNameSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT 0 AS TariffSettingsId, N'' AS TariffName WHERE 1=0;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset(); #{ItemTypeComboBox}.focus();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="ItemTypeComboBox" runat="server" FieldLabel="प्रकार" Width="350" AllowBlank="false" EmptyText="प्रकार छान्नुहोस्...">
                                <Items>
                                    <ext:ListItem Text="सामाग्री" Value="1" />
                                    <ext:ListItem Text="सम्पत्ति" Value="2" />
                                </Items>
                                <DirectEvents><Select OnEvent="ItemTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="ParentInventoryItemComboBox" runat="server" FieldLabel="ग्रुप छान्नुहोस" DisplayField="StockItemName" ValueField="StockItemId" Width="450" AllowBlank="false">
                                <Store><ext:Store ID="ParentInventoryStore" runat="server" DataSourceID="ParentInventorySqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="ParentInventoryItemComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="TariffNameComboBox" runat="server" FieldLabel="महशुल शिर्षक" DisplayField="TariffName" ValueField="TariffSettingsId" Width="450" Hidden="true">
                                <Store><ext:Store ID="Store3" runat="server" DataSourceID="TariffsNameSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="TariffNameComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="ItemNameCF" runat="server" FieldLabel="नाम">
                                <Items>
                                    <ext:TextField ID="StockItemNameTextField" runat="server" Width="300" AllowBlank="false" />
                                    <ext:Checkbox ID="MakeThisParentGroupCheckBox" runat="server" BoxLabel="यसलाई मुख्य ग्रुप बनाउँनुहोस्">
                                        <DirectEvents><Check OnEvent="MakeThisParentGroupCheckBox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                </Items>
                            </ext:CompositeField>
                            <ext:Checkbox ID="TreatAsItemCheckbox" runat="server" BoxLabel="सामाग्री जस्तै संख्यामा राख्ने" Hidden="true" />
                            <ext:Checkbox ID="IsNewAssetsCheckbox" runat="server" BoxLabel="खरिद गर्नुपर्ने नयाँ सम्पत्ति" Hidden="true">
                                <DirectEvents><Check OnEvent="IsNewAssetsCheckbox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:ComboBox ID="LocationComboBox" runat="server" FieldLabel="स्थान" DisplayField="LocationName" ValueField="LocationId" Width="450" Hidden="true">
                                <Store><ext:Store ID="Store1" runat="server" DataSourceID="LocationsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:NumberField ID="DepreciationRateField" runat="server" FieldLabel="ह्रास कट्टी (%)" Width="250" Hidden="true" />
                            <ext:CompositeField ID="AssetsDetailsCF" runat="server" FieldLabel="कम्पनी/मोडल/सि.नं." Hidden="true">
                                <Items>
                                    <ext:TextField ID="CompanyNameTextField" runat="server" Width="120" EmptyText="कम्पनी" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CompanyNameTextField" Html="कम्पनीको नाम" />
                                    <ext:TextField ID="ModelTextField" runat="server" Width="100" EmptyText="मोडल" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="ModelTextField" Html="मोडल" />
                                    <ext:TextField ID="SerialNumberTextField" runat="server" Width="100" EmptyText="सि.नं." />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="SerialNumberTextField" Html="सिरियल नं." />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="UnitsComboBox" runat="server" FieldLabel="ईकाइ" DisplayField="UnitFullName" ValueField="UnitId" Width="350" AllowBlank="false">
                                <Store><ext:Store ID="Store2" runat="server" DataSourceID="UnitSettingsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:CompositeField ID="QuantityCF" runat="server" FieldLabel="अल्या संख्या">
                                <Items>
                                    <ext:NumberField ID="OpeningQuantityField" runat="server" Width="120" />
                                    <ext:NumberField ID="TotalAmountField" runat="server" FieldLabel="जम्मा रकम" Width="150" EmptyText="जम्मा रकम" />
                                </Items>
                            </ext:CompositeField>
                            <ext:Checkbox ID="IncludeInEstimateFormCheckbox" runat="server" BoxLabel="इष्टिमेट फारममा समावेश गर्ने">
                                <DirectEvents><Check OnEvent="IncludeInEstimateFormCheckbox_Checked" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:NumberField ID="EstimateQuantityField" runat="server" FieldLabel="इष्टिमेट परिमाण" Width="250" Hidden="true" />
                            <ext:ComboBox ID="StatusComboBox" runat="server" FieldLabel="अवस्था" Width="250" Value="1" Hidden="true">
                                <Items>
                                    <ext:ListItem Text="चालु" Value="1" />
                                    <ext:ListItem Text="बिग्रेको" Value="0" />
                                </Items>
                            </ext:ComboBox>
                            <ext:Checkbox ID="IsActiveCheckBox" runat="server" BoxLabel="सक्रिय" Checked="true" Hidden="true" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
