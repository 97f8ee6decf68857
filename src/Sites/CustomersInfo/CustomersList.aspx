<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomersList.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहकहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="CustomerSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM CustomerInfoView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ग्राहकहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="TapTransferButton" runat="server" Text="धारा नामसारी" Icon="ArrowRefresh" Handler="Ext.net.DirectMethods.TapTransfer();" />
                            <ext:Button ID="LocationTransferButton" runat="server" Text="धारा ठाउँसारी" Icon="ArrowSwitch" Handler="Ext.net.DirectMethods.TapLocationTransfer();" />
                            <ext:Button ID="ViewCustomerLedgerButton" runat="server" Text="लेजर" Icon="PageText" Disabled="true" Handler="Ext.net.DirectMethods.ShowLedger();" />
                            <ext:Button ID="ShowFormButton" runat="server" Text="फारम" Icon="Printer" Disabled="true">
                                <Menu>
                                    <ext:Menu ID="FormMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="TapInstallationFormMenuItem" runat="server" Text="धारा आवेदन फारम">
                                                <DirectEvents><Click OnEvent="TapInstallationFormMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="TapInstallationTechnicianFormMenuItem" runat="server" Text="धारा जडान फारम">
                                                <DirectEvents><Click OnEvent="TapInstallationTechnicianFormMenuItem_Click" /></DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="ExcelButton" runat="server" Text="एक्सेल" Icon="PageExcel" AutoPostBack="true" OnClick="ToExcel"
                                Handler="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" />
                            <ext:Button ID="PdfButton" runat="server" Text="पि.डि.एफ." Icon="PageWhiteAcrobat" AutoPostBack="true" OnClick="ToPdf"
                                Handler="#{FormatTypeHiddenField}.setValue(Ext.encode(#{GridPanel1}.getRowsValues()));" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator3" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Toolbar ID="SearchToolbar" runat="server">
                        <Items>
                            <ext:TextField ID="CustomerCodeTextField" runat="server" EmptyText="ग्राहक कोड..." Width="100" />
                            <ext:TextField ID="CustomerOldCodeTextField" runat="server" EmptyText="पुरानो कोड..." Width="100" />
                            <ext:TextField ID="CustomerNameTextField" runat="server" EmptyText="ग्राहकको नाम..." Width="160" />
                            <ext:Button ID="SearchButton" runat="server" Text="खोज्नुहोस्" Icon="Zoom" Handler="Ext.net.DirectMethods.SearchRecord();" />
                            <ext:Button ID="ListAllButton" runat="server" Text="सबै देखाउनुहोस्" Icon="Table">
                                <DirectEvents><Click OnEvent="ListAllButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator4" runat="server" />
                            <ext:ComboBox ID="AdvanceSearchComboBox" runat="server" EmptyText="विस्तारित खोज..." Width="150">
                                <Items>
                                    <ext:ListItem Text="मोबाइल नं." Value="MobileNumber" />
                                    <ext:ListItem Text="वडा नं." Value="WardNumber" />
                                    <ext:ListItem Text="टोल" Value="ToleName" />
                                    <ext:ListItem Text="बाजेको नाम" Value="GrandFatherName" />
                                    <ext:ListItem Text="बुबाको नाम" Value="FatherName" />
                                    <ext:ListItem Text="नागरिकता नं." Value="CitizenshipNumber" />
                                    <ext:ListItem Text="मिटर नं." Value="MeterSN" />
                                    <ext:ListItem Text="धाराको अवस्था" Value="TapStatusName" />
                                </Items>
                            </ext:ComboBox>
                            <ext:TextField ID="AdvanceSearchTextField" runat="server" Width="150" />
                            <ext:Button ID="AdvanceSearchButton" runat="server" Text="खोज्नुहोस्" Icon="Find">
                                <DirectEvents><Click OnEvent="AdvanceSearchButton_Click" /></DirectEvents>
                            </ext:Button>
                        </Items>
                    </ext:Toolbar>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="ग्राहकहरुको सूची">
                        <Store>
                            <ext:Store ID="CustomerStore" runat="server" DataSourceID="CustomerSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="CustomerCode" Header="ग्राहक कोड" Width="70" />
                                <ext:Column DataIndex="OldCustomerCode" Header="पुरानो कोड" Width="70" Hidden="true" />
                                <ext:Column DataIndex="CustomerName" Header="ग्राहकको नाम" Width="170" />
                                <ext:Column DataIndex="Address" Header="ठेगाना" Width="170" />
                                <ext:Column DataIndex="WardNumber" Header="वडा" Width="45" />
                                <ext:Column DataIndex="AreaNumber" Header="क्षेत्र" Width="45" />
                                <ext:Column DataIndex="MobileNumber" Header="मोबाइल नं." Width="100" />
                                <ext:Column DataIndex="TapStatusName" Header="धाराको अवस्था" Width="100" />
                                <ext:Column DataIndex="MeterReadingSN" Header="रिडिङ्ग क्र.सं." Width="80" />
                                <ext:Column DataIndex="GrandFatherName" Header="बाजेको नाम" Width="120" />
                                <ext:Column DataIndex="FatherName" Header="बुबाको नाम" Width="120" />
                                <ext:Column DataIndex="SpouseName" Header="पति/पत्नीको नाम" Width="120" />
                                <ext:Column DataIndex="FamilyNumber" Header="परिवार संख्या" Width="70" />
                                <ext:Column DataIndex="NomineeName" Header="इच्छाएको व्यक्ति" Width="120" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.CustomerId); #{EditButton}.enable(); #{DeleteButton}.enable(); #{ViewCustomerLedgerButton}.enable(); #{ShowFormButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <RowDblClick Handler="Ext.net.DirectMethods.Edit();" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMap1" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="ENTER" Handler="Ext.net.DirectMethods.SearchRecord();" />
    </ext:KeyMap>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{CustomerStore}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
