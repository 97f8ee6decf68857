<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SuchidartaList.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Suchidarta.SuchidartaList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सुचीदर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM [SuchidartaInfo] WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1) ORDER BY SuchidartaId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सुचीदर्ता">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ExcelButton" runat="server" Text="एक्सेल" Icon="PageExcel" AutoPostBack="true" OnClick="ToExcel"
                                Handler="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" />
                            <ext:Button ID="PdfButton" runat="server" Text="पि.डि.एफ." Icon="PageWhiteAcrobat" AutoPostBack="true" OnClick="ToPdf"
                                Handler="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                                <DirectEvents><Select OnEvent="FiscalYearComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="सुचीदर्ता">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="SuchidartaCode" Header="दर्ता नं." Width="90" />
                                <ext:Column DataIndex="SuchiDartaDate" Header="दर्ता मिति" Width="90" />
                                <ext:Column DataIndex="OrganizationName" Header="संस्थाको नाम" Width="200" />
                                <ext:Column DataIndex="PanVATNumber" Header="प्यान/भ्याट नं." Width="100" />
                                <ext:Column DataIndex="ContactName" Header="सम्पर्क व्यक्ति" Width="130" />
                                <ext:Column DataIndex="Address1" Header="ठेगाना" Width="150" />
                                <ext:Column DataIndex="ContactNumber" Header="सम्पर्क नं." Width="100" />
                                <ext:Column DataIndex="EmailAddress" Header="इमेल" Width="150" />
                                <ext:Column DataIndex="Description" Header="विवरण" Width="200" />
                                <ext:CheckColumn DataIndex="IsActive" Header="सक्रिय" Width="60" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.SuchidartaId); #{EditButton}.enable(); #{DeleteButton}.enable();" />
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
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="720" Height="520" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
