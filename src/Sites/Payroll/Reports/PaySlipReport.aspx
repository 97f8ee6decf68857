<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaySlipReport.aspx.cs" Inherits="IxtaBex.Sites.Payroll.Reports.PaySlipReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>तलबी रिपोर्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo ORDER BY RankOrder, StaffName;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthId, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;" />
    <asp:SqlDataSource ID="MonthsToSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthId, MonthName FROM NepaliMonths WHERE IsActive=1 ORDER BY MonthId;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Panel ID="Panel1" runat="server" Title="तलबी रिपोर्ट" BodyStyle="padding:6px">
        <Items>
            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
            <ext:ComboBox ID="ReportTypeComboBox" runat="server" FieldLabel="रिपोर्टको प्रकार" Width="350" EmptyText="रिपोर्ट छान्नुहोस्...">
                <Items>
                    <ext:ListItem Text="मासिक तलब भरपाई" Value="1" />
                    <ext:ListItem Text="बैंक जम्मा पत्र" Value="2" />
                    <ext:ListItem Text="कर्मचारी सञ्चय कोष कट्टी" Value="3" />
                    <ext:ListItem Text="बीमा कट्टी" Value="4" />
                    <ext:ListItem Text="कल्याणकारी कोष कट्टी" Value="5" />
                    <ext:ListItem Text="कर्मचारी सञ्चय कोष जम्मा" Value="6" />
                    <ext:ListItem Text="कल्याणकारी कोष वार्षिक जम्मा" Value="7" />
                    <ext:ListItem Text="अतिरिक्त भत्ता" Value="8" />
                    <ext:ListItem Text="व्यक्तिगत तलब विवरण" Value="9" />
                    <ext:ListItem Text="नागरिक लगानी कोष पत्र" Value="10" />
                    <ext:ListItem Text="बीमा बैंक जम्मा पत्र" Value="11" />
                    <ext:ListItem Text="कर कट्टी" Value="12" />
                    <ext:ListItem Text="नागरिक लगानी कोष कट्टी" Value="13" />
                    <ext:ListItem Text="अन्य कट्टी" Value="14" />
                    <ext:ListItem Text="अतिरिक्त भत्ता बैंक जम्मा पत्र" Value="15" />
                </Items>
                <DirectEvents><Select OnEvent="ReportTypeComboBox_Select" /></DirectEvents>
            </ext:ComboBox>
            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="200">
                <Store>
                    <ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" />
                </Store>
                <Listeners>
                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                </Listeners>
            </ext:ComboBox>
            <ext:CompositeField ID="MonthsCF" runat="server" FieldLabel="महिना">
                <Items>
                    <ext:ComboBox ID="MonthsComboBox" runat="server" DisplayField="MonthName" ValueField="MonthId" EmptyText="महिना छान्नुहोस्..." Width="120">
                        <Store>
                            <ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" />
                        </Store>
                        <DirectEvents><Select OnEvent="MonthsFromComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MonthsToComboBox" runat="server" DisplayField="MonthName" ValueField="MonthId" EmptyText="सम्म..." Width="120" Hidden="true">
                        <Store>
                            <ext:Store ID="MonthsToStore" runat="server" DataSourceID="MonthsToSqlDataSource" />
                        </Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="StaffNameComboBox" runat="server" DisplayField="StaffName" ValueField="StaffId" EmptyText="कर्मचारी छान्नुहोस्..." Width="200" Hidden="true">
                        <Store>
                            <ext:Store ID="StaffsStore" runat="server" DataSourceID="StaffsSqlDataSource" />
                        </Store>
                    </ext:ComboBox>
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="BankCF" runat="server" FieldLabel="बैंक" Hidden="true">
                <Items>
                    <ext:TextField ID="BankNameTextField" runat="server" EmptyText="बैंकको नाम" Width="200" />
                    <ext:TextField ID="BankAddressTextField" runat="server" EmptyText="बैंकको ठेगाना" Width="150" />
                    <ext:TextField ID="DateTextField" runat="server" EmptyText="मिति" Width="90" />
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="CF2" runat="server">
                <Items>
                    <ext:Button ID="ShowReportButton" runat="server" Text="रिपोर्ट हेर्नुहोस्" Icon="Magnifier">
                        <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                    </ext:Button>
                    <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                </Items>
            </ext:CompositeField>
        </Items>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="#{ShowReportButton}.fire('click');" />
    </ext:KeyMap>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%">
        <LocalReport>
            <DataSources>
                <rsweb:ReportDataSource DataSourceId="SqlDataSource2" Name="DataSet1" />
                <rsweb:ReportDataSource DataSourceId="SqlDataSource3" Name="DataSet2" />
                <rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="OrganizationInfo" />
            </DataSources>
        </LocalReport>
    </rsweb:ReportViewer>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OrganizationInfo;" />
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM PaySlipView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM AdditionalPaySlipView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
</form>
</body>
</html>
