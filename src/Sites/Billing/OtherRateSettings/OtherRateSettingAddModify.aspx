<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OtherRateSettingsAddModify.aspx.cs" Inherits="IxtaBex.Sites.Billing.OtherRateSettings.OtherRateSettingAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>अन्य महशुल</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:TextField ID="TariffNameTextField" runat="server" FieldLabel="महशुलको नाम" AllowBlank="false" Width="300" />
                            <ext:NumberField ID="RateField" runat="server" FieldLabel="दर" AllowBlank="false" Width="300" />
                            <ext:Checkbox ID="IsFlexibleRateCheckbox" runat="server" BoxLabel="परिवर्तनशील दर" />
                            <ext:Checkbox ID="IsNewTapInstallationItemCheckbox" runat="server" BoxLabel="नयाँ धारा जडानको शुल्क" />
                            <ext:Checkbox ID="IsInstallmentwiseCheckbox" runat="server" BoxLabel="किस्ताबन्दीमा तिर्न मिल्ने">
                                <DirectEvents><Check OnEvent="IsInstallmentwiseCheckbox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:Checkbox ID="IsMonthlyRecurringCheckbox" runat="server" BoxLabel="मासिक रुपमा लाग्ने" />
                            <ext:Checkbox ID="IsYearlyRecurringCheckbox" runat="server" BoxLabel="वार्षिक रुपमा लाग्ने" />
                            <ext:Checkbox ID="IsActiveCheckBox" runat="server" BoxLabel="सक्रिय" Checked="true" Hidden="true" />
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
