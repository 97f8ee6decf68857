<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChequeTransactions.aspx.cs" Inherits="IxtaBex.Sites.Accounts.ChequeTransactions" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>चेक कारोबार</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="BankNameSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT AccountHeadId, AccountHeadName FROM AccountHeads WHERE AccountType=2 AND IsActive=1 ORDER BY AccountHeadName;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempChequeTransactions WHERE 1=0;"
        UpdateCommand="UPDATE TempChequeTransactions SET IsCleared=@IsCleared WHERE TempId=@TempId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="चेक कारोबार">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill runat="server" />
                            <ext:Hidden ID="SelectedIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="चेक साटिएको भए 'साटिएको' मा चिनो लगाई सुरक्षित राख्नुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="450">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar1" runat="server">
                                <Items>
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                        <Store>
                                            <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                        </Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="BanksNameComboBox" runat="server" FieldLabel="बैंक" DisplayField="AccountHeadName" ValueField="AccountHeadId" Width="250" EmptyText="बैंक छान्नुहोस्...">
                                        <Store>
                                            <ext:Store ID="BankNameStore" runat="server" DataSourceID="BankNameSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:Button ID="ListButton" runat="server" Text="सूची" Icon="Table">
                                        <DirectEvents><Click OnEvent="ListButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="CheckStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="VoucherNumber" Header="भौचर नं." Width="70" />
                                <ext:Column DataIndex="ValueDateBS" Header="मिति" Width="80" />
                                <ext:Column DataIndex="BankName" Header="बैंक" Width="160" />
                                <ext:Column DataIndex="ChequeNumber" Header="चेक नं." Width="100" />
                                <ext:NumberColumn DataIndex="ChequeAmount" Header="रकम" Width="100" Align="Right" Format="0,000.00" />
                                <ext:Column DataIndex="PaymentReceivedBy" Header="बुझिलिने" Width="160" />
                                <ext:CheckColumn DataIndex="IsAcPayee" Header="A/C Payee" Width="70" />
                                <ext:Column DataIndex="IsCleared" Header="साटिएको" Width="70">
                                    <Editor><ext:Checkbox ID="IsClearedCheckBox" runat="server" /></Editor>
                                </ext:Column>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedIdHiddenField}.setValue(record.data.JournalVoucherId);" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
