namespace IxtaBex.Sites.SMS
{
    public partial class ComposeIndividualSMS
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SendButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserHiddenField;
        protected global::Ext.Net.Label BalanceSMSLabel;
        protected global::Ext.Net.CompositeField MobileNumberCF;
        protected global::Ext.Net.TextField MobileNumberTextField;
        protected global::Ext.Net.RadioGroup MessageTypeRadioGroup;
        protected global::Ext.Net.Radio TextRadioButton;
        protected global::Ext.Net.Radio UnicodeRadioButton;
        protected global::Ext.Net.TextArea MessageTextArea;
        protected global::Ext.Net.CompositeField SMSCountCF;
        protected global::Ext.Net.Label Remaining;
        protected global::Ext.Net.Label SeparatorLabel;
        protected global::Ext.Net.Label SmsNumber;
    }
}
