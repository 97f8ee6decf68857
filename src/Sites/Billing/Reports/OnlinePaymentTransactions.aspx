<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OnlinePaymentTransactions.aspx.cs" Inherits="IxtaBex.Sites.Billing.Reports.OnlinePaymentTransactions" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>अनलाईन भुक्तानी कारोबार</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM OnlinePaymentTransactionView WHERE 1=0;" />
    <ext:Viewport ID="Viewport1" runat="server" Layout="border">
        <Items>
            <ext:GridPanel ID="GridPanel1" runat="server" Region="Center" Title="अनलाईन भुक्तानी कारोबार">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:ComboBox ID="DateTypeComboBox" runat="server" FieldLabel="मिति" Width="60" Value="BS">
                                <Items>
                                    <ext:ListItem Text="वि.सं." Value="BS" />
                                    <ext:ListItem Text="ई.सं." Value="AD" />
                                </Items>
                                <DirectEvents><Change OnEvent="DateTypeComboBox_Change" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="DateCompositeField" runat="server" FieldLabel="मिति देखी">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYearFrom" runat="server" Width="50" />
                                    <ext:Label ID="NepaliDateSepLabel1" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonthFrom" runat="server" Width="35" />
                                    <ext:Label ID="NepaliDateSepLabel2" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDateFrom" runat="server" Width="35" />
                                    <ext:Label ID="DateToLabel" runat="server" Text="सम्म" />
                                    <ext:NumberField ID="NepaliDateBSYearTo" runat="server" Width="50" />
                                    <ext:Label ID="NepaliDateSepLabel3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonthTo" runat="server" Width="35" />
                                    <ext:Label ID="NepaliDateSepLabel4" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDateTo" runat="server" Width="35" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="PaymentGatewayNameComboBox" runat="server" FieldLabel="भुक्तानी कम्पनी" Width="120">
                                <Items>
                                    <ext:ListItem Text="eSewa" Value="eSewa" />
                                    <ext:ListItem Text="Khalti" Value="Khalti" />
                                    <ext:ListItem Text="ConnectIPS" Value="ConnectIPS" />
                                    <ext:ListItem Text="IMEPay" Value="IMEPay" />
                                    <ext:ListItem Text="FonePay" Value="FonePay" />
                                </Items>
                            </ext:ComboBox>
                            <ext:Button ID="ShowReportButton" runat="server" Text="हेर्नुहोस्" Icon="Magnifier">
                                <DirectEvents><Click OnEvent="ShowReportButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="ExcelExportButton" runat="server" Text="एक्सेल" Icon="PageExcel">
                                <DirectEvents><Click OnEvent="ExcelExport_Click" IsUpload="true" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="PDFExportButton" runat="server" Text="PDF" Icon="PageWhiteAcrobat">
                                <DirectEvents><Click OnEvent="PDFExport_Click" IsUpload="true" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Store>
                    <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                </Store>
                <ColumnModel>
                    <Columns>
                        <ext:RowNumbererColumn />
                        <ext:Column DataIndex="IXVOTIATranId" Header="कारोबार नं." Width="80" />
                        <ext:DateColumn DataIndex="DateAD" Header="मिति (ई.सं.)" Format="Y/m/d" Width="90" />
                        <ext:Column DataIndex="DateBS" Header="मिति" Width="90" />
                        <ext:Column DataIndex="CustomerCode" Header="ग्राहक नं." Width="80" />
                        <ext:Column DataIndex="CustomerName" Header="ग्राहकको नाम" Width="200" />
                        <ext:Column DataIndex="ReceiptNumber" Header="रसिद नं." Width="70" />
                        <ext:NumberColumn DataIndex="Amount" Header="रकम" Format="0,000.00" Align="Right" Width="90" />
                        <ext:Column DataIndex="PaymentGatewayTranId" Header="भुक्तानी कारोबार नं." Width="150" />
                        <ext:Column DataIndex="PaymentGateway" Header="भुक्तानी कम्पनी" Width="100" />
                    </Columns>
                </ColumnModel>
            </ext:GridPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
