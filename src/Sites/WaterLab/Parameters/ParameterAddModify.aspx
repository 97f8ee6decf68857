<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ParameterAddModify.aspx.cs" Inherits="IxtaBex.Sites.WaterLab.Parameters.ParameterAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>प्यारामिटर</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="LabParameterCategorySqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT CategoryId, CategoryName FROM LabParameterCategories ORDER BY CategoryId;" />
    <asp:SqlDataSource ID="LabUnitsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UnitId, UnitName FROM LabUnits WHERE IsActive=1 ORDER BY UnitName;" />
    <asp:SqlDataSource ID="MonitoringFrequencySqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MonitoringFrequencyId, MonitoringFrequencyName FROM LabMonitoringFrequencies ORDER BY MonitoringFrequencyId;" />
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
                                Handler="#{AddModifyFormPanel}.reset(); #{LabParameterCategoryComboBox}.focus();" />
                            <ext:Hidden ID="ButtonClicked" runat="server" />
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
                            <ext:ComboBox ID="LabParameterCategoryComboBox" runat="server" FieldLabel="वर्ग" DisplayField="CategoryName" ValueField="CategoryId"
                                AllowBlank="false" EmptyText="वर्ग छान्नुहोस्..." Width="250">
                                <Store>
                                    <ext:Store ID="Store1" runat="server" DataSourceID="LabParameterCategorySqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:TextField ID="ParameterNameTextField" runat="server" FieldLabel="प्यारामिटर" AllowBlank="false" Width="350" />
                            <ext:TextField ID="ParameterNameNepaliTextField" runat="server" FieldLabel="प्यारामिटर (नेपाली)" AllowBlank="false" Width="350" />
                            <ext:ComboBox ID="UnitsComboBox" runat="server" FieldLabel="ईकाइ" DisplayField="UnitName" ValueField="UnitId"
                                AllowBlank="false" EmptyText="ईकाइ छान्नुहोस्..." Width="250">
                                <Store>
                                    <ext:Store ID="UnitsStore" runat="server" DataSourceID="LabUnitsSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:TextField ID="WHOValueTextField" runat="server" FieldLabel="WHO मान" Width="250" />
                            <ext:TextField ID="NGValueTextField" runat="server" FieldLabel="राष्ट्रिय मापदण्ड" Width="250" />
                            <ext:NumberField ID="MinValueField" runat="server" FieldLabel="न्यूनतम मान" Width="250" />
                            <ext:NumberField ID="MaxValueField" runat="server" FieldLabel="अधिकतम मान" Width="250" />
                            <ext:ComboBox ID="MonitoringFrequencyComboBox" runat="server" FieldLabel="अनुगमन" DisplayField="MonitoringFrequencyName"
                                ValueField="MonitoringFrequencyId" AllowBlank="false" EmptyText="छान्नुहोस्..." Width="250">
                                <Store>
                                    <ext:Store ID="MonitoringFrequencyStore" runat="server" DataSourceID="MonitoringFrequencySqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:Checkbox ID="IsActiveCheckBox" runat="server" BoxLabel="सक्रिय" Checked="true" Hidden="true" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
