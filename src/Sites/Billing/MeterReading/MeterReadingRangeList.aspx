<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingRangeList.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingRangeList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मिटर रिडरको क्र.सं. दायरा</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="ReadingRangeSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM MeterReadingRangeListView ORDER BY MeterReadingRangeListId;" />
    <asp:SqlDataSource ID="UsersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UserId, FullName FROM Users WHERE Status=1 ORDER BY FullName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="मिटर रिडरको क्र.सं. दायरा">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:ComboBox ID="UsersComboBox" runat="server" FieldLabel="मिटर रिडर" DisplayField="FullName" ValueField="UserId" Width="300">
                                <Store><ext:Store ID="UsersStore" runat="server" DataSourceID="UsersSqlDataSource" /></Store>
                            </ext:ComboBox>
                            <ext:CompositeField ID="SNCF" runat="server" FieldLabel="क्र.सं. देखि / सम्म">
                                <Items>
                                    <ext:NumberField ID="SNFromField" runat="server" ReadOnly="true" Width="80" />
                                    <ext:NumberField ID="SNToField" runat="server" Width="80" />
                                    <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.Save();" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="300">
                        <Store>
                            <ext:Store ID="ReadingRangeStore" runat="server" DataSourceID="ReadingRangeSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="FullName" Header="मिटर रिडर" Width="200" />
                                <ext:Column DataIndex="SNFrom" Header="क्र.सं. देखि" Width="90" Align="Right" />
                                <ext:Column DataIndex="SNTo" Header="क्र.सं. सम्म" Width="90" Align="Right" />
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveMeterReadingRangeList(record.data.MeterReadingRangeListId);" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
