<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaintenanceEntryAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.ItemMaintenance.MaintenanceEntryAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मर्मत दाखिला</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="UnitsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UnitId, UnitFullName FROM Units ORDER BY UnitFullName;" />
    <asp:SqlDataSource ID="DemandFormsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempMaintenanceRecords WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="मर्मत दाखिला सुरक्षित राख्नुहोस् (F2)" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
                            <ext:Hidden ID="SelectedId" runat="server" />
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="UnitIdHiddenField" runat="server" />
                            <ext:Hidden ID="MaintenanceDemandFormIdHF" runat="server" />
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
                            <ext:CompositeField ID="DemandFormCF" runat="server" FieldLabel="मर्मत माग फारम नं.">
                                <Items>
                                    <ext:NumberField ID="DemandFormNumberField" runat="server" Width="90" AllowBlank="false" EmptyText="फारम नं.">
                                        <DirectEvents><Blur OnEvent="DemandFormNumberField_Blur" /></DirectEvents>
                                    </ext:NumberField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="DemandFormNumberField" Html="मर्मत माग फारम नं." />
                                    <ext:TextField ID="StaffNameTextField" runat="server" Width="200" ReadOnly="true" EmptyText="कर्मचारी" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="StaffNameTextField" Html="माग गर्ने कर्मचारी" />
                                    <ext:TextField ID="MaintenanceTopicTextField" runat="server" Width="200" ReadOnly="true" EmptyText="मर्मत शीर्षक" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="MaintenanceTopicTextField" Html="मर्मत शीर्षक" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="BillCF" runat="server" FieldLabel="बिल नं./भ्याट/जम्मा">
                                <Items>
                                    <ext:TextField ID="BillNumberField" runat="server" Width="120" EmptyText="बिल नं." />
                                    <ext:NumberField ID="TotalBillVATAmountField" runat="server" Width="100" EmptyText="भ्याट रकम" />
                                    <ext:NumberField ID="TotalBillAmountField" runat="server" Width="120" EmptyText="जम्मा बिल रकम" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="StockItemsCF" runat="server" FieldLabel="विवरण">
                                <Items>
                                    <ext:TextField ID="ParticularsTextField" runat="server" Width="220" EmptyText="विवरण" />
                                    <ext:NumberField ID="QuantityField" runat="server" Width="70" EmptyText="परिमाण" />
                                    <ext:ComboBox ID="UnitComboBox" runat="server" DisplayField="UnitFullName" ValueField="UnitId" Width="100" EmptyText="ईकाइ...">
                                        <Store><ext:Store ID="Store3" runat="server" DataSourceID="UnitsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="RateField" runat="server" Width="100" EmptyText="रकम" />
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="AddToTableButton" Html="तालिकामा थप्नुहोस्" />
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel2" runat="server" Height="220">
                                <Store>
                                    <ext:Store ID="DemandFormsStore" runat="server" DataSourceID="DemandFormsSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="Particulars" Header="विवरण" Width="280" />
                                        <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="80" Align="Right" Format="0,000.00" />
                                        <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="80" />
                                        <ext:NumberColumn DataIndex="Amount" Header="रकम" Width="100" Align="Right" Format="0,000.00" />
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
