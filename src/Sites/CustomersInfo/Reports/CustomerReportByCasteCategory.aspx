<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerReportByCasteCategory.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.Reports.CustomerReportByCasteCategory" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>जातिगत वर्ग अनुसार ग्राहक</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="CategorySqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT CategoryId, CategoryName FROM Categorizations ORDER BY CategoryId;" />
    <ext:Panel ID="Panel1" runat="server" Title="जातिगत वर्ग अनुसार ग्राहक">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="CategoryComboBox" runat="server" FieldLabel="जातिगत वर्ग" DisplayField="CategoryName" ValueField="CategoryId" Width="160">
                        <Store><ext:Store ID="CategoryStore" runat="server" DataSourceID="CategorySqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:Checkbox ID="ShowAllCategoryCheckbox" runat="server" BoxLabel="सबै वर्ग">
                        <DirectEvents><Check OnEvent="ShowAllCategoryCheckbox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                        <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                    </ext:Button>
                    <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Content>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{ShowReportButton}.fire('click');" />
    </ext:KeyMap>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
</form>
</body>
</html>
