<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingEntryModify.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingEntryModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मिटर रिडिङ सम्पादन</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="RemarksSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RemarksId, Remarks FROM MeterReadingRemarks WHERE IsActive=1 ORDER BY RemarksId;" />
    <asp:SqlDataSource ID="TapStatusSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT TapStatusId, TapStatusName FROM TapStatus WHERE TapStatusId IN (1, 2, 3, 4, 5, 8) ORDER BY TapStatusId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                    <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                    <ext:Hidden ID="TapTypeIdHiddenField" runat="server" />
                    <ext:Hidden ID="PipeSizeIdHiddenField" runat="server" />
                    <ext:Hidden ID="TariffCalculationMethodHiddenField" runat="server" />
                    <ext:Hidden ID="AllowDiscountHiddenField" runat="server" Value="True" />
                    <ext:Hidden ID="AllowFineHiddenField" runat="server" Value="True" />
                    <ext:Hidden ID="EndingUnitHiddenField" runat="server" Value="0" />
                    <ext:Hidden ID="ServiceChargeHiddenField" runat="server" />
                    <ext:Hidden ID="IsDiscountFromMinUnitHiddenField" runat="server" Value="False" />
                    <ext:Hidden ID="DiscountHiddenField" runat="server" />
                    <ext:Hidden ID="FineHiddenField" runat="server" />
                    <ext:CompositeField ID="DateCF" runat="server" FieldLabel="मिति">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="50" Disabled="true" />
                            <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="35" Disabled="true" />
                            <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="35" Disabled="true" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CustomerCF" runat="server" FieldLabel="ग्राहक">
                        <Items>
                            <ext:TextField ID="CustomerCodeTextField" runat="server" ReadOnly="true" Width="80" />
                            <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="200" />
                            <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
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
                    <ext:NumberField ID="TotalAmountTextField" runat="server" FieldLabel="महशुल" Width="90" Disabled="true" />
                    <ext:CompositeField ID="StatusCF" runat="server" FieldLabel="धाराको अवस्था / कैफियत">
                        <Items>
                            <ext:ComboBox ID="TapStatusComboBox" runat="server" DisplayField="TapStatusName" ValueField="TapStatusId" Width="130">
                                <Store><ext:Store ID="TapStatusStore" runat="server" DataSourceID="TapStatusSqlDataSource" /></Store>
                                <DirectEvents><Select OnEvent="TapStatusComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="RemarksComboBox" runat="server" DisplayField="Remarks" ValueField="RemarksId" EmptyText="कैफियत" Width="200">
                                <Store><ext:Store ID="RemarksStore" runat="server" DataSourceID="RemarksSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="OptionsCF" runat="server" FieldLabel="">
                        <Items>
                            <ext:Checkbox ID="NewMeterCheckbox" runat="server" BoxLabel="नयाँ मिटर">
                                <DirectEvents><Check OnEvent="NewMeterCheckbox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:Checkbox ID="NewEntryCheckBox" runat="server" BoxLabel="पहिलो प्रविष्टि">
                                <DirectEvents><Check OnEvent="NewEntryCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:Checkbox ID="ApplyOldRateCheckBox" runat="server" BoxLabel="पुरानो दर">
                                <DirectEvents><Check OnEvent="ApplyOldRateCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{SaveButton}.fire('click');" />
    </ext:KeyMap>
</form>
</body>
</html>
