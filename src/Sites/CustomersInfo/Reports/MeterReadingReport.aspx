<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingReport.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.Reports.MeterReadingReport" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>मिटर रिडिङ्ग रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TapStatusSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TapStatus;" />
    <asp:SqlDataSource ID="MeterReadersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MeterReaderUserId, FullName FROM MeterReadingRangeListView ORDER BY SNFrom;" />
    <ext:Panel ID="Panel1" runat="server" Title="मिटर रिडिङ्ग रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="ReportTypeComboBox" runat="server" Width="130" Value="1">
                        <Items>
                            <ext:ListItem Text="पुरा रिपोर्ट" Value="1" />
                            <ext:ListItem Text="नमुना प्रतिशत" Value="2" />
                        </Items>
                        <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="MeterReaderCF" runat="server" FieldLabel="मिटर रिडर">
                        <Items>
                            <ext:ComboBox ID="MeterReadersComboBox" runat="server" EmptyText="मिटर रिडर..." DisplayField="FullName" ValueField="MeterReaderUserId" Width="160">
                                <Store><ext:Store ID="MeterReadersStore" runat="server" DataSourceID="MeterReadersSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="ShowAllCheckBox" runat="server" BoxLabel="सबै">
                                <DirectEvents><Check OnEvent="ShowAllCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="DateCompositeField" runat="server" FieldLabel="मिति देखी">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYearFrom" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="NepaliDateSepLabel1" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonthFrom" runat="server" Width="35" MinValue="1" MaxValue="12" />
                            <ext:Label ID="NepaliDateSepLabel2" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDateFrom" runat="server" Width="35" MinValue="1" MaxValue="32" />
                            <ext:Label ID="DateToLabel" runat="server" Text="सम्म" />
                            <ext:NumberField ID="NepaliDateBSYearTo" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="NepaliDateSepLabel3" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonthTo" runat="server" Width="35" MinValue="1" MaxValue="12" />
                            <ext:Label ID="NepaliDateSepLabel4" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDateTo" runat="server" Width="35" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
                    <ext:NumberField ID="SamplePercentField" runat="server" EmptyText="प्रतिशत" Width="60" Hidden="true" MinValue="1" MaxValue="100" />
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
