<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DemandFormsList.aspx.cs" Inherits="IxtaBex.Sites.FAMS.DemandForms.DemandFormsList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>माग फारम</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="DemandFormsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM DemandFormView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="माग फारम">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ माग फारम" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ShowButton" runat="server" Text="प्रिन्ट" Icon="Printer" Disabled="true">
                                <DirectEvents><Click OnEvent="ShowButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                            <ext:Hidden ID="SelectedFormNumberHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHF" runat="server" />
                            <ext:Hidden ID="CurrentFiscalYearIdHF" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="माग फारमहरु">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar2" runat="server">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="200">
                                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:TextField ID="FormNumberTextField" runat="server" FieldLabel="माग फारम नं." Width="180">
                                        <Listeners>
                                            <SpecialKey Handler="if (e.getKey() == 13) { Ext.net.DirectMethods.ListRecords(); }" />
                                        </Listeners>
                                    </ext:TextField>
                                    <ext:Button ID="ListButton" runat="server" Text="खोज्नुहोस्" Icon="Magnifier" Handler="Ext.net.DirectMethods.ListRecords();" />
                                    <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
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
                                <ext:Column DataIndex="UsageName" Header="प्रयोजन" Width="120" />
                                <ext:Column DataIndex="ParentStockItemName" Header="ग्रुप" Width="120" />
                                <ext:Column DataIndex="StockItemName" Header="सामाग्री/सम्पत्ति" Width="180" />
                                <ext:NumberColumn DataIndex="Quantity" Header="परिमाण" Width="70" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="UnitFullName" Header="ईकाइ" Width="70" />
                                <ext:NumberColumn DataIndex="Amount" Header="रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="LocationName" Header="स्थान" Width="120" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="150" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.DemandFormId); #{SelectedFormNumberHiddenField}.setValue(record.data.FormNumber); #{FiscalYearIdHF}.setValue(record.data.FiscalYearId); #{EditButton}.enable(); #{DeleteButton}.enable(); #{ShowButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <RowDblClick Handler="Ext.net.DirectMethods.Edit();" />
                        </Listeners>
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
