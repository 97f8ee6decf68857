<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollParticularsValueEntry.aspx.cs" Inherits="IxtaBex.Sites.Payroll.PayrollParticularsValueEntry" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>तलबी विवरण दाखिला</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="PayrollSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ParticularsId, ParticularsName FROM PayrollSettings WHERE IsManualAmount=1 ORDER BY ParticularsId;" />
    <%-- Edited values are written by the store's save() (UpdateCommand) before SaveButton_Click runs. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempPayrollParticularsValue WHERE 1=0;"
        UpdateCommand="UPDATE TempPayrollParticularsValue SET Value=ISNULL(@Value, 0) WHERE TempId=@TempId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="तलबी विवरण दाखिला">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Disabled="true">
                                <Listeners><Click Handler="#{Store}.save();" /></Listeners>
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Hidden ID="ButtonClicked" runat="server" />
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
                                    <ext:ComboBox ID="ParticularsComboBox" runat="server" FieldLabel="विवरण" DisplayField="ParticularsName" ValueField="ParticularsId"
                                        EmptyText="विवरण छान्नुहोस्..." Width="300">
                                        <Store>
                                            <ext:Store ID="ParticularsStore" runat="server" DataSourceID="PayrollSettingsSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:CompositeField ID="CF" runat="server" FieldLabel="रकम">
                                        <Items>
                                            <ext:NumberField ID="ValueField" runat="server" Width="100" EmptyText="०" />
                                            <ext:Button ID="ShowReportButton" runat="server" Text="सुची हेर्नुहोस्" Icon="Table">
                                                <DirectEvents><Click OnEvent="ShowReportButton_Click" Before="showMask();" /></DirectEvents>
                                            </ext:Button>
                                        </Items>
                                    </ext:CompositeField>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="Store" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="StaffName" Header="कर्मचारीको नाम" Width="250" />
                                <ext:Column DataIndex="RoleName" Header="पद" Width="200" />
                                <ext:NumberColumn DataIndex="Value" Header="रकम" Width="120" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="NewValueField" runat="server" /></Editor>
                                </ext:NumberColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
