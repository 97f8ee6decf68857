<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Settings.aspx.cs" Inherits="IxtaBex.Sites.Attendance.Settings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>हाजिरी सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <%-- Edited device rows are written by CommitChanges (UpdateCommand) in SaveDeviceSettingsButton_Click. --%>
    <asp:SqlDataSource ID="DeviceSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM DeviceSettings ORDER BY DeviceId;"
        UpdateCommand="UPDATE DeviceSettings SET LicenseNumber=ISNULL(@LicenseNumber, 0), IPAddress=ISNULL(@IPAddress, N''), PortNumber=ISNULL(@PortNumber, 0),
            DevicePassword=ISNULL(@DevicePassword, 0), TimeOut=ISNULL(@TimeOut, 0), DeviceModel=ISNULL(@DeviceModel, N'A'), Status=ISNULL(@Status, 0)
            WHERE DeviceId=@DeviceId;" />
    <asp:SqlDataSource ID="ShiftSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT AttendanceShiftId, ShiftName, CONVERT(VARCHAR(5), EarliestIn, 108) AS EarliestIn, CONVERT(VARCHAR(5), CheckIn, 108) AS CheckIn,
            CONVERT(VARCHAR(5), CheckOut, 108) AS CheckOut, CONVERT(VARCHAR(5), LatestOut, 108) AS LatestOut, NeedCheckOut, Status
            FROM AttendanceShifts ORDER BY AttendanceShiftId;" />
    <asp:SqlDataSource ID="DevicesSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DeviceId FROM DeviceSettings WHERE Status=1 ORDER BY DeviceId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="हाजिरी सेटिङ्ग">
                <Items>
                    <ext:Hidden ID="LoggedUserHiddenField" runat="server" />
                    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:FormPanel ID="AttendanceSettingFormPanel" runat="server" Border="false">
                        <Items>
                            <ext:TabPanel ID="DeviceSettingsTabPanel" runat="server" ActiveTabIndex="0">
                                <Items>
                                    <ext:Panel ID="DeviceSettingsPanel" runat="server" Title="हाजिरी मेशिन">
                                        <Items>
                                            <ext:GridPanel ID="DeviceSettingsGridPanel" runat="server" Height="250">
                                                <TopBar>
                                                    <ext:Toolbar ID="Toolbar1" runat="server">
                                                        <Items>
                                                            <ext:Button ID="SaveDeviceSettingsButton" runat="server" Text="सेटिङ्ग सुरक्षित राख्नुहोस्" Icon="Disk">
                                                                <DirectEvents><Click OnEvent="SaveDeviceSettingsButton_Click" /></DirectEvents>
                                                            </ext:Button>
                                                            <ext:ToolbarSeparator ID="TS1" runat="server" />
                                                            <ext:ComboBox ID="DeviceIdComboBox" runat="server" FieldLabel="मेशिन नं." DisplayField="DeviceId" ValueField="DeviceId" Width="80">
                                                                <Store>
                                                                    <ext:Store ID="DeviceStore" runat="server" DataSourceID="DevicesSqlDataSource" />
                                                                </Store>
                                                            </ext:ComboBox>
                                                            <ext:Button ID="ConnectDeviceButton" runat="server" Text="हाजिरी मेशिन कनेक्ट" Icon="ServerStart">
                                                                <DirectEvents><Click OnEvent="ConnectDeviceButton_Click" Before="showMask();" /></DirectEvents>
                                                            </ext:Button>
                                                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                                                            <ext:Button ID="ImportLogsButton" runat="server" Text="हाजिरी रेकर्ड आयात" Icon="DatabaseTableAdd" Disabled="true">
                                                                <DirectEvents><Click OnEvent="ImportLogsButton_Click" Before="showMask();" /></DirectEvents>
                                                            </ext:Button>
                                                        </Items>
                                                    </ext:Toolbar>
                                                </TopBar>
                                                <Store>
                                                    <ext:Store ID="DeviceSettingsStore" runat="server" DataSourceID="DeviceSettingsSqlDataSource" />
                                                </Store>
                                                <ColumnModel>
                                                    <Columns>
                                                        <ext:Column DataIndex="DeviceId" Header="मेशिन नं." Width="70" />
                                                        <ext:Column DataIndex="LicenseNumber" Header="लाइसेन्स नं." Width="90">
                                                            <Editor><ext:NumberField ID="LicenseNumberField" runat="server" MinValue="0" /></Editor>
                                                        </ext:Column>
                                                        <ext:Column DataIndex="IPAddress" Header="आई.पी. ठेगाना" Width="130">
                                                            <Editor><ext:TextField ID="IpAddressTextField" runat="server" /></Editor>
                                                        </ext:Column>
                                                        <ext:Column DataIndex="PortNumber" Header="पोर्ट" Width="70">
                                                            <Editor><ext:NumberField ID="PortNumberField" runat="server" MinValue="0" /></Editor>
                                                        </ext:Column>
                                                        <ext:Column DataIndex="DevicePassword" Header="पासवर्ड" Width="80">
                                                            <Editor><ext:NumberField ID="DevicePasswordField" runat="server" MinValue="0" /></Editor>
                                                        </ext:Column>
                                                        <ext:Column DataIndex="TimeOut" Header="टाइम आउट" Width="80">
                                                            <Editor><ext:NumberField ID="TimeOutField" runat="server" MinValue="0" /></Editor>
                                                        </ext:Column>
                                                        <ext:Column DataIndex="DeviceModel" Header="मोडल" Width="60">
                                                            <Editor>
                                                                <ext:ComboBox ID="DeviceModelComboBox" runat="server">
                                                                    <Items>
                                                                        <ext:ListItem Text="A" Value="A" />
                                                                        <ext:ListItem Text="B" Value="B" />
                                                                        <ext:ListItem Text="C" Value="C" />
                                                                    </Items>
                                                                </ext:ComboBox>
                                                            </Editor>
                                                        </ext:Column>
                                                        <ext:Column DataIndex="Status" Header="सक्रिय" Width="60">
                                                            <Editor><ext:Checkbox ID="IsActiveCheckBox" runat="server" /></Editor>
                                                        </ext:Column>
                                                    </Columns>
                                                </ColumnModel>
                                                <SelectionModel>
                                                    <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                                                </SelectionModel>
                                            </ext:GridPanel>
                                        </Items>
                                    </ext:Panel>
                                    <ext:Panel ID="ShiftSettingsPanel" runat="server" Title="सिफ्ट" BodyStyle="padding:6px">
                                        <Items>
                                            <ext:TextField ID="ShiftNameTextField" runat="server" FieldLabel="सिफ्टको नाम" Width="300" />
                                            <ext:TextField ID="EarliestInField" runat="server" FieldLabel="चाँडो आउने समय" EmptyText="०९:००" Width="200" />
                                            <ext:TextField ID="CheckInField" runat="server" FieldLabel="चेक ईन समय" EmptyText="१०:००" Width="200" />
                                            <ext:CompositeField ID="CF1" runat="server" FieldLabel="चेक आउट समय">
                                                <Items>
                                                    <ext:TextField ID="CheckOutField" runat="server" EmptyText="१७:००" Width="95" />
                                                    <ext:Checkbox ID="NeedCheckOutCheckBox" runat="server" BoxLabel="चेक आउट चाहिने" />
                                                </Items>
                                            </ext:CompositeField>
                                            <ext:TextField ID="LatestOutField" runat="server" FieldLabel="ढिलो जाने समय" EmptyText="१८:००" Width="200" />
                                            <ext:Checkbox ID="StatusCheckBox" runat="server" BoxLabel="सक्रिय" Checked="true" />
                                            <ext:Button ID="SaveShiftSettingsButton" runat="server" Text="सिफ्ट सुरक्षित राख्नुहोस्" Icon="Disk">
                                                <DirectEvents><Click OnEvent="SaveShiftSettingsButton_Click" /></DirectEvents>
                                            </ext:Button>
                                            <ext:GridPanel ID="ShiftGridPanel" runat="server" Height="220">
                                                <TopBar>
                                                    <ext:Toolbar ID="Toolbar2" runat="server">
                                                        <Items>
                                                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                                                            </ext:Button>
                                                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                                                            <ext:Button ID="DeleteButton" runat="server" Text="हटाउनुहोस्" Icon="Delete" Disabled="true" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                                                        </Items>
                                                    </ext:Toolbar>
                                                </TopBar>
                                                <Store>
                                                    <ext:Store ID="ShiftStore" runat="server" DataSourceID="ShiftSqlDataSource" />
                                                </Store>
                                                <ColumnModel>
                                                    <Columns>
                                                        <ext:RowNumbererColumn />
                                                        <ext:Column DataIndex="ShiftName" Header="सिफ्ट" Width="150" />
                                                        <ext:Column DataIndex="EarliestIn" Header="चाँडो आउने" Width="80" />
                                                        <ext:Column DataIndex="CheckIn" Header="चेक ईन" Width="70" />
                                                        <ext:Column DataIndex="CheckOut" Header="चेक आउट" Width="70" />
                                                        <ext:Column DataIndex="LatestOut" Header="ढिलो जाने" Width="80" />
                                                        <ext:CheckColumn DataIndex="NeedCheckOut" Header="चेक आउट चाहिने" Width="90" />
                                                        <ext:CheckColumn DataIndex="Status" Header="सक्रिय" Width="60" />
                                                    </Columns>
                                                </ColumnModel>
                                                <SelectionModel>
                                                    <ext:RowSelectionModel ID="RowSelectionModel2" runat="server" SingleSelect="true">
                                                        <Listeners>
                                                            <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.AttendanceShiftId); #{EditButton}.enable(); #{DeleteButton}.enable();" />
                                                        </Listeners>
                                                    </ext:RowSelectionModel>
                                                </SelectionModel>
                                                <DirectEvents>
                                                    <RowDblClick OnEvent="EditButton_Click" />
                                                </DirectEvents>
                                            </ext:GridPanel>
                                        </Items>
                                    </ext:Panel>
                                    <ext:Panel ID="ReVerifyLogPanel" runat="server" Title="हाजिरी रि-चेक" BodyStyle="padding:6px">
                                        <Items>
                                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति (वि.सं.)">
                                                <Items>
                                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                                </Items>
                                            </ext:CompositeField>
                                            <ext:Button ID="ReverifyButton" runat="server" Text="रि-चेक गर्नुहोस्" Icon="ArrowRefresh">
                                                <DirectEvents><Click OnEvent="ReverifyButton_Click" /></DirectEvents>
                                            </ext:Button>
                                        </Items>
                                    </ext:Panel>
                                </Items>
                            </ext:TabPanel>
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
