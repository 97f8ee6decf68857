namespace IxtaBex.Sites
{
    public partial class Default
    {
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder;
        protected global::System.Web.UI.WebControls.Literal PageTitle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport ViewPort1;
        protected global::Ext.Net.Hidden UserIdHiddenField;
        protected global::Ext.Net.Hidden RoleIdHiddenField;
        protected global::Ext.Net.Panel HeaderPanel;
        protected global::Ext.Net.Label AppVersion;
        protected global::Ext.Net.Hidden AlertNumberHiddenField;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AlertNotification;
        protected global::Ext.Net.Label AlertNumber;
        protected global::Ext.Net.ImageButton AlertButton;
        protected global::Ext.Net.Menu Menu2;
        protected global::Ext.Net.MenuItem FiscalYearChangeMenuItem;
        protected global::Ext.Net.MenuSeparator MenuSeparator6;
        protected global::Ext.Net.MenuItem PaymentInfoMenuItem;
        protected global::Ext.Net.Label FiscalYearLabel;
        protected global::Ext.Net.Label ServerDateLabel;
        protected global::Ext.Net.Button WelcomeButton;
        protected global::Ext.Net.Menu Menu1;
        protected global::Ext.Net.MenuPanel LoggedUserPanel;
        protected global::System.Web.UI.WebControls.Image UserImage;
        protected global::Ext.Net.Label ProfileDescLabel;
        protected global::Ext.Net.MenuSeparator MenuSeparator1;
        protected global::Ext.Net.MenuItem ChangePasswordMenuItem;
        protected global::Ext.Net.MenuItem WhatsNewMenuItem;
        protected global::Ext.Net.MenuItem IXVOTIANewsMenuItem;
        protected global::Ext.Net.MenuItem AboutSoftwareMenuItem;
        protected global::Ext.Net.MenuItem SupportMenuItem;
        protected global::Ext.Net.MenuSeparator MenuSeparator2;
        protected global::Ext.Net.MenuItem LogOutMenuItem;
        protected global::Ext.Net.Panel ExplorerPanel;
        protected global::IxtaBex.Sites.Core.Explorer AdminExplorer;
        protected global::Ext.Net.TabPanel MainContentPanel;
        protected global::Ext.Net.Panel HomePanel;
        protected global::Ext.Net.TabCloseMenu TabCloseMenu1;
        protected global::Ext.Net.Window ChangePasswordWindow;
        protected global::Ext.Net.Window AboutWindow;
        protected global::Ext.Net.Window NewsWindow;
        protected global::Ext.Net.Checkbox DontShowCheckBox;
        protected global::Ext.Net.TaskManager NotificationTM;
    }
}
