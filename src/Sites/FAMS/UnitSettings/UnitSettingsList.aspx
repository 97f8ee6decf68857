<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnitSettingsList.aspx.cs" Inherits="IxtaBex.Sites.FAMS.UnitSettings.UnitSettingsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ईकाइ सेटिङ्गहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT us.UnitSettingId, us.UnitSettingName, b.UnitShortName AS BaseUnitName, c.UnitShortName AS CompareUnitName, us.Value FROM UnitSettings us INNER JOIN Units b ON b.UnitId = us.BaseUnitId INNER JOIN Units c ON c.UnitId = us.CompareUnitId ORDER BY us.UnitSettingName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ईकाइ सेटिङ्गहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" ><DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents></ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" ><DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents></ext:Button>
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ExportButton" runat="server" Text="निर्यात" Icon="PageSave">
                                <Menu>
                                    <ext:Menu ID="ExportMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="ExcelExport" runat="server" Text="एक्सेल (XLS)" Icon="PageExcel">
                                                <DirectEvents><Click OnEvent="ToExcel" IsUpload="true" Before="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" /></DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="PdfExport" runat="server" Text="पीडीएफ (PDF)" Icon="PageWhiteAcrobat">
                                                <DirectEvents><Click OnEvent="ToPdf" IsUpload="true" Before="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" /></DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:ComboBox ID="SearchComboBox" runat="server" StoreID="Store1" DisplayField="UnitSettingName" ValueField="UnitSettingId" EmptyText="खोज्नुहोस्..." Width="180">
                                <Listeners><Select Handler="#{SelectedDataIdHiddenField}.setValue(this.getValue()); #{EditButton}.enable(); #{DeleteButton}.enable();" /></Listeners>
                            </ext:ComboBox>
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="पङ्क्ति छानी सम्पादन वा हटाउनुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="ईकाइ सेटिङ्गहरु">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="UnitSettingName" Header="सेटिङ्गको नाम" Width="200" />
                                <ext:Column DataIndex="BaseUnitName" Header="आधार ईकाइ" Width="120" />
                                <ext:Column DataIndex="CompareUnitName" Header="तुलना ईकाइ" Width="120" />
                                <ext:NumberColumn DataIndex="Value" Header="मान" Width="100" Align="Right" Format="0,000.00" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.UnitSettingId); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents><RowDblClick OnEvent="EditButton_Click" /></DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="520" Height="300" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
