/*
 * Keeps one rich-text description in the PastCommittee table editable through a single HTML
 * editor. On first load, LoadDetails copies the first returned row's Description and Id into the
 * editor and IdHiddenField. SaveButton_Click then inserts when the hidden Id is empty and
 * otherwise updates the row with that Id. After a successful insert, LoadDetails runs again to
 * pick up the new Id, so the next save updates instead of adding a second row. Both write paths
 * stamp EntryByUserId from the session and report every outcome through MessageBoxClass.
 */
using System;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using System.Data;



namespace IxtaBex.Sites.MobileApps
{
    public partial class PastCommittee : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Loading only on the first request keeps postbacks from overwriting what the user has
            // typed in the editor.
            if (!IsPostBack)
            {
                // Session["UserId"] must already be set, because ToString on a missing entry
                // throws.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                LoadDetails();
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // The hidden Id decides the path: an empty Id means no row has been loaded or created
            // yet.
            if (IdHiddenField.Text=="")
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
            // Only text that trims to exactly "<br>" is rejected as empty; anything else is stored
            // as written, HTML markup included.
            if (DescriptionHtmlEditor.Text.Trim()=="<br>")
            {
                MessageBoxClass.ShowWarningMessage("कृपया भू.पू. संचालक समितिमा केहि शब्द लेख्नुहोस् ।", false, "");
                return;
            }

            string returnValue = String.Empty;

            // The insert sets only Description and EntryByUserId; every other column takes what
            // the table supplies.
            string countString = @"INSERT INTO PastCommittee(Description, EntryByUserId)
                            SELECT @Description, @EntryByUserId;";
            using (SqlCommand cmd = new SqlCommand(countString))
            {
                cmd.Parameters.AddWithValue("@Description", DescriptionHtmlEditor.Text);
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    returnValue = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // If the return is not "1", it is shown as the error and LoadDetails is
                    // skipped. IdHiddenField then stays empty, so the next save tries another
                    // insert.
                    if (returnValue == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("भू.पू. संचालक समिति दाखीला गरीएको छ ।", false, "");
                        // Reloading puts the stored row's Id into IdHiddenField, which turns the
                        // next SaveButton_Click into an update.
                        LoadDetails();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(returnValue, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown as the error number and message joined by " ~ ".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        protected void UpdateInfo()
        {
            if (DescriptionHtmlEditor.Text.Trim() == "<br>")
            {
                MessageBoxClass.ShowWarningMessage("कृपया भू.पू. संचालक समितिमा केहि शब्द लेख्नुहोस् ।", false, "");
                return;
            }
            
                string returnValue = String.Empty;

                string countString = @"UPDATE PastCommittee SET Description=@Description, EntryByUserId=@EntryByUserId, EntryDate=@EntryDate
                            WHERE Id=@Id;";
                using (SqlCommand cmd = new SqlCommand(countString))
                {
                    cmd.Parameters.AddWithValue("@Description", DescriptionHtmlEditor.Text);
                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    // DateTime.Today holds the date with a midnight time, so EntryDate records
                    // only the day of the last edit.
                    cmd.Parameters.AddWithValue("@EntryDate", DateTime.Today);
                    
                    // The row changed is the one whose Id LoadDetails placed in the hidden field.
                    cmd.Parameters.AddWithValue("@Id", IdHiddenField.Value.ToString());

                    try
                    {
                        returnValue = DatabaseOperationClass.ExecuteNonQuery(cmd);
                        // The editor already shows the saved text, so no reload follows a
                        // successful update.
                        if (returnValue == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("भू.पू. संचालक समिति सम्पादन गरिएको छ ।", false, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(returnValue, false, "");
                            return;
                        }
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        return;
                    }
                }
           
        }

        protected void LoadDetails()
        {

            // All rows are read, but only the first one returned is used, so the page edits a
            // single description.
            string countString = "SELECT * FROM PastCommittee;";
            using (SqlCommand cmd = new SqlCommand(countString))
            {
                try
                {

                    using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        // When the table is empty, the editor and IdHiddenField are left as they
                        // are, and the first save inserts.
                        if (dtbl.Rows.Count>0)
                        {
                            DescriptionHtmlEditor.Text = dtbl.Rows[0]["Description"].ToString();
                            IdHiddenField.Text = dtbl.Rows[0]["Id"].ToString();
                        }
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }

         
        }

    }
}
