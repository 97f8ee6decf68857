<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BudgetTransfer.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Budgets.BudgetTransfer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>बजेट रकमान्तर</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM FiscalYears WHERE IsActive = 1 OR IsStoreClosed = 0 ORDER BY IsActive DESC;" />
    <asp:SqlDataSource ID="AccountHeadsFromSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT AccountHeadId, AccountHeadName FROM BudgetView WHERE FiscalYearId=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="AccountHeadsToSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT AccountHeadId, AccountHeadName FROM BudgetView WHERE FiscalYearId=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Title="बजेट रकमान्तर" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="रकमान्तर गर्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="AccountHeadFromAmountHiddenField" runat="server" />
                    <ext:Hidden ID="AccountHeadToAmountHiddenField" runat="server" />
                    <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId"
                        EmptyText="आर्थिक वर्ष छान्नुहोस्..." Width="250">
                        <Store>
                            <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                        </Store>
                        <DirectEvents><Select OnEvent="FiscalYearComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="AccountHeadFromCF" runat="server" FieldLabel="रकमान्तर गर्ने शिर्षक">
                        <Items>
                            <ext:ComboBox ID="AccountHeadFromComboBox" runat="server" DisplayField="AccountHeadName" ValueField="AccountHeadId"
                                EmptyText="लेखा शिर्षक छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="AccountHeadFromStore" runat="server" DataSourceID="AccountHeadsFromSqlDataSource" />
                                </Store>
                                <DirectEvents><Select OnEvent="AccountHeadFromComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:NumberField ID="AccountHeadFromAmountField" runat="server" ReadOnly="true" Width="120" EmptyText="विनियोजित रकम" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="AccountHeadToCF" runat="server" FieldLabel="रकमान्तर हुने शिर्षक">
                        <Items>
                            <ext:ComboBox ID="AccountHeadToComboBox" runat="server" DisplayField="AccountHeadName" ValueField="AccountHeadId"
                                EmptyText="लेखा शिर्षक छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="AccountHeadToStore" runat="server" DataSourceID="AccountHeadsToSqlDataSource" />
                                </Store>
                                <DirectEvents><Select OnEvent="AccountHeadToComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:NumberField ID="AccountHeadToAmountField" runat="server" ReadOnly="true" Width="120" EmptyText="विनियोजित रकम" />
                        </Items>
                    </ext:CompositeField>
                    <ext:NumberField ID="AmountField" runat="server" FieldLabel="रकमान्तर रकम" MinValue="0" Width="250" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
