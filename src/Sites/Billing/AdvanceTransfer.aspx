<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdvanceTransfer.aspx.cs" Inherits="IxtaBex.Sites.Billing.AdvanceTransfer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>अग्रिम रकम स्थानान्तरण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="अग्रिम रकम स्थानान्तरण">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सेभ गर्नुहोस् (F2)" Icon="Disk">
                                <DirectEvents><Click OnEvent="SaveButton_Click" Before="return #{AddModifyFormPanel}.isValid();" /></DirectEvents>
                            </ext:Button>
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="अग्रिम रकम स्थानान्तरण गर्नुहोस्" />
                            <ext:ToolbarSeparator ID="TBS" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" BodyStyle="padding:8px" Border="false">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="TransferToCustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="MeterReadingSNFromHiddenField" runat="server" />
                            <ext:Hidden ID="MeterReadingSNToHiddenField" runat="server" />
                            <ext:CompositeField ID="TransferFromCustomerInfoCF" runat="server" FieldLabel="देखि (ग्राहक कोड)">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" Width="100" AllowBlank="false">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                    <ext:TextField ID="AdvanceAmountTextField" runat="server" ReadOnly="true" Width="100" />
                                    <ext:ToolTip ID="ToolTip8" runat="server" Target="AdvanceAmountTextField" Html="अग्रिम रकम" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="TransferToCustomerInfoCF" runat="server" FieldLabel="सम्म (ग्राहक कोड)">
                                <Items>
                                    <ext:TextField ID="TransferToCustomerCodeTextField" runat="server" Width="100" AllowBlank="false">
                                        <DirectEvents><Blur OnEvent="TransferToCustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="TransferToCustomerCodeTextField" Html="ग्राहक कोड" />
                                    <ext:TextField ID="NeighbourCustomerNameTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NeighbourCustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="NeighbourCustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NeighbourCustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:NumberField ID="AmountField" runat="server" FieldLabel="रकम" AllowBlank="false" />
                            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="कैफियत" Width="400" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{SaveButton}.fire('click');" />
    </ext:KeyMap>
</form>
</body>
</html>
