<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ItemsIssue.aspx.cs" Inherits="IxtaBex.Sites.FAMS.InventoryItems.ItemsIssue" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सामाग्री निकासा</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="LocationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT LocationId, LocationName FROM Locations WHERE Status=1 ORDER BY LocationName;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StockItemId, StockItemName FROM StockItems WHERE ItemType=1 AND IsActive=1 AND IsParentItem=0 ORDER BY StockItemName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सामाग्री निकासा">
                <TopBar>
                    <ext:Toolbar ID="TopBarToolBar" runat="server">
                        <Items>
                            <ext:Button ID="IssueButton" runat="server" Text="निकासा गर्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="IssueButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                            <ext:TableLayout ID="TL" runat="server" Columns="2">
                                <Items>
                                        <ext:Panel ID="StockItemInfoPanel" runat="server" Title="सामाग्री" Width="400" BodyStyle="padding:6px;">
                                            <TopBar>
                                                <ext:Toolbar ID="Toolbar1" runat="server">
                                                    <Items>
                                                        <ext:Hidden ID="FiscalYearHiddenField" runat="server" />
                                                        <ext:ComboBox ID="ItemComboBox" runat="server" DisplayField="StockItemName" ValueField="StockItemId" Width="250" EmptyText="सामाग्री छान्नुहोस्...">
                                                            <Store><ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" /></Store>
                                                            <DirectEvents><Change OnEvent="ItemComboBox_Change" /></DirectEvents>
                                                        </ext:ComboBox>
                                                        <ext:Hidden ID="ItemIdHiddenField" runat="server" />
                                                        <ext:Hidden ID="StockQuantityHiddenField" runat="server" />
                                                    </Items>
                                                </ext:Toolbar>
                                            </TopBar>
                                            <Items>
                                                <ext:Label ID="ParentItemNameLabel" runat="server" FieldLabel="ग्रुप" />
                                                <ext:Label ID="ItemNameLabel" runat="server" FieldLabel="नाम" />
                                                <ext:Label ID="UnitTypeLabel" runat="server" FieldLabel="ईकाइ" />
                                                <ext:Label ID="StockQuantityLabel" runat="server" FieldLabel="मौज्दात" />
                                            </Items>
                                        </ext:Panel>
                                        <ext:Panel ID="ProfilePanel" runat="server" Title="बुझिलिने" Width="400" BodyStyle="padding:6px;">
                                            <TopBar>
                                                <ext:Toolbar ID="TB2" runat="server">
                                                    <Items>
                                                        <ext:TextField ID="CodeTextField" runat="server" Width="200" EmptyText="प्रयोगकर्ता नाम...">
                                                            <DirectEvents><Change OnEvent="CodeTextField_Change" /></DirectEvents>
                                                        </ext:TextField>
                                                        <ext:Hidden ID="UserIdHiddenField" runat="server" />
                                                        <ext:Hidden ID="CodeNumberHiddenField" runat="server" />
                                                    </Items>
                                                </ext:Toolbar>
                                            </TopBar>
                                            <Items>
                                                <ext:Image ID="PhotoImage" runat="server" Width="80" Height="90" Hidden="true" />
                                                <ext:Label ID="CodeLabel" runat="server" FieldLabel="प्रयोगकर्ता" />
                                                <ext:Label ID="NameLabel" runat="server" FieldLabel="नाम" />
                                                <ext:Label ID="PostLabel" runat="server" FieldLabel="भूमिका" />
                                                <ext:Label ID="StatusLabel" runat="server" FieldLabel="अवस्था" />
                                            </Items>
                                        </ext:Panel>
                                </Items>
                            </ext:TableLayout>
                    <ext:FormPanel ID="CheckOutFormPanel" runat="server" Title="निकासा विवरण" BodyStyle="padding:6px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:DateField ID="IssueDateField" runat="server" FieldLabel="मिति" Width="250" />
                            <ext:CompositeField ID="CF3" runat="server" FieldLabel="परिमाण">
                                <Items>
                                    <ext:NumberField ID="Quantity" runat="server" Width="100" />
                                    <ext:DisplayField ID="UnitField" runat="server" Width="80" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="LocationComboBox" runat="server" FieldLabel="स्थान" DisplayField="LocationName" ValueField="LocationId" Width="300">
                                <Store><ext:Store ID="LocationStore" runat="server" DataSourceID="LocationsSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Label ID="IssueByLabel" runat="server" FieldLabel="निकासा गर्ने" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
