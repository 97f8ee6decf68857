<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AddModify.aspx.cs" Inherits="IxtaBex.Sites.FAMS.SuppliersInfo.AddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>आपूर्तिकर्ता</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="AddNewButton" runat="server" Text="थप्नुहोस्" Icon="Add">
                                <DirectEvents><Click OnEvent="AddNewButton_Click" Before="return addRecord(#{AddModifyFormPanel});" /></DirectEvents>
                            </ext:Button>
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset(); #{SupplierNameTextField}.focus();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:TextField ID="SupplierCodeTextField" runat="server" FieldLabel="कोड" AllowBlank="false" Width="250" />
                    <ext:TextField ID="SupplierNameTextField" runat="server" FieldLabel="आपूर्तिकर्ताको नाम" AllowBlank="false" Width="400" />
                    <ext:TextField ID="PANVatNumber" runat="server" FieldLabel="प्यान/भ्याट नं." Width="250" />
                    <ext:Checkbox ID="IsVatTransactionCheckbox" runat="server" BoxLabel="भ्याट कारोबार">
                        <Listeners><Check Handler="#{IsDepositHalfVATAmountCheckbox}.setDisabled(!checked); if (!checked) { #{IsDepositHalfVATAmountCheckbox}.setValue(false); }" /></Listeners>
                    </ext:Checkbox>
                    <ext:Checkbox ID="IsDepositHalfVATAmountCheckbox" runat="server" BoxLabel="भ्याटको आधा रकम धरौटीमा राख्ने" Disabled="true" />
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
