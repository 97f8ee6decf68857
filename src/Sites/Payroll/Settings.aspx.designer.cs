namespace IxtaBex.Sites.Payroll {

    public partial class Settings {
        /// <summary>Head1 control.</summary>
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        /// <summary>form1 control.</summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>ResourceManager1 control.</summary>
        protected global::Ext.Net.ResourceManager ResourceManager1;

        /// <summary>PayrollSettingsSqlDataSource control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource PayrollSettingsSqlDataSource;

        /// <summary>Viewport1 control.</summary>
        protected global::Ext.Net.Viewport Viewport1;

        /// <summary>Panel1 control.</summary>
        protected global::Ext.Net.Panel Panel1;

        /// <summary>Toolbar1 control.</summary>
        protected global::Ext.Net.Toolbar Toolbar1;

        /// <summary>SaveButton control.</summary>
        protected global::Ext.Net.Button SaveButton;

        /// <summary>TS1 control.</summary>
        protected global::Ext.Net.ToolbarSeparator TS1;

        /// <summary>CloseButton control.</summary>
        protected global::Ext.Net.Button CloseButton;

        /// <summary>GridPanel1 control.</summary>
        protected global::Ext.Net.GridPanel GridPanel1;

        /// <summary>PayrollSettingsStore control.</summary>
        protected global::Ext.Net.Store PayrollSettingsStore;

        /// <summary>AmountPercentageField control.</summary>
        protected global::Ext.Net.NumberField AmountPercentageField;

        /// <summary>RowSelectionModel1 control.</summary>
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;

        /// <summary>KeyMapId control.</summary>
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
