<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadStaffsRecord.aspx.cs" Inherits="IxtaBex.Sites.Attendance.UploadStaffsRecord" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>कर्मचारीको विवरण मेशिनमा अपलोड</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <%-- Ticked rows are written by CommitChanges (UpdateCommand) in UploadButton_Click. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM TempAttendanceStaffsRecords ORDER BY TempId;"
        UpdateCommand="UPDATE TempAttendanceStaffsRecords SET UploadData=ISNULL(@UploadData, 0) WHERE TempId=@TempId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="कर्मचारीको विवरण मेशिनमा अपलोड">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="UploadButton" runat="server" Text="मेशिनमा अपलोड गर्नुहोस्" Icon="ServerStart">
                                <DirectEvents><Click OnEvent="UploadButton_Click" Before="showMask();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolbarSeparator ID="ToolbarSeparator2" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedId" runat="server" />
                            <ext:Checkbox ID="SelectAllCheckBox" runat="server" BoxLabel="सबै छान्नुहोस्">
                                <DirectEvents><Check OnEvent="SelectAllCheckBox_Check" /></DirectEvents>
                            </ext:Checkbox>
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server" Height="500">
                        <Store>
                            <ext:Store ID="AttendanceUserRecordsStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="StaffId" Header="मेशिन प्रयोगकर्ता नं." Width="110" />
                                <ext:Column DataIndex="StaffNameNepali" Header="कर्मचारीको नाम" Width="220" />
                                <ext:Column DataIndex="StaffName" Header="नाम (अंग्रेजी)" Width="220" />
                                <ext:CheckColumn DataIndex="UploadData" Header="अपलोड गर्ने" Width="80" Editable="true" />
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server" SingleSelect="true" />
                        </SelectionModel>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" PageSize="50" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
