namespace IxtaBex.Sites.Core
{
    public partial class Dashboard
    {
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Panel HomePanel;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.TableLayout TL;
        protected global::Ext.Net.Panel FactsPanel;
        protected global::Ext.Net.Toolbar TB1;
        protected global::Ext.Net.ToolbarFill TF1;
        protected global::Ext.Net.Button RefreshButton;
        protected global::Ext.Net.FieldSet FinancialFieldSet;
        protected global::Ext.Net.Label AssetsOBLabel;
        protected global::Ext.Net.Label LiabilitiesOBLabel;
        protected global::Ext.Net.Label TotalIncomeLabel;
        protected global::Ext.Net.Label TotalExpLabel;
        protected global::Ext.Net.Label BreakLabel1;
        protected global::Ext.Net.Label ProfitLossLabel;
        protected global::Ext.Net.Label NoteLabel;
        protected global::Ext.Net.Panel DatabaseInfoPanel;
        protected global::Ext.Net.Label OnlineBackupStatusLabel;
        protected global::Ext.Net.Label DatabaseNameLabel;
        protected global::Ext.Net.CompositeField CF14;
        protected global::Ext.Net.Label LastDatabaseBackupDateLabel;
        protected global::Ext.Net.Button BackupDatabaseButton;
        protected global::Ext.Net.Label DBUpdateVerLabel;
        protected global::Ext.Net.Panel OrganizationInfoPanel;
        protected global::Ext.Net.Image LogoImage;
        protected global::Ext.Net.Label TitleLabel;
        protected global::Ext.Net.Label OrgNameLabel;
        protected global::Ext.Net.Label AddressLabel;
        protected global::Ext.Net.Label EstdDateLabel;
        protected global::Ext.Net.Label RegistrationNumberLabel;
        protected global::Ext.Net.Label PANNumberLabel;
        protected global::Ext.Net.Label ContactNumberLabel;
        protected global::Ext.Net.Label FaxNumberLabel;
        protected global::Ext.Net.Label EmailLabel;
        protected global::Ext.Net.Label URLLabel;
        protected global::Ext.Net.Label ServerLinkLabel;
    }
}
