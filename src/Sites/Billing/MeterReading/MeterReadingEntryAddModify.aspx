<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingEntryAddModify.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingEntryAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मिटर रिडिङ दर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="UsersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UserId, FullName FROM Users WHERE Status=1 ORDER BY FullName;" />
    <asp:SqlDataSource ID="CategorizationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT CategorizationName FROM CustomerCategorizations ORDER BY CategorizationName;" />
    <asp:SqlDataSource ID="RemarksSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RemarksId, Remarks FROM MeterReadingRemarks WHERE IsActive=1 ORDER BY RemarksId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                    <ext:Hidden ID="TapTypeIdHiddenField" runat="server" />
                    <ext:Hidden ID="PipeSizeIdHiddenField" runat="server" />
                    <ext:Hidden ID="TariffCalculationMethodHiddenField" runat="server" />
                    <ext:Hidden ID="AllowDiscountHiddenField" runat="server" Value="True" />
                    <ext:Hidden ID="AllowFineHiddenField" runat="server" Value="True" />
                    <ext:Hidden ID="EndingUnitHiddenField" runat="server" Value="0" />
                    <ext:Hidden ID="ServiceChargeHiddenField" runat="server" />
                    <ext:Hidden ID="IsDiscountFromMinUnitHiddenField" runat="server" />
                    <ext:Hidden ID="IsEligibileForSpecialDiscountInAdvance" runat="server" />
                    <ext:Hidden ID="LoanedAmountHiddenField" runat="server" />
                    <ext:Hidden ID="MeterReadingSNHiddenField" runat="server" Value="0" />
                    <ext:Hidden ID="AdvanceHiddenField" runat="server" />
                    <ext:Hidden ID="OutstandingHiddenField" runat="server" />
                    <ext:CompositeField ID="DateCF" runat="server" FieldLabel="मिति / आ.व.">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="50" />
                            <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="35" />
                            <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="35" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" EmptyText="आ.व." Width="90">
                                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="ReaderCF" runat="server" FieldLabel="प्रविष्टिको क्रम">
                        <Items>
                            <ext:ComboBox ID="EntryTypeComboBox" runat="server" Value="1" Width="120">
                                <Items>
                                    <ext:ListItem Text="मिटर रिडर अनुसार" Value="1" />
                                    <ext:ListItem Text="समूह अनुसार" Value="2" />
                                </Items>
                                <DirectEvents><Select OnEvent="EntryTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="UsersComboBox" runat="server" DisplayField="FullName" ValueField="UserId" EmptyText="मिटर रिडर" Width="180">
                                <Store><ext:Store ID="UsersStore" runat="server" DataSourceID="UsersSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="CustomerCategorizationComboBox" runat="server" DisplayField="CategorizationName" ValueField="CategorizationName" EmptyText="समूह" Width="180" Hidden="true">
                                <Store><ext:Store ID="CategorizationsStore" runat="server" DataSourceID="CategorizationsSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CustomerCF" runat="server" FieldLabel="ग्राहक">
                        <Items>
                            <ext:TextField ID="CustomerCodeTextField" runat="server" EmptyText="ग्राहक नं." Width="80">
                                <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                            </ext:TextField>
                            <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="170" />
                            <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="170" />
                            <ext:TextField ID="MeterReadingSNTextField" runat="server" ReadOnly="true" Width="50" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="UnitCF" runat="server" FieldLabel="साविक / हालको युनिट">
                        <Items>
                            <ext:TextField ID="PreviousUnitTextField" runat="server" ReadOnly="true" Width="70" />
                            <ext:TextField ID="OldMeterUnit" runat="server" ReadOnly="true" Width="70" Hidden="true" Text="0" />
                            <ext:NumberField ID="CurrentUnitField" runat="server" Width="70">
                                <DirectEvents><Blur OnEvent="CurrentUnitField_Blur" /></DirectEvents>
                            </ext:NumberField>
                            <ext:TextField ID="TotalUnitTextField" runat="server" ReadOnly="true" Width="60" />
                            <ext:TextField ID="DiscountUnitTextField" runat="server" ReadOnly="true" Width="50" Text="0" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="AmountCF" runat="server" FieldLabel="महशुल / बाँकी शुल्क">
                        <Items>
                            <ext:NumberField ID="TotalAmountTextField" runat="server" Width="90" Disabled="true" />
                            <ext:TextField ID="CreditSalesDueAmountTextField" runat="server" ReadOnly="true" Width="90" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="StatusCF" runat="server" FieldLabel="धाराको अवस्था / कैफियत">
                        <Items>
                            <ext:ComboBox ID="TapStatusComboBox" runat="server" Value="1" Width="130">
                                <Items>
                                    <ext:ListItem Text="नियमित" Value="1" />
                                    <ext:ListItem Text="अस्थायी बन्द" Value="2" />
                                    <ext:ListItem Text="स्थायी बन्द" Value="3" />
                                    <ext:ListItem Text="मिटर चालु" Value="4" />
                                    <ext:ListItem Text="मर्मतमा" Value="5" />
                                </Items>
                                <DirectEvents><Select OnEvent="TapStatusComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="RemarksComboBox" runat="server" DisplayField="Remarks" ValueField="RemarksId" EmptyText="कैफियत" Width="200">
                                <Store><ext:Store ID="RemarksStore" runat="server" DataSourceID="RemarksSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="OptionsCF" runat="server" FieldLabel="">
                        <Items>
                            <ext:Checkbox ID="NewMeterCheckbox" runat="server" BoxLabel="नयाँ मिटर" Disabled="true">
                                <DirectEvents><Check OnEvent="NewMeterCheckbox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:Checkbox ID="NewEntryCheckBox" runat="server" BoxLabel="पहिलो प्रविष्टि">
                                <DirectEvents><Check OnEvent="NewEntryCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:Checkbox ID="TapCutNewEntryCheckbox" runat="server" BoxLabel="धारा काटेपछिको प्रविष्टि">
                                <DirectEvents><Check OnEvent="TapCutNewEntryCheckbox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:Checkbox ID="ApplyOldRateCheckBox" runat="server" BoxLabel="पुरानो दर" />
                        </Items>
                    </ext:CompositeField>
                    <ext:Label ID="MessageLabel" runat="server" Hidden="true" StyleSpec="color:green;" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
