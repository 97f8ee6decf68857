<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EstimateFormAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.EstimateForms.EstimateFormAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>इष्टिमेट फारम</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="EstimateFormsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempEstimateForms WHERE 1=0;"
        UpdateCommand="UPDATE TempEstimateForms SET Quantity=@Quantity WHERE TempId=@TempId AND UserSessionId=@UserSessionId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="StockItemsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE ItemType=1 AND IsParentItem=0 AND IsActive=1 ORDER BY StockItemName;" />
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
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="इष्टिमेट फारम सुरक्षित राख्नुहोस् (F2)" />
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
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" Width="90" AllowBlank="false" EmptyText="ग्राहक कोड">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" Width="200" ReadOnly="true" EmptyText="ग्राहकको नाम" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" Width="200" ReadOnly="true" EmptyText="ठेगाना" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ItemsCF" runat="server" FieldLabel="सामाग्री छान्नुहोस्">
                                <Items>
                                    <ext:ComboBox ID="StockItemsComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="250">
                                        <Store><ext:Store ID="StockItemsStore" runat="server" DataSourceID="StockItemsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="StockItemsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="QuantityField" runat="server" Width="70" EmptyText="परिमाण" />
                                    <ext:TextField ID="UnitTextField" runat="server" Width="80" ReadOnly="true" EmptyText="ईकाइ" />
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="AddToTableButton" Html="तालिकामा थप्नुहोस्" />
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="220">
                                <Store>
                                    <ext:Store ID="EstimateFormStore" runat="server" DataSourceID="EstimateFormsSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="ItemName" Header="सामाग्री" Width="300" />
                                        <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="90" Align="Right" Format="0,000.00">
                                            <Editor><ext:NumberField runat="server" /></Editor>
                                        </ext:NumberColumn>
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
