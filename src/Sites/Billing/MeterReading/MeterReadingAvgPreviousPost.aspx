<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingAvgPreviousPost.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingAvgPreviousPost" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>औसत / अघिल्लो रिडिङ पोष्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="MonthsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonthId, MonthName FROM NepaliMonths ORDER BY MonthSN;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="FormPanel1" runat="server" Title="औसत / अघिल्लो रिडिङ पोष्ट" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="ReadingPostButton" runat="server" Text="रिडिङ पोष्ट गर्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:ComboBox ID="ReadingPostTypeComboBox" runat="server" FieldLabel="पोष्टको किसिम" Value="1" Width="360">
                        <Items>
                            <ext:ListItem Text="अन्तिम रिडिङ + छानिएको महिनाको खपत" Value="1" />
                            <ext:ListItem Text="अन्तिम रिडिङ + तोकिएको युनिट" Value="2" />
                            <ext:ListItem Text="अन्तिम रिडिङ + अन्तिम ३ महिनाको औसत खपत" Value="3" />
                        </Items>
                        <DirectEvents><Select OnEvent="ReadingPostTypeComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" EmptyText="आ.व. छान्नुहोस्..." Width="250">
                        <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:ComboBox ID="MonthsComboBox" runat="server" FieldLabel="महिना" DisplayField="MonthName" ValueField="MonthId" EmptyText="महिना छान्नुहोस्..." Width="250">
                        <Store><ext:Store ID="MonthsStore" runat="server" DataSourceID="MonthsSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:NumberField ID="UnitField" runat="server" FieldLabel="खपत युनिट" Width="200" Hidden="true" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
