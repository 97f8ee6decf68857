<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BulkSMSCustomer.aspx.cs" Inherits="IxtaBex.Sites.SMS.BulkSMSCustomer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>ग्राहकलाई SMS</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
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
    <asp:SqlDataSource ID="ComboSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT 1 AS TypeId, 'Ward Number' AS TypeName UNION ALL SELECT 2, 'Unpaid Bills (Days)';" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempSMSCustomersList WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="Bulk SMS to Customers">
                <TopBar>
                    <ext:Toolbar ID="TopBarToolBar" runat="server">
                        <Items>
                            <ext:Button ID="SendSMSButton" runat="server" Text="Send SMS" Icon="Email">
                                <DirectEvents><Click OnEvent="SendSMSButton_Click" Before="showMaskEN(); return true;" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="Close" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:TableLayout ID="TL" runat="server" Columns="2">
                        <Items>
                            <ext:Panel ID="CustomerListPanel" runat="server" Title="Customers" Width="450">
                                <TopBar>
                                    <ext:Toolbar ID="Toolbar1" runat="server">
                                        <Items>
                                            <ext:ComboBox ID="SMSTypeComboBox" runat="server" FieldLabel="List By" DisplayField="TypeName" ValueField="TypeId" Width="220">
                                                <Store>
                                                    <ext:Store runat="server" DataSourceID="ComboSqlDataSource" />
                                                </Store>
                                                <DirectEvents><Select OnEvent="SMSTypeComboBox_Select" /></DirectEvents>
                                            </ext:ComboBox>
                                            <ext:NumberField ID="InputNumberField" runat="server" FieldLabel="Ward Number" MinValue="0" Width="150" />
                                            <ext:Button ID="ListButton" runat="server" Text="List" Icon="Find">
                                                <DirectEvents><Click OnEvent="ListButton_Click" /></DirectEvents>
                                            </ext:Button>
                                        </Items>
                                    </ext:Toolbar>
                                </TopBar>
                                <Items>
                                    <ext:GridPanel ID="GridPanel1" runat="server" Height="400">
                                        <Store>
                                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                                        </Store>
                                        <ColumnModel>
                                            <Columns>
                                                <ext:RowNumbererColumn />
                                                <ext:Column DataIndex="CustomerId" Header="Customer Id" Width="100" />
                                                <ext:Column DataIndex="ContactNumber" Header="Mobile Number" Width="150" />
                                            </Columns>
                                        </ColumnModel>
                                        <BottomBar>
                                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                                        </BottomBar>
                                    </ext:GridPanel>
                                </Items>
                            </ext:Panel>
                            <ext:FormPanel ID="ComposeSMSFormPanel" runat="server" Title="Compose SMS" BodyStyle="padding:10px;" Width="550">
                                <Items>
                                    <ext:Hidden ID="LoggedUserHiddenField" runat="server" />
                                    <ext:Label ID="BalanceSMSLabel" runat="server" FieldLabel="SMS Balance" />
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
                    </ext:TableLayout>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
