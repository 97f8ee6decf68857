<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="IxtaBex.Sites.Default" %>
<%@ Register Src="~/Sites/Core/Explorer.ascx" TagPrefix="uc" TagName="Explorer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><asp:Literal ID="PageTitle" runat="server" /></title>
    <ext:ResourcePlaceHolder ID="ResourcePlaceHolder" runat="server" />
    <link rel="stylesheet" href="/Resources/Styles/IxtaBex.css" />
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <script src="/Resources/Scripts/IxtaBex.js"></script>
        <script>
            // Opens a page in a tab of the shell (an open tab with the same id is brought to front).
            function addTab(id, title, url) {
                Ext.getCmp('MainContentPanel').addTab({ id: id, title: title, url: url, closable: true });
            }
            // Side-menu items: the tab is named after the item and titled with its text.
            function openPage(item, url) {
                addTab(item.id + 'Tab', item.text || item.el.innerHTML, url);
            }
            // Called by a page shown in a tab (parent.closeTab()): closes the active tab, never the dashboard.
            function closeTab() {
                var tabs = Ext.getCmp('MainContentPanel'), t = tabs.getActiveTab();
                if (t && t.id !== 'HomePanel') tabs.closeTab(t.id);
            }
        </script>
        <ext:Viewport ID="ViewPort1" runat="server">
            <Items>
                <ext:Hidden ID="UserIdHiddenField" runat="server" />
                <ext:Hidden ID="RoleIdHiddenField" runat="server" />
                <ext:Panel ID="HeaderPanel" runat="server" Region="North" Border="false">
                    <Content>
                        <div class="shell-header">
                            <span class="shell-app">पाठशाला <ext:Label ID="AppVersion" runat="server" /></span>
                            <ext:Hidden ID="AlertNumberHiddenField" runat="server" />
                            <span class="shell-fill"></span>
                            <span id="AlertNotification" runat="server" class="shell-alert"><ext:Label ID="AlertNumber" runat="server" /></span>
                            <ext:ImageButton ID="AlertButton" runat="server" Disabled="true" Text="!" ImageUrl="data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='18' height='18'%3E%3Cpath d='M9 2a5 5 0 0 0-5 5v4l-2 3h14l-2-3V7a5 5 0 0 0-5-5zM7 15a2 2 0 0 0 4 0z' fill='%23f5a623'/%3E%3C/svg%3E">
                                <Menu>
                                    <ext:Menu ID="Menu2" runat="server">
                                        <Items>
                                            <ext:MenuItem ID="FiscalYearChangeMenuItem" runat="server" Hidden="true">
                                                <Listeners>
                                                    <Click Handler="addTab('FiscalYearChangeTab', 'आर्थिक वर्ष', '/Sites/Accounts/FiscalYears/FiscalYearsList.aspx?SNFY=true');" />
                                                </Listeners>
                                            </ext:MenuItem>
                                            <ext:MenuSeparator ID="MenuSeparator6" runat="server" Hidden="true" />
                                            <ext:MenuItem ID="PaymentInfoMenuItem" runat="server" Hidden="true">
                                                <DirectEvents>
                                                    <Click OnEvent="PaymentInfoMenuItem_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:ImageButton>
                            <ext:Label ID="FiscalYearLabel" runat="server" Cls="shell-info" />
                            <ext:Label ID="ServerDateLabel" runat="server" Cls="shell-info" />
                            <ext:Button ID="WelcomeButton" runat="server" Icon="User">
                                <Menu>
                                    <ext:Menu ID="Menu1" runat="server">
                                        <Items>
                                            <ext:MenuPanel ID="LoggedUserPanel" runat="server" Cls="shell-profile">
                                                <Content>
                                                    <asp:Image ID="UserImage" runat="server" Width="60" Height="70" AlternateText="" />
                                                    <ext:Label ID="ProfileDescLabel" runat="server" />
                                                </Content>
                                            </ext:MenuPanel>
                                            <ext:MenuSeparator ID="MenuSeparator1" runat="server" />
                                            <ext:MenuItem ID="ChangePasswordMenuItem" runat="server" Icon="Key">
                                                <DirectEvents>
                                                    <Click OnEvent="ChangePasswordMenuItem_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="WhatsNewMenuItem" runat="server" Icon="Note">
                                                <DirectEvents>
                                                    <Click OnEvent="WhatsNewMenuItem_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="IXVOTIANewsMenuItem" runat="server" Icon="Newspaper">
                                                <DirectEvents>
                                                    <Click OnEvent="IXVOTIANewsMenuItem_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="AboutSoftwareMenuItem" runat="server" Icon="InformationFrame">
                                                <DirectEvents>
                                                    <Click OnEvent="AboutSoftwareMenuItem_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuItem ID="SupportMenuItem" runat="server" Icon="TelephonePrivate">
                                                <DirectEvents>
                                                    <Click OnEvent="SupportMenuItem_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                            <ext:MenuSeparator ID="MenuSeparator2" runat="server" />
                                            <%-- The code-behind sets this event's Before (showMask) on the first load. --%>
                                            <ext:MenuItem ID="LogOutMenuItem" runat="server" Icon="DoorOut">
                                                <DirectEvents>
                                                    <Click OnEvent="LogOutButton_Click" />
                                                </DirectEvents>
                                            </ext:MenuItem>
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                        </div>
                    </Content>
                </ext:Panel>
                <ext:Panel ID="ExplorerPanel" runat="server" Region="West" Width="240" Collapsible="true" Split="true">
                    <Content>
                        <uc:Explorer ID="AdminExplorer" runat="server" />
                    </Content>
                </ext:Panel>
                <ext:TabPanel ID="MainContentPanel" runat="server" Region="Center" ActiveTabIndex="0" EnableTabScroll="true">
                    <Items>
                        <ext:Panel ID="HomePanel" runat="server" Icon="House">
                            <AutoLoad Url="~/Sites/Core/Dashboard.aspx" Mode="IFrame" ShowMask="true" />
                        </ext:Panel>
                    </Items>
                    <Plugins>
                        <ext:TabCloseMenu ID="TabCloseMenu1" runat="server" />
                    </Plugins>
                </ext:TabPanel>
            </Items>
        </ext:Viewport>
        <ext:Window ID="ChangePasswordWindow" runat="server" Modal="true" Width="420" Height="260" Icon="Key" Title="पासवर्ड परिवर्तन">
            <AutoLoad Mode="IFrame" ShowMask="true" />
        </ext:Window>
        <ext:Window ID="AboutWindow" runat="server" Modal="true" Width="400" Height="205">
            <AutoLoad Mode="IFrame" ShowMask="true" />
        </ext:Window>
        <ext:Window ID="NewsWindow" runat="server" Modal="true" Width="1000" Height="600" Icon="Newspaper">
            <AutoLoad Mode="IFrame" ShowMask="true" />
            <BottomBar>
                <ext:Toolbar runat="server">
                    <Items>
                        <ext:Checkbox ID="DontShowCheckBox" runat="server">
                            <DirectEvents>
                                <Check OnEvent="DontShowCheckBox_Check" />
                            </DirectEvents>
                        </ext:Checkbox>
                    </Items>
                </ext:Toolbar>
            </BottomBar>
        </ext:Window>
        <%-- Heartbeat: every 2 minutes the shell posts NotificationScheduleCheck in the background, which
             keeps the user online (BasePageClass) and refreshes the alerts; idle users go offline after 10. --%>
        <ext:TaskManager ID="NotificationTM" runat="server">
            <Tasks>
                <ext:Task TaskID="NotificationTask" Interval="120000">
                    <DirectEvents>
                        <Update OnEvent="NotificationScheduleCheck" />
                    </DirectEvents>
                </ext:Task>
            </Tasks>
        </ext:TaskManager>
    </form>
</body>
</html>
