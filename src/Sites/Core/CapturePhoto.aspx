<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CapturePhoto.aspx.cs" Inherits="IxtaBex.Sites.Core.CapturePhoto" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>फोटो खिच्नुहोस्</title>
    <style>
        .cam { display: flex; gap: 10px; padding: 8px; font: 13px sans-serif; }
        .cam video, .cam canvas { width: 320px; height: 240px; border: 1px solid #99bbe8; background: #eee; }
    </style>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <div class="cam">
        <video id="Camera" autoplay playsinline></video>
        <canvas id="Snapshot" width="320" height="240"></canvas>
    </div>
    <div class="cam">
        <button type="button" id="CaptureButton" onclick="capture();">फोटो खिच्नुहोस्</button>
        <button type="button" id="SaveButton" onclick="savePhoto();" disabled="disabled">सुरक्षित राख्नुहोस्</button>
        <ext:Button ID="btnClose" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
        <span id="Status"></span>
    </div>
    <script>
        // The browser's camera is the device: getUserMedia shows it, the canvas takes the shot, and the
        // page method GetCapturedImage stores the PNG (base64, without the data: prefix).
        var video = document.getElementById('Camera'), canvas = document.getElementById('Snapshot');
        function status(t) { document.getElementById('Status').textContent = t; }
        if (navigator.mediaDevices && navigator.mediaDevices.getUserMedia) {
            navigator.mediaDevices.getUserMedia({ video: true, audio: false })
                .then(function (s) { video.srcObject = s; })
                .catch(function (e) { status('क्यामेरा खुलेन: ' + e.message); });
        } else {
            status('यो ब्राउजरमा क्यामेरा चलाउन मिल्दैन ।');
        }
        function capture() {
            canvas.getContext('2d').drawImage(video, 0, 0, canvas.width, canvas.height);
            document.getElementById('SaveButton').disabled = false;
        }
        function savePhoto() {
            var data = canvas.toDataURL('image/png').replace(/^data:image\/png;base64,/, '');
            fetch('CapturePhoto.aspx/GetCapturedImage', {
                method: 'POST', credentials: 'same-origin',
                headers: { 'Content-Type': 'application/json; charset=utf-8' },
                body: JSON.stringify({ imageData: data })
            }).then(function (r) { return r.json(); }).then(function (r) {
                if (r.d == 'success') {
                    Ext.Msg.show({ title: 'पाठशाला', msg: 'फोटो सुरक्षित भयो ।', buttons: Ext.Msg.OK, icon: Ext.Msg.INFO, fn: closeWindow });
                } else {
                    status(r.Message || 'फोटो सुरक्षित भएन ।');
                }
            }).catch(function (e) { status('फोटो सुरक्षित भएन: ' + e.message); });
        }
    </script>
</form>
</body>
</html>
