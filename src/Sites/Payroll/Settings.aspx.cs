/*
 * Payroll settings page that, on its first load, points PayrollSettingsSqlDataSource at
 * PayrollSettings rows with IsManualAmount=0 and binds PayrollSettingsStore to them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Payroll
{
    public partial class Settings : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoadSettings();
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Only shows a confirmation message; this handler itself writes nothing to the
            // database.
            MessageBoxClass.ShowInformationMessage("सेटिङ्ग सुरक्षित राखिएको छ ।", false, "");
        }

        protected void LoadSettings()
        {
            PayrollSettingsSqlDataSource.SelectCommand = @"SELECT * FROM PayrollSettings WHERE IsManualAmount=0;";
            PayrollSettingsStore.DataBind();
        }
    }
}
