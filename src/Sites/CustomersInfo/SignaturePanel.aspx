<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SignaturePanel.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.SignaturePanel" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>दस्तखत</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // Stand-in for the signature pad: a canvas signed with the mouse (or a pen/finger); its PNG goes
        // into Base64TextBox (base64 without the data-URL prefix) before Save posts.
        var signed = false;
        Ext.onReady(function () {
            var c = document.getElementById('SignatureCanvas'), g = c.getContext('2d'), down = false;
            g.lineWidth = 2; g.lineCap = 'round'; g.strokeStyle = '#000';
            function pos(e) { var r = c.getBoundingClientRect(); return { x: e.clientX - r.left, y: e.clientY - r.top }; }
            c.addEventListener('pointerdown', function (e) { var p = pos(e); down = true; g.beginPath(); g.moveTo(p.x, p.y); c.setPointerCapture(e.pointerId); });
            c.addEventListener('pointermove', function (e) { if (!down) return; var p = pos(e); g.lineTo(p.x, p.y); g.stroke(); signed = true; });
            c.addEventListener('pointerup', function () { down = false; });
            if (Ext.getCmp('FormTypeHiddenField').getValue() === 'CaptureStaffSignature') { Ext.getCmp('RemoveSignatureButton').hide(); }
        });
        function clearSignature() {
            var c = document.getElementById('SignatureCanvas');
            c.getContext('2d').clearRect(0, 0, c.width, c.height);
            signed = false;
            Ext.getCmp('Base64TextBox').setValue('');
        }
        function takeSignature() {
            var c = document.getElementById('SignatureCanvas');
            Ext.getCmp('Base64TextBox').setValue(signed ? c.toDataURL('image/png').split(',')[1] : '');
            return true;
        }
    </script>
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="IdHiddenField" runat="server" />
    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
    <ext:Hidden ID="Base64TextBox" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return takeSignature();" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ClearButton" runat="server" Text="फेरि गर्नुहोस्" Icon="ArrowUndo" Handler="clearSignature();" />
                            <ext:Button ID="RemoveSignatureButton" runat="server" Text="दस्तखत हटाउनुहोस्" Icon="Delete" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Content>
                    <div style="padding:8px">
                        <div>कृपया तलको कोठामा दस्तखत गर्नुहोस् ।</div>
                        <canvas id="SignatureCanvas" width="500" height="200" style="border:1px solid #99bbe8;background:#fff;touch-action:none;cursor:crosshair"></canvas>
                    </div>
                </Content>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
