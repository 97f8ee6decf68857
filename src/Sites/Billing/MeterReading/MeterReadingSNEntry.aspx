<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeterReadingSNEntry.aspx.cs" Inherits="IxtaBex.Sites.Billing.MeterReading.MeterReadingSNEntry" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>मिटर रिडिङ क्र.सं.</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <ext:Viewport ID="Viewport1" runat="server">
        <Items>
            <ext:Panel ID="Panel1" runat="server" Title="मिटर रिडिङ क्र.सं. (छिमेकीको पछि राख्नुहोस्)">
                <TopBar>
                    <ext:Toolbar ID="Toolbar1" runat="server">
                        <Items>
                            <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="closeWindow();" />
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:FormPanel ID="AddModifyFormPanel" runat="server" Border="false" BodyStyle="padding:10px;">
                        <Items>
                            <ext:Hidden ID="CustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="NeighbourCustomerIdHiddenField" runat="server" />
                            <ext:Hidden ID="LoggedUserIdHiddenField" runat="server" />
                            <ext:Hidden ID="MeterReadingSNFromHiddenField" runat="server" />
                            <ext:Hidden ID="MeterReadingSNToHiddenField" runat="server" />
                            <ext:CompositeField ID="CustomerInfoCF" runat="server" FieldLabel="ग्राहक">
                                <Items>
                                    <ext:TextField ID="CustomerCodeTextField" runat="server" EmptyText="ग्राहक नं." Width="90">
                                        <DirectEvents><Blur OnEvent="CustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip5" runat="server" Target="CustomerCodeTextField" Html="ग्राहक नं." />
                                    <ext:TextField ID="CustomerNameTextField" runat="server" ReadOnly="true" Width="180" />
                                    <ext:ToolTip ID="ToolTip2" runat="server" Target="CustomerNameTextField" Html="ग्राहकको नाम" />
                                    <ext:TextField ID="CustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip6" runat="server" Target="CustomerAddressTextField" Html="ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:CompositeField ID="NeighbourCustomerCF" runat="server" FieldLabel="छिमेकी ग्राहक">
                                <Items>
                                    <ext:TextField ID="NeighbourCustomerCodeTextField" runat="server" EmptyText="ग्राहक नं." Width="90">
                                        <DirectEvents><Blur OnEvent="NeighbourCustomerCodeTextField_Blur" /></DirectEvents>
                                    </ext:TextField>
                                    <ext:ToolTip ID="ToolTip3" runat="server" Target="NeighbourCustomerCodeTextField" Html="छिमेकीको ग्राहक नं." />
                                    <ext:TextField ID="NeighbourCustomerNameTextField" runat="server" ReadOnly="true" Width="180" />
                                    <ext:ToolTip ID="ToolTip4" runat="server" Target="NeighbourCustomerNameTextField" Html="छिमेकीको नाम" />
                                    <ext:TextField ID="NeighbourCustomerAddressTextField" runat="server" ReadOnly="true" Width="200" />
                                    <ext:ToolTip ID="ToolTip7" runat="server" Target="NeighbourCustomerAddressTextField" Html="छिमेकीको ठेगाना" />
                                </Items>
                            </ext:CompositeField>
                            <ext:Label ID="MessageLabel" runat="server" Hidden="true" StyleSpec="color:green;" />
                            <ext:Button ID="SaveButton" runat="server" Text="सदर गर्नुहोस्" Icon="Disk" Handler="Ext.net.DirectMethods.Save();" />
                            <ext:ToolTip ID="ToolTip1" runat="server" Target="SaveButton" Html="सदर गर्नुहोस् (F2)" />
                        </Items>
                    </ext:FormPanel>
                </Items>
            </ext:Panel>
        </Items>
    </ext:Viewport>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="Ext.net.DirectMethods.Save();" />
    </ext:KeyMap>
</form>
</body>
</html>
