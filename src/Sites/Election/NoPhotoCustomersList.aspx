<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NoPhotoCustomersList.aspx.cs" Inherits="IxtaBex.Sites.Election.NoPhotoCustomersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>फोटो नभएका ग्राहकहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="WardNumberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT WardNumber FROM CustomersInfo WHERE WardNumber IS NOT NULL ORDER BY WardNumber;" />
    <asp:SqlDataSource ID="AreaNumberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DISTINCT AreaNumber FROM CustomersInfo WHERE AreaNumber IS NOT NULL ORDER BY AreaNumber;" />
    <ext:Panel ID="Panel1" runat="server" Title="फोटो नभएका ग्राहकहरु">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="ReportTypeComboBox" runat="server" FieldLabel="रिपोर्टको प्रकार" Value="1" Width="110">
                        <Items>
                            <ext:ListItem Text="वडा अनुसार" Value="1" />
                            <ext:ListItem Text="ईकाइ अनुसार" Value="2" />
                        </Items>
                        <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="WardCF" runat="server" FieldLabel="वडा नं.">
                        <Items>
                            <ext:ComboBox ID="WardNumberComboBox" runat="server" DisplayField="WardNumber" ValueField="WardNumber" Width="60">
                                <Store><ext:Store ID="WardNumberStore" runat="server" DataSourceID="WardNumberSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="AreaNumberComboBox" runat="server" DisplayField="AreaNumber" ValueField="AreaNumber" Width="60" Hidden="true">
                                <Store><ext:Store ID="AreaNumberStore" runat="server" DataSourceID="AreaNumberSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="ShowAllWardCheckBox" runat="server" BoxLabel="सम्पूर्ण वडाको रिपोर्ट">
                                <DirectEvents><Check OnEvent="ShowAllWardCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="CF2" runat="server">
                        <Items>
                            <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                                <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:CompositeField>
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
