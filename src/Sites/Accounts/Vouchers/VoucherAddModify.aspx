<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VoucherAddModify.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Vouchers.VoucherAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>भौचर दाखिला</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="MasterAccountHeadsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MasterAccountHeadId, MasterAccountName FROM MasterAccountHeads ORDER BY MasterAccountHeadId;" />
    <asp:SqlDataSource ID="AccountHeadsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT AccountHeadId, AccountHeadName FROM AccountHeads WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="DrCrSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT 1 AS DrCrId, N'डेबिट' AS DrCrName UNION ALL SELECT 2, N'क्रेडिट';" />
    <asp:SqlDataSource ID="TempJournalVoucherDetailsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempJournalVoucherDetails WHERE 1=0;"
        UpdateCommand="UPDATE TempJournalVoucherDetails SET DebitAmount=@DebitAmount, CreditAmount=@CreditAmount WHERE Id=@Id;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM FiscalYears WHERE IsActive = 1 OR IsClosed = 0 ORDER BY IsActive DESC;" />
    <asp:SqlDataSource ID="SuppliersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SupplierId, SupplierName FROM SuppliersInfo WHERE IsActive=1 ORDER BY SupplierName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="सुरक्षित राख्नुहोस् (F2)" Icon="Disk">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset(); #{DrCrComboBox}.focus();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="VoucherTypeHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="BudgetAmountHiddenField" runat="server" />
                            <ext:Hidden ID="AccountTypeHiddenField" runat="server" />
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="120">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:DateField ID="TodayDateField" runat="server" FieldLabel="मिति" Hidden="true" />
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="DrCrComboBox" runat="server" FieldLabel="डेबिट/क्रेडिट" DisplayField="DrCrName" ValueField="DrCrId" Width="120">
                                <Store>
                                    <ext:Store ID="DrCrStore" runat="server" DataSourceID="DrCrSqlDataSource" />
                                </Store>
                                <DirectEvents><Select OnEvent="DrCrComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="MainAccountsCF" runat="server" FieldLabel="मुख्य शिर्षक">
                                <Items>
                                    <ext:ComboBox ID="MasterAccountHeadComboBox" runat="server" DisplayField="MasterAccountName" ValueField="MasterAccountHeadId" Width="200">
                                        <Store>
                                            <ext:Store ID="MasterAccountHeadStore" runat="server" DataSourceID="MasterAccountHeadsSqlDataSource" />
                                        </Store>
                                        <DirectEvents><Select OnEvent="MasterAccountHeadComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="AccountHeadCF" runat="server" FieldLabel="लेखा शिर्षक">
                                <Items>
                                    <ext:ComboBox ID="AccountHeadComboBox" runat="server" DisplayField="AccountHeadName" ValueField="AccountHeadId" Width="300" EmptyText="लेखा शिर्षक छान्नुहोस्...">
                                        <Store>
                                            <ext:Store ID="AccountHeadStore" runat="server" DataSourceID="AccountHeadsSqlDataSource" />
                                        </Store>
                                        <DirectEvents><Select OnEvent="AccountHeadComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:Checkbox ID="TaxCalculateCheckBox" runat="server" BoxLabel="कर गणना">
                                        <DirectEvents><Check OnEvent="TaxCalculateCheckBox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                    <ext:Label ID="SeparatorLabel" runat="server" Text="|" />
                                    <ext:Label ID="Label1" runat="server" Text="बाँकी रकम:" />
                                    <ext:Label ID="AvailableBalanceLabel" runat="server" Text="0" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="SuppliersCF" runat="server" FieldLabel="आपूर्तिकर्ता">
                                <Items>
                                    <ext:ComboBox ID="SuppliersComboBox" runat="server" DisplayField="SupplierName" ValueField="SupplierId" Width="300" EmptyText="आपूर्तिकर्ता छान्नुहोस्...">
                                        <Store>
                                            <ext:Store ID="SuppliersStore" runat="server" DataSourceID="SuppliersSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:Checkbox ID="TDSCalculateCheckBox" runat="server" BoxLabel="TDS कट्टा" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="TaxCalculationCF" runat="server" FieldLabel="कर गणना" Hidden="true">
                                <Items>
                                    <ext:NumberField ID="TaxCalculateableAmountField" runat="server" EmptyText="रकम" Width="120" />
                                    <ext:NumberField ID="TaxAmountField" runat="server" EmptyText="प्रतिशत" Width="60" />
                                    <ext:Button ID="TaxCalculateButton" runat="server" Text="गणना गर्नुहोस्" Icon="Calculator">
                                        <DirectEvents><Click OnEvent="TaxCalculateButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:CompositeField>
                            <ext:NumberField ID="AmountField" runat="server" FieldLabel="रकम" Width="150" />
                            <ext:CompositeField ID="CF" runat="server" FieldLabel="कैफियत">
                                <Items>
                                    <ext:TextField ID="StatementReferenceTextField" runat="server" Width="300" />
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                </Items>
                            </ext:CompositeField>
                            <ext:Hidden ID="SelectedIdHiddenField" runat="server" />
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="200">
                                <Store>
                                    <ext:Store ID="JournalVoucherStore" runat="server" DataSourceID="TempJournalVoucherDetailsSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="AccountHeadName" Header="लेखा शिर्षक" Width="220" />
                                        <ext:Column DataIndex="SupplierName" Header="आपूर्तिकर्ता" Width="150" />
                                        <ext:Column DataIndex="StatementReference" Header="कैफियत" Width="150" />
                                        <ext:NumberColumn DataIndex="DebitAmount" Header="डेबिट" Width="100" Align="Right" Format="0,000.00">
                                            <Editor><ext:NumberField ID="DebitAmountField" runat="server" /></Editor>
                                        </ext:NumberColumn>
                                        <ext:NumberColumn DataIndex="CreditAmount" Header="क्रेडिट" Width="100" Align="Right" Format="0,000.00">
                                            <Editor><ext:NumberField ID="CreditAmountField" runat="server" /></Editor>
                                        </ext:NumberColumn>
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel>
                                    <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                        <Listeners>
                                            <RowSelect Handler="#{SelectedIdHiddenField}.setValue(record.data.Id); #{RemoveButton}.enable();" />
                                        </Listeners>
                                    </ext:RowSelectionModel>
                                </SelectionModel>
                                <DirectEvents>
                                    <AfterEdit OnEvent="DebitAmount_Blur" />
                                </DirectEvents>
                                <BottomBar>
                                    <ext:Toolbar ID="Toolbar2" runat="server">
                                        <Items>
                                            <ext:Button ID="RemoveButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true">
                                                <DirectEvents><Click OnEvent="RemoveFromGridButton_Click" /></DirectEvents>
                                            </ext:Button>
                                            <ext:ToolbarFill runat="server" />
                                            <ext:DisplayField ID="DisplayField1" runat="server" Text="जम्मा:" />
                                            <ext:DisplayField ID="DebitTotalDisplayField" runat="server" Text="0/-" Width="100" />
                                            <ext:DisplayField ID="CreditTotalDisplayField" runat="server" Text="0/-" Width="100" />
                                        </Items>
                                    </ext:Toolbar>
                                </BottomBar>
                            </ext:GridPanel>
                            <ext:CompositeField ID="ChequeDetailsCF" runat="server" FieldLabel="चेक नं./रकम">
                                <Items>
                                    <ext:TextField ID="ChequeNumberTextField" runat="server" Width="150" />
                                    <ext:NumberField ID="ChequeAmountNumberField" runat="server" Width="120" />
                                    <ext:Checkbox ID="IsAcPayeeCheckBox" runat="server" BoxLabel="A/C Payee" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="PaymentReceiverCF" runat="server" FieldLabel="बुझिलिने/रकम">
                                <Items>
                                    <ext:TextField ID="PaymentReceivedByTextField" runat="server" Width="250" />
                                    <ext:NumberField ID="ReceivedAmountNumberField" runat="server" Width="120" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextArea ID="NarrationTextArea" runat="server" FieldLabel="व्यहोरा" Width="500" Height="50" />
                            <ext:FileUploadField ID="DocsFUF" runat="server" FieldLabel="कागजात" Width="300" EmptyText="स्क्यान गरिएको कागजात छान्नुहोस्..." />
                            <ext:TextField ID="PreparedByTextField" runat="server" FieldLabel="तयार गर्ने" ReadOnly="true" Width="250" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{AddNewButton}.fire('click');" />
    </ext:KeyMap>
</form>
</body>
</html>
