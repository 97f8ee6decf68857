<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LicenseForm.aspx.cs" Inherits="IxtaBex.Sites.LandingPage.LicenseForm" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>लाईसेन्स दर्ता</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <ext:Viewport ID="Viewport1" runat="server">
            <Items>
                <ext:Panel ID="Panel1" runat="server" Border="false">
                    <Items>
                        <ext:FormPanel ID="LicenseFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                            <Items>
                                <ext:Container ID="InformationContainer" runat="server" Hidden="true" StyleSpec="margin-bottom:10px;">
                                    <Items>
                                        <ext:Label ID="InformationLabel" runat="server" />
                                    </Items>
                                </ext:Container>
                                <ext:TextField ID="CVITextField" runat="server" FieldLabel="ग्राहक प्रमाणिकरण कोड (CVI)" ReadOnly="true" Width="400" />
                                <ext:ComboBox ID="ProductTypeComboBox" runat="server" FieldLabel="मोड्युल" EmptyText="मोड्युल छान्नुहोस्" AllowBlank="false" Width="400">
                                    <Items>
                                        <ext:ListItem Text="पूर्ण प्याकेज (बिलिङ्ग, लेखा, स्टोर, एसएमएस)" Value="H2OF" />
                                        <ext:ListItem Text="बिलिङ्ग तथा लेखा" Value="H2AB" />
                                        <ext:ListItem Text="बिलिङ्ग, लेखा तथा स्टोर" Value="H2AS" />
                                        <ext:ListItem Text="बिलिङ्ग मात्र" Value="H2OB" />
                                        <ext:ListItem Text="एसएमएस मात्र" Value="H2SS" />
                                    </Items>
                                </ext:ComboBox>
                                <ext:TextField ID="LicenseTextField" runat="server" FieldLabel="लाईसेन्स कोड" AllowBlank="false" Width="400"
                                    EmptyText="अक्षर र अंक मिश्रित ३० अंकको कोड" />
                                <ext:TextField ID="RenraRelCustomerIdTextField" runat="server" FieldLabel="ग्राहक आईडी (CRM)" Width="400" />
                                <ext:Button ID="RegisterButton" runat="server" Text="दर्ता गर्नुहोस्" Icon="Key">
                                    <DirectEvents>
                                        <Click OnEvent="RegisterButton_Click" />
                                    </DirectEvents>
                                </ext:Button>
                            </Items>
                        </ext:FormPanel>
                    </Items>
                </ext:Panel>
            </Items>
        </ext:Viewport>
    </form>
</body>
</html>
