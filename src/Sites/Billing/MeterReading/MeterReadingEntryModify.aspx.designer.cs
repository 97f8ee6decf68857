namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingEntryModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource RemarksSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource TapStatusSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden TapTypeIdHiddenField;
        protected global::Ext.Net.Hidden PipeSizeIdHiddenField;
        protected global::Ext.Net.Hidden TariffCalculationMethodHiddenField;
        protected global::Ext.Net.Hidden AllowDiscountHiddenField;
        protected global::Ext.Net.Hidden AllowFineHiddenField;
        protected global::Ext.Net.Hidden EndingUnitHiddenField;
        protected global::Ext.Net.Hidden ServiceChargeHiddenField;
        protected global::Ext.Net.Hidden IsDiscountFromMinUnitHiddenField;
        protected global::Ext.Net.Hidden DiscountHiddenField;
        protected global::Ext.Net.Hidden FineHiddenField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.TextField PreviousUnitTextField;
        protected global::Ext.Net.TextField OldMeterUnit;
        protected global::Ext.Net.NumberField CurrentUnitField;
        protected global::Ext.Net.TextField TotalUnitTextField;
        protected global::Ext.Net.TextField DiscountUnitTextField;
        protected global::Ext.Net.NumberField TotalAmountTextField;
        protected global::Ext.Net.ComboBox TapStatusComboBox;
        protected global::Ext.Net.ComboBox RemarksComboBox;
        protected global::Ext.Net.Checkbox NewMeterCheckbox;
        protected global::Ext.Net.Checkbox NewEntryCheckBox;
        protected global::Ext.Net.Checkbox ApplyOldRateCheckBox;
    }
}
