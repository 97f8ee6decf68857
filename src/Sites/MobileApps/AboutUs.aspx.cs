/*
 * Edits a single block of introduction text, stored in the AboutUs table, through an HTML editor.
 * The first request loads the existing row, if any, into the editor and stores its Id in
 * IdHiddenField. Saving inserts when that Id is empty and updates the matching row otherwise.
 * After a successful insert the row is reloaded, so the Id is filled and later saves update it
 * instead of adding rows. Each write compares the status string from ExecuteNonQuery with "1" and
 * shows any other value as an error.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.MobileApps
{
    public partial class AboutUs : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Session["UserId"] must be set before this page runs; a missing entry makes
                // ToString throw NullReferenceException.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                LoadDetails();
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // An empty Id means LoadDetails found no row, so this save creates one.
            if (IdHiddenField.Text == "")
            {
                AddInfo();
            }
            else
            {
                UpdateInfo();
            }
        }

        protected void AddInfo()
        {
            // The text "<br>" on its own is treated as empty, so only a warning is shown and
            // nothing is written.
            if (AboutUsHtmlEditor.Text.Trim() == "<br>")
            {
                MessageBoxClass.ShowWarningMessage("कृपया संस्थाको परिचयमा केहि शब्द लेख्नुहोस् ।", false);
            }
            else
            {
                string status = string.Empty;
                string query = @"INSERT INTO AboutUs(Description, EntryByUserId)
                            SELECT @Description, @EntryByUserId;";

                using (SqlCommand command = new SqlCommand(query))
                {
                    command.Parameters.AddWithValue("@Description", AboutUsHtmlEditor.Text);
                    command.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                    try
                    {
                        status = DatabaseOperationClass.ExecuteNonQuery(command);
                        // Status "1" is the success case; any other text returned by
                        // ExecuteNonQuery is passed on as the user-facing error.
                        if (status == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("संस्थाको परिचय दाखीला गरीएको छ ।", false);
                            // Reloading fills IdHiddenField with the new row's Id, which switches
                            // the next save to UpdateInfo.
                            LoadDetails();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                            return;
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        // SQL errors are shown as the error number, a tilde and the message text.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlex.Number.ToString(), sqlex.Message), false);
                        return;
                    }
                }
            }
        }

        protected void UpdateInfo()
        {
            if (AboutUsHtmlEditor.Text.Trim() == "<br>")
            {
                MessageBoxClass.ShowWarningMessage("कृपया संस्थाको परिचयमा केहि शब्द लेख्नुहोस् ।", false);
            }
            else
            {
                string status = string.Empty;
                // Rewrites the text, the saving user and EntryDate for the row whose Id
                // LoadDetails put into IdHiddenField.
                string query = @"UPDATE AboutUs SET Description=@Description, EntryByUserId=@EntryByUserId, EntryDate=@EntryDate
                            WHERE Id=@Id;";

                using (SqlCommand command = new SqlCommand(query))
                {
                    command.Parameters.AddWithValue("@Description", AboutUsHtmlEditor.Text);
                    command.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    // DateTime.Today has no time part, so EntryDate records only the day of the
                    // edit.
                    command.Parameters.AddWithValue("@EntryDate", DateTime.Today);
                    command.Parameters.AddWithValue("@Id", IdHiddenField.Value.ToString());

                    try
                    {
                        status = DatabaseOperationClass.ExecuteNonQuery(command);
                        if (status == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("संस्थाको परिचय सम्पादन गरिएको छ ।", false);
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                            return;
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlex.Number.ToString(), sqlex.Message), false);
                        return;
                    }
                }
            }
        }

        protected void LoadDetails()
        {
            // Reads the whole table, but only the first returned row fills the editor and the Id.
            string query = "SELECT * FROM AboutUs;";

            using (SqlCommand command = new SqlCommand(query))
            {
                try
                {
                    using (var dataTable = DatabaseOperationClass.GetDataTable(command))
                    {
                        if (dataTable.Rows.Count > 0)
                        {
                            AboutUsHtmlEditor.Text = dataTable.Rows[0]["Description"].ToString();
                            // Setting the Id here is what makes SaveButton_Click choose
                            // UpdateInfo.
                            IdHiddenField.Text = dataTable.Rows[0]["Id"].ToString();
                        }
                    }
                }
                catch (SqlException sqlex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlex.Number.ToString(), sqlex.Message), false);
                    return;
                }
            }
        }
    }
}
