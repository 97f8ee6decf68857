<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerLocationTransfer.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.CustomerLocationTransfer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>धारा ठाउँसारी</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="DistrictsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT DistrictId, DistrictName FROM Districts ORDER BY DistrictName;" />
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="SelectedId" runat="server" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="150">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk" Handler="if (addRecord(#{AddModifyFormPanel})) { Ext.net.DirectMethods.Save(); }" />
                            <ext:Button ID="ResetButton" runat="server" Text="रिसेट" Icon="ArrowUndo" Handler="#{AddModifyFormPanel}.reset();" />
                            <ext:ToolbarSeparator ID="ToolbarSeparator1" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:CompositeField ID="CustomerNameCF" runat="server" FieldLabel="ग्राहक कोड / नाम">
                        <Items>
                            <ext:TextField ID="CustomerCodeTextField" runat="server" Width="80" />
                            <ext:TextField ID="CustomerNameNepaliTextField" runat="server" Width="200" />
                            <asp:TextBox ID="CustomerNameEnglishTextField" runat="server" Width="200" placeholder="Name in English" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="DateCF" runat="server" FieldLabel="ठाउँसारी मिति (वि.सं.)">
                        <Items>
                            <ext:NumberField ID="NepaliDateBSYear" runat="server" AllowBlank="false" Width="60" MinValue="2000" MaxValue="2100" />
                            <ext:Label ID="Label1" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSMonth" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="12" />
                            <ext:Label ID="Label2" runat="server" Text="/" />
                            <ext:NumberField ID="NepaliDateBSDate" runat="server" AllowBlank="false" Width="40" MinValue="1" MaxValue="32" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="AddressCF" runat="server" FieldLabel="घर नं. / क्षेत्र / वडा / टोल">
                        <Items>
                            <ext:TextField ID="HouseNumberTextField" runat="server" Width="70" />
                            <ext:TextField ID="AreaNumberField" runat="server" Width="50" />
                            <ext:NumberField ID="WardNumberField" runat="server" AllowBlank="false" Width="50" />
                            <ext:TextField ID="ToleNameTextField" runat="server" AllowBlank="false" Width="150" />
                            <ext:TextField ID="StreetNameTextField" runat="server" Width="120" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="MunicipalityCF" runat="server" FieldLabel="गा.पा./न.पा. / जिल्ला">
                        <Items>
                            <ext:TextField ID="VDCMunicipalityNameTextField" runat="server" AllowBlank="false" Width="200" />
                            <ext:ComboBox ID="DistrictNameComboBox" runat="server" DisplayField="DistrictName" ValueField="DistrictId" AllowBlank="false" Width="150">
                                <Store><ext:Store ID="DistrictsStore" runat="server" DataSourceID="DistrictsSqlDataSource" /></Store>
                            </ext:ComboBox>
                        </Items>
                    </ext:CompositeField>
                </Items>
            </ext:FormPanel>
        </Items>
    </ext:Viewport>
</form>
</body>
</html>
