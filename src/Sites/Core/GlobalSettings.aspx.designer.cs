namespace IxtaBex.Sites.Core
{
    public partial class GlobalSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.FormPanel AccountSettingFormPanel;
        protected global::Ext.Net.TabPanel SettingTabPanel;
        protected global::Ext.Net.Panel TariffCalculationSettingPanel;
        protected global::Ext.Net.ComboBox TariffCalculationTypeComboBox;
        protected global::Ext.Net.Button SaveCalendarTypeButton;
        protected global::Ext.Net.Label BreakLabel;
        protected global::Ext.Net.Label NotificationLabel;
    }
}
