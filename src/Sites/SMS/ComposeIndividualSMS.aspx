<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ComposeIndividualSMS.aspx.cs" Inherits="IxtaBex.Sites.SMS.ComposeIndividualSMS" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>SMS पठाउनुहोस्</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // Characters left in the current SMS and the number of SMS the text takes (160 a part, 70 in unicode).
        function countSms() {
            var t = Ext.getCmp('MessageTextArea').getValue() || '';
            var size = (Ext.getCmp('UnicodeRadioButton').getValue() || /[^\x00-\x7F]/.test(t)) ? 70 : 160;
            var n = Math.max(1, Math.ceil(t.length / size));
            Ext.getCmp('Remaining').setText(String(n * size - t.length));
            Ext.getCmp('SmsNumber').setText(String(n));
        }
    </script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="Compose SMS">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SendButton" runat="server" Text="Send SMS" Icon="Email">
                                <DirectEvents><Click OnEvent="SendButton_Click" Before="if (!addRecordEN(#{AddModifyFormPanel})) { return false; } showMaskEN(); return true;" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="Close" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserHiddenField" runat="server" />
                            <ext:Label ID="BalanceSMSLabel" runat="server" FieldLabel="SMS Balance" />
                            <ext:CompositeField ID="MobileNumberCF" runat="server" FieldLabel="Mobile Numbers">
                                <Items>
                                    <ext:TextField ID="MobileNumberTextField" runat="server" AllowBlank="false" Width="450" EmptyText="98XXXXXXXX, 98XXXXXXXX" />
                                </Items>
                            </ext:CompositeField>
                            <ext:RadioGroup ID="MessageTypeRadioGroup" runat="server" FieldLabel="SMS Type" Width="300">
                                <Items>
                                    <ext:Radio ID="TextRadioButton" runat="server" BoxLabel="Text" Checked="true">
                                        <Listeners><Check Handler="countSms();" /></Listeners>
                                    </ext:Radio>
                                    <ext:Radio ID="UnicodeRadioButton" runat="server" BoxLabel="Unicode (नेपाली)">
                                        <Listeners><Check Handler="countSms();" /></Listeners>
                                    </ext:Radio>
                                </Items>
                            </ext:RadioGroup>
                            <ext:TextArea ID="MessageTextArea" runat="server" FieldLabel="Message" AllowBlank="false" Width="450" Height="150">
                                <Listeners><KeyUp Handler="countSms();" /></Listeners>
                            </ext:TextArea>
                            <ext:CompositeField ID="SMSCountCF" runat="server" FieldLabel="Remaining / SMS">
                                <Items>
                                    <ext:Label ID="Remaining" runat="server" Text="160" />
                                    <ext:Label ID="SeparatorLabel" runat="server" Text=" / " />
                                    <ext:Label ID="SmsNumber" runat="server" Text="1" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
