<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ExcelBulkSMS.aspx.cs" Inherits="IxtaBex.Sites.SMS.ExcelBulkSMS" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>एक्सेलबाट SMS</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="एक्सेल फाईलबाट SMS पठाउनुहोस्" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SendButton" runat="server" Text="SMS पठाउनुहोस्" Icon="Email">
                                <DirectEvents><Click OnEvent="SendButton_Click" IsUpload="true" Before="showMask(); return true;" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="DownloadFileButton" runat="server" Text="फाईलको ढाँचा" Icon="PageExcel"
                                Handler="Ext.Msg.alert('पाठशाला', 'एक्सेल (.xlsx) फाईलको <b>Sheet1</b> मा <b>Mobile Number</b> र <b>Message</b> शिर्षकका कोलमहरु हुनुपर्छ ।');" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                            <ext:Hidden ID="LoggedUserHiddenField" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Content>
                    <p>SMS ब्यालेन्स: <asp:Label ID="BalanceLabel" runat="server" /></p>
                    <p>एक्सेल फाईल (.xlsx): <asp:FileUpload ID="FileUpload" runat="server" accept=".xlsx" /></p>
                </Content>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
