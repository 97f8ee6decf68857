<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JobRolesList.aspx.cs" Inherits="IxtaBex.Sites.Users.JobRolesList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>संगठन संरचना</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="JobRolesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM JobRoles ORDER BY JobRoleId;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="संगठन संरचना (दर्जाहरु)">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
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
                            <ext:Store ID="JobRolesStore" runat="server" DataSourceID="JobRolesSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="JobRoleName" Header="दर्जा" Width="250" />
                                <ext:NumberColumn DataIndex="BaseSalary" Header="तलब स्केल" Width="120" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="GradeRate" Header="ग्रेड दर" Width="100" Align="Right" Format="0,000.00" />
                                <ext:CheckColumn DataIndex="IsActive" Header="सक्रिय" Width="60" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.JobRoleId); #{EditButton}.enable();" />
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
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="500" Height="300" Hidden="true" Icon="ApplicationForm">
        <Listeners><Hide Handler="#{JobRolesStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
