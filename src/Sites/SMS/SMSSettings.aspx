<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SMSSettings.aspx.cs" Inherits="IxtaBex.Sites.SMS.SMSSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>SMS सेटिङ्ग</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="SMS सेटिङ्ग">
                <Items>
                    <ext:Hidden ID="LoggedUserHiddenField" runat="server" />
                    <ext:FormPanel ID="AccountSettingFormPanel" runat="server" Border="false">
                        <Items>
                            <ext:TabPanel ID="SMSSettingsTabPanel" runat="server" ActiveTabIndex="0">
                                <Items>
                                    <ext:Panel ID="ConnectionParameterSettingsPanel" runat="server" Title="Connection Parameters" BodyStyle="padding:10px;">
                                        <Items>
                                            <ext:TextField ID="SenderIdTextField" runat="server" FieldLabel="Sender Id" AllowBlank="false" Width="400" />
                                            <ext:TextField ID="TokenTextField" runat="server" FieldLabel="Token" InputType="Password" AllowBlank="false" Width="400"
                                                EmptyText="Type the token again to save" />
                                            <ext:TextField ID="ApiUrlTextField" runat="server" FieldLabel="API URL" AllowBlank="false" Width="500" />
                                            <ext:Button ID="SaveButton" runat="server" Text="Save" Icon="Disk">
                                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                                            </ext:Button>
                                            <ext:CompositeField ID="TestSMSCF" runat="server" FieldLabel="Test Mobile Number" Hidden="true">
                                                <Items>
                                                    <ext:NumberField ID="SMSTestNumber" runat="server" EmptyText="98XXXXXXXX" Width="150" />
                                                    <ext:Button ID="SendTestMessageButton" runat="server" Text="Send Test SMS" Icon="Email" AutoPostBack="true" OnClick="SendTestMessageButton_Click" />
                                                </Items>
                                            </ext:CompositeField>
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
