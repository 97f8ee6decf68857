<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LetterAddModify.aspx.cs" Inherits="IxtaBex.Sites.OfficeAdministration.OutgoingLetters.LetterAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>चिठ्ठी पत्र चलानी</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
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
                                Handler="#{AddModifyFormPanel}.reset(); #{RecordNumberTextField}.focus();" />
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
                            <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId"
                                AllowBlank="false" Width="250">
                                <Store>
                                    <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                                </Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:TextField ID="RecordNumberTextField" runat="server" FieldLabel="चलानी नं." AllowBlank="false" Width="250" />
                            <ext:CompositeField ID="DateCF" runat="server" FieldLabel="चलानी मिति">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="50" MinValue="2000" MaxValue="2100" AllowBlank="false" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="35" MinValue="1" MaxValue="12" AllowBlank="false" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="35" MinValue="1" MaxValue="32" AllowBlank="false" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextField ID="NumberOfLettersField" runat="server" FieldLabel="पाना संख्या" Text="1" AllowBlank="false" Width="150" />
                            <ext:TextField ID="ReceiverNameTextField" runat="server" FieldLabel="पाउनेको नाम" AllowBlank="false" Width="400" />
                            <ext:TextField ID="ReceiverAddressTextField" runat="server" FieldLabel="पाउनेको ठेगाना" AllowBlank="false" Width="400" />
                            <ext:TextField ID="ParticularsTextField" runat="server" FieldLabel="विषय" Width="400" />
                            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="कैफियत" Width="400" />
                            <ext:FileUploadField ID="AttachedFileField" runat="server" FieldLabel="स्क्यान गरिएको पत्र" EmptyText="पत्रको फोटो छान्नुहोस्..." Width="400" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
