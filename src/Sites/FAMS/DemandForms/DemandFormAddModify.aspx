<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DemandFormAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.DemandForms.DemandFormAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>माग फारम</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="DemandFormsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempDemandForms WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT '' AS CodeNumber, StockItemId, StockItemName FROM StockItems WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="LocationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT LocationId, LocationName FROM Locations WHERE Status=1 ORDER BY LocationName;" />
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo WHERE StatusId=1 ORDER BY StaffName;" />
    <asp:SqlDataSource ID="ItemUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ItemUsageId, UsageName FROM ItemUsages WHERE IsActive=1 ORDER BY ItemUsageId;" />
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM FiscalYears WHERE IsActive = 1 OR IsStoreClosed = 0 ORDER BY IsActive DESC;" />
    <asp:SqlDataSource ID="ParentStockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM StockItems WHERE IsActive=1 AND ParentStockItemId=1;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="माग फारम सुरक्षित राख्नुहोस् (F2)" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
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
                            <ext:CompositeField ID="StaffsInfoCF" runat="server" FieldLabel="कर्मचारी">
                                <Items>
                                    <ext:ComboBox ID="StaffNameComboBox" runat="server" DisplayField="StaffName" ValueField="StaffId" Width="250" AllowBlank="false" EmptyText="कर्मचारी छान्नुहोस्...">
                                        <Store><ext:Store ID="Store1" runat="server" DataSourceID="StaffsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="StaffNameComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:TextField ID="ContactNumberTextField" runat="server" Width="120" ReadOnly="true" EmptyText="सम्पर्क नं." />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="ContactNumberTextField" Html="सम्पर्क नं." />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="ItemUsageComboBox" runat="server" FieldLabel="प्रयोजन" DisplayField="UsageName" ValueField="ItemUsageId" Width="250" EmptyText="प्रयोजन छान्नुहोस्...">
                                <Store><ext:Store ID="ItemUsagesStore" runat="server" DataSourceID="ItemUsagesSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="ItemUsageComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="TypeComboBox" runat="server" FieldLabel="प्रकार" Width="250" Value="1">
                                <Items>
                                    <ext:ListItem Text="सामाग्री" Value="1" />
                                    <ext:ListItem Text="स्थीर सम्पत्ति" Value="2" />
                                </Items>
                                <DirectEvents><Select OnEvent="TypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="StockItemsCF" runat="server" FieldLabel="सामाग्री छान्नुहोस्">
                                <Items>
                                    <ext:ComboBox ID="ParentStockItemComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="150" EmptyText="ग्रुप...">
                                        <Store><ext:Store ID="ParentStockItemsStore" runat="server" DataSourceID="ParentStockItemsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="ParentStockItemComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="StockItemsComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="180" Note="सामाग्रीको नाम छान्नुहोस्">
                                        <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="StockItemsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="QuantityField" runat="server" Width="70" EmptyText="परिमाण" />
                                    <ext:TextField ID="UnitTextField" runat="server" Width="70" ReadOnly="true" EmptyText="ईकाइ" />
                                    <ext:TextField ID="StockQuantityTextField" runat="server" Width="70" ReadOnly="true" EmptyText="मौज्दात" />
                                    <ext:ComboBox ID="LocationComboBox" runat="server" DisplayField="LocationName" ValueField="LocationId" Width="130" Hidden="true" EmptyText="स्थान...">
                                        <Store><ext:Store ID="Store2" runat="server" DataSourceID="LocationsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="AddToTableButton" Html="तालिकामा थप्नुहोस्" />
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="220">
                                <Store>
                                    <ext:Store ID="DemandFormsStore" runat="server" DataSourceID="DemandFormsSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="ItemName" Header="सामाग्री/सम्पत्ति" Width="300" />
                                        <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="90" Align="Right" Format="0,000.00" />
                                        <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="90" />
                                        <ext:CommandColumn Width="70">
                                            <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                        </ext:CommandColumn>
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel>
                                    <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                                </SelectionModel>
                                <Listeners>
                                    <Command Handler="Ext.net.DirectMethods.RemoveItem(record.data.TempId);" />
                                </Listeners>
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
