<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DepreciationSettings.aspx.cs" Inherits="IxtaBex.Sites.FAMS.DepreciationSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ह्रास कट्टी सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="DepreciationSlabsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT SlabId, SlabName, Rate FROM DepreciationMethodSlabs ORDER BY SlabId;"
        UpdateCommand="UPDATE DepreciationMethodSlabs SET Rate=@Rate WHERE SlabId=@SlabId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="ह्रास कट्टी सेटिङ्ग" BodyStyle="padding:6px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Checkbox ID="DailyCalculationMethodCheckBox" runat="server" BoxLabel="दैनिक हिसाबले ह्रास कट्टी गणना गर्ने">
                        <DirectEvents><Check OnEvent="DailyCalculationMethodCheckBox_Check" /></DirectEvents>
                    </ext:Checkbox>
                    <ext:GridPanel ID="DepreciationSettingsGridPanel" runat="server" Title="खरिद महिना अनुसार ह्रास कट्टी (%)" Height="200" Width="450">
                        <Store>
                            <ext:Store ID="DepreciationSettingsStore" runat="server" DataSourceID="DepreciationSlabsSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="SlabName" Header="खरिद महिना" Width="200" />
                                <ext:NumberColumn DataIndex="Rate" Header="दर (%)" Width="120" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="RateField" runat="server" /></Editor>
                                </ext:NumberColumn>
                            </Columns>
                        </ColumnModel>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
