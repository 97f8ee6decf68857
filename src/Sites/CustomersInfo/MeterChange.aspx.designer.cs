namespace IxtaBex.Sites.CustomersInfo
{
    public partial class MeterChange
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource MeterChangeSqlDataSource;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden MeterUnitHiddenField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.NumberField MeterUnitField;
        protected global::Ext.Net.TextField MeterSNTextField;
        protected global::Ext.Net.NumberField NewMeterStartUnitNumberField;
        protected global::Ext.Net.TextField RemaksTextField;
        protected global::Ext.Net.Store MeterChangeStore;
    }
}
