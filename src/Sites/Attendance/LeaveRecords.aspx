<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveRecords.aspx.cs" Inherits="IxtaBex.Sites.Attendance.LeaveRecords" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>कर्मचारीको बिदा</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        function removeLeave(record) {
            Ext.Msg.confirm('पाठशाला', 'के तपाई <b>' + record.data.LeaveName + '</b> (' + record.data.DateBS + ') बिदा हटाउन चाहनुहुन्छ ?', function (buttonId) {
                if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveLeaveRecord(String(record.data.AttendanceLeaveRecordId)); }
            });
        }
    </script>
    <asp:SqlDataSource ID="LeaveRecordSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM AttendanceLeaveRecords WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo WHERE StatusId=1 ORDER BY RankOrder, StaffName;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="कर्मचारीको बिदा">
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
                            <ext:ComboBox ID="StaffsComboBox" runat="server" FieldLabel="कर्मचारी" DisplayField="StaffName" ValueField="StaffId" AllowBlank="false" Width="350">
                                <Store>
                                    <ext:Store ID="Store1" runat="server" DataSourceID="StaffsSqlDataSource" />
                                </Store>
                                <DirectEvents><Select OnEvent="StaffsComboBox_Select" /></DirectEvents>
                            </ext:ComboBox>
                            <ext:TextField ID="LeaveNameTextField" runat="server" FieldLabel="बिदाको नाम" AllowBlank="false" Width="350" />
                            <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="बिदा थप्नुहोस् (F2)" />
                        </Items>
                    </ext:FormPanel>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="350">
                        <Store>
                            <ext:Store ID="LeaveStore" runat="server" DataSourceID="LeaveRecordSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="DateBS" Header="मिति (वि.सं.)" Width="100" />
                                <ext:DateColumn DataIndex="DateAD" Header="मिति (ई.सं.)" Width="100" Format="Y-m-d" />
                                <ext:Column DataIndex="LeaveName" Header="बिदाको नाम" Width="250" />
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
                            <Command Handler="if (command == 'Delete') { removeLeave(record); }" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
