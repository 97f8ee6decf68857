<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WhatsNew.aspx.cs" Inherits="IxtaBex.Sites.Core.WhatsNew" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>यस भर्जनमा थप गरीएका सुविधाहरु</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <ext:Panel ID="Panel1" runat="server" Border="false" BodyStyle="padding:10px;">
            <Content>
                <h3>यस भर्जनमा थप गरीएका सुविधाहरु (What's new)</h3>
                <ul>
                    <li>ड्यासबोर्डबाट डाटावेस व्याकअप र अन्तिम व्याकअप मिति हेर्न सकिने । (Database backup from the dashboard, with the date of the last backup.)</li>
                    <li>आफ्नो पासवर्ड आफैं परिवर्तन गर्न सकिने । (Change your own password from the user menu.)</li>
                    <li>ड्यासबोर्डमा चालु आर्थिक वर्षको अल्या, आम्दानी र खर्चको विवरण । (Opening balances, income and expenses of the current fiscal year on the dashboard.)</li>
                    <li>संस्थाको लोगो र जानकारी ड्यासबोर्डमा देखिने । (The organisation's logo and details on the dashboard.)</li>
                </ul>
            </Content>
        </ext:Panel>
    </form>
</body>
</html>
