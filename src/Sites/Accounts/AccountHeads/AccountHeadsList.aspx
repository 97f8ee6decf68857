<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AccountHeadsList.aspx.cs" Inherits="IxtaBex.Sites.Accounts.AccountHeads.AccountHeadsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>लेखा शिर्षकहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM AccountHeadOBView WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1) ORDER BY MasterAccountHeadId, ParentAccountHeadName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="लेखा शिर्षकहरु">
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
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsSystemDefaultHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:ComboBox ID="SearchComboBox" runat="server" StoreID="Store1" DisplayField="AccountHeadName" ValueField="AccountHeadId"
                                EmptyText="लेखा शिर्षक खोज्नुहोस्..." Width="250">
                                <Listeners>
                                    <Select Handler="#{SelectedDataIdHiddenField}.setValue(this.getValue()); #{IsSystemDefaultHiddenField}.setValue(record ? record.data.IsSystem : false); #{EditButton}.enable();" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="आन्तरीक लेखा शिर्षकलाई सम्पादन गर्न सकिदैन ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="MasterAccountHeadId" Header="मुख्य शिर्षक" Width="70" />
                                <ext:Column DataIndex="ParentAccountHeadName" Header="मूल शिर्षक" Width="200" />
                                <ext:Column DataIndex="AccountHeadName" Header="लेखा शिर्षक" Width="220" />
                                <ext:Column DataIndex="AccountHeadNameEnglish" Header="लेखा शिर्षक (अंग्रेजी)" Width="180" />
                                <ext:NumberColumn DataIndex="OpeningBalance" Header="शुरु मौज्दात" Width="110" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="ReportSN" Header="क्र.सं." Width="60" />
                                <ext:CheckColumn DataIndex="IsActive" Header="सक्रिय" Width="60" />
                                <ext:CheckColumn DataIndex="IsSystem" Header="आन्तरीक" Width="60" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.AccountHeadId); #{IsSystemDefaultHiddenField}.setValue(record.data.IsSystem); #{StatusHiddenField}.setValue(record.data.IsActive); #{EditButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="EditButton_Click" />
                        </DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="720" Height="520" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
