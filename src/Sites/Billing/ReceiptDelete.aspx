<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReceiptDelete.aspx.cs" Inherits="IxtaBex.Sites.Billing.ReceiptDelete" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>रसिद रद्द</title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Panel ID="Panel1" runat="server" Title="रसिद रद्द" BodyStyle="padding:8px">
        <Items>
            <ext:Hidden ID="CurrentFiscalYearIdHiddenField" runat="server" />
            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
            <ext:CompositeField ID="CF" runat="server" FieldLabel="रसिद नं.">
                <Items>
                    <ext:NumberField ID="ReceiptNumber" runat="server" AllowBlank="false" />
                    <ext:Button ID="PreviewButton" runat="server" Text="हेर्नुहोस्" Icon="Zoom">
                        <DirectEvents><Click OnEvent="PreviewButton_Click" /></DirectEvents>
                    </ext:Button>
                </Items>
            </ext:CompositeField>
            <ext:TextField ID="RemarksTextField" runat="server" FieldLabel="विवरण" Width="400" AllowBlank="false" />
            <ext:CompositeField ID="UserCF" runat="server" FieldLabel="उपयोगकर्ता / पासवर्ड">
                <Items>
                    <ext:TextField ID="UserNameTextField" runat="server" EmptyText="उपयोगकर्ताको नाम" />
                    <ext:TextField ID="PasswordTextField" runat="server" InputType="Password" EmptyText="पासवर्ड" />
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="CF2" runat="server">
                <Items>
                    <ext:Button ID="PrintButton" runat="server" Text="रद्द गर्नुहोस् (F2)" Icon="Delete" Handler="Ext.net.DirectMethods.ConfirmBox();" />
                    <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                </Items>
            </ext:CompositeField>
        </Items>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.ConfirmBox();" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Title="प्रिन्ट" />
</form>
</body>
</html>
