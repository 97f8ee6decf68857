<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MembersList.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.MembersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सदस्यहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="MemberSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM MemberInfoView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सदस्यहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add" Handler="Ext.net.DirectMethods.AddNew();" />
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true" Handler="Ext.net.DirectMethods.Edit();" />
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmDeleteBox();" />
                            <ext:Button ID="TransferToCustomerButton" runat="server" Text="ग्राहकमा सार्नुहोस्" Icon="UserTick" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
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
                            <ext:TextField ID="MemberCodeTextField" runat="server" EmptyText="सदस्य कोड..." Width="100" />
                            <ext:TextField ID="MemberNameTextField" runat="server" EmptyText="सदस्यको नाम..." Width="160" />
                            <ext:Button ID="SearchButton" runat="server" Text="खोज्नुहोस्" Icon="Zoom" Handler="Ext.net.DirectMethods.SearchRecord();" />
                            <ext:Button ID="ListAllButton" runat="server" Text="सबै देखाउनुहोस्" Icon="Table" Handler="Ext.net.DirectMethods.ListAllRecords();" />
                        </Items>
                    </ext:Toolbar>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="सदस्यहरुको सूची">
                        <Store>
                            <ext:Store ID="MemberStore" runat="server" DataSourceID="MemberSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="MemberCode" Header="सदस्य कोड" Width="70" />
                                <ext:Column DataIndex="CustomerName" Header="सदस्यको नाम" Width="170" />
                                <ext:Column DataIndex="Address" Header="ठेगाना" Width="170" />
                                <ext:Column DataIndex="WardNumber" Header="वडा" Width="45" />
                                <ext:Column DataIndex="MobileNumber" Header="मोबाइल नं." Width="100" />
                                <ext:Column DataIndex="GrandFatherName" Header="बाजेको नाम" Width="120" />
                                <ext:Column DataIndex="FatherName" Header="बुबाको नाम" Width="120" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.MemberId); #{EditButton}.enable(); #{DeleteButton}.enable(); #{TransferToCustomerButton}.enable();" />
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
        <Listeners><Hide Handler="#{MemberStore}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
