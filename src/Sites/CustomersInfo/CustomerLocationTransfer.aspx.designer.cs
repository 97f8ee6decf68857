namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerLocationTransfer
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.CompositeField CustomerNameCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CustomerNameNepaliTextField;
        protected global::System.Web.UI.WebControls.TextBox CustomerNameEnglishTextField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.TextField HouseNumberTextField;
        protected global::Ext.Net.TextField AreaNumberField;
        protected global::Ext.Net.NumberField WardNumberField;
        protected global::Ext.Net.TextField ToleNameTextField;
        protected global::Ext.Net.TextField StreetNameTextField;
        protected global::Ext.Net.TextField VDCMunicipalityNameTextField;
        protected global::Ext.Net.ComboBox DistrictNameComboBox;
    }
}
