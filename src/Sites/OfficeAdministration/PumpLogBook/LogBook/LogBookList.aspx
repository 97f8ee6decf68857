<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LogBookList.aspx.cs" Inherits="IxtaBex.Sites.OfficeAdministration.PumpLogBook.LogBook.LogBookList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>पम्प लग बुक</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="PumpingLogsDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM PumpLogsView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="PumpingStationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT PumpingStationId, StationName FROM PumpingStations WHERE IsActive=1 ORDER BY StationName;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="पम्प लग बुक">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:ComboBox ID="StationNameComboBox" runat="server" DisplayField="StationName" ValueField="PumpingStationId"
                                EmptyText="स्टेशन छान्नुहोस्..." Width="200">
                                <Store>
                                    <ext:Store ID="PumpingStationsStore" runat="server" DataSourceID="PumpingStationsSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <Select Handler="Ext.net.DirectMethods.ListRecords();" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:Button ID="ListButton" runat="server" Text="सुची" Icon="Table" Handler="Ext.net.DirectMethods.ListRecords();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="PumpingLogsStore" runat="server" DataSourceID="PumpingLogsDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="DateBS" Header="मिति" Width="85" />
                                <ext:Column DataIndex="PowerSourceName" Header="उर्जाको श्रोत" Width="90" />
                                <ext:Column DataIndex="StartTime" Header="सुरु" Width="60" />
                                <ext:Column DataIndex="EndTime" Header="अन्त्य" Width="60" />
                                <ext:NumberColumn DataIndex="RunningMinutes" Header="चलेको मिनेट" Width="80" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="ProductionPreviousUnit" Header="साविकको अंक" Width="90" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="ProductionCurrentUnit" Header="हालको अंक" Width="90" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="ProductionUnit" Header="उत्पादन" Width="80" Align="Right" Format="0" />
                                <ext:NumberColumn DataIndex="FuelConsumption" Header="इन्धन (लि.)" Width="80" Align="Right" Format="0.00" />
                                <ext:Column DataIndex="PumpOperatorName" Header="पम्प सञ्चालक" Width="130" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="150" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.PumpLogId); #{EditButton}.enable();" />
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
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="560" Height="480" Hidden="true" Icon="ClockEdit">
        <Listeners><Hide Handler="#{PumpingLogsStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
