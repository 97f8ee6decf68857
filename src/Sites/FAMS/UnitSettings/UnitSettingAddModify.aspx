<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnitSettingAddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.UnitSettings.UnitSettingAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ईकाइ सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UnitId, UnitShortName FROM Units ORDER BY UnitShortName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset(); #{UnitSettingNameTextField}.focus();" />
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
                            <ext:TextField ID="UnitSettingNameTextField" runat="server" FieldLabel="सेटिङ्गको नाम" AllowBlank="false" Width="320" />
                            <ext:ComboBox ID="BaseUnitComboBox" runat="server" FieldLabel="आधार ईकाइ" DisplayField="UnitShortName" ValueField="UnitId" AllowBlank="false" Width="320">
                                <Store><ext:Store ID="Store2" runat="server" DataSourceID="SqlDataSource1" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="CompareUnitComboBox" runat="server" FieldLabel="तुलना ईकाइ" DisplayField="UnitShortName" ValueField="UnitId" AllowBlank="false" Width="320">
                                <Store><ext:Store ID="Store3" runat="server" DataSourceID="SqlDataSource1" /></Store>
                            </ext:ComboBox>
                            <ext:NumberField ID="ValueNumberField" runat="server" FieldLabel="मान" AllowBlank="false" Width="320" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
