namespace IxtaBex.Sites.OfficeAdministration.OutgoingLetters
{
    public partial class LetterAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.TextField RecordNumberTextField;
        protected global::Ext.Net.CompositeField DateCF;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.Label Label1;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.Label Label2;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.TextField NumberOfLettersField;
        protected global::Ext.Net.TextField ReceiverNameTextField;
        protected global::Ext.Net.TextField ReceiverAddressTextField;
        protected global::Ext.Net.TextField ParticularsTextField;
        protected global::Ext.Net.TextField RemarksTextField;
        protected global::Ext.Net.FileUploadField AttachedFileField;
    }
}
