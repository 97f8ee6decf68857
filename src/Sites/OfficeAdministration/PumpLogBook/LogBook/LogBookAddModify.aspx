<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LogBookAddModify.aspx.cs" Inherits="IxtaBex.Sites.OfficeAdministration.PumpLogBook.LogBook.LogBookAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>पम्प लग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="PumpingStationsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT PumpingStationId, StationName FROM PumpingStations WHERE IsActive=1 ORDER BY StationName;" />
    <asp:SqlDataSource ID="StaffSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo ORDER BY RankOrder, StaffName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return(addRecord(#{AddModifyFormPanel}));" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo"
                                Handler="#{AddModifyFormPanel}.reset(); #{StationNameComboBox}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="StationNameComboBox" runat="server" FieldLabel="स्टेशन" DisplayField="StationName" ValueField="PumpingStationId"
                                AllowBlank="false" EmptyText="स्टेशन छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="PumpingStationsStore" runat="server" DataSourceID="PumpingStationsSqlDataSource" />
                                </Store>
                                <DirectEvents><Select OnEvent="StationNameComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId"
                                AllowBlank="false" Width="250">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:CompositeField ID="DateCF" runat="server" FieldLabel="मिति">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="50" MinValue="2000" MaxValue="2100" AllowBlank="false" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="35" MinValue="1" MaxValue="12" AllowBlank="false" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="35" MinValue="1" MaxValue="32" AllowBlank="false" />
                                </Items>
                            </ext:CompositeField>
                            <ext:ComboBox ID="PowerSourceComboBox" runat="server" FieldLabel="उर्जाको श्रोत" AllowBlank="false" Width="250">
                                <Items>
                                    <ext:ListItem Text="बिजुली" Value="1" />
                                    <ext:ListItem Text="जेनेरेटर" Value="2" />
                                </Items>
                                <DirectEvents><Select OnEvent="PowerSourceComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="TimeCF" runat="server" FieldLabel="चलेको समय">
                                <Items>
                                    <ext:TimeField ID="StartFromTimeField" runat="server" Width="100" AllowBlank="false" Text="00:00" />
                                    <ext:Label ID="Label3" runat="server" Text="देखि" />
                                    <ext:TimeField ID="EndToTimeField" runat="server" Width="100" AllowBlank="false" Text="23:55" />
                                    <ext:Label ID="Label4" runat="server" Text="सम्म" />
                                </Items>
                            </ext:CompositeField>
                            <ext:NumberField ID="PreviousUnitField" runat="server" FieldLabel="साविकको अंक" AllowBlank="false" Width="250" />
                            <ext:NumberField ID="CurrentUnitField" runat="server" FieldLabel="हालको अंक" AllowBlank="false" Width="250" />
                            <ext:NumberField ID="FuelConsumptionField" runat="server" FieldLabel="इन्धन खपत (लि.)" Hidden="true" Width="250" />
                            <ext:ComboBox ID="StaffNameComboBox" runat="server" FieldLabel="पम्प सञ्चालक" DisplayField="StaffName" ValueField="StaffId"
                                EmptyText="कर्मचारी छान्नुहोस्..." Width="300">
                                <Store>
                                    <ext:Store ID="StaffStore" runat="server" DataSourceID="StaffSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="कैफियत" Width="400" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
