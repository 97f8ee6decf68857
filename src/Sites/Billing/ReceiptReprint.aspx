<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReceiptReprint.aspx.cs" Inherits="IxtaBex.Sites.Billing.ReceiptReprint" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>रसिद पुन: प्रिन्ट</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT FiscalYearId, FiscalYearName FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Panel ID="Panel1" runat="server" Title="रसिद पुन: प्रिन्ट" BodyStyle="padding:8px">
        <Items>
            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" AllowBlank="false">
                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
            </ext:ComboBox>
            <ext:NumberField ID="ReceiptNumber" runat="server" FieldLabel="रसिद नं." AllowBlank="false" />
            <ext:CompositeField ID="CF2" runat="server">
                <Items>
                    <ext:Button ID="PrintButton" runat="server" Text="प्रिन्ट (F2)" Icon="Printer" Handler="Ext.net.DirectMethods.Print();" />
                    <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                </Items>
            </ext:CompositeField>
        </Items>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Print();" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="900" Height="600" Title="प्रिन्ट" />
</form>
</body>
</html>
