/*
 * Maintains the depreciation settings held in DepreciationMethodSlabs: the daily-calculation flag
 * and the slab rows edited in a grid. On first load, GetSettings reads the flag from one row, sets
 * the checkbox and hides the grid when daily calculation is on. Toggling the checkbox writes the
 * flag to all rows at once. Saving commits the grid store and stamps all rows with the current
 * time and user. After a successful write, both handlers show a confirmation and set the grid's
 * visibility to match the checkbox.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.FAMS
{
    public partial class DepreciationSettings : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                GetSettings();
            }
        }
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // Pending grid edits are committed on the store first. The UPDATE that follows has no
            // WHERE clause and only refreshes EntryDateTime and EntryByUserId on every slab row.
            this.DepreciationSettingsGridPanel.Store.Primary.CommitChanges();

            string cmdText = string.Empty;
            cmdText = @"UPDATE DepreciationMethodSlabs SET EntryDateTime=GETDATE(), EntryByUserId=@EntryByUserId;";
            
            using (SqlCommand cmd = new SqlCommand(cmdText))
            {
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    MessageBoxClass.ShowInformationMessage("सेटिङ्ग सदर गरिएको छ ।", false, "");

                    //Hide Grid if Daily Calculation Method is Selected
                    if (DailyCalculationMethodCheckBox.Checked)
                    {
                        this.DepreciationSettingsGridPanel.Hidden = true;
                    }
                    else
                    {
                        this.DepreciationSettingsGridPanel.Hidden = false;
                    }
                }
                catch (SqlException ExceptionObj)
                {
                    MessageBoxClass.ShowErrorMessage(ExceptionObj.Message, true, "NP");
                    return;
                }
            }
        }
        /// <summary>
        /// Saves the checkbox's current value, true or false, to every row together with the audit
        /// columns.
        /// </summary>
        protected void DailyCalculationMethodCheckBox_Check(object sender, DirectEventArgs e)
        {
            string cmdText = string.Empty;
            cmdText = @"UPDATE DepreciationMethodSlabs SET IsDailyCalculationMethod=@IsDailyCalculationMethod, 
                                EntryDateTime=GETDATE(), EntryByUserId=@EntryByUserId;";

            using (SqlCommand cmd = new SqlCommand(cmdText))
            {
                cmd.Parameters.AddWithValue("@IsDailyCalculationMethod", this.DailyCalculationMethodCheckBox.Checked);
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    MessageBoxClass.ShowInformationMessage("सेटिङ्ग सदर गरिएको छ ।", false, "");

                    //Hide Grid if Daily Calculation Method is Selected
                    if (DailyCalculationMethodCheckBox.Checked)
                    {
                        this.DepreciationSettingsGridPanel.Hidden = true;
                    }
                    else
                    {
                        this.DepreciationSettingsGridPanel.Hidden = false;
                    }
                }
                catch (SqlException ExceptionObj)
                {
                    MessageBoxClass.ShowErrorMessage(ExceptionObj.Message, true, "NP");
                    return;
                }
            }
        }

        #region Private Methods
        
        /// <summary>
        /// Reads only the top row, which relies on all rows sharing one flag; the checkbox handler
        /// keeps them equal by updating them together. True checks the box and hides the grid, and
        /// false does the opposite.
        /// </summary>
        private void GetSettings()
        {
            string cmdText = "SELECT TOP 1 IsDailyCalculationMethod FROM DepreciationMethodSlabs;";
            using (SqlCommand cmd = new SqlCommand(cmdText))
            {
                bool blnIsDailyCalculationMethod = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                if (blnIsDailyCalculationMethod)
                {
                    this.DailyCalculationMethodCheckBox.Checked = true;
                    this.DepreciationSettingsGridPanel.Hidden = true;
                }
                else
                {
                    this.DailyCalculationMethodCheckBox.Checked = false;
                    this.DepreciationSettingsGridPanel.Hidden = false;
                }
            }
        }
        #endregion
    }
}
