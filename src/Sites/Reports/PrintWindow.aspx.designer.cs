namespace IxtaBex.Sites.Reports {

    public partial class PrintWindow {
        /// <summary>form1 control.</summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>ScriptManager1 control.</summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        /// <summary>ReportPanel control.</summary>
        protected global::Ext.Net.Panel ReportPanel;

        /// <summary>ReportToolBar control.</summary>
        protected global::Ext.Net.Toolbar ReportToolBar;

        /// <summary>PrintButton control.</summary>
        protected global::Ext.Net.Button PrintButton;

        /// <summary>ToolbarSeparator control.</summary>
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;

        /// <summary>CloseButton control.</summary>
        protected global::Ext.Net.Button CloseButton;

        /// <summary>IdHiddenField control.</summary>
        protected global::Ext.Net.Hidden IdHiddenField;

        /// <summary>ReportViewer1 control.</summary>
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        /// <summary>SqlDataSource1 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        /// <summary>SqlDataSource2 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        /// <summary>SqlDataSource3 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;

        /// <summary>SqlDataSource4 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource4;

        /// <summary>SqlDataSource5 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource5;
    }
}
