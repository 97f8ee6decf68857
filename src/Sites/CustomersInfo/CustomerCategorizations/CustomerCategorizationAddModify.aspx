<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerCategorizationAddModify.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerCategorizations.CustomerCategorizationAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक वर्गीकरण</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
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
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="150">
                        <Items>
                            <ext:TextField ID="CategorizationNameTextField" runat="server" FieldLabel="वर्गीकरणको नाम" AllowBlank="false" Width="250">
                                <DirectEvents><Blur OnEvent="CategorizationNameTextField_Blur" /></DirectEvents>
                            </ext:TextField>
                            <ext:ToolTip ID="ToolTip37" runat="server" Target="CategorizationNameTextField" Html="समूहको नाम" />
                            <ext:ComboBox ID="CategorizationTypeComboBox" runat="server" FieldLabel="वर्गीकरणको प्रकार" AllowBlank="false" Width="250">
                                <Items>
                                    <ext:ListItem Text="ग्राहक कोड र क्र.सं." Value="CustomerCode" />
                                    <ext:ListItem Text="ग्राहक कोड (क्र.सं. आफै)" Value="CustomerCodeAutoSN" />
                                </Items>
                                <DirectEvents><Select OnEvent="CategorizationTypeComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड / नाम / ठेगाना">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" AllowBlank="false" Width="70">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="150" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="150" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:NumberField ID="MeterReadingNumberField" runat="server" FieldLabel="रिडिङ्ग क्र.सं." Width="100" MinValue="1" />
                            <ext:ToolTip ID="ToolTip6" runat="server" Target="MeterReadingNumberField" Html="समूहभित्रको क्रम" />
                        </Items>
                        <Buttons>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="if (addRecord(#{AddModifyFormPanel})) { Ext.net.DirectMethods.Save(); }" />
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="सुरक्षित राख्नुहोस् (F2)" />
                        </Buttons>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="if (addRecord(#{AddModifyFormPanel})) { Ext.net.DirectMethods.Save(); }" />
    </ext:KeyMap>
</form>
</body>
</html>
