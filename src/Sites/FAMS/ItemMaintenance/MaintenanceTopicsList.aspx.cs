/*
 * Lists maintenance topics in a grid and lets the user add or edit one through a child window, or
 * delete one after a confirm prompt. The selected row id travels in SelectedDataIdHiddenField:
 * Edit and ConfirmBox return early when it is empty. The prompt's yes branch calls
 * DeleteButton_Click, which removes the row outright rather than flagging it.
 */
using System;
using System.Data.SqlClient;

namespace IxtaBex.Sites.FAMS.ItemMaintenance
{
    public class MaintenanceTopicsList : ApplicationLogic.BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManger1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button AddNewButton;
        protected Ext.Net.ToolTip ToolTip1;
        protected Ext.Net.Button EditButton;
        protected Ext.Net.ToolTip ToolTip2;
        protected Ext.Net.Button DeleteButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.ToolbarFill ToolbarFill1;
        protected Ext.Net.Hidden SelectedDataIdHiddenField;
        protected Ext.Net.Hidden IsSystemDefaultHiddenField;
        protected Ext.Net.Hidden StatusHiddenField;
        protected Ext.Net.Hidden FormatTypeHiddenField;
        protected Ext.Net.Button HelpButton;
        protected Ext.Net.GridPanel GridPanel1;
        protected Ext.Net.Store Store1;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.PagingToolbar PagingBar;
        protected Ext.Net.KeyMap KeyMapId;
        protected Ext.Net.Window AddModifyWindow;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Focus is set on every request, postbacks included.
            AddNewButton.Focus();
        }

        protected void AddNewButton_Click()
        {
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/FAMS/ItemMaintenance/MaintenanceTopicAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ मर्मत शीर्षक थप्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string selID = SelectedDataIdHiddenField.Value.ToString();
            // The id is escaped so that it stays inside the single-quoted JavaScript literal; the
            // child page converts it to an integer.
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/FAMS/ItemMaintenance/MaintenanceTopicAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selID) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("मर्मत शीर्षकलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            string query;
            string returnMessage = String.Empty;
            string selID = SelectedDataIdHiddenField.Value.ToString();

            if (selID == null)
                return;

            // A hard delete: the row is removed from MaintenanceTopics, not marked.
            query = "DELETE FROM MaintenanceTopics WHERE MaintenanceTopicId=@MaintenanceTopicId;";

            using (SqlCommand sqlCommand = new SqlCommand(query))
            {
                sqlCommand.Parameters.AddWithValue("@MaintenanceTopicId", selID);

                try
                {
                    // The helper returns the string "1" on success; any other string is shown as
                    // error text.
                    returnMessage = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                    if (returnMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("मर्मत शीर्षकलाई सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");
                        // On success the client store reloads and the edit and delete buttons are
                        // disabled, since nothing is selected any more. The hidden id is cleared
                        // to match.
                        Ext.Net.ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); DeleteButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(returnMessage, false, "");
                        return;
                    }

                }
                catch (SqlException ex)
                {
                    // A SQL failure is shown as its error number and message joined by a tilde.
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");

                }
            }
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            string selID = SelectedDataIdHiddenField.Value.ToString();
            if (String.IsNullOrEmpty(selID))
                return;

            // Choosing yes calls DeleteButton_Click as a direct method, and the following block
            // clears the selected id on the client.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो मर्मत शीर्षकलाई मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        /// <summary>
        /// This direct method lets client script open the add window just as the toolbar button
        /// does.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }


        [Ext.Net.DirectMethod]
        public void Edit()
        {
            string selID = SelectedDataIdHiddenField.Value.ToString();
            // Edit checks for a selection here because EditButton_Click itself does not.
            if (String.IsNullOrEmpty(selID))
                return;

            EditButton_Click();
        }
    }
}
