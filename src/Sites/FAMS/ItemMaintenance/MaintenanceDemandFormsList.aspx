<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaintenanceDemandFormsList.aspx.cs" Inherits="IxtaBex.Sites.FAMS.ItemMaintenance.MaintenanceDemandFormsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मर्मत माग फारम</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="DemandFormsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM MaintenanceDemandFormShortView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="मर्मत माग फारम">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ मर्मत माग फारम" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="AddNewButton" Html="नयाँ मर्मत माग फारम भर्नुहोस् (F2)" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:ToolTip ID="ToolTip2" runat="server" Target="EditButton" Html="छानिएको फारम सम्पादन गर्नुहोस्" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="ShowButton" runat="server" Text="प्रिन्ट" Icon="Printer" Disabled="true">
                                <DirectEvents><Click OnEvent="ShowButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="SelectedFormNumberHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHF" runat="server" />
                            <ext:Hidden ID="CurrentFiscalYearIdHF" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="IsSystemDefaultHiddenField" runat="server" />
                            <ext:Hidden ID="StatusHiddenField" runat="server" />
                            <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="आर्थिक वर्ष छानी फारम नं. हाली खोज्नुहोस् वा 'सबै सुची' थिच्नुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="मर्मत माग फारमहरु">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="200">
                                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:TextField ID="FormNumberTextField" runat="server" FieldLabel="मर्मत माग फारम नं." Width="180">
                                        <Listeners>
                                            <SpecialKey Handler="if (e.getKey() == 13) { Ext.net.DirectMethods.ListRecords(); }" />
                                        </Listeners>
                                    </ext:TextField>
                                    <ext:Button ID="ListButton" runat="server" Text="खोज्नुहोस्" Icon="Magnifier" Handler="Ext.net.DirectMethods.ListRecords();" />
                                    <ext:ToolbarSeparator ID="ToolbarSeparator4" runat="server" />
                                    <ext:Button ID="ListAllButton" runat="server" Text="सबै सुची" Icon="Table">
                                        <DirectEvents><Click OnEvent="ListAllButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="DemandFormStore" runat="server" DataSourceID="DemandFormsSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="FormNumber" Header="फारम नं." Width="70" />
                                <ext:Column DataIndex="DateBS" Header="मिति" Width="90" />
                                <ext:Column DataIndex="StaffName" Header="कर्मचारी" Width="160" />
                                <ext:Column DataIndex="MaintenanceTopicName" Header="मर्मत शीर्षक" Width="160" />
                                <ext:Column DataIndex="BillNumber" Header="बिल नं." Width="80" />
                                <ext:NumberColumn DataIndex="TotalBillAmount" Header="बिल रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:CheckColumn DataIndex="IsMaintenanceDone" Header="पूँजीकरण" Width="70" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="150" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.MaintenanceDemandFormId); #{SelectedFormNumberHiddenField}.setValue(record.data.FormNumber); #{FiscalYearIdHF}.setValue(record.data.FiscalYearId); #{EditButton}.enable(); #{DeleteButton}.enable(); #{ShowButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <RowDblClick Handler="Ext.net.DirectMethods.Edit();" />
                        </Listeners>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.AddNew();" />
    </ext:KeyMap>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{DemandFormStore}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
