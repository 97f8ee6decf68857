<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Settings.aspx.cs" Inherits="IxtaBex.Sites.Payroll.Settings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>तलबी सेटिङ्ग</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <%-- Edited rates are written by the store's save() (UpdateCommand) before SaveButton_Click runs. --%>
    <asp:SqlDataSource ID="PayrollSettingsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM PayrollSettings WHERE 1=0;"
        UpdateCommand="UPDATE PayrollSettings SET AmountPercentage=ISNULL(@AmountPercentage, 0) WHERE ParticularsId=@ParticularsId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="तलबी सेटिङ्ग">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <Listeners><Click Handler="#{PayrollSettingsStore}.save();" /></Listeners>
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="TS1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="500">
                        <Store>
                            <ext:Store ID="PayrollSettingsStore" runat="server" DataSourceID="PayrollSettingsSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ParticularsName" Header="विवरण" Width="300" />
                                <ext:Column DataIndex="ParticularsNameEnglish" Header="विवरण (अंग्रेजी)" Width="300" />
                                <ext:NumberColumn DataIndex="AmountPercentage" Header="दर / रकम" Width="120" Align="Right" Format="0,000.00">
                                    <Editor><ext:NumberField ID="AmountPercentageField" runat="server" MinValue="0" /></Editor>
                                </ext:NumberColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="#{SaveButton}.fire('click');" />
    </ext:KeyMap>
</form>
</body>
</html>
