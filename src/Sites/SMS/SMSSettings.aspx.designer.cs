namespace IxtaBex.Sites.SMS
{
    public partial class SMSSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserHiddenField;
        protected global::Ext.Net.FormPanel AccountSettingFormPanel;
        protected global::Ext.Net.TabPanel SMSSettingsTabPanel;
        protected global::Ext.Net.Panel ConnectionParameterSettingsPanel;
        protected global::Ext.Net.TextField SenderIdTextField;
        protected global::Ext.Net.TextField TokenTextField;
        protected global::Ext.Net.TextField ApiUrlTextField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.CompositeField TestSMSCF;
        protected global::Ext.Net.NumberField SMSTestNumber;
        protected global::Ext.Net.Button SendTestMessageButton;
    }
}
