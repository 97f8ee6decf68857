<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FineClear.aspx.cs" Inherits="IxtaBex.Sites.Billing.FineClear" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>जरीवाना/महशुल मिनाहा</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FineClearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM FineClearRecordsView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT CAST(MonthSN AS int) AS MonthSN, MonthName FROM NepaliMonths ORDER BY MonthId;" />
    <asp:SqlDataSource ID="OtherTariffSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT OtherTariffSettingId, TariffName FROM OtherTariffSettings WHERE IsActive=1 ORDER BY OtherTariffSettingId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="जरीवाना/महशुल मिनाहा">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:8px" Border="false">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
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
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CF1" runat="server" FieldLabel="आ.व. / महिना">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                    </ext:ComboBox>
                                    <ext:MultiCombo ID="MonthsComboBox" runat="server" DisplayField="MonthName" ValueField="MonthSN" Width="200">
                                        <Store><ext:Store ID="Store1" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                                    </ext:MultiCombo>
                                    <ext:ComboBox ID="FineClearTypeComboBox" runat="server" Width="100" Value="2">
                                        <Items>
                                            <ext:ListItem Text="प्रतिशत" Value="1" />
                                            <ext:ListItem Text="रकम" Value="2" />
                                        </Items>
                                        <DirectEvents><Select OnEvent="FineClearTypeComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="DiscountAmountField" runat="server" Width="80" Note="मिनाहा रकम" />
                                    <ext:Checkbox ID="OnlyFineClearCheckBox" runat="server" BoxLabel="जरीवाना मात्र">
                                        <DirectEvents><Check OnEvent="OnlyFineClearCheckBox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                    <ext:Checkbox ID="FullFineClearWithCertainTariffCheckbox" runat="server" BoxLabel="पूरा जरीवाना सहित महशुल">
                                        <DirectEvents><Check OnEvent="FullFineClearWithCertainTariffCheckbox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CompositeField1" runat="server" FieldLabel="विवरण">
                                <Items>
                                    <ext:ComboBox ID="ParticularsComboBox" runat="server" DisplayField="TariffName" ValueField="OtherTariffSettingId" Width="200">
                                        <Store><ext:Store ID="OtherTariffSettingsStore" runat="server" DataSourceID="OtherTariffSettingsSqlDataSource" /></Store>
                                        <DirectEvents><Select OnEvent="ParticularsComboBox_Select" /></DirectEvents>
                                    </ext:ComboBox>
                                    <ext:NumberField ID="AmountField" runat="server" Width="80" />
                                    <ext:Checkbox ID="AllowDiscountInItemsOnlyCheckbox" runat="server" BoxLabel="शीर्षकमा मात्र मिनाहा">
                                        <DirectEvents><Check OnEvent="AllowDiscountInItemsOnlyCheckbox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                </Items>
                            </ext:CompositeField>
                            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="कैफियत" Width="400" />
                            <ext:Button ID="SaveButton" runat="server" Text="सेभ गर्नुहोस् (F2)" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="मिनाहा सेभ गर्नुहोस्" />
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="300">
                        <Store><ext:Store ID="FineClearStore" runat="server" DataSourceID="FineClearSqlDataSource" /></Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="DateBS" Header="मिति" Width="80" />
                                <ext:Column DataIndex="FiscalYearName" Header="आ.व." Width="80" />
                                <ext:Column DataIndex="MonthName" Header="महिना" Width="80" />
                                <ext:Column DataIndex="TariffName" Header="शीर्षक" Width="150" />
                                <ext:NumberColumn DataIndex="DiscountAmount" Header="मिनाहा" Width="80" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="TariffRate" Header="रकम" Width="80" Format="0,000.00" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="200" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveRecord(record.data.RecordId);" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
