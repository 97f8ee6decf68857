<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdditionalCashReceipt.aspx.cs" Inherits="IxtaBex.Sites.Billing.AdditionalCashReceipt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>अतिरिक्त नगदी रसिद</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="AdditionalCashReceiptSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempAdditionalBilling WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="OtherTariffSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings WHERE IsActive=1 ORDER BY OtherTariffSettingId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="अतिरिक्त नगदी रसिद">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="PrintButton" runat="server" Text="सेभ र प्रिन्ट (F2)" Icon="Printer" Handler="Ext.net.DirectMethods.Print();" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:8px" Border="false">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="वर्ष" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" Width="100">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" Width="200" EmptyText="ग्राहकको नाम" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" Width="200" EmptyText="ठेगाना" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CF1" runat="server" FieldLabel="विवरण / रकम">
                                <Items>
                                    <ext:ComboBox ID="ParticularsComboBox" runat="server" DisplayField="TariffName" ValueField="OtherTariffSettingId" Width="200">
                                        <Store><ext:Store ID="OtherTariffSettingsStore" runat="server" DataSourceID="OtherTariffSettingsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="ParticularsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="AmountTextField" runat="server" Width="100" />
                                    <ext:Checkbox ID="IsNewTapInstallationCheckbox" runat="server" BoxLabel="नयाँ धारा जडान" />
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="AddToTableButton" Html="तालिकामा थप्नुहोस्" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="250">
                        <Store><ext:Store ID="AdditionalCashReceiptStore" runat="server" DataSourceID="AdditionalCashReceiptSqlDataSource" /></Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="Particulars" Header="विवरण" Width="250" />
                                <ext:NumberColumn DataIndex="TotalAmount" Header="रकम" Width="100" Format="0,000.00" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveItems(record.data.TempId);" />
                        </Listeners>
                        <BottomBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                                    <ext:TextField ID="TotalAmount" runat="server" FieldLabel="जम्मा" ReadOnly="true" Width="120" />
                                </Items>
                            </ext:Toolbar>
                        </BottomBar>
                    </ext:GridPanel>
                    <ext:FormPanel ID="PaymentFormPanel" runat="server" BodyStyle="padding:8px" Border="false">
                        <Items>
                            <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="कैफियत" Width="400" Height="50" />
                            <ext:ToolTip ID="ToolTip8" runat="server" Target="RemarksTextArea" Html="कैफियत" />
                            <ext:NumberField ID="ReceivedAmountField" runat="server" FieldLabel="बुझाएको रकम">
                                <DirectEvents><Blur OnEvent="ReceivedAmountField_Blur" /></DirectEvents>
                            </ext:NumberField>
                            <ext:NumberField ID="ReturnAmountField" runat="server" FieldLabel="फिर्ता रकम" ReadOnly="true" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Print();" />
        <ext:KeyBinding Keys="ENTER" Ctrl="true" Handler="Ext.net.DirectMethods.AddToTable();" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Title="प्रिन्ट" />
</form>
</body>
</html>
