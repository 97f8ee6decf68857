<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TapStatusReport.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.Reports.TapStatusReport" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>धाराको अवस्था अनुसार ग्राहक</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TapStatusSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT TapStatusId, TapStatusName FROM TapStatus ORDER BY TapStatusId;" />
    <asp:SqlDataSource ID="MeterReadersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MeterReaderUserId, FullName FROM MeterReadingRangeListView ORDER BY SNFrom;" />
    <ext:Panel ID="Panel1" runat="server" Title="धाराको अवस्था अनुसार ग्राहक">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:Hidden ID="SNFromHiddenField" runat="server" />
                    <ext:Hidden ID="SNToHiddenField" runat="server" />
                    <ext:MultiCombo ID="TapStatusComboBox" runat="server" FieldLabel="धाराको अवस्था" DisplayField="TapStatusName" ValueField="TapStatusId" Width="200">
                        <Store><ext:Store ID="TapStatusStore" runat="server" DataSourceID="TapStatusSqlDataSource" /></Store>
                    </ext:MultiCombo>
                    <ext:ComboBox ID="MeterReadersComboBox" runat="server" EmptyText="मिटर रिडर..." DisplayField="FullName" ValueField="MeterReaderUserId" Width="160">
                        <Store><ext:Store ID="MeterReadersStore" runat="server" DataSourceID="MeterReadersSqlDataSource" /></Store>
                        <DirectEvents><Select OnEvent="MeterReadersComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:Checkbox ID="ShowAllCheckBox" runat="server" BoxLabel="सबै">
                        <DirectEvents><Check OnEvent="ShowAllCheckBox_Check" /></DirectEvents>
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
                <LocalReport ReportPath="Sites/Reports/Customers/TapStatusReport.rdlc">
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
</form>
</body>
</html>
