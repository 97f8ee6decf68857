<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SmartShiftManagement.aspx.cs" Inherits="IxtaBex.Sites.Attendance.SmartShiftManagement" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>सिफ्ट व्यवस्थापन</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        function removeShift(record) {
            Ext.Msg.confirm('पाठशाला', 'के तपाई <b>' + record.data.ShiftName + '</b> (' + record.data.DateFrom + ' - ' + record.data.DateTo + ' गते) सिफ्ट हटाउन चाहनुहुन्छ ?', function (buttonId) {
                if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveShifts(String(record.data.ShiftManagementId)); }
            });
        }
    </script>
    <asp:SqlDataSource ID="ShiftsManagementSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM ShiftsManagementView WHERE 1=0;">
        <SelectParameters></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="ShiftsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT AttendanceShiftId, ShiftName FROM AttendanceShifts WHERE Status=1 ORDER BY ShiftName;" />
    <asp:SqlDataSource ID="StaffsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT StaffId, StaffName FROM StaffsInfo WHERE StatusId=1 ORDER BY RankOrder, StaffName;" />
    <ext:Hidden ID="SelectedIdHiddenField" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="सिफ्ट व्यवस्थापन" BodyStyle="padding:6px">
                <Items>
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="StaffsComboBox" runat="server" FieldLabel="कर्मचारी" DisplayField="StaffName" ValueField="StaffId" Width="350" EmptyText="कर्मचारी छान्नुहोस्...">
                        <Store>
                            <ext:Store ID="StaffsStore" runat="server" DataSourceID="StaffsSqlDataSource" />
                        </Store>
                        <DirectEvents><Select OnEvent="StaffsComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:CompositeField ID="CF1" runat="server" FieldLabel="गते देखि / सम्म">
                        <Items>
                            <ext:NumberField ID="DateFromField" runat="server" Width="50" ReadOnly="true" />
                            <ext:NumberField ID="DateToField" runat="server" Width="50" MinValue="1" MaxValue="32" />
                            <ext:ComboBox ID="ShiftComboBox" runat="server" DisplayField="ShiftName" ValueField="AttendanceShiftId" Width="180" EmptyText="सिफ्ट छान्नुहोस्...">
                                <Store>
                                    <ext:Store ID="ShiftsStore" runat="server" DataSourceID="ShiftsSqlDataSource" />
                                </Store>
                            </ext:ComboBox>
                            <ext:Button ID="SaveButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="SaveButton_Click" /></DirectEvents>
                            </ext:Button>
                        </Items>
                    </ext:CompositeField>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="400">
                        <Store>
                            <ext:Store ID="ShiftsManagementStore" runat="server" DataSourceID="ShiftsManagementSqlDataSource" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="ShiftName" Header="सिफ्ट" Width="150" />
                                <ext:Column DataIndex="DateFrom" Header="गते देखि" Width="70" Align="Right" />
                                <ext:Column DataIndex="DateTo" Header="गते सम्म" Width="70" Align="Right" />
                                <ext:Column DataIndex="CheckIn" Header="चेक ईन" Width="80" />
                                <ext:Column DataIndex="CheckOut" Header="चेक आउट" Width="80" />
                                <ext:CommandColumn Width="70">
                                    <Commands>
                                        <ext:GridCommand CommandName="Delete" Text="हटाउनुहोस्" Icon="Delete" />
                                    </Commands>
                                </ext:CommandColumn>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedIdHiddenField}.setValue(record.data.ShiftManagementId);" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <Listeners>
                            <Command Handler="if (command == 'Delete') { removeShift(record); }" />
                        </Listeners>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
