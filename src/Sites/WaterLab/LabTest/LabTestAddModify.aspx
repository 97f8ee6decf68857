<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LabTestAddModify.aspx.cs" Inherits="IxtaBex.Sites.WaterLab.LabTest.LabTestAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>नमुना परिक्षण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="TempLabTestSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempLabTestReportDetails WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="ParametersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT ParameterId, ParameterName FROM LabParameters WHERE IsActive=1 ORDER BY CategoryId, ParameterName;" />
    <asp:SqlDataSource ID="LabAnalyzeMethodsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT MethodId, MethodName FROM LabAnalyzeMethods WHERE IsActive=1 ORDER BY MethodName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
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
                            <ext:Hidden ID="LabTestReportIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:CompositeField ID="SampleCodeCF" runat="server" FieldLabel="आर्थिक वर्ष/नमुना नं.">
                                <Items>
                                    <ext:TextField ID="FiscalYearNameTextField" runat="server" ReadOnly="true" Width="100" />
                                    <ext:TextField ID="SampleCodeTextField" runat="server" ReadOnly="true" Width="100" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="SampleDetailsCF" runat="server" FieldLabel="संकलन मिति/स्थान">
                                <Items>
                                    <ext:TextField ID="SampleCollectionDateTextField" runat="server" ReadOnly="true" Width="100" />
                                    <ext:TextField ID="SampleCollectedFromTextField" runat="server" ReadOnly="true" Width="300" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="SampleSourceTypeCF" runat="server" FieldLabel="श्रोत/प्रकार">
                                <Items>
                                    <ext:TextField ID="SampleSourceTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:TextField ID="SampleTypeTextField" runat="server" ReadOnly="true" Width="200" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ReportDateCF" runat="server" FieldLabel="रिपोर्ट मिति">
                                <Items>
                                    <ext:NumberField ID="ReportDateBSYear" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="ReportDateBSMonth" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="ReportDateBSDate" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ReportAnalysisDateCF" runat="server" FieldLabel="विश्लेषण मिति">
                                <Items>
                                    <ext:NumberField ID="AnalysisDateBSYear" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="AnalysisDateBSMonth" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="AnalysisDateBSDate" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ReportCompletionDateCF" runat="server" FieldLabel="समाप्त मिति">
                                <Items>
                                    <ext:NumberField ID="CompletionDateBSYear" runat="server" Width="50" MinValue="2000" MaxValue="2100" />
                                    <ext:Label ID="Label4" runat="server" Text="/" />
                                    <ext:NumberField ID="CompletionDateBSMonth" runat="server" Width="35" MinValue="1" MaxValue="12" />
                                    <ext:Label ID="Label5" runat="server" Text="/" />
                                    <ext:NumberField ID="CompletionDateBSDate" runat="server" Width="35" MinValue="1" MaxValue="32" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="TestCompositeField" runat="server" FieldLabel="प्यारामिटर/विधि/नतिजा">
                                <Items>
                                    <ext:ComboBox ID="ParameterComboBox" runat="server" DisplayField="ParameterName" ValueField="ParameterId"
                                        EmptyText="प्यारामिटर..." Width="160">
                                        <Store>
                                            <ext:Store ID="Store1" runat="server" DataSourceID="ParametersSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:ComboBox ID="LabAnalyzeMethodComboBox" runat="server" DisplayField="MethodName" ValueField="MethodId"
                                        EmptyText="परिक्षण विधि..." Width="160">
                                        <Store>
                                            <ext:Store ID="Store2" runat="server" DataSourceID="LabAnalyzeMethodsSqlDataSource" />
                                        </Store>
                                    </ext:ComboBox>
                                    <ext:TextField ID="ResultTextField" runat="server" EmptyText="नतिजा" Width="90">
                                        <Listeners>
                                            <SpecialKey Handler="if (e.getKey() == 13) { Ext.net.DirectMethods.AddToTable(); }" />
                                        </Listeners>
                                    </ext:TextField>
                                    <ext:Button ID="AddToTableButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.AddToTable();" />
                                </Items>
                            </ext:CompositeField>
                            <ext:GridPanel ID="GridPanel1" runat="server" Height="180">
                                <Store>
                                    <ext:Store ID="LabTestStore" runat="server" DataSourceID="TempLabTestSqlDataSource" />
                                </Store>
                                <ColumnModel>
                                    <Columns>
                                        <ext:RowNumbererColumn />
                                        <ext:Column DataIndex="ParameterName" Header="प्यारामिटर" Width="180" />
                                        <ext:Column DataIndex="LabAnalyzeMethodName" Header="परिक्षण विधि" Width="180" />
                                        <ext:Column DataIndex="Result" Header="नतिजा" Width="100" />
                                        <ext:CommandColumn Header="" Width="70">
                                            <Commands>
                                                <ext:GridCommand CommandName="Remove" Text="हटाउनुहोस्" Icon="Delete" />
                                            </Commands>
                                        </ext:CommandColumn>
                                    </Columns>
                                </ColumnModel>
                                <SelectionModel>
                                    <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                                </SelectionModel>
                                <Listeners>
                                    <Command Handler="if (command == 'Remove') { Ext.net.DirectMethods.Remove(String(record.data.TempId)); }" />
                                </Listeners>
                            </ext:GridPanel>
                            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="कैफियत" Width="450" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{SaveButton}.fire('click');" />
    </ext:KeyMap>
</form>
</body>
</html>
