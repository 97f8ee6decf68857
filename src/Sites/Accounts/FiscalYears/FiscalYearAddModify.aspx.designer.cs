namespace IxtaBex.Sites.Accounts.FiscalYears
{
    public partial class FiscalYearAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.Hidden ButtonClicked;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.TextField FiscalYearNameTextField;
        protected global::Ext.Net.CompositeField StartDateBSCompositeField;
        protected global::Ext.Net.NumberField StartDateBSYear;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField StartDateBSMonth;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField StartDateBSDate;
        protected global::Ext.Net.CompositeField EndDateBSCompositeField;
        protected global::Ext.Net.NumberField EndDateBSYear;
        protected global::Ext.Net.Label Label1;
        protected global::Ext.Net.NumberField EndDateBSMonth;
        protected global::Ext.Net.Label Label2;
        protected global::Ext.Net.NumberField EndDateBSDate;
        protected global::Ext.Net.Checkbox IsActiveCheckBox;
    }
}
