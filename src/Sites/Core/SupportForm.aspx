<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SupportForm.aspx.cs" Inherits="IxtaBex.Sites.Core.SupportForm" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>सहायता</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सहायता (सपोर्ट टिकट)">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="FormPanel" runat="server" BodyStyle="padding:10px; text-align:center;" Border="false">
                        <Content>
                            <p>सहायताका लागि तलको लिङ्क खोल्नुहोस् वा मोबाइलबाट QR कोड स्क्यान गर्नुहोस् । (लिङ्क ६० मिनेटसम्म मान्य छ ।)</p>
                            <p><asp:HyperLink ID="DesktopLink" runat="server" Target="_blank" Text="सपोर्ट टिकट खोल्नुहोस्" /></p>
                            <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
                        </Content>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
