<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HolidaySetup.aspx.cs" Inherits="IxtaBex.Sites.Core.HolidaySetup" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>बिदाहरु</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        function saveHoliday() {
            if (addRecord(Ext.getCmp('AddModifyFormPanel'))) { Ext.net.DirectMethods.Save(); }
        }
        function removeHoliday(record) {
            Ext.Msg.confirm('पाठशाला', 'के तपाई <b>' + record.data.HolidayName + '</b> (' + record.data.DateBS + ') बिदा हटाउन चाहनुहुन्छ ?', function (buttonId) {
                if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveHoliday(String(record.data.HolidaySetupId)); }
            });
        }
    </script>
    <asp:SqlDataSource ID="HolidaySqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM HolidaySetupView WHERE FiscalYearId IN (SELECT FiscalYearId FROM FiscalYears WHERE IsActive=1) ORDER BY DateAD;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="बिदाहरु">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:6px" Border="false">
                        <Items>
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" AllowBlank="false" Width="250">
                                <Store>
                                    <ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                                <DirectEvents>
                                    <Select OnEvent="FiscalYearsComboBox_Select" />
                                </DirectEvents>
                            </ext:ComboBox>
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" AllowBlank="false" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="साल" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="HolidayCF" runat="server" FieldLabel="बिदाको नाम">
                                <Items>
                                    <ext:TextField ID="HolidayNameTextField" runat="server" Width="250" />
                                    <ext:Checkbox ID="AllowGracePeriod" runat="server" BoxLabel="सहुलियत समय दिने" Checked="true" />
                                    <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="saveHoliday();" />
                                    <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="बिदा थप्नुहोस् (F2)" />
                                </Items>
                            </ext:CompositeField>
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="350">
                        <Store>
                            <ext:Store ID="HolidayStore" runat="server" DataSourceID="HolidaySqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="FiscalYearName" Header="आर्थिक वर्ष" Width="80" />
                                <ext:Column DataIndex="DateBS" Header="मिति (वि.सं.)" Width="100" />
                                <ext:DateColumn DataIndex="DateAD" Header="मिति (ई.सं.)" Width="100" Format="Y-m-d" />
                                <ext:Column DataIndex="HolidayName" Header="बिदाको नाम" Width="250" />
                                <ext:CheckColumn DataIndex="AllowGracePeriod" Header="सहुलियत समय" Width="90" />
                                <ext:CommandColumn Width="70">
                                    <Commands>
                                        <ext:GridCommand CommandName="Delete" Text="हटाउनुहोस्" Icon="Delete" />
                                    </Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="if (command == 'Delete') { removeHoliday(record); }" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="saveHoliday();" />
    </ext:KeyMap>
</form>
</body>
</html>
