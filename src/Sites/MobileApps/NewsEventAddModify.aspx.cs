/*
 * Adds a notice or edits an existing one, depending on the formType request value. In add mode the
 * row is inserted into Notices. On success, a push message with the title and description goes to
 * the topics returned by DataExtractionClass.GetFirebaseNoticeTopics. In edit mode the Id comes
 * from the selectedId request value and LoadDetails fills the form; the save then rewrites the
 * row, including its active flag. Both writes treat a status string of "1" from ExecuteNonQuery as
 * success and show any other value as an error.
 */
using System;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Net;
using System.Text;
using System.IO;
using Newtonsoft.Json;

namespace IxtaBex.Sites.MobileApps
{
    public partial class NewsEventAddModify : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page requests; Ajax direct events skip it.
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.Add);
            }
            if (!IsPostBack)
            {
                LoggedUserIdHF.Value = Session["UserId"].ToString();
                string formType = Request["formType"];

                // Any formType other than "EditForm", including none, opens the add form with the
                // Save button hidden.
                if (formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0, which LoadDetails then
                    // reports as not found; a non-numeric value throws FormatException.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

                    IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    DateTextField.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string status = string.Empty;

            string query = @"INSERT INTO Notices(NoticeDate, Title, Description, EntryByUserId) 
                        SELECT @NoticeDate, @Title, @Description, @EntryByUserId;";

            using (SqlCommand command = new SqlCommand(query))
            {
                // The date is sent to the database as the trimmed text of the field, not as a
                // parsed DateTime.
                command.Parameters.AddWithValue("@NoticeDate", DateTextField.Text.Trim());
                command.Parameters.AddWithValue("@Title", TitleTextField.Text.Trim());
                command.Parameters.AddWithValue("@Description", DescriptionField.Text.Trim());
                command.Parameters.AddWithValue("@EntryByUserId", LoggedUserIdHF.Value.ToString());

                try
                {
                    status = DatabaseOperationClass.ExecuteNonQuery(command);
                    if (status == "1")
                    {
                        string firebaseTopics = DataExtractionClass.GetFirebaseNoticeTopics();
                        // The push is sent only after the insert succeeds. A WebException from it
                        // is swallowed, so a failed push still shows the success message and
                        // resets the form, and the notice stays saved.
                        try
                        {
                            PushNotification(TitleTextField.Text.Trim(), DescriptionField.Text.Trim(), firebaseTopics);
                        }
                        catch (WebException)
                        {
                        }

                        MessageBoxClass.ShowInformationMessage("नयाँ सुचना थपिएको छ ।", false);
                        AddModifyFormPanel.Reset();
                        DateTextField.Focus();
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

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string status = string.Empty;

            // EntryDate is set by GETDATE() on the database server, and EntryByUserId is replaced
            // by the user saving the edit.
            string query = @"UPDATE Notices SET NoticeDate=@NoticeDate, Title=@Title, 
                    Description=@Description, EntryByUserId=@EntryByUserId,                     
                    IsActive=@IsActive, EntryDate=GETDATE() 
                        WHERE Id=@Id;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@NoticeDate", DateTextField.Text.Trim());
                command.Parameters.AddWithValue("@Title", TitleTextField.Text.Trim());
                command.Parameters.AddWithValue("@Description", DescriptionField.Text.Trim());
                command.Parameters.AddWithValue("@EntryByUserId", LoggedUserIdHF.Value.ToString());
                // The checkbox is hidden in add mode, so IsActive is written from this page only
                // when editing.
                command.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                command.Parameters.AddWithValue("@Id", Convert.ToInt32(SelectedId.Value));

                try
                {
                    status = DatabaseOperationClass.ExecuteNonQuery(command);
                    if (status == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("सुचना सम्पादन गरिएको छ ।", true);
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

        private void LoadDetails()
        {
            string query = "SELECT * FROM Notices WHERE Id=@Id;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@Id", Convert.ToInt32(SelectedId.Value));

                using (var dataTable = DatabaseOperationClass.GetDataTable(command))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        DateTextField.Text = dataTable.Rows[0]["NoticeDate"].ToString();
                        TitleTextField.Text = dataTable.Rows[0]["Title"].ToString();
                        DescriptionField.Text = Convert.ToString(dataTable.Rows[0]["Description"].ToString());
                        // IsActive text such as "True" converts directly; a NULL arrives as an
                        // empty string, which Convert.ToBoolean rejects with a FormatException.
                        IsActiveCheckBox.Value = Convert.ToBoolean(dataTable.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        // Reached for an Id with no row, including the 0 produced when selectedId
                        // is missing.
                        MessageBoxClass.ShowErrorMessage("यस सुचनाको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }

        /// <summary>
        /// Posts a JSON message to the URL in the PushMessageUrl app setting, addressed to a topic
        /// built from firebaseTopics; for "notices" the target is "/topics/notices". The
        /// notification carries the title and description, badge 1 and the sound name "opennews".
        /// </summary>
        private void PushNotification(string title, string description, string firebaseTopics) 
        {
            var request = WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["PushMessageUrl"]);
            request.Method = "post";
            request.Headers.Add(string.Format("Authorization: key={0}", "YOUR_FCM_SERVER_KEY"));
            request.Headers.Add(string.Format("Sender: id={0}", "YOUR_FCM_SENDER_ID"));
            request.ContentType = "application/json";

            var data = new
            {
                to = string.Format("/topics/{0}", firebaseTopics),
                priority = "high",
                content_available = true,
                notification = new
                {
                    body = description,
                    title = title,
                    badge = 1,
                    sound = "opennews"
                }
            };

            var serializer = JsonConvert.SerializeObject(data).ToString();
            var json = Encoding.UTF8.GetBytes(serializer);
            // ContentLength must be the UTF-8 byte count, not the string length, because
            // Devanagari characters take several bytes each.
            request.ContentLength = json.Length;
            using (var dataStream = request.GetRequestStream())
            {
                dataStream.Write(json, 0, json.Length);
                // GetResponse sends the body and waits for the reply; an error status is raised as
                // a WebException, which AddNewButton_Click catches.
                using (var tResponse = request.GetResponse())
                {
                    using (var dataStreamResponse = tResponse.GetResponseStream())
                    {
                        if (dataStreamResponse != null)
                            using (var tReader = new System.IO.StreamReader(dataStreamResponse))
                            {
                                String sResponseFromServer = tReader.ReadToEnd();
                            }
                    }
                }
            }
        }
    }
}
