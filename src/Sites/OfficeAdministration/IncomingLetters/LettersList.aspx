<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LettersList.aspx.cs" Inherits="IxtaBex.Sites.OfficeAdministration.IncomingLetters.LettersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>चिठ्ठी पत्र दर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="LettersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM IncomingLettersRecordsView WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1) ORDER BY DateAD, RecordId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="चिठ्ठी पत्र दर्ता">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:Button ID="ShowButton" runat="server" Text="पत्र हेर्नुहोस्" Icon="Zoom" Disabled="true">
                                <DirectEvents><Click OnEvent="ShowButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:TextField ID="RecordNumberTextField" runat="server" EmptyText="दर्ता नं." Width="80">
                                <Listeners>
                                    <SpecialKey Handler="if (e.getKey() == 13) { Ext.net.DirectMethods.ListRecords(); }" />
                                </Listeners>
                            </ext:TextField>
                            <ext:Button ID="ListButton" runat="server" Text="खोज्नुहोस्" Icon="Magnifier" Handler="Ext.net.DirectMethods.ListRecords();" />
                            <ext:Button ID="ListAllButton" runat="server" Text="सबै" Icon="Table">
                                <DirectEvents><Click OnEvent="ListAllButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="RecordStore" runat="server" DataSourceID="LettersSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="RecordNumber" Header="दर्ता नं." Width="70" />
                                <ext:Column DataIndex="DateBS" Header="दर्ता मिति" Width="85" />
                                <ext:Column DataIndex="LetterDateBS" Header="पत्रको मिति" Width="85" />
                                <ext:Column DataIndex="SenderName" Header="पठाउनेको नाम" Width="180" />
                                <ext:Column DataIndex="SenderAddress" Header="ठेगाना" Width="150" />
                                <ext:Column DataIndex="Particulars" Header="विषय" Width="220" />
                                <ext:Column DataIndex="NumberOfLetters" Header="पाना" Width="50" />
                                <ext:Column DataIndex="ReceivedByStaffName" Header="बुझिलिने" Width="130" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="150" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.RecordId); #{EditButton}.enable(); #{ShowButton}.enable();" />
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
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="620" Height="520" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{RecordStore}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="800" Height="600" Hidden="true" Icon="Zoom" />
</form>
</body>
</html>
