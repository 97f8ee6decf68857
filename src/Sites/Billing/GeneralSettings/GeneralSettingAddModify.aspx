<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GeneralSettingAddModify.aspx.cs" Inherits="IxtaBex.Sites.Billing.GeneralSettings.GeneralSettingAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सेटिङ्ग</title>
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
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="SelectedSettingTypeHiddenField" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="SettingsTypeComboBox" runat="server" FieldLabel="सेटिङ्गको प्रकार" AllowBlank="false" Width="300">
                                <Items>
                                    <ext:ListItem Text="धाराको प्रकार" Value="TapType" />
                                    <ext:ListItem Text="धाराको प्रयोजन" Value="TapUsage" />
                                    <ext:ListItem Text="पाईपको साईज" Value="PipeSize" />
                                </Items>
                                <DirectEvents><Select OnEvent="SettingsTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:TextField ID="SettingNameTextField" runat="server" FieldLabel="नाम" AllowBlank="false" Width="300" />
                            <ext:Checkbox ID="IsActiveCheckBox" runat="server" FieldLabel="सक्रिय" Checked="true" Hidden="true" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
