<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FingerprintPanel.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.FingerprintPanel" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>औँठाछाप</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // Stand-in for the fingerprint reader's browser SDK (beginOperation): the reader's scan is an
        // image file chosen here; its bytes go into Base64TextBox (base64 without the data-URL prefix).
        function beginOperation(operation, format, auto) {
            var input = document.getElementById('FingerprintFile');
            input.value = '';
            input.onchange = function () {
                var f = input.files[0]; if (!f) { return; }
                var r = new FileReader();
                r.onload = function () {
                    Ext.getCmp('Base64TextBox').setValue(r.result.split(',')[1]);
                    document.getElementById('FingerprintImage').src = r.result;
                    Ext.getCmp('SaveButton').enable();
                };
                r.readAsDataURL(f);
            };
            input.click();
        }
    </script>
    <ext:Hidden ID="Base64TextBox" runat="server" />
    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
    <ext:Hidden ID="IdHiddenField" runat="server" />
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="ConnectFPScannerButton" runat="server" Text="औँठाछाप लिनुहोस्" Icon="FingerPointing"
                                Handler="beginOperation('capture', 'ansisdk', false);" />
                            <ext:ToolbarSeparator ID="TS1" runat="server" />
                            <ext:ComboBox ID="FingerTypeComboBox" runat="server" Width="170" Value="1">
                                <Items>
                                    <ext:ListItem Text="दायाँ बूढी औँला" Value="1" />
                                    <ext:ListItem Text="दायाँ चोर औँला" Value="2" />
                                    <ext:ListItem Text="दायाँ माझी औँला" Value="3" />
                                    <ext:ListItem Text="दायाँ साहिँली औँला" Value="4" />
                                    <ext:ListItem Text="दायाँ कान्छी औँला" Value="5" />
                                    <ext:ListItem Text="बायाँ बूढी औँला" Value="6" />
                                    <ext:ListItem Text="बायाँ चोर औँला" Value="7" />
                                    <ext:ListItem Text="बायाँ माझी औँला" Value="8" />
                                    <ext:ListItem Text="बायाँ साहिँली औँला" Value="9" />
                                    <ext:ListItem Text="बायाँ कान्छी औँला" Value="10" />
                                </Items>
                            </ext:ComboBox>
                            <ext:ToolTip ID="ToolTip34" runat="server" Target="FingerTypeComboBox" Html="औँलाको प्रकार" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="RemoveFingerPrintButton" runat="server" Text="औँठाछाप हटाउनुहोस्" Icon="Delete" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Content>
                    <div style="padding:8px">
                        <input type="file" id="FingerprintFile" accept="image/*" style="display:none" />
                        <img id="FingerprintImage" alt="" style="width:200px;height:240px;border:1px solid #99bbe8;background:#fff" />
                    </div>
                </Content>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
