<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StaffsList.aspx.cs" Inherits="IxtaBex.Sites.Staffs.StaffsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>कर्मचारी विवरण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM StaffsInfoView ORDER BY StatusId, RankOrder, StaffId;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="कर्मचारी विवरण">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="UserAdd">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="UserEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="StaffsStore" runat="server" DataSourceID="StaffsSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="StaffName" Header="कर्मचारीको नाम" Width="180" />
                                <ext:Column DataIndex="StaffNameEnglish" Header="नाम (अंग्रेजीमा)" Width="160" />
                                <ext:Column DataIndex="JobRoleName" Header="दर्जा" Width="120" />
                                <ext:Column DataIndex="RoleName" Header="पद" Width="120" />
                                <ext:Column DataIndex="ContactNumber" Header="सम्पर्क नं." Width="100" />
                                <ext:Column DataIndex="DateOfJoin" Header="नियुक्ति मिति" Width="90" />
                                <ext:Column DataIndex="StaffTypeName" Header="किसिम" Width="80" />
                                <ext:Column DataIndex="StatusName" Header="अवस्था" Width="80" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.StaffId); #{EditButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="EditButton_Click" />
                        </DirectEvents>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="800" Height="520" Hidden="true" Icon="User">
        <Listeners><Hide Handler="#{StaffsStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
