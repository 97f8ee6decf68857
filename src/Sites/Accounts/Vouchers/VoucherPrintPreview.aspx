<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VoucherPrintPreview.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Vouchers.VoucherPrintPreview" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>भौचर</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="BanksSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ChequeId, BankName FROM Cheques ORDER BY BankName;" />
    <ext:Panel ID="ReportPanel" runat="server" Border="false">
        <TopBar>
            <ext:Toolbar ID="ReportToolBar" runat="server">
                <Items>
                    <ext:Button ID="PrintButton" runat="server" Text="प्रिन्ट गर्नुहोस्" Icon="Printer" Handler="window.print();" />
                    <ext:ComboBox ID="BankNameComboBox" runat="server" FieldLabel="चेक (बैंक)" DisplayField="BankName" ValueField="ChequeId" Width="200">
                        <Store>
                            <ext:Store ID="BanksStore" runat="server" DataSourceID="BanksSqlDataSource" />
                        </Store>
                    </ext:ComboBox>
                    <ext:Button ID="CheckDisplayButton" runat="server" Text="चेक हेर्नुहोस्" Icon="Magnifier">
                        <DirectEvents><Click OnEvent="CheckDisplayButton_Click" /></DirectEvents>
                    </ext:Button>
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:Toolbar>
        </TopBar>
        <Content>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
                <LocalReport>
                    <DataSources>
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="OrganizationInfo" />
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="ReportFooters" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM ReportFooters WHERE ShowInAccount=1 ORDER BY ReportFooterId;" />
</form>
</body>
</html>
