<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerNotes.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerNotes" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक नोट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Title="ग्राहक नोट" BodyStyle="padding:8px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड / नाम">
                        <Items>
                            <ext:TextField ID="CustomerCodeTextField" runat="server" Width="80">
                                <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                            </ext:TextField>
                            <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="200" />
                            <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                        </Items>
                    </ext:CompositeField>
                    <ext:TextArea ID="NotesTextField" runat="server" FieldLabel="नोट" Width="490" Height="120" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
