<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LabSampleAddModify.aspx.cs" Inherits="IxtaBex.Sites.WaterLab.LabSamples.LabSampleAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>नमुना दर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="PumpingStationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT PumpingStationId, StationName FROM PumpingStations WHERE IsActive=1 ORDER BY StationName;" />
    <asp:SqlDataSource ID="SampleSourceSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT LabSampleSourceTypeId, LabSampleSourceTypeName FROM LabSampleSourcesTypes WHERE LabSampleSourceType=1 AND IsActive=1 ORDER BY LabSampleSourceTypeName;" />
    <asp:SqlDataSource ID="SampleTypeSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT LabSampleSourceTypeId, LabSampleSourceTypeName FROM LabSampleSourcesTypes WHERE LabSampleSourceType=2 AND IsActive=1 ORDER BY LabSampleSourceTypeName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId"
                                AllowBlank="false" Width="250">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:CompositeField ID="DateCF" runat="server" FieldLabel="नमुना संकलन मिति">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="50" MinValue="2000" MaxValue="2100" AllowBlank="false" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="35" MinValue="1" MaxValue="12" AllowBlank="false" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="35" MinValue="1" MaxValue="32" AllowBlank="false" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="SampleSourceComboBox" runat="server" FieldLabel="पानीको श्रोत" DisplayField="LabSampleSourceTypeName"
                                ValueField="LabSampleSourceTypeId" AllowBlank="false" EmptyText="श्रोत छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="SampleSourceStore" runat="server" DataSourceID="SampleSourceSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:ComboBox ID="SampleTypeComboBox" runat="server" FieldLabel="नमुनाको प्रकार" DisplayField="LabSampleSourceTypeName"
                                ValueField="LabSampleSourceTypeId" AllowBlank="false" EmptyText="प्रकार छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="SampleTypeStore" runat="server" DataSourceID="SampleTypeSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="IsOwnProductionSampleCheckBox" runat="server" BoxLabel="आफ्नै उत्पादनको नमुना (पम्पिङ्ग स्टेशन)">
                                <DirectEvents><Check OnEvent="IsOwnProductionSampleCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                            <ext:ComboBox ID="PumpingStationComboBox" runat="server" FieldLabel="पम्पिङ्ग स्टेशन" DisplayField="StationName"
                                ValueField="PumpingStationId" Disabled="true" EmptyText="स्टेशन छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="PumpingStationsStore" runat="server" DataSourceID="PumpingStationsSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक (कोड/नाम)">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" EmptyText="ग्राहक कोड" Width="90">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:TextField ID="CustomerNameTextField" runat="server" EmptyText="नाम" Width="180" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" EmptyText="ठेगाना" Width="150" />
                                    <ext:NumberField ID="CustomerContactNumberField" runat="server" EmptyText="सम्पर्क नं." Width="100" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextField ID="SampleCollectedByTextField" runat="server" FieldLabel="नमुना दिने" AllowBlank="false" Width="350" />
                            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="कैफियत" Width="450" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
