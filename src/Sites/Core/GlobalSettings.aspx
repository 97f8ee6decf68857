<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GlobalSettings.aspx.cs" Inherits="IxtaBex.Sites.Core.GlobalSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>सेटिङ्ग</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सेटिङ्ग">
                <Items>
                    <ext:FormPanel ID="AccountSettingFormPanel" runat="server" Border="false">
                        <Items>
                            <ext:TabPanel ID="SettingTabPanel" runat="server" ActiveTabIndex="0">
                                <Items>
                                    <ext:Panel ID="TariffCalculationSettingPanel" runat="server" Title="महशुल गणना" BodyStyle="padding:6px">
                                        <Items>
                                            <ext:ComboBox ID="TariffCalculationTypeComboBox" runat="server" FieldLabel="महशुल गणना तरिका" Disabled="true" Width="350" />
                                            <ext:Button ID="SaveCalendarTypeButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true" />
                                            <ext:Label ID="BreakLabel" runat="server" Html="<br />" />
                                            <ext:Label ID="NotificationLabel" runat="server" Text="यस पृष्ठमा अहिले परिवर्तन गर्न मिल्ने कुनै सेटिङ्ग छैन ।" />
                                        </Items>
                                    </ext:Panel>
                                </Items>
                            </ext:TabPanel>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
