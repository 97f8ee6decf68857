<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TapPipeTypeReport.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.Reports.TapPipeTypeReport" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>धारा/पाइपको प्रकार अनुसार ग्राहक</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TapTypesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapTypes WHERE IsActive=1 ORDER BY Name;" />
    <asp:SqlDataSource ID="PipeSizesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM PipeSizes WHERE IsActive=1 ORDER BY Name;" />
    <asp:SqlDataSource ID="TapUsagesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT Id, Name FROM TapUsages WHERE IsActive=1 ORDER BY Name;" />
    <ext:Panel ID="Panel1" runat="server" Title="धारा/पाइपको प्रकार अनुसार ग्राहक">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="TapTypesComboBox" runat="server" FieldLabel="धाराको प्रकार" DisplayField="Name" ValueField="Id" Width="150">
                        <Store><ext:Store ID="TapTypesStore" runat="server" DataSourceID="TapTypesSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="PipeSizesComboBox" runat="server" FieldLabel="पाइपको साइज" EmptyText="सबै" DisplayField="Name" ValueField="Id" Width="120">
                        <Store><ext:Store ID="PipeSizesStore" runat="server" DataSourceID="PipeSizesSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="TapUsagesComboBox" runat="server" FieldLabel="धाराको प्रयोजन" EmptyText="सबै" DisplayField="Name" ValueField="Id" Width="120">
                        <Store><ext:Store ID="TapUsagesStore" runat="server" DataSourceID="TapUsagesSqlDataSource" /></Store>
                    </ext:ComboBox>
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
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="ReportFooters" />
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
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM ReportFooters WHERE ShowInOther=1 ORDER BY ReportFooterId;" />
</form>
</body>
</html>
