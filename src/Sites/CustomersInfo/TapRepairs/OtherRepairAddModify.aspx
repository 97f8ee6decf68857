<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OtherRepairAddModify.aspx.cs" Inherits="IxtaBex.Sites.CustomersInfo.TapRepairs.OtherRepairAddModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>अन्य मर्मत</title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <asp:SqlDataSource ID="FiscalYearsSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>" SelectCommand="SELECT FiscalYearId, FiscalYearName, IsActive FROM FiscalYears ORDER BY FiscalYearRank DESC;" />
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Border="false">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="SaveButton" runat="server" Text="सुरक्षित राख्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="SaveToolTip" runat="server" Target="SaveButton" Html="सुरक्षित राख्नुहोस् (F2)" />
                            <ext:ToolbarSeparator ID="TS" runat="server" />
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:Hidden ID="SelectedId" runat="server" />
                    <ext:Hidden ID="FormTypeHiddenField" runat="server" />
                    <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:8px;" LabelWidth="150">
                        <Items>
                            <ext:Hidden ID="FiscalYearIdHiddenField" runat="server" />
                            <ext:ComboBox ID="FiscalYearsComboBox" runat="server" FieldLabel="आर्थिक वर्ष" DisplayField="FiscalYearName" ValueField="FiscalYearId" Width="150">
                                <Store><ext:Store ID="FiscalYearsStore" runat="server" DataSourceID="FiscalYearsSqlDataSource" /></Store>
                                <Listeners>
                                    <AfterRender Handler="var c = this; if (!c.getValue()) { c.getStore().each(function (r) { if (r.data.IsActive) { c.setValue(r.data.FiscalYearId); } }); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:CompositeField ID="NepaliDateCompositeField" runat="server" FieldLabel="उजुरी मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="NepaliDateBSYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NepaliDateBSYear" Html="साल" />
                                    <ext:Label ID="Label21" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NepaliDateBSMonth" Html="महिना" />
                                    <ext:Label ID="Label3" runat="server" Text="/" />
                                    <ext:NumberField ID="NepaliDateBSDate" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NepaliDateBSDate" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="ComplainerInfoCF" runat="server" FieldLabel="उजुरीकर्ता / ठेगाना">
                                <Items>
                                    <ext:TextField ID="ComplainByTextField" runat="server" Width="180" />
                                    <ext:TextField ID="ComplainAddressTextField" runat="server" Width="180" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextArea ID="ComplainDescriptionTextArea" runat="server" FieldLabel="उजुरीको विवरण" Width="450" Height="60" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="ComplainDescriptionTextArea" Html="उजुरीको विवरण" />
                            <ext:CompositeField ID="RepairDateCF" runat="server" FieldLabel="मर्मत मिति (वि.सं.)">
                                <Items>
                                    <ext:NumberField ID="RepairYear" runat="server" Width="60" MinValue="2000" MaxValue="2100" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="RepairYear" Html="साल" />
                                    <ext:Label ID="Label1" runat="server" Text="/" />
                                    <ext:NumberField ID="RepairMonth" runat="server" Width="40" MinValue="1" MaxValue="12" />
                                    <ext:ToolTip ID="ToolTip9" runat="server" Target="RepairMonth" Html="महिना" />
                                    <ext:Label ID="Label2" runat="server" Text="/" />
                                    <ext:NumberField ID="RepairDay" runat="server" Width="40" MinValue="1" MaxValue="32" />
                                    <ext:ToolTip ID="ToolTip10" runat="server" Target="RepairDay" Html="गते" />
                                </Items>
                            </ext:CompositeField>
                            <ext:TextArea ID="RemarksTextArea" runat="server" FieldLabel="मर्मत विवरण" Width="450" Height="60" />
                            <ext:ToolTip ID="ToolTip8" runat="server" Target="RemarksTextArea" Html="मर्मतको विवरण" />
                            <ext:Checkbox ID="IsCompletedCheckBox" runat="server" FieldLabel="मर्मत पूरा भयो" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server" Target="={document.body}">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
    <ext:Window ID="PreviewWindow" runat="server" Modal="true" Width="850" Height="550" Hidden="true" />
</form>
</body>
</html>
