<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NoteCounter.aspx.cs" Inherits="IxtaBex.Sites.Billing.NoteCounter" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" />
    <title>नोट गणना</title>
</head>
<body>
<form id="form1" runat="server">
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder1" runat="server" />
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <ext:ResourceManager ID="ResourceManager1" runat="server" />
    <script src="/Resources/Scripts/IxtaBex.js"></script>
    <script>
        // Each denomination's count times its value, their sum with the cheques, and the difference
        // from the cash collected.
        function countNotes() {
            var total = 0;
            [['Thousand',1000],['FiveHundred',500],['Hundred',100],['Fifty',50],['TwentyFive',25],['Twenty',20],['Ten',10],['Five',5],['Two',2],['One',1]].forEach(function (n) {
                var c = Number(Ext.getCmp(n[0] + 'Field').getValue()) || 0;
                Ext.getCmp(n[0] + 'OutputField').setValue(c ? c * n[1] : '');
                total += c * n[1];
            });
            total += Number(Ext.getCmp('ChequeAmountField').getValue()) || 0;
            Ext.getCmp('TotalNumberField').setValue(total);
            Ext.getCmp('DifferenceField').setValue(total - (Number(Ext.getCmp('CashCollectedHiddenField').getValue()) || 0));
        }
    </script>
    <asp:SqlDataSource ID="UsersSqlDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:IxtaBexConnectionString %>"
        SelectCommand="SELECT UserId, FullName FROM Users WHERE Status=1 ORDER BY FullName;" />
    <ext:Panel ID="Panel1" runat="server" Title="नोट गणना" BodyStyle="padding:8px">
        <Items>
            <ext:CompositeField ID="UsersCF" runat="server" FieldLabel="प्रयोगकर्ता">
                <Items>
                    <ext:ComboBox ID="UsersComboBox" runat="server" DisplayField="FullName" ValueField="UserId" Width="200">
                        <Store><ext:Store ID="UsersStore" runat="server" DataSourceID="UsersSqlDataSource" /></Store>
                    </ext:ComboBox>
                    <ext:Checkbox ID="AllUsersCheckBox" runat="server" BoxLabel="सबै">
                        <DirectEvents><Check OnEvent="AllUsersCheckBox_Check" /></DirectEvents>
                    </ext:Checkbox>
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="CompositeField1" runat="server" FieldLabel="मिति">
                <Items>
                    <ext:NumberField ID="CalBSYearNumberField" runat="server" Width="60" />
                    <ext:Label ID="Label1" runat="server" Text="/" />
                    <ext:NumberField ID="CalBSMonthNumberField" runat="server" Width="40" />
                    <ext:Label ID="Label2" runat="server" Text="/" />
                    <ext:NumberField ID="CalBSDayNumberField" runat="server" Width="40" />
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="ButtonCF" runat="server">
                <Items>
                    <ext:Button ID="ShowButton" runat="server" Text="हेर्नुहोस्" Icon="Zoom">
                        <DirectEvents><Click OnEvent="ShowButton_Click" /></DirectEvents>
                    </ext:Button>
                    <ext:ToolbarSeparator ID="ToolbarSeparator" runat="server" />
                    <ext:Button ID="CloseButton" runat="server" Text="बन्द गर्नुहोस्" Icon="Cancel" Handler="if (parent && parent.closeTab) parent.closeTab();" />
                </Items>
            </ext:CompositeField>
                    <ext:CompositeField ID="ThousandCF" runat="server">
                        <Items>
                            <ext:Label ID="ThousandLabel" runat="server" Text="1000 x" Width="60" />
                            <ext:NumberField ID="ThousandField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label3" runat="server" Text="=" />
                            <ext:TextField ID="ThousandOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="FiveHundredCF" runat="server">
                        <Items>
                            <ext:Label ID="Label4" runat="server" Text="500 x" Width="60" />
                            <ext:NumberField ID="FiveHundredField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label5" runat="server" Text="=" />
                            <ext:TextField ID="FiveHundredOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="HundredCF" runat="server">
                        <Items>
                            <ext:Label ID="Label8" runat="server" Text="100 x" Width="60" />
                            <ext:NumberField ID="HundredField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label9" runat="server" Text="=" />
                            <ext:TextField ID="HundredOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="FiftyCF" runat="server">
                        <Items>
                            <ext:Label ID="Label10" runat="server" Text="50 x" Width="60" />
                            <ext:NumberField ID="FiftyField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label11" runat="server" Text="=" />
                            <ext:TextField ID="FiftyOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TwentyFiveCF" runat="server">
                        <Items>
                            <ext:Label ID="Label12" runat="server" Text="25 x" Width="60" />
                            <ext:NumberField ID="TwentyFiveField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label13" runat="server" Text="=" />
                            <ext:TextField ID="TwentyFiveOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TwentyCF" runat="server">
                        <Items>
                            <ext:Label ID="Label14" runat="server" Text="20 x" Width="60" />
                            <ext:NumberField ID="TwentyField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label15" runat="server" Text="=" />
                            <ext:TextField ID="TwentyOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TenCF" runat="server">
                        <Items>
                            <ext:Label ID="Label16" runat="server" Text="10 x" Width="60" />
                            <ext:NumberField ID="TenField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label17" runat="server" Text="=" />
                            <ext:TextField ID="TenOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="FiveCF" runat="server">
                        <Items>
                            <ext:Label ID="Label18" runat="server" Text="5 x" Width="60" />
                            <ext:NumberField ID="FiveField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label19" runat="server" Text="=" />
                            <ext:TextField ID="FiveOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="TwoCF" runat="server">
                        <Items>
                            <ext:Label ID="Label20" runat="server" Text="2 x" Width="60" />
                            <ext:NumberField ID="TwoField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label21" runat="server" Text="=" />
                            <ext:TextField ID="TwoOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
                    <ext:CompositeField ID="OneCF" runat="server">
                        <Items>
                            <ext:Label ID="Label22" runat="server" Text="1 x" Width="60" />
                            <ext:NumberField ID="OneField" runat="server" Width="80" MinValue="0">
                                <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                            </ext:NumberField>
                            <ext:Label ID="Label23" runat="server" Text="=" />
                            <ext:TextField ID="OneOutputField" runat="server" ReadOnly="true" Width="100" />
                        </Items>
                    </ext:CompositeField>
            <ext:CompositeField ID="ChequeCF" runat="server">
                <Items>
                    <ext:Label ID="Label24" runat="server" Text="चेक" Width="60" />
                    <ext:Label ID="Label25" runat="server" Text="रकम" />
                    <ext:NumberField ID="ChequeAmountField" runat="server" Width="100">
                        <Listeners><Change Handler="countNotes();" /><Blur Handler="countNotes();" /></Listeners>
                    </ext:NumberField>
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="TotalCF" runat="server">
                <Items>
                    <ext:Label ID="Label7" runat="server" Text="जम्मा" Width="60" />
                    <ext:Label ID="Label6" runat="server" Text="=" />
                    <ext:TextField ID="TotalNumberField" runat="server" ReadOnly="true" Width="120" />
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="CollectedCF" runat="server">
                <Items>
                    <ext:Label ID="Label26" runat="server" Text="संकलन" Width="60" />
                    <ext:Label ID="Label27" runat="server" Text="=" />
                    <ext:TextField ID="CashCollectedField" runat="server" ReadOnly="true" Width="120" />
                    <ext:TextField ID="CashCollectedHiddenField" runat="server" Hidden="true" />
                </Items>
            </ext:CompositeField>
            <ext:CompositeField ID="DifferenceCF" runat="server">
                <Items>
                    <ext:Label ID="Label28" runat="server" Text="फरक" Width="60" />
                    <ext:Label ID="Label29" runat="server" Text="=" />
                    <ext:TextField ID="DifferenceField" runat="server" ReadOnly="true" Width="120" />
                </Items>
            </ext:CompositeField>
        </Items>
    </ext:Panel>
    <ext:KeyMap ID="KeyMapId" runat="server">
        <ext:KeyBinding Keys="F2" Handler="#{ShowButton}.fire('click');" />
    </ext:KeyMap>
</form>
</body>
</html>
