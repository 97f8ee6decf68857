<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserAddModify.aspx.cs" Inherits="IxtaBex.Sites.Users.UserAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>उपयोगकर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // Before a save: required fields filled, both passwords the same, and a photo for a new user
        // (chosen, or taken with the webcam: the photo window was opened).
        var photoTaken = false;
        function checkUser() {
            if (!addRecord(Ext.getCmp('AddModifyFormPanel'))) { return false; }
            if (Ext.getCmp('PasswordTextField').getValue() !== Ext.getCmp('RetypePasswordTextField').getValue()) {
                Ext.Msg.show({ title: 'पाठशाला', msg: 'दुवै पासवर्ड मिलेन। कृपया उही पासवर्ड दोहोर्याउनुहोस् ।', buttons: Ext.Msg.OK, icon: Ext.Msg.WARNING,
                    fn: focusControl.createDelegate(window, ['RetypePasswordTextField'], true) });
                return false;
            }
            if (!Ext.getCmp('SelectedId').getValue() && !photoTaken && !Ext.getCmp('PhotoUpload').getValue()) {
                Ext.Msg.show({ title: 'पाठशाला', msg: 'कृपया उपयोगकर्ताको फोटो छान्नुहोस् वा खिच्नुहोस् ।', buttons: Ext.Msg.OK, icon: Ext.Msg.WARNING });
                return false;
            }
            return true;
        }
        // A signature belongs to a saved user.
        Ext.onReady(function () { if (!Ext.getCmp('SelectedId').getValue()) { Ext.getCmp('SignatureButton').disable(); } });
    </script>
    <asp:SqlDataSource ID="RolesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT RoleId, RoleName FROM Roles WHERE Status=1 ORDER BY RoleId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return checkUser();" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return checkUser();" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                Handler="#{AddModifyFormPanel}.reset(); #{RoleComboBox}.focus();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="RoleComboBox" runat="server" FieldLabel="पद" DisplayField="RoleName" ValueField="RoleId"
                                AllowBlank="false" EmptyText="पद छान्नुहोस्..." Width="250">
                                <Store>
                                    <ext:Store ID="RoleStore" runat="server" DataSourceID="RolesSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:TextField ID="UserNameTextField" runat="server" FieldLabel="उपयोगकर्ताको नाम" AllowBlank="false" Width="250" />
                            <ext:TextField ID="FullNameTextField" runat="server" FieldLabel="पुरा नाम" Width="350" />
                            <ext:TextField ID="ContactNumberTextField" runat="server" FieldLabel="सम्पर्क नं." Width="250" />
                            <ext:TextField ID="EmailAddressTextField" runat="server" FieldLabel="इमेल ठेगाना" Width="350" />
                            <ext:CompositeField ID="PhotoUploadCompositeField" runat="server" FieldLabel="फोटो">
                                <Items>
                                    <ext:FileUploadField ID="PhotoUpload" runat="server" EmptyText="उपयोगकर्ताको फोटो छान्नुहोस्..." Width="250" />
                                    <ext:Button ID="CapturePhotoButton" runat="server" Text="फोटो खिच्नुहोस्">
                                        <DirectEvents><Click OnEvent="CapturePhotoButton_Click" /></DirectEvents>
                                    </ext:Button>
                                    <ext:Button ID="SignatureButton" runat="server" Text="दस्तखत" Icon="Pencil">
                                        <DirectEvents><Click OnEvent="SignatureButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:CompositeField>
                            <ext:TextField ID="PasswordTextField" runat="server" FieldLabel="पासवर्ड" InputType="Password" AllowBlank="false" Width="250" />
                            <ext:TextField ID="RetypePasswordTextField" runat="server" FieldLabel="पासवर्ड पुन: हाल्नुहोस्" InputType="Password" AllowBlank="false" Width="250" />
                            <ext:CompositeField ID="MenuAccessCF" runat="server" FieldLabel="मेनु अनुमति">
                                <Items>
                                    <ext:MultiCombo ID="MenuNamesComboBox" runat="server" Disabled="true" Width="300" Height="150">
                                        <Items>
                                            <ext:ListItem Text="प्रशासनिक (सबै)" Value="0" />
                                            <ext:ListItem Text="सेटिङ्ग" Value="1" />
                                            <ext:ListItem Text="लेखा" Value="2" />
                                            <ext:ListItem Text="एस.एम.एस." Value="3" />
                                            <ext:ListItem Text="भण्डार" Value="4" />
                                            <ext:ListItem Text="ग्राहकहरु" Value="5" />
                                            <ext:ListItem Text="ग्राहक बिल" Value="6" />
                                            <ext:ListItem Text="नगद संकलन" Value="7" />
                                            <ext:ListItem Text="मिटर रिडिङ्ग" Value="8" />
                                            <ext:ListItem Text="तलबी" Value="9" />
                                            <ext:ListItem Text="मोबाइल एप्लिकेसन" Value="10" />
                                            <ext:ListItem Text="बायोमेट्रिक हाजिरी" Value="11" />
                                            <ext:ListItem Text="कार्यालय प्रशासन" Value="12" />
                                            <ext:ListItem Text="निर्वाचन व्यवस्थापन" Value="14" />
                                            <ext:ListItem Text="पानी प्रयोगशाला" Value="15" />
                                        </Items>
                                    </ext:MultiCombo>
                                    <ext:Checkbox ID="ChangeMenuPermissionCheckBox" runat="server" BoxLabel="मेनु अनुमति परिवर्तन गर्ने">
                                        <DirectEvents><Check OnEvent="ChangeMenuPermissionCheckBox_Check" /></DirectEvents>
                                    </ext:Checkbox>
                                </Items>
                            </ext:CompositeField>
                            <ext:Checkbox ID="IsActiveCheckbox" runat="server" FieldLabel="सक्रिय" Checked="true" Hidden="true" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="560" Height="360" Hidden="true" />
    <ext:Window ID="CapturePhotoWindow" runat="server" Modal="true" Width="700" Height="450" Hidden="true">
        <Listeners><Hide Handler="photoTaken = true;" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
