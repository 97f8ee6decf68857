/*
 * Runs the add/edit form for a unit, which has a short name and a full name. On first load
 * Page_Load picks the mode from the formType request value. "EditForm" hides the add and reset
 * buttons, keeps the record id in SelectedId and fills the form through LoadUnitDetails, while any
 * other value hides the save button. SaveButton_Click updates the unit named by SelectedId,
 * AddNewButton_Click inserts a new one, and both report the helper's result or a SqlException in a
 * message box.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.Units
{
    public partial class UnitAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The Decline icon is registered only on full page requests, not on Ext.NET ajax
            // requests.
            if (!X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Icon.Decline);
            }
            // The mode is set only on the first request, so a button postback does not reload the
            // record over the user's edits.
            if (!IsPostBack)
            {
                var formType = Request["formType"];
                if (formType == "EditForm")
                {
                    //edit existing unit
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    // A missing selectedId converts to 0 and loads nothing, while a non-numeric
                    // one throws FormatException. SaveButton_Click reads this value back as the
                    // UnitId.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.LoadUnitDetails();
                }
                else
                {
                    //add new 
                    this.SaveButton.Hidden = true;
                    this.UnitShortNameTextField.Focus();
                }
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            var resultString = string.Empty;
            var sqlCmd = "UPDATE Units SET UnitShortName=@UnitShortName, UnitFullName=@UnitFullName WHERE UnitId=@UnitId;";
            using (var cmd = new SqlCommand(sqlCmd))
            {
                // Both names are trimmed and passed through UpperCaseWords, the same as in the
                // insert handler.
                cmd.Parameters.AddWithValue("@UnitShortName", this.UnitShortNameTextField.Text.Trim().UpperCaseWords());
                cmd.Parameters.AddWithValue("@UnitFullName", this.UnitFullNameTextField.Text.Trim().UpperCaseWords());
                cmd.Parameters.AddWithValue("@UnitId", Convert.ToInt32(this.SelectedId.Value));
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // Success means the helper returned exactly "1"; any other string is shown as
                    // the error text.
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ईकाइको विवरण सम्पादन गरीएको छ!", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    // Only SqlException is caught, and it is shown as the error number and message
                    // joined by " ~ ".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                    return;
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            var resultString = string.Empty;

            var sqlCmd = "INSERT INTO Units(UnitShortName, UnitFullName) SELECT @UnitShortName, @UnitFullName;";
            using (var cmd = new SqlCommand(sqlCmd))
            {
                cmd.Parameters.AddWithValue("@UnitShortName", this.UnitShortNameTextField.Text.Trim().UpperCaseWords());
                cmd.Parameters.AddWithValue("@UnitFullName", this.UnitFullNameTextField.Text.Trim().UpperCaseWords());

                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ ईकाइ थपिएको छ!");
                        // The form is cleared after a successful insert so the next unit can be
                        // typed in the same window.
                        this.AddModifyFormPanel.Reset();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                    return;
                }
            }
        }

        //Load selected unit details
        void LoadUnitDetails()
        {
            // SelectedId holds a value only in edit mode.
            if (this.SelectedId.Value != null)
            {
                var sqlCmd = "SELECT * FROM Units WHERE UnitId=@UnitId;";
                using (var cmd = new SqlCommand(sqlCmd))
                {
                    cmd.Parameters.AddWithValue("@UnitId", Convert.ToInt32(this.SelectedId.Value));
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Only the first row is read, and NULL columns come out as empty
                            // strings.
                            this.UnitShortNameTextField.Text = dt.Rows[0]["UnitShortName"].ToString();
                            this.UnitFullNameTextField.Text = dt.Rows[0]["UnitFullName"].ToString();
                        }
                    }
                }
            }
        }
    }
}
