<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TapStatusChange.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.TapStatusChange" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>धाराको अवस्था परिवर्तन</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TapStatusSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT TapStatusId, TapStatusName FROM TapStatus ORDER BY TapStatusId;" />
    <asp:SqlDataSource ID="TapStatusChangeSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TapStatusChangeRecordsView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="धाराको अवस्था परिवर्तन" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="150">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="परिवर्तन मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" AllowBlank="false" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="साल" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक कोड / नाम / ठेगाना">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" AllowBlank="false" Width="70">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="170" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="170" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="TapStatusComboBox" runat="server" FieldLabel="धाराको अवस्था" DisplayField="TapStatusName" ValueField="TapStatusId" Width="250">
                                <Store><ext:Store ID="TapStatusStore" runat="server" DataSourceID="TapStatusSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:TextField ID="RemaksTextField" runat="server" FieldLabel="कैफियत" Width="420" />
                        </Items>
                        <Buttons>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="सुरक्षित राख्नुहोस् (F2)" />
                        </Buttons>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Title="अवस्था परिवर्तनका विवरण" Height="250">
                        <Store><ext:Store ID="TapStatusChangeStore" runat="server" DataSourceID="TapStatusChangeSqlDataSource" /></Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="StatusChangeDateBS" Header="मिति" Width="90" />
                                <ext:Column DataIndex="TapStatusName" Header="धाराको अवस्था" Width="130" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="200" />
                                <ext:Column DataIndex="EntryByUserName" Header="प्रविष्टि गर्ने" Width="120" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Text="हटाउनुहोस्" Icon="Delete" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel><ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" /></SelectionModel>
                        <Listeners>
                            <Command Handler="var id = String(record.data.TapStatusChangeRecordId); Ext.Msg.confirm('IXVOTIA', 'के तपाई यो विवरण हटाउन चाहनुहुन्छ?', function (b) { if (b == 'yes') { Ext.net.DirectMethods.RemoveRecord(id); } });" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
