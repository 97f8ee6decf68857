<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ParametersList.aspx.cs" Inherits="IxtaBex.Sites.WaterLab.Parameters.ParametersList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>प्यारामिटरहरु</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManger1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM LabParametersView ORDER BY CategoryId, ParameterName;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Hidden ID="IsSystemHiddenField" runat="server" />
    <ext:Hidden ID="StatusHiddenField" runat="server" />
    <ext:Hidden ID="FormatTypeHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="प्यारामिटरहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:ToolbarFill ID="ToolbarFill1" runat="server" />
                            <ext:ComboBox ID="SearchComboBox" runat="server" StoreID="Store1" DisplayField="ParameterName" ValueField="ParameterId"
                                EmptyText="प्यारामिटर खोज्नुहोस्..." Width="200">
                                <Listeners>
                                    <Select Handler="#{SelectedDataIdHiddenField}.setValue(this.getValue()); #{IsSystemHiddenField}.setValue(record.data.IsSystem); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:Button ID="HelpButton" runat="server" Icon="Help" Hidden="true" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="Store1" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="CategoryName" Header="वर्ग" Width="100" />
                                <ext:Column DataIndex="ParameterName" Header="प्यारामिटर" Width="150" />
                                <ext:Column DataIndex="ParameterNameNepali" Header="प्यारामिटर (नेपाली)" Width="150" />
                                <ext:Column DataIndex="UnitName" Header="ईकाइ" Width="80" />
                                <ext:Column DataIndex="WHOValue" Header="WHO मान" Width="90" />
                                <ext:Column DataIndex="NGValue" Header="राष्ट्रिय मापदण्ड" Width="100" />
                                <ext:NumberColumn DataIndex="MinValue" Header="न्यूनतम" Width="70" Align="Right" Format="0.00" />
                                <ext:NumberColumn DataIndex="MaxValue" Header="अधिकतम" Width="70" Align="Right" Format="0.00" />
                                <ext:Column DataIndex="MonitoringFrequencyName" Header="अनुगमन" Width="90" />
                                <ext:CheckColumn DataIndex="IsActive" Header="सक्रिय" Width="60" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.ParameterId); #{IsSystemHiddenField}.setValue(record.data.IsSystem); #{StatusHiddenField}.setValue(record.data.IsActive); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <DirectEvents>
                            <RowDblClick OnEvent="EditButton_Click" />
                        </DirectEvents>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="560" Height="420" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
</form>
</body>
</html>
