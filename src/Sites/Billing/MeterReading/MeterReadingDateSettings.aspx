<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingDateSettings.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingDateSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मिटर रिडिङ मिति सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM MeterReadingDate WHERE 1=0;"
        UpdateCommand="UPDATE MeterReadingDate SET ReadingDate=@ReadingDate WHERE Id=@Id;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="मिटर रिडिङ गर्ने मिति">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk" Disabled="true" Handler="#{ReadingDateStore}.save(); Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" ToolTip="वडा वा क्षेत्र छानी सूची निकाल्नुहोस्, मिति (गते) भरी सदर गर्नुहोस् ।" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <TopBar>
                            <ext:Toolbar ID="Toolbar1" runat="server">
                                <Items>
                                    <ext:ComboBox ID="TypeComboBox" runat="server" FieldLabel="प्रकार" Value="1">
                                        <Items>
                                            <ext:ListItem Text="वडा" Value="1" />
                                            <ext:ListItem Text="क्षेत्र" Value="2" />
                                        </Items>
                                    </ext:ComboBox>
                                    <ext:Button ID="ListButton" runat="server" Text="सूची" Icon="Table">
                                        <DirectEvents><Click OnEvent="ListButton_Click" /></DirectEvents>
                                    </ext:Button>
                                </Items>
                            </ext:Toolbar>
                        </TopBar>
                        <Store>
                            <ext:Store ID="ReadingDateStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="Number" Header="वडा / क्षेत्र नं." Width="110" Align="Right" />
                                <ext:Column DataIndex="ReadingDate" Header="रिडिङ गते" Width="100" Align="Right">
                                    <Editor><ext:NumberField ID="ReadingDateField" runat="server" MinValue="0" MaxValue="32" /></Editor>
                                </ext:Column>
                                <ext:CommandColumn Width="70">
                                    <Commands><ext:GridCommand CommandName="Delete" Icon="Delete" Text="हटाउने" /></Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="Ext.net.DirectMethods.RemoveMeterReadingDate(record.data.Id);" />
                        </Listeners>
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
