<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BoardMembers.aspx.cs" Inherits="IxtaBex.Sites.MobileApps.BoardMembers" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>संचालक समिति</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        function removeMember(record) {
            Ext.Msg.confirm('पाठशाला', 'के तपाई <b>' + record.data.Name + '</b> लाई हटाउन चाहनुहुन्छ ?', function (buttonId) {
                if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveRecord(String(record.data.Id), record.data.ImagePath); }
            });
        }
    </script>
    <asp:SqlDataSource ID="BoardMembersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM BoardMembers ORDER BY Id;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="संचालक समिति">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                Handler="#{AddModifyFormPanel}.reset(); #{NameTextField}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:6px" Border="false">
                        <Items>
                            <ext:Hidden ID="SelectedIdHiddenField" runat="server" />
                            <ext:Hidden ID="ImagePathHiddenField" runat="server" />
                            <ext:TextField ID="NameTextField" runat="server" FieldLabel="नाम" Width="400" />
                            <ext:TextField ID="PostTextField" runat="server" FieldLabel="पद" Width="400" />
                            <ext:TextField ID="ContactNumberTextField" runat="server" FieldLabel="सम्पर्क नं." Width="300" />
                            <ext:FileUploadField ID="PhotoUpload" runat="server" FieldLabel="फोटो" EmptyText="फोटो छान्नुहोस् (.jpg)..." Width="400" />
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="संचालक समितिका सदस्यहरु" Height="350">
                        <Store>
                            <ext:Store ID="BoardMembersStore" runat="server" DataSourceID="BoardMembersSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="Name" Header="नाम" Width="200" />
                                <ext:Column DataIndex="Post" Header="पद" Width="150" />
                                <ext:Column DataIndex="ContactNumber" Header="सम्पर्क नं." Width="120" />
                                <ext:Column DataIndex="ImagePath" Header="फोटो" Width="220" />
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
                                    <RowSelect Handler="#{SelectedIdHiddenField}.setValue(record.data.Id); #{EditButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="if (command == 'Delete') { removeMember(record); }" />
                        </Listeners>
                        <DirectEvents>
                            <RowDblClick OnEvent="EditButton_Click" />
                        </DirectEvents>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
