<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewsEventAddModify.aspx.cs" Inherits="IxtaBex.Sites.MobileApps.NewsEventAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>सुचना</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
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
                                Handler="#{AddModifyFormPanel}.reset(); #{DateTextField}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHF" runat="server" />
                    <ext:TextField ID="DateTextField" runat="server" FieldLabel="मिति" EmptyText="२०८३/०८/२७" AllowBlank="false" Width="250" />
                    <ext:TextField ID="TitleTextField" runat="server" FieldLabel="शिर्षक" AllowBlank="false" Width="500" />
                    <ext:TextArea ID="DescriptionField" runat="server" FieldLabel="विवरण" AllowBlank="false" Width="500" Height="200" />
                    <ext:Checkbox ID="IsActiveCheckBox" runat="server" BoxLabel="सक्रिय" Hidden="true" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
