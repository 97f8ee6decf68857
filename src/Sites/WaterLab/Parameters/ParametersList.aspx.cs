/*
 * Backs a grid page that lists lab parameters: its toolbar opens ParameterAddModify.aspx in a
 * window for adding or editing, and it deletes the selected row after a confirmation. The client
 * keeps the selected row's id and its system flag in hidden fields, and each handler reads them on
 * its own request. Deletion takes two steps: ConfirmBox shows a yes/no dialog, and that dialog's
 * script calls the DeleteButton_Click direct method only when the user answers yes. Edit and
 * delete both refuse rows whose flag is the text "true".
 */
namespace IxtaBex.Sites.WaterLab.Parameters
{
    using System;
    using System.Data.SqlClient;
    using Ext.Net;
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;

    public class ParametersList : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ResourceManager ResourceManger1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected Viewport Viewport1;
        protected Panel Panel1;
        protected Toolbar Toolbar1;
        protected Button AddNewButton;
        protected Button EditButton;
        protected Button DeleteButton;
        protected ToolbarSeparator ToolbarSeparator1;
        protected Button CloseButton;
        protected ToolbarFill ToolbarFill1;
        /// <summary>
        /// Holds the ParameterId of the selected grid row as text; it is cleared after a successful
        /// delete.
        /// </summary>
        protected Hidden SelectedDataIdHiddenField;
        protected Hidden IsSystemHiddenField;
        protected Hidden StatusHiddenField;
        protected Hidden FormatTypeHiddenField;
        protected ComboBox SearchComboBox;
        protected Button HelpButton;
        protected GridPanel GridPanel1;
        protected Store Store1;
        protected RowSelectionModel RowSelectionModel1;
        protected PagingToolbar PagingBar;
        protected Window AddModifyWindow;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        // Direct Click of Add New Button Event
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // Sets the window's load request to fetch the form with formType AddForm and caching
            // off, then reloads and shows the window; the form page reads formType on its first
            // load.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/WaterLab/Parameters/ParameterAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ प्यारामिटर थप्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            // Only the exact lowercase text "true" blocks editing; any other value, including an
            // empty one, lets the edit go ahead.
            if (this.IsSystemHiddenField.Value.ToString() == "true")
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला सिस्टमले दिएको प्यारामिटरलाई सम्पादन गर्न मिल्दैन ।", false, "");
                return;
            }

            string paramId = this.SelectedDataIdHiddenField.Value.ToString();

            // The selected id is written into the request parameters as selectedId, which
            // ParameterAddModify's Page_Load converts to an integer and stores before it loads the
            // row.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/WaterLab/Parameters/ParameterAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + paramId + @"'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("प्यारामिटरलाई सम्पादन गर्नुहोस");

            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            // The system check is repeated here because this direct method runs on its own
            // request, reached through the confirm dialog's script.
            if (this.IsSystemHiddenField.Value.ToString() == "true")
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला सिस्टमले दिएको प्यारामिटरलाई हटाउन मिल्दैन ।", false, "");
                return;
            }

            string RetString = string.Empty;
            string id = this.SelectedDataIdHiddenField.Value.ToString();

            if (id == null)
            {
                return;
            }
                                           
            string SQLCmd = @"DELETE FROM LabParameters WHERE ParameterId=@ParameterId;";
                                
            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                // The id is bound as the hidden field's text, for example "12".
                Cmd.Parameters.AddWithValue("@ParameterId", id);

                try
                {
                    RetString = DatabaseOperationClass.ExecuteNonQuery(Cmd);

                    if (RetString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("प्यारामिटर हटाईएको छ!", false, "");
                        // Reloading the store drops the deleted row; disabling Edit and Delete and
                        // clearing the id stop a second action against the removed row until a new
                        // row is selected.
                        X.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        this.SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(RetString, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // Server errors reach the user as the SQL error number, then " ~ ", then the
                    // message.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }
            }
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            if (this.IsSystemHiddenField.Value.ToString() == "true")
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला सिस्टमले दिएको प्यारामिटरलाई हटाउन मिल्दैन ।", false, "");
                return;
            }

            // The third argument is client script that runs when the dialog closes; only buttonId
            // 'yes' calls DeleteButton_Click, so answering no leaves the row untouched.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो प्यारामिटर हटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }
    }
}
