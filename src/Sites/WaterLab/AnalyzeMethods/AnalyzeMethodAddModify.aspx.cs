/*
 * Serves the popup form that either adds a row to LabAnalyzeMethods or edits an existing one,
 * choosing the mode from the formType request value that the list page puts in the window's load
 * parameters. In edit mode Page_Load copies the requested id into the SelectedId hidden field and
 * then calls LoadDetails, which reads that field. SaveButton_Click later reads the same field to
 * target its UPDATE. Both write handlers pass a parameterised command to DatabaseOperationClass,
 * treat a string result of "1" as success, and show any other result or SqlException text in an
 * error box.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.WaterLab.AnalyzeMethods
{
    public partial class AnalyzeMethodAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only when the page is rendered as a full request, not during
            // Ajax direct events on the same page.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.Table);
            }

            // Setup runs on the first render only, so later direct events do not rerun the mode
            // switch or reload the row.
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // formType is page identifier whether it is for add of edit
                string formTypeText = Request["formType"];

                // Any formType other than exactly "EditForm", including a missing one, falls
                // through to add mode.
                if (formTypeText == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // The list page sends the id as a JSON string such as "7", which
                    // Convert.ToInt32 turns into 7. SelectedId must be set before LoadDetails
                    // runs, because LoadDetails reads it.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    MethodNameTextField.Focus();
                }
            }
        }

        /// <summary>
        /// Inserts a row with the trimmed name and the session user's id. On success it resets the
        /// form and refocuses the name field so another method can be entered at once.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            const string SqlStringCommand = "INSERT INTO LabAnalyzeMethods(MethodName, EntryByUserId) SELECT @MethodName, @EntryByUserId;";
            string flagResultStr = string.Empty;

            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                MyCommand.Parameters.AddWithValue("@MethodName", MethodNameTextField.Text.Trim());
                MyCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    flagResultStr = DatabaseOperationClass.ExecuteNonQuery(MyCommand);

                    // Success is only the exact string "1"; any other string from the helper is
                    // taken as error text and shown unchanged.
                    if (flagResultStr == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ परिक्षण विधि थपीएको छ ।");
                        AddModifyFormPanel.Reset();
                        MethodNameTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(flagResultStr);
                        return;
                    }
                }
                catch (SqlException sqlException)
                {
                    // A database error is shown as its number and message joined by " ~ ", e.g.
                    // number 50000 with message "x" gives "50000 ~ x".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message));
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the row whose id was stored in SelectedId on first load. It writes the name, the
        /// active flag, the current session user and the server time from GETDATE(), so each save
        /// overwrites who last entered the row and when.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            const string SqlStringCommand = @"UPDATE LabAnalyzeMethods SET MethodName=@MethodName, IsActive=@IsActive, 
                        EntryByUserId=@EntryByUserId, EntryDate=GETDATE()   
                    WHERE MethodId=@MethodId;";
            string flagResultStr = string.Empty;

            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                MyCommand.Parameters.AddWithValue("@MethodName", MethodNameTextField.Text.Trim());
                MyCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                MyCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                MyCommand.Parameters.AddWithValue("@MethodId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    flagResultStr = DatabaseOperationClass.ExecuteNonQuery(MyCommand);

                    if (flagResultStr == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("परिक्षण विधिको विवरण सम्पादन गरिएको छ ।", true);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(flagResultStr);
                        return;
                    }
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message));
                    return;
                }
            }
        }

        // load analyze method details
        private void LoadDetails()
        {
            // Only the first returned row is used; an id with no row leaves the fields as they are
            // and shows an error message instead.
            const string SqlStringCommand = "SELECT * FROM LabAnalyzeMethods WHERE MethodId=@MethodId;";
            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                MyCommand.Parameters.AddWithValue("@MethodId", Convert.ToInt32(SelectedId.Value));
                using (DataTable dt = DatabaseOperationClass.GetDataTable(MyCommand))
                {
                    if (dt.Rows.Count > 0)
                    {
                        MethodNameTextField.Text = dt.Rows[0]["MethodName"].ToString();
                        // The IsActive value is turned into text and parsed by Convert.ToBoolean,
                        // so it must read as "True" or "False".
                        IsActiveCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस परिक्षण विधिको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }
    }
}
