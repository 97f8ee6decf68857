<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingLog.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingLog" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>मिटर रिडिङ लग रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Panel ID="Panel1" runat="server" Title="मिटर रिडिङ लग रिपोर्ट">
        <TopBar>
            <ext:Toolbar ID="Toolbar1" runat="server">
                <Items>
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
                        <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" />
                    </DataSources>
                </LocalReport>
            </rsweb:ReportViewer>
        </Content>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{ShowReportButton}.fire('click');" />
    </ext:KeyMap>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempMeterReadingLogs WHERE 1=0;" />
</form>
</body>
</html>
