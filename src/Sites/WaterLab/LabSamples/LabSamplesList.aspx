<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LabSamplesList.aspx.cs" Inherits="IxtaBex.Sites.WaterLab.LabSamples.LabSamplesList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>पानीको नमुना परिक्षण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM LabTestSampleView WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1) AND IsTestDone=0 ORDER BY SampleCodeNumber;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Hidden ID="SelectedDataIdHiddenField" runat="server" />
    <ext:Hidden ID="TestStatusHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="पानीको नमुना परिक्षण">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="AddNewButton" runat="server" Text="नयाँ नमुना" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="EditButton" runat="server" Text="सम्पादन" Icon="ApplicationEdit" Disabled="true">
                                <DirectEvents><Click OnEvent="EditButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="SampleTestButton" runat="server" Text="परिक्षण" Icon="Accept" Disabled="true">
                                <DirectEvents><Click OnEvent="SampleTestButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ShowButton" runat="server" Text="रिपोर्ट" Icon="Printer" Disabled="true">
                                <DirectEvents><Click OnEvent="ShowButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="100">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:ComboBox ID="TypeComboBox" runat="server" Width="150" Value="0">
                                <Items>
                                    <ext:ListItem Text="परिक्षण बाँकी" Value="0" />
                                    <ext:ListItem Text="परिक्षण भएका" Value="1" />
                                    <ext:ListItem Text="सबै नमुना" Value="2" />
                                </Items>
                            </ext:ComboBox>
                            <ext:Button ID="ListButton" runat="server" Text="सुची" Icon="Table">
                                <DirectEvents><Click OnEvent="ListButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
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
                                <ext:Column DataIndex="SampleCodeNumber" Header="नमुना नं." Width="70" />
                                <ext:Column DataIndex="SampleCollectionDateBS" Header="संकलन मिति" Width="85" />
                                <ext:Column DataIndex="CollectedFrom" Header="नमुना लिइएको स्थान/ग्राहक" Width="200" />
                                <ext:Column DataIndex="LabSampleSourceName" Header="पानीको श्रोत" Width="120" />
                                <ext:Column DataIndex="LabSampleTypeName" Header="नमुनाको प्रकार" Width="120" />
                                <ext:Column DataIndex="SampleProvidedBy" Header="नमुना दिने" Width="120" />
                                <ext:CheckColumn DataIndex="IsTestDone" Header="परिक्षण" Width="60" />
                                <ext:Column DataIndex="Remarks" Header="कैफियत" Width="150" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedDataIdHiddenField}.setValue(record.data.LabTestSampleId); #{TestStatusHiddenField}.setValue(record.data.IsTestDone ? 'true' : 'false'); #{EditButton}.enable(); #{ShowButton}.enable(); #{SampleTestButton}.setDisabled(record.data.IsTestDone);" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:Window ID="AddModifyWindow" runat="server" Modal="true" Width="640" Height="560" Hidden="true" Icon="Application">
        <Listeners><Hide Handler="#{Store1}.reload();" /></Listeners>
    </ext:Window>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Hidden="true" Icon="Printer" />
</form>
</body>
</html>
