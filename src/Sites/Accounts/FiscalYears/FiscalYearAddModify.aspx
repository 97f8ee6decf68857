<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FiscalYearAddModify.aspx.cs" Inherits="IxtaBex.Sites.Accounts.FiscalYears.FiscalYearAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>आर्थिक वर्ष</title>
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
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                Handler="#{AddModifyFormPanel}.reset(); #{FiscalYearNameTextField}.focus();" />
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
                            <ext:TextField ID="FiscalYearNameTextField" runat="server" FieldLabel="आर्थिक वर्ष" AllowBlank="false"
                                EmptyText="जस्तै: 2083/84" Width="300" />
                            <ext:CompositeField ID="StartDateBSCompositeField" runat="server" FieldLabel="शुरु मिति">
                                <Items>
                                    <ext:NumberField ID="StartDateBSYear" runat="server" AllowBlank="false" EmptyText="साल" Width="60" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="StartDateBSMonth" runat="server" AllowBlank="false" EmptyText="महिना" Width="45" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="StartDateBSDate" runat="server" AllowBlank="false" EmptyText="गते" Width="45" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="EndDateBSCompositeField" runat="server" FieldLabel="अन्तिम मिति">
                                <Items>
                                    <ext:NumberField ID="EndDateBSYear" runat="server" AllowBlank="false" EmptyText="साल" Width="60" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="EndDateBSMonth" runat="server" AllowBlank="false" EmptyText="महिना" Width="45" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="EndDateBSDate" runat="server" AllowBlank="false" EmptyText="गते" Width="45" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:Checkbox ID="IsActiveCheckBox" runat="server" BoxLabel="सक्रिय" Checked="true" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
