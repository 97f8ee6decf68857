<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GeneralProfile.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.GeneralProfile" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>ग्राहक विवरण</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
    <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
    <ext:Panel ID="CustomerLedgerPanel" runat="server" Border="false">
        <Items>
            <ext:TableLayout ID="CenterTableLayout" runat="server" Columns="1">
                <Items>
                        <ext:FormPanel ID="InfoPanel" runat="server" Border="false" BodyStyle="padding:6px;">
                            <TopBar>
                                <ext:Toolbar ID="TB1" runat="server">
                                    <Items>
                                        <ext:ComboBox ID="DocumentTypeComboBox" runat="server" EmptyText="कागजात छान्नुहोस्..." Width="220">
                                            <Items>
                                                <ext:ListItem Text="नागरिकता (अगाडि)" Value="Cit-F" />
                                                <ext:ListItem Text="नागरिकता (पछाडि)" Value="Cit-B" />
                                                <ext:ListItem Text="लालपुर्जा (अगाडि)" Value="LP" />
                                                <ext:ListItem Text="लालपुर्जा (पछाडि)" Value="LP-B" />
                                                <ext:ListItem Text="सिफारिस" Value="SF" />
                                                <ext:ListItem Text="राहदानी" Value="PP" />
                                                <ext:ListItem Text="सवारी चालक अनुमतिपत्र" Value="DL" />
                                                <ext:ListItem Text="राष्ट्रिय परिचयपत्र" Value="NID" />
                                                <ext:ListItem Text="फारम (अगाडि)" Value="Form-F" />
                                                <ext:ListItem Text="फारम (पछाडि)" Value="Form-B" />
                                                <ext:ListItem Text="उपभोक्ता समितिको सिफारिस" Value="SSS" />
                                            </Items>
                                        </ext:ComboBox>
                                        <ext:Button ID="ShowDocsButton" runat="server" Text="देखाउनुहोस्" Icon="Zoom">
                                            <DirectEvents><Click OnEvent="ShowDocsButton_Click" /></DirectEvents>
                                        </ext:Button>
                                    </Items>
                                </ext:Toolbar>
                            </TopBar>
                            <Items>
                                <ext:Image ID="DocsImage" runat="server" />
                            </Items>
                        </ext:FormPanel>
                </Items>
            </ext:TableLayout>
        </Items>
    </ext:Panel>
</form>
</body>
</html>
