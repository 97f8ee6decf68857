<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdditionalPaySlipForm.aspx.cs" Inherits="IxtaBex.Sites.Payroll.AdditionalPaySlipForm" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>अतिरिक्त तलब भरपाई</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM AdditionalPaySlips WHERE 1=0;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="अतिरिक्त तलब भरपाई">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="500">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar1" runat="server">
                                <Items>
                                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                                    <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                        <Store>
                                            <ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" />
                                        </Store>
                                        <Listeners>
                                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                        </Listeners>
                                    </ext:ComboBox>
                                    <ext:Button ID="ShowReportButton" runat="server" Text="तलब भरपाई हेर्नुहोस्" Icon="Table">
                                        <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="AdditionalPaySlipStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="StaffName" Header="कर्मचारीको नाम" Width="180" />
                                <ext:Column DataIndex="RoleName" Header="पद" Width="120" />
                                <ext:NumberColumn DataIndex="TotalSalary" Header="जम्मा तलब" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="MedicalAllowance" Header="औषधि उपचार" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="MaintenanceAllowance" Header="मर्मत भत्ता" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="UniformAllowance" Header="पोशाक भत्ता" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="AdditionalAllowance" Header="अतिरिक्त भत्ता" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="NetSalary" Header="जम्मा" Width="90" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="TaxDeduct" Header="कर कट्टी" Width="80" Align="Right" Format="0,000.00" />
                                <ext:NumberColumn DataIndex="GrandTotalSalary" Header="खुद पाउने" Width="90" Align="Right" Format="0,000.00" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
