namespace IxtaBex.Sites.SMS
{
    public partial class BulkSMSCustomer
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource ComboSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar TopBarToolBar;
        protected global::Ext.Net.Button SendSMSButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.TableLayout TL;
        protected global::Ext.Net.Panel CustomerListPanel;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.ComboBox SMSTypeComboBox;
        protected global::Ext.Net.NumberField InputNumberField;
        protected global::Ext.Net.Button ListButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.PagingToolbar PagingBar;
        protected global::Ext.Net.FormPanel ComposeSMSFormPanel;
        protected global::Ext.Net.Hidden LoggedUserHiddenField;
        protected global::Ext.Net.Label BalanceSMSLabel;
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
