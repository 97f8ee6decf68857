<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VoucherModify.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Vouchers.VoucherModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>भौचर सम्पादन</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TempJournalVoucherDetailsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempJournalVoucherDetails WHERE 1=0;"
        UpdateCommand="UPDATE TempJournalVoucherDetails SET AccountHeadId=@AccountHeadId,
            AccountHeadName=(SELECT AccountHeadName FROM AccountHeads WHERE AccountHeadId=@AccountHeadId),
            SupplierId=@SupplierId, SupplierName=(SELECT SupplierName FROM SuppliersInfo WHERE SupplierId=@SupplierId),
            StatementReference=@StatementReference, DebitAmount=ISNULL(@DebitAmount, 0), CreditAmount=ISNULL(@CreditAmount, 0)
            WHERE Id=@Id;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="AccountHeadsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT a.AccountHeadId, a.AccountHeadName FROM AccountHeads a WHERE a.IsActive=1
            AND NOT EXISTS (SELECT 1 FROM AccountHeads c WHERE c.ParentAccountHeadId=a.AccountHeadId) ORDER BY a.AccountHeadName;" />
    <asp:SqlDataSource ID="SuppliersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SupplierId, SupplierName FROM SuppliersInfo WHERE IsActive=1 ORDER BY SupplierName;" />
    <ext:Store ID="AccountHeadStore" runat="server" DataSourceID="AccountHeadsSqlDataSource" />
    <ext:Store ID="SuppliersStore" runat="server" DataSourceID="SuppliersSqlDataSource" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="JournalVoucherIdHiddenField" runat="server" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                            <ext:ComboBox ID="VoucherTypeComboBox" runat="server" FieldLabel="भौचरको प्रकार" Width="150">
                                <Items>
                                    <ext:ListItem Text="गोश्वारा" Value="गोश्वारा" />
                                    <ext:ListItem Text="खर्च" Value="खर्च" />
                                    <ext:ListItem Text="आम्दानी" Value="आम्दानी" />
                                </Items>
                                <DirectEvents><Select OnEvent="VoucherTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="220">
                                <TopBar>
                                    <ext:Toolbar ID="Toolbar2" runat="server">
                                        <Items>
                                            <ext:Button ID="AddRowButton" runat="server" Text="नयाँ लाइन" Icon="Add">
                                                <DirectEvents><Click OnEvent="AddRowButton_Click" /></DirectEvents>
                                            </ext:Button>
                                        </Items>
                                    </ext:Toolbar>
                                </TopBar>
                                <Store>
                                    <ext:Store ID="JournalVoucherStore" runat="server" DataSourceID="TempJournalVoucherDetailsSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="AccountHeadId" Header="लेखा शिर्षक" Width="220">
                                            <Editor>
                                                <ext:ComboBox ID="AccountHeadComboBox" runat="server" StoreID="AccountHeadStore" DisplayField="AccountHeadName" ValueField="AccountHeadId" />
                                            </Editor>
                                        </ext:Column>
                                        <ext:Column DataIndex="SupplierId" Header="आपूर्तिकर्ता" Width="150">
                                            <Editor>
                                                <ext:ComboBox ID="SuppliersComboBox" runat="server" StoreID="SuppliersStore" DisplayField="SupplierName" ValueField="SupplierId" />
                                            </Editor>
                                        </ext:Column>
                                        <ext:Column DataIndex="StatementReference" Header="कैफियत" Width="150">
                                            <Editor><ext:TextField ID="StatementReferenceTextField" runat="server" /></Editor>
                                        </ext:Column>
                                        <ext:NumberColumn DataIndex="DebitAmount" Header="डेबिट" Width="100" Align="Right" Format="0,000.00">
                                            <Editor><ext:NumberField ID="DebitAmountField" runat="server" /></Editor>
                                        </ext:NumberColumn>
                                        <ext:NumberColumn DataIndex="CreditAmount" Header="क्रेडिट" Width="100" Align="Right" Format="0,000.00">
                                            <Editor><ext:NumberField ID="CreditAmountField" runat="server" /></Editor>
                                        </ext:NumberColumn>
                                        <ext:CommandColumn Header="" Width="70">
                                            <Commands>
                                                <ext:GridCommand CommandName="Remove" Text="हटाउनुहोस्" Icon="Delete" />
                                            </Commands>
                                        </ext:CommandColumn>
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel>
                                    <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                                </SelectionModel>
                                <Listeners>
                                    <Command Handler="if (command == 'Remove') { Ext.net.DirectMethods.RemoveRecord(String(record.data.Id)); }" />
                                </Listeners>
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
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
