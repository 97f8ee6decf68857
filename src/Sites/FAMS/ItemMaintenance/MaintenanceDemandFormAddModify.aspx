<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaintenanceDemandFormAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.ItemMaintenance.MaintenanceDemandFormAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मर्मत माग फारम</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="DemandFormsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM MaintenanceDemandFormShortView WHERE 1=0;" />
    <asp:SqlDataSource ID="AssetsGridSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempMaintenanceDemandFormDetails WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo WHERE StatusId=1 ORDER BY StaffName;" />
    <asp:SqlDataSource ID="UnitsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UnitId, UnitFullName FROM Units ORDER BY UnitFullName;" />
    <asp:SqlDataSource ID="AssetsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT '' AS CodeNumber, StockItemId, StockItemName FROM StockItems WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="MaintenanceTopicsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MaintenanceTopicId, MaintenanceTopicName FROM MaintenanceTopics WHERE IsActive=1 ORDER BY MaintenanceTopicName;" />
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE IsActive=1 AND ParentStockItemId=2 ORDER BY StockItemName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="मर्मत माग फारम सुरक्षित राख्नुहोस् (F2)" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="FormTypeHiddenField" runat="server" />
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
                            <ext:ComboBox ID="MaintenanceTopicsComboBox" runat="server" FieldLabel="मर्मत शीर्षक" DisplayField="MaintenanceTopicName" ValueField="MaintenanceTopicId" Width="380" EmptyText="मर्मत शीर्षक छान्नुहोस्...">
                                <Store><ext:Store ID="MaintenanceTopicsStore" runat="server" DataSourceID="MaintenanceTopicsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:CompositeField ID="AssetsCompositeField" runat="server" FieldLabel="सम्पत्ति">
                                <Items>
                                    <ext:ComboBox ID="AssetsGroupComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="150" EmptyText="ग्रुप...">
                                        <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="AssetsGroupComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="AssetsComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="200" EmptyText="सम्पत्ति...">
                                        <Store><ext:Store ID="AssetsStore" runat="server" DataSourceID="AssetsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="AssetsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="AssetQuantityNumberField" runat="server" Width="70" EmptyText="परिमाण" />
                                    <ext:ComboBox ID="AssetUnitComboBox" runat="server" DisplayField="UnitFullName" ValueField="UnitId" Width="100" EmptyText="ईकाइ...">
                                        <Store><ext:Store ID="Store2" runat="server" DataSourceID="UnitsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:Button ID="AddAssetsToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                        <DirectEvents><Click OnEvent="AddAssetsToTableButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="200">
                                <Store>
                                    <ext:Store ID="AssetsGridStore" runat="server" DataSourceID="AssetsGridSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="Particulars" Header="सम्पत्ति" Width="300" />
                                        <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="90" Align="Right" Format="0,000.00" />
                                        <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="90" />
                                        <ext:CommandColumn Width="70">
                                            <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                        </ext:CommandColumn>
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel>
                                    <ext:RowSelectionModel ID="RowSelectionModel2" runat="server" SingleSelect="true" />
                                </SelectionModel>
                                <Listeners>
                                    <Command Handler="Ext.net.DirectMethods.RemoveAssetItem(record.data.TempId);" />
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
