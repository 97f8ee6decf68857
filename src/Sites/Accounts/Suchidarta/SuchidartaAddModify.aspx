<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SuchidartaAddModify.aspx.cs" Inherits="IxtaBex.Sites.Accounts.Suchidarta.SuchidartaAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>सुचीदर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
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
                                Handler="#{AddModifyFormPanel}.reset(); #{OrganizationNameTextField}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:ComboBox ID="FiscalYearComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId"
                        AllowBlank="false" Width="250">
                        <Store>
                            <ext:Store ID="FiscalYearStore" runat="server" DataSourceID="FiscalYearSqlDataSource" />
                        </Store>
                        <Listeners>
                            <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                        </Listeners>
                        <DirectEvents><Select OnEvent="FiscalYearComboBox_Select" /></DirectEvents>
                    </ext:ComboBox>
                    <ext:TextField ID="CodeTextField" runat="server" FieldLabel="दर्ता नं." AllowBlank="false" Width="250" />
                    <ext:TextField ID="DartaDateTextField" runat="server" FieldLabel="दर्ता मिति" EmptyText="२०८१/०४/०१" AllowBlank="false" Width="250" />
                    <ext:TextField ID="OrganizationNameTextField" runat="server" FieldLabel="संस्थाको नाम" AllowBlank="false" Width="400" />
                    <ext:TextField ID="PANVatNumber" runat="server" FieldLabel="प्यान/भ्याट नं." Width="250" />
                    <ext:TextField ID="ContactNameTextField" runat="server" FieldLabel="सम्पर्क व्यक्ति" Width="400" />
                    <ext:TextField ID="Address1TextField" runat="server" FieldLabel="ठेगाना १" Width="400" />
                    <ext:TextField ID="Address2TextField" runat="server" FieldLabel="ठेगाना २" Width="400" />
                    <ext:TextField ID="CityTextField" runat="server" FieldLabel="शहर" Width="250" />
                    <ext:TextField ID="StateTextField" runat="server" FieldLabel="प्रदेश" Width="250" />
                    <ext:TextField ID="CountryTextField" runat="server" FieldLabel="देश" Text="नेपाल" Width="250" />
                    <ext:TextField ID="ContactNumberTextField" runat="server" FieldLabel="सम्पर्क नं." Width="250" />
                    <ext:TextField ID="EmailAddressTextField" runat="server" FieldLabel="इमेल ठेगाना" Width="400" />
                    <ext:TextField ID="URLTextField" runat="server" FieldLabel="वेबसाइट" Width="400" />
                    <ext:TextArea ID="DescriptionTextArea" runat="server" FieldLabel="विवरण" Width="450" Height="60" />
                    <ext:Checkbox ID="IsActiveCheckbox" runat="server" BoxLabel="सक्रिय" Checked="true" Hidden="true" />
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
