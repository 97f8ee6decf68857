<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SlidingImages.aspx.cs" Inherits="IxtaBex.Sites.MobileApps.SlidingImages" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>स्लाइडिङ फोटोहरु</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        function removeImage(record) {
            Ext.Msg.confirm('पाठशाला', 'के तपाई फोटो क्र.सं. <b>' + record.data.SlideNumber + '</b> को फोटो हटाउन चाहनुहुन्छ ?', function (buttonId) {
                if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveRecord(String(record.data.Id), record.data.ImagePath); }
            });
        }
    </script>
    <asp:SqlDataSource ID="SqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM SlidingImages ORDER BY Id;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="मोबाइल एपका स्लाइडिङ फोटोहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:6px" Border="false" Layout="hbox">
                        <Items>
                            <ext:ComboBox ID="SlideNumberComboBox" runat="server" FieldLabel="फोटो क्र.सं." Width="200">
                                <Items>
                                    <ext:ListItem Text="1" Value="1" />
                                    <ext:ListItem Text="2" Value="2" />
                                    <ext:ListItem Text="3" Value="3" />
                                    <ext:ListItem Text="4" Value="4" />
                                    <ext:ListItem Text="5" Value="5" />
                                </Items>
                            </ext:ComboBox>
                            <ext:FileUploadField ID="PhotoUpload" runat="server" FieldLabel="फोटो" EmptyText="फोटो छान्नुहोस् (.jpg)..." Width="350" />
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस् (F2)" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="फोटो सुरक्षित राख्न F2 थिच्नुहोस्" />
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="फोटोहरु" Height="300">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:Column DataIndex="SlideNumber" Header="फोटो क्र.सं." Width="90" />
                                <ext:Column DataIndex="ImagePath" Header="फोटो" Width="300" />
                                <ext:CommandColumn Width="80">
                                    <Commands>
                                        <ext:GridCommand CommandName="Delete" Text="हटाउनुहोस्" Icon="Delete" />
                                    </Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SlideNumberComboBox}.setValue(String(record.data.SlideNumber));" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="if (command == 'Delete') { removeImage(record); }" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
