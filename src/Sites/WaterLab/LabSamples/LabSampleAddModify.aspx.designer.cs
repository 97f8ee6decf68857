namespace IxtaBex.Sites.WaterLab.LabSamples
{
    public partial class LabSampleAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource PumpingStationsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SampleSourceSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SampleTypeSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.CompositeField DateCF;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.Label Label1;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.Label Label2;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.ComboBox SampleSourceComboBox;
        protected global::Ext.Net.Store SampleSourceStore;
        protected global::Ext.Net.ComboBox SampleTypeComboBox;
        protected global::Ext.Net.Store SampleTypeStore;
        protected global::Ext.Net.Checkbox IsOwnProductionSampleCheckBox;
        protected global::Ext.Net.ComboBox PumpingStationComboBox;
        protected global::Ext.Net.Store PumpingStationsStore;
        protected global::Ext.Net.CompositeField CustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.NumberField CustomerContactNumberField;
        protected global::Ext.Net.TextField SampleCollectedByTextField;
        protected global::Ext.Net.TextField RemarksTextField;
    }
}
