<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CashReceipt.aspx.cs" Inherits="IxtaBex.Sites.Billing.CashReceipt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>नगदी रसिद</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="UptoFiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM TempBilling WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="UptoMonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthSN, MonthName FROM TempBilling WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="ParticularsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings WHERE IsActive=1 ORDER BY OtherTariffSettingId;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT CAST(MonthSN AS int) AS MonthSN, MonthName FROM NepaliMonths ORDER BY MonthId;" />
    <asp:SqlDataSource ID="BillingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempBilling WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="LedgerSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempLedgerPreview WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="नगदी रसिद">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:TextField ID="CustomerCodeTextField" runat="server" FieldLabel="ग्राहक नं." Width="170">
                                <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                            </ext:TextField>
                            <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक नं." />
                            <ext:TextField ID="CustomerOldCodeTextField" runat="server" FieldLabel="पुरानो नं." Width="170">
                                <DirectEvents><Blur OnEvent="CustomerOldCodeTextField_Blur" /></DirectEvents>
                            </ext:TextField>
                            <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerOldCodeTextField" Html="पुरानो ग्राहक नं." />
                            <ext:Button ID="SearchButton" runat="server" Text="खोज्नुहोस्" Icon="Find">
                                <DirectEvents><Click OnEvent="SearchButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="Ext.net.DirectMethods.ClearTemp(); closeWindow();" />
                            <ext:ToolbarFill ID="TF1" runat="server" />
                            <ext:Button ID="TotalReceivedAmountCalculatorButton" runat="server" Text="आजको संकलन" Icon="Calculator" Handler="#{CustomerLedgerPanel}.hide(); #{TotalReceiveAmountCalculatorPanel}.show();" />
                            <ext:Button ID="ShowLedgerButton" runat="server" Text="खाता" Icon="Table" Handler="#{TotalReceiveAmountCalculatorPanel}.hide(); #{CustomerLedgerPanel}.show();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Container ID="LayoutContainer" runat="server" Layout="hbox">
                        <Items>
                            <ext:FormPanel ID="BillingPanel" runat="server" Border="false" BodyStyle="padding:6px;" Width="720">
                                <Items>
                                    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                                    <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                                    <ext:Hidden ID="IsAdvanceFromOpeningHiddenField" runat="server" />
                                    <ext:Hidden ID="MinimumAmountHiddenField" runat="server" />
                                    <ext:Hidden ID="EndingUnitHiddenField" runat="server" />
                                    <ext:Hidden ID="ActualTotalAmountHiddenField" runat="server" />
                                    <ext:Hidden ID="AllowDiscountHiddenField" runat="server" Value="True" />
                                    <ext:Hidden ID="AllowFineHiddenField" runat="server" Value="True" />
                                    <ext:Hidden ID="IndividualDiscountHiddenField" runat="server" />
                                    <ext:Hidden ID="TapStatusIdHiddenField" runat="server" />
                                    <ext:Hidden ID="ServerDateHF" runat="server" />
                                    <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति">
                                        <Items>
                                            <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="50" />
                                            <ext:Label ID="Label21" runat="server" Text="/" />
                                            <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="35" />
                                            <ext:Label ID="Label3" runat="server" Text="/" />
                                            <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="35" />
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:CompositeField ID="CF1" runat="server" FieldLabel="आ.व. / शीर्षक / महिना">
                                        <Items>
                                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" EmptyText="आ.व." Width="90">
                                                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                            </ext:ComboBox>
                                            <ext:ComboBox ID="ParticularsComboBox" runat="server" DisplayField="TariffName" ValueField="OtherTariffSettingId" EmptyText="शीर्षक" Width="180">
                                                <Store><ext:Store ID="ParticularsStore" runat="server" DataSourceID="ParticularsSqlDataSource" /></Store>
                                                <DirectEvents><Select OnEvent="ParticularsComboBox_Select" /></DirectEvents>
                                            </ext:ComboBox>
                                            <ext:ComboBox ID="MonthsComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" EmptyText="महिना" Width="90">
                                                <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                                                <DirectEvents><Select OnEvent="MonthsComboBox_Select" /></DirectEvents>
                                            </ext:ComboBox>
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:CompositeField ID="CF2" runat="server" FieldLabel="युनिट / रकम / छुट / जरिवाना">
                                        <Items>
                                            <ext:TextField ID="TotalUnitTextField" runat="server" Width="50" />
                                            <ext:NumberField ID="TotalAmountTextField" runat="server" Width="80" />
                                            <ext:TextField ID="DiscountTextField" runat="server" Width="60" />
                                            <ext:TextField ID="FineTextField" runat="server" Width="60" />
                                            <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                        </Items>
                                    </ext:CompositeField>
                                    <ext:GridPanel ID="GridPanel1" runat="server" Height="260">
                                        <TopBar>
                                            <ext:Toolbar ID="GridToolbar" runat="server">
                                                <Items>
                                                    <ext:ComboBox ID="UptoFiscalYearComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" EmptyText="आ.व. सम्म" Width="90">
                                                        <Store><ext:Store ID="UptoFiscalYearsStore" runat="server" DataSourceID="UptoFiscalYearsSqlDataSource" /></Store>
                                                        <DirectEvents><Select OnEvent="UptoFiscalYearComboBox_Select" /></DirectEvents>
                                                    </ext:ComboBox>
                                                    <ext:ComboBox ID="UptoMonthComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" EmptyText="महिना सम्म" Width="90">
                                                        <Store><ext:Store ID="UptoMonthStore" runat="server" DataSourceID="UptoMonthsSqlDataSource" /></Store>
                                                    </ext:ComboBox>
                                                    <ext:Button ID="UptoSelectedFYMonthPaymentButton" runat="server" Text="सम्मको भुक्तानी" Icon="Accept">
                                                        <DirectEvents><Click OnEvent="UptoSelectedFYMonthPaymentButton_Click" /></DirectEvents>
                                                    </ext:Button>
                                                    <ext:Button ID="InstallmentBillingOnly" runat="server" Text="किस्ता मात्र" Icon="Money">
                                                        <DirectEvents><Click OnEvent="InstallmentBillingOnly_Click" /></DirectEvents>
                                                    </ext:Button>
                                                    <ext:Checkbox ID="AdjustCheckBox" runat="server" BoxLabel="मिलान" Hidden="true" />
                                                </Items>
                                            </ext:Toolbar>
                                        </TopBar>
                                        <Store>
                                            <ext:Store ID="BillingsStore" runat="server" DataSourceID="BillingsSqlDataSource" />
                                        </Store>
                                        <ColumnModel>
                                            <Columns>
                                                <ext:RowNumbererColumn />
                                                <ext:Column DataIndex="FiscalYearName" Header="आ.व." Width="65" />
                                                <ext:Column DataIndex="MonthName" Header="महिना" Width="65" />
                                                <ext:Column DataIndex="Particulars" Header="विवरण" Width="150" />
                                                <ext:Column DataIndex="TotalUnit" Header="युनिट" Width="50" Align="Right" />
                                                <ext:NumberColumn DataIndex="Amount" Header="रकम" Width="75" Align="Right" Format="0,000.00" />
                                                <ext:NumberColumn DataIndex="Fine" Header="जरिवाना" Width="60" Align="Right" Format="0,000.00" />
                                                <ext:NumberColumn DataIndex="Discount" Header="छुट" Width="60" Align="Right" Format="0,000.00" />
                                                <ext:NumberColumn DataIndex="TotalAmount" Header="जम्मा" Width="80" Align="Right" Format="0,000.00" />
                                                <ext:CommandColumn Width="60">
                                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                                </ext:CommandColumn>
                                            </Columns>
                                        </ColumnModel>
                                        <SelectionModel>
                                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                                        </SelectionModel>
                                        <Listeners>
                                            <Command Handler="Ext.net.DirectMethods.RemoveParticulars(record.data.TempId);" />
                                        </Listeners>
                                    </ext:GridPanel>
                                    <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="कैफियत" Width="500" Height="40" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="RemarksTextArea" Html="कैफियत" />
                                    <ext:Toolbar ID="AmountToolbar" runat="server">
                                        <Items>
                                            <ext:TextField ID="GrandTotalAmount" runat="server" FieldLabel="जम्मा" ReadOnly="true" Width="160" />
                                            <ext:NumberField ID="ReceivedAmountTextField" runat="server" FieldLabel="बुझिलिएको" Width="170">
                                                <DirectEvents><Blur OnEvent="ReceivedAmountTextField_Blur" /></DirectEvents>
                                            </ext:NumberField>
                                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                                            <ext:TextField ID="ReturnAmount" runat="server" FieldLabel="फिर्ता" ReadOnly="true" Width="150" />
                                            <ext:NumberField ID="AdvanceAddNumberField" runat="server" FieldLabel="अग्रिम" Width="150" Disabled="true">
                                                <DirectEvents><Blur OnEvent="AdvanceAddNumberField_Blur" /></DirectEvents>
                                            </ext:NumberField>
                                            <ext:Checkbox ID="AddToAdvanceCheckBox" runat="server" BoxLabel="अग्रिममा राख्ने">
                                                <DirectEvents><Check OnEvent="AddToAdvanceCheckBox_Check" /></DirectEvents>
                                            </ext:Checkbox>
                                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                                            <ext:Button ID="PrintButton" runat="server" Text="सदर र प्रिन्ट" Icon="Printer" Disabled="true" Handler="Ext.net.DirectMethods.Print();" />
                                        </Items>
                                    </ext:Toolbar>
                                </Items>
                            </ext:FormPanel>
                            <ext:Panel ID="CustomerPanel" runat="server" Width="330" Border="false">
                                <Items>
                                    <ext:Panel ID="HeaderPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                                        <Items>
                                            <ext:Image ID="CustomerImage" runat="server" ImageUrl="/Resources/Images/NoImageOther.jpg" Width="100" Height="110" />
                                            <ext:TextField ID="CustomerNameTextField" runat="server" FieldLabel="नाम" ReadOnly="true" />
                                            <ext:TextField ID="CustomerAddressTextField" runat="server" FieldLabel="ठेगाना" ReadOnly="true" />
                                            <ext:TextField ID="TapTypeTextField" runat="server" FieldLabel="धाराको प्रकार" ReadOnly="true" />
                                            <ext:TextField ID="PipeSizeTextField" runat="server" FieldLabel="पाईप" ReadOnly="true" />
                                            <ext:TextField ID="TapStatusTextField" runat="server" FieldLabel="धाराको अवस्था" ReadOnly="true" />
                                            <ext:TextField ID="AdvanceAmountTextField" runat="server" FieldLabel="अग्रिम" ReadOnly="true" />
                                            <ext:TextField ID="DueTextField" runat="server" FieldLabel="बक्यौता" ReadOnly="true" />
                                            <ext:TextField ID="TapDueTextField" runat="server" FieldLabel="महशुल बाँकी" ReadOnly="true" />
                                            <ext:TextField ID="CreditSalesDueTextField" runat="server" FieldLabel="अन्य शुल्क बाँकी" ReadOnly="true" />
                                            <ext:TextField ID="TotalFineTextField" runat="server" FieldLabel="जरिवाना" ReadOnly="true" />
                                            <ext:TextField ID="TotalDiscountTextField" runat="server" FieldLabel="छुट" ReadOnly="true" />
                                            <ext:TextField ID="SewaSulkaTextField" runat="server" FieldLabel="सेवा शुल्क" ReadOnly="true" />
                                        </Items>
                                    </ext:Panel>
                                    <ext:Panel ID="CustomerLedgerPanel" runat="server" Title="ग्राहकको खाता" Disabled="true">
                                        <Items>
                                            <ext:GridPanel ID="LedgerGridPanel" runat="server" Height="220">
                                                <Store>
                                                    <ext:Store ID="LedgerStore" runat="server" DataSourceID="LedgerSqlDataSource" />
                                                </Store>
                                                <ColumnModel>
                                                    <Columns>
                                                        <ext:Column DataIndex="MonthName" Header="महिना" Width="60" />
                                                        <ext:Column DataIndex="Particulars" Header="विवरण" Width="90" />
                                                        <ext:Column DataIndex="TotalUnit" Header="युनिट" Width="45" Align="Right" />
                                                        <ext:NumberColumn DataIndex="TotalAmount" Header="रकम" Width="65" Align="Right" Format="0,000.00" />
                                                        <ext:Column DataIndex="DateBS" Header="भुक्तानी" Width="75" />
                                                    </Columns>
                                                </ColumnModel>
                                            </ext:GridPanel>
                                        </Items>
                                    </ext:Panel>
                                    <ext:Panel ID="TotalReceiveAmountCalculatorPanel" runat="server" Title="आजको संकलन" Hidden="true" BodyStyle="padding:6px;">
                                        <TopBar>
                                            <ext:Toolbar ID="TB2" runat="server">
                                                <Items>
                                                    <ext:NumberField ID="CustomerNumberField" runat="server" EmptyText="प्रयोगकर्ता" Width="60" />
                                                </Items>
                                            </ext:Toolbar>
                                        </TopBar>
                                        <Items>
                                            <ext:CompositeField ID="CompositeField1" runat="server" FieldLabel="मिति">
                                                <Items>
                                                    <ext:NumberField ID="CalBSYearNumberField" runat="server" Width="50" />
                                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                                    <ext:NumberField ID="CalBSMonthNumberField" runat="server" Width="35" />
                                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                                    <ext:NumberField ID="CalBSDayNumberField" runat="server" Width="35" />
                                                    <ext:Button ID="ShowButton" runat="server" Text="हेर्नुहोस्" Icon="Zoom" Handler="Ext.net.DirectMethods.Count();" />
                                                </Items>
                                            </ext:CompositeField>
                                            <ext:CompositeField ID="CountCF1" runat="server" FieldLabel="संख्या / रकम">
                                                <Items>
                                                    <ext:NumberField ID="TotalCountNumberField" runat="server" ReadOnly="true" Width="60" />
                                                    <ext:NumberField ID="TotalAmountNumberField" runat="server" ReadOnly="true" Width="90" />
                                                </Items>
                                            </ext:CompositeField>
                                            <ext:NumberField ID="ReceivedAmountNumberField" runat="server" FieldLabel="बुझिलिएको" ReadOnly="true" />
                                            <ext:NumberField ID="ReturnAmountNumberField" runat="server" FieldLabel="फिर्ता" ReadOnly="true" />
                                        </Items>
                                    </ext:Panel>
                                </Items>
                            </ext:Panel>
                        </Items>
                    </ext:Container>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Print();" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="800" Height="550" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
