/*
 * Lets a user add a new leave heading or edit an existing one in the LeaveHeadings table. On the
 * first load, the formType request value picks the mode. "EditForm" shows the active checkbox,
 * hides the add and reset buttons, stores the requested id in the SelectedId hidden field and
 * fills the fields through LoadDetails. Any other mode shows only the add path. AddNewButton_Click
 * inserts a row, and SaveButton_Click updates the row whose id was stored on that first load. Both
 * treat the helper's result string "1" as success and show any other string as the error.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Attendance.LeaveHeadings
{
    public partial class LeaveHeadingAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Ext.Net.Icon.Date);
            }

            // Setup runs only on the first request. Button DirectEvents later post back without
            // repeating it, so the SelectedId value set here is what SaveButton_Click reads.
            if (!IsPostBack)
            {
                // Session["UserId"] must already be set; calling ToString on a missing entry
                // throws.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string formType = Request["formType"];

                // Any other value, including a missing formType, gives the add form.
                if (formType == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    this.IsActiveCheckBox.Hidden = false;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws on non-numeric
                    // text; for example, "12" becomes 12.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadDetails();
                }
                else
                {
                    // In add mode Save is hidden, so only the insert path can run.
                    SaveButton.Hidden = true;
                    LeaveHeadingNameTextField.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string strQuery;
            string result = string.Empty;

            // IsActive and EntryDate are not supplied, so whatever the table provides for them
            // applies to the new row.
            strQuery = @"INSERT INTO LeaveHeadings(LeaveHeadingName, TotalLeaves, IsCummulative, EntryByUserId) 
                        SELECT @LeaveHeadingName, @TotalLeaves, @IsCummulative, @EntryByUserId;";

            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@LeaveHeadingName", LeaveHeadingNameTextField.Text.Trim());
                // The amount goes as trimmed text, and conversion to the column type is left to
                // SQL Server.
                cmd.Parameters.AddWithValue("@TotalLeaves", TotalLeavesField.Text.Trim());
                cmd.Parameters.AddWithValue("@IsCummulative", IsCummulativeCheckbox.Value);
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                try
                {
                    // The helper returns a string. Exactly "1" counts as success, and any other
                    // string is shown to the user as the error.
                    result = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ बिदा थपिएको छ ।", false, "");
                        // The form is cleared and the name field refocused so the next heading can
                        // be typed straight away.
                        AddModifyFormPanel.Reset();
                        LeaveHeadingNameTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                        return;
                    }
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
        }
        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string strQuery;
            string result = string.Empty;

            // Each edit overwrites EntryDate with the server time and EntryByUserId with the
            // current user.
            strQuery = @"UPDATE LeaveHeadings SET LeaveHeadingName=@LeaveHeadingName, TotalLeaves=@TotalLeaves, 
                        IsCummulative=@IsCummulative, IsActive=@IsActive, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                    WHERE LeaveHeadingId=@LeaveHeadingId;";

            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@LeaveHeadingName", LeaveHeadingNameTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@TotalLeaves", TotalLeavesField.Text.Trim());
                cmd.Parameters.AddWithValue("@IsCummulative", IsCummulativeCheckbox.Value);
                cmd.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                // This is the id stored during the first load in edit mode.
                cmd.Parameters.AddWithValue("@LeaveHeadingId", this.SelectedId.Value.ToString());
                    try
                    {
                        result = DatabaseOperationClass.ExecuteNonQuery(cmd);

                        if (result == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("बिदाको विवरण सम्पादन गरीएको छ ।", true, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return;
                        }
                    }
                    catch (System.Data.SqlClient.SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                        return;
                    }
                
            }
          }

        /// <summary>
        /// Fills the form from the single row matching SelectedId; if no row matches, the fields
        /// stay as they are.
        /// </summary>
        protected void LoadDetails()
        {
            if (this.SelectedId.Value == null)
            {
                return;
            }

            string strQuery = @"SELECT * FROM LeaveHeadings WHERE LeaveHeadingId=@LeaveHeadingId;";

            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@LeaveHeadingId", SelectedId.Value);

                try
                {
                    using (System.Data.DataTable dtLeaveSettings = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dtLeaveSettings.Rows.Count > 0)
                        {
                            this.LeaveHeadingNameTextField.Text = dtLeaveSettings.Rows[0]["LeaveHeadingName"].ToString();
                            this.TotalLeavesField.Text = dtLeaveSettings.Rows[0]["TotalLeaves"].ToString();
                            // Bit columns come back as "True" or "False" text, which
                            // Convert.ToBoolean parses.
                            this.IsCummulativeCheckbox.Value = Convert.ToBoolean(dtLeaveSettings.Rows[0]["IsCummulative"].ToString());
                            this.IsActiveCheckBox.Value = Convert.ToBoolean(dtLeaveSettings.Rows[0]["IsActive"].ToString());
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    // The error is shown as "number ~ message" so the SQL error number stays
                    // visible.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }
    }
}
