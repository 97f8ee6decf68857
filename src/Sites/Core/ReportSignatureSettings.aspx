<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportSignatureSettings.aspx.cs" Inherits="IxtaBex.Sites.Core.ReportSignatureSettings" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>रिपोर्टको तलको दस्तखत</title></head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT * FROM ReportFooters ORDER BY ReportFooterId;"
        UpdateCommand="UPDATE ReportFooters SET Designation=@Designation, Name=@Name, ShowInAccount=@ShowInAccount, ShowInVoucher=@ShowInVoucher, ShowInStore=@ShowInStore, ShowInOther=@ShowInOther WHERE ReportFooterId=@ReportFooterId;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="रिपोर्टको तलको दस्तखत सेटिङ्ग">
                <TopBar>
                    <ext:Toolbar ID="Toolbar2" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                            <ext:Hidden ID="SelectedIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:ToolbarFill />
                            <ext:Button ID="HelpButton" runat="server" Text="सहायता" Icon="Help"
                                Handler="Ext.Msg.alert('सहायता', 'पद र नाम सम्पादन गर्नुहोस्, कुन रिपोर्टमा देखाउने हो छान्नुहोस्, अनि सुरक्षित राख्नुहोस् थिच्नुहोस् ।');" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:GridPanel ID="GridPanel1" runat="server">
                        <Store>
                            <ext:Store ID="FooterStore" runat="server" DataSourceID="SqlDataSource1" />
                        </Store>
                        <ColumnModel>
                            <Columns>
                                <ext:RowNumbererColumn />
                                <ext:Column DataIndex="Designation" Header="पद" Width="200">
                                    <Editor><ext:TextField ID="DesignationTextField" runat="server" /></Editor>
                                </ext:Column>
                                <ext:Column DataIndex="Name" Header="नाम" Width="200">
                                    <Editor><ext:TextField ID="NameTextField" runat="server" /></Editor>
                                </ext:Column>
                                <ext:Column DataIndex="ShowInAccount" Header="लेखा रिपोर्टमा" Width="100">
                                    <Editor><ext:Checkbox ID="ShowInAccountCheckBox" runat="server" /></Editor>
                                </ext:Column>
                                <ext:Column DataIndex="ShowInVoucher" Header="भौचरमा" Width="100">
                                    <Editor><ext:Checkbox ID="ShowInVoucherCheckbox" runat="server" /></Editor>
                                </ext:Column>
                                <ext:Column DataIndex="ShowInStore" Header="भण्डार रिपोर्टमा" Width="100">
                                    <Editor><ext:Checkbox ID="ShowInStoreCheckbox" runat="server" /></Editor>
                                </ext:Column>
                                <ext:Column DataIndex="ShowInOther" Header="अन्य रिपोर्टमा" Width="100">
                                    <Editor><ext:Checkbox ID="ShowInOtherCheckbox" runat="server" /></Editor>
                                </ext:Column>
                            </Columns>
                        </ColumnModel>
                        <SelectionModel>
                            <ext:RowSelectionModel ID="RowSelectionModel1" runat="server">
                                <Listeners>
                                    <RowSelect Handler="#{SelectedIdHiddenField}.setValue(record.data.ReportFooterId);" />
                                </Listeners>
                            </ext:RowSelectionModel>
                        </SelectionModel>
                        <BottomBar>
                            <ext:PagingToolbar ID="PagingBar" runat="server" />
                        </BottomBar>
                    </ext:GridPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
