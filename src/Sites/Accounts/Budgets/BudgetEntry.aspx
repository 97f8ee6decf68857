<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BudgetEntry.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Budgets.BudgetEntry" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>बजेट दाखिला</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <%-- The grid's edited amounts go to TempBudgets through UpdateCommand when the store is saved; Save() reads them from there. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempBudgets WHERE TempId=0;"
        UpdateCommand="UPDATE TempBudgets SET BudgetAmount=@BudgetAmount, ForceBudget=@ForceBudget WHERE TempId=@TempId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="बजेट दाखिला">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="BudgetMasterAccountHeadComboBox" runat="server" FieldLabel="बजेटको प्रकार" EmptyText="बजेटको प्रकार छान्नुहोस्..." Width="200">
                                <Items>
                                    <ext:ListItem Text="आम्दानी बजेट" Value="1" />
                                    <ext:ListItem Text="खर्च बजेट" Value="2" />
                                </Items>
                            </ext:ComboBox>
                            <ext:Button ID="ListButton" runat="server" Text="सुची हेर्नुहोस्" Icon="Table">
                                <DirectEvents><Click OnEvent="ListButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true"
                                Handler="#{BudgetStore}.save(); Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="BudgetGridPanel" runat="server" Height="450">
                        <Store>
                            <ext:Store ID="BudgetStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ParentAccountHeadName" Header="मूल लेखा शिर्षक" Width="220" />
                                <ext:Column DataIndex="AccountHeadName" Header="लेखा शिर्षक" Width="250" />
                                <ext:NumberColumn DataIndex="BudgetAmount" Header="बजेट रकम" Width="130" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField runat="server" MinValue="0" /></Editor>
                                </ext:NumberColumn>
                                <ext:CheckColumn DataIndex="ForceBudget" Header="बजेट अनिवार्य" Width="90" Editable="true" />
                            </Columns>
                        </ColumnModel>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
