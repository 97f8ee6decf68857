<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Dashboard.aspx.cs" Inherits="IxtaBex.Sites.Core.Dashboard" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>ड्यासबोर्ड</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder" runat="server" />
    <style>
        .blink_me { animation: blinker 1s linear infinite; }
        @keyframes blinker { 50% { opacity: 0; } }
        #LogoImage { max-width: 120px; max-height: 120px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <ext:Panel ID="HomePanel" runat="server" Border="false">
            <Items>
                <ext:Panel ID="Panel1" runat="server" Border="false" BodyStyle="padding:6px;">
                    <Items>
                        <ext:TableLayout ID="TL" runat="server" Columns="3">
                            <Items>
                                <ext:Panel ID="FactsPanel" runat="server" Title="विविध विवरण" BodyStyle="padding:6px;">
                                    <TopBar>
                                        <ext:Toolbar ID="TB1" runat="server">
                                            <Items>
                                                <ext:ToolbarFill ID="TF1" runat="server" />
                                                <ext:Button ID="RefreshButton" runat="server" Text="विवरण रिर्फेस" Icon="ArrowRefresh">
                                                    <DirectEvents>
                                                        <Click OnEvent="RefreshButton_Click" />
                                                    </DirectEvents>
                                                </ext:Button>
                                            </Items>
                                        </ext:Toolbar>
                                    </TopBar>
                                    <Items>
                                        <ext:FieldSet ID="FinancialFieldSet" runat="server" Title="लेखा जानकारी">
                                            <Items>
                                                <ext:Label ID="AssetsOBLabel" runat="server" FieldLabel="सम्पत्ति अल्या रकम" />
                                                <ext:Label ID="LiabilitiesOBLabel" runat="server" FieldLabel="दायित्व अल्या रकम" />
                                                <ext:Label ID="TotalIncomeLabel" runat="server" FieldLabel="जम्मा आम्दानी" />
                                                <ext:Label ID="TotalExpLabel" runat="server" FieldLabel="जम्मा खर्च" />
                                                <ext:Label ID="BreakLabel1" runat="server" Html="<hr />" />
                                                <ext:Label ID="ProfitLossLabel" runat="server" FieldLabel="जम्मा आम्दानी" />
                                                <ext:Label ID="NoteLabel" runat="server" FieldLabel="नोट" />
                                            </Items>
                                        </ext:FieldSet>
                                    </Items>
                                </ext:Panel>
                                <ext:Panel ID="DatabaseInfoPanel" runat="server" Title="डाटावेस जानकारी" BodyStyle="padding:6px;">
                                    <Items>
                                        <ext:Label ID="OnlineBackupStatusLabel" runat="server" FieldLabel="क्लाउड व्याकअप" />
                                        <ext:Label ID="DatabaseNameLabel" runat="server" FieldLabel="डाटावेस" />
                                        <ext:Label ID="LastDatabaseBackupDateLabel" runat="server" FieldLabel="अन्तिम व्याकअप" />
                                        <ext:CompositeField ID="CF14" runat="server">
                                            <Items>
                                                <ext:Button ID="BackupDatabaseButton" runat="server" Text="व्याकअप लिनुहोस्" Icon="DatabaseSave">
                                                    <DirectEvents>
                                                        <Click OnEvent="BackupDatabaseButton_Click" />
                                                    </DirectEvents>
                                                </ext:Button>
                                            </Items>
                                        </ext:CompositeField>
                                        <ext:Label ID="DBUpdateVerLabel" runat="server" FieldLabel="अपडेट भर्जन" />
                                    </Items>
                                </ext:Panel>
                                <ext:Panel ID="OrganizationInfoPanel" runat="server" Title="संस्थाको जानकारी" BodyStyle="padding:6px;">
                                    <Items>
                                        <ext:Image ID="LogoImage" runat="server" />
                                        <ext:Label ID="TitleLabel" runat="server" StyleSpec="display:block; font-style:italic;" />
                                        <ext:Label ID="OrgNameLabel" runat="server" StyleSpec="display:block; font-weight:bold; font-size:larger;" />
                                        <ext:Label ID="AddressLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="EstdDateLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="RegistrationNumberLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="PANNumberLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="ContactNumberLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="FaxNumberLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="EmailLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="URLLabel" runat="server" StyleSpec="display:block;" />
                                        <ext:Label ID="ServerLinkLabel" runat="server" StyleSpec="display:block;" />
                                    </Items>
                                </ext:Panel>
                            </Items>
                        </ext:TableLayout>
                    </Items>
                </ext:Panel>
            </Items>
        </ext:Panel>
    </form>
</body>
</html>
