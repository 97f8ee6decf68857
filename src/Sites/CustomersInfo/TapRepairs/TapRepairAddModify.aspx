<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TapRepairAddModify.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.TapRepairs.TapRepairAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>धारा मर्मत</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TapRepairsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT * FROM TempTapRepairs WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo ORDER BY StaffName;" />
    <asp:SqlDataSource ID="RemarksSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT RemarksId, Remarks FROM MeterReadingRemarks WHERE IsTapRepairTopic=1 AND IsActive=1 ORDER BY RemarksId;" />
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT NULL AS TariffSettingsId, NULL AS TariffName WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="सुरक्षित राख्नुहोस् (F2)" />
                            <ext:ToolbarSeparator ID="TS" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="150">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="DemandFormDetailIdHiddenField" runat="server" />
                            <ext:Hidden ID="StockOfStaffHiddenField" runat="server" />
                            <ext:Hidden ID="RateHiddenField" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="150">
                                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="उजुरी मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="साल" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड / नाम / ठेगाना">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" AllowBlank="false" Width="70">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="170" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="170" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="ComplainTypeComboBox" runat="server" FieldLabel="उजुरीको प्रकार" DisplayField="Remarks" ValueField="RemarksId" Width="250">
                                <Store><ext:Store ID="Store1" runat="server" DataSourceID="RemarksSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:CompositeField ID="RepairDateCF" runat="server" FieldLabel="मर्मत मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="RepairYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="RepairYear" Html="साल" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="RepairMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:ToolTip ID="ToolTip9" runat="server" Target="RepairMonth" Html="महिना" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="RepairDay" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:ToolTip ID="ToolTip10" runat="server" Target="RepairDay" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="मर्मत विवरण" Width="450" Height="60" />
                            <ext:ToolTip ID="ToolTip8" runat="server" Target="RemarksTextArea" Html="मर्मतको विवरण" />
                            <ext:Checkbox ID="IsCompletedCheckBox" runat="server" FieldLabel="मर्मत पूरा भयो" />
                            <ext:ComboBox ID="StaffNameComboBox" runat="server" FieldLabel="मर्मत गर्ने कर्मचारी" DisplayField="StaffName" ValueField="StaffId" Width="250">
                                <Store><ext:Store ID="Store2" runat="server" DataSourceID="StaffsSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="StaffNameComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="StockItemsCF" runat="server" FieldLabel="सामान / परिमाण / एकाइ">
                                <Items>
                                    <ext:ComboBox ID="StockItemsComboBox" runat="server" DisplayField="TariffName" ValueField="TariffSettingsId" Width="180">
                                        <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="StockItemsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="QuantityField" runat="server" Width="60" />
                                    <ext:TextField ID="UnitTextField" runat="server" ReadOnly="true" Width="60" />
                                    <ext:Checkbox ID="AddToCreditSalesCheckBox" runat="server" BoxLabel="ग्राहकलाई बिल" />
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                    <ext:ToolTip ID="ToolTip11" runat="server" Target="AddToTableButton" Html="सामान तालिकामा थप्नुहोस्" />
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="150">
                                <Store><ext:Store ID="TapRepairsStore" runat="server" DataSourceID="TapRepairsSqlDataSource" /></Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="TariffName" Header="सामान" Width="180" />
                                        <ext:Column DataIndex="Quantity" Header="परिमाण" Width="70" />
                                        <ext:Column DataIndex="UnitShortName" Header="एकाइ" Width="60" />
                                        <ext:Column DataIndex="Rate" Header="दर" Width="70" />
                                        <ext:CheckColumn DataIndex="AddToCreditSales" Header="बिल" Width="50" />
                                        <ext:CommandColumn Width="70">
                                            <Commands><ext:GridCommand CommandName="Delete" Text="हटाउनुहोस्" Icon="Delete" /></Commands>
                                        </ext:CommandColumn>
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel><ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" /></SelectionModel>
                                <Listeners>
                                    <Command Handler="Ext.net.DirectMethods.RemoveItem(String(record.data.TempId));" />
                                </Listeners>
                            </ext:GridPanel>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" />
</form>
</body>
</html>
