/*
 * Serves the add/edit form for LabUnits rows, which the units list opens in a window with formType
 * and selectedId request values. On first load Page_Load picks the mode and hides the buttons that
 * do not apply; for editing it also stores the UnitId and fills the two name fields and the active
 * flag through LoadDetails. AddNewButton_Click inserts a unit from the two names and the session
 * user, and SaveButton_Click updates the row whose id is in SelectedId. Both treat the returned
 * string "1" as success and show any other return, or a caught SqlException, as an error message.
 */
namespace IxtaBex.Sites.WaterLab.Units
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;
    
    public class UnitAddModify : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.Button AddNewButton;
        protected Ext.Net.Button ResetButton;
        protected Ext.Net.Hidden ButtonClicked;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        /// <summary>
        /// Holds the UnitId in edit mode; SaveButton_Click and LoadDetails convert it back to an
        /// integer.
        /// </summary>
        protected Ext.Net.Hidden SelectedId;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.TextField UnitNameTextField;
        protected Ext.Net.TextField UnitNameNepaliTextField;
        protected Ext.Net.Checkbox IsActiveCheckBox;
        protected Ext.Net.KeyMap KeyMapId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Icons are registered only on full page requests and skipped for direct-event
            // requests.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Ext.Net.Icon.Add);
            }

            // Runs only on first load, so button clicks, which post back, do not reload the row
            // over the user's changes.
            if (!IsPostBack)
            {
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string formType = Request["formType"];

                if (formType == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    // Stored before LoadDetails because that method reads the id from this field;
                    // "7" becomes 7 and a missing value becomes 0.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // The active flag is shown only when editing, because the insert does not set
                    // IsActive.
                    this.IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    this.SaveButton.Hidden = true;
                    this.UnitNameTextField.Focus();

                }
            }
        }

        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string SQLCmd = string.Empty;
            string RetString = string.Empty;
            
            // Inserts a single row built from parameters; IsActive and EntryDate are not given
            // here.
            SQLCmd = @"INSERT INTO LabUnits(UnitName, UnitNameNepali, EntryByUserId) SELECT @UnitName, @UnitNameNepali, @EntryByUserId;";
                                
            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                Cmd.Parameters.AddWithValue("@UnitName", this.UnitNameTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@UnitNameNepali", this.UnitNameNepaliTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
    
                try
                {
                    RetString = DatabaseOperationClass.ExecuteNonQuery(Cmd);
                    
                    if (RetString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ ईकाइ थपीएको छ ।", false, "");
                        // Resetting clears both name fields so that another unit can be entered in
                        // the same window.
                        this.AddModifyFormPanel.Reset();
                        this.UnitNameTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(RetString, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // Server errors show as number, then " ~ ", then message, so error 2627
                    // appears as "2627 ~ " followed by the server text.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string SQLCmd = string.Empty;
            string RetString = string.Empty;
            
            // Besides the names and the active flag, the update stamps the current session user
            // and the server time, replacing whatever the insert recorded.
            SQLCmd = @"UPDATE LabUnits SET UnitName=@UnitName, UnitNameNepali=@UnitNameNepali, IsActive=@IsActive, 
                        EntryByUserId=@EntryByUserId, EntryDate=GETDATE()   
                    WHERE UnitId=@UnitId;";
                                
            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                Cmd.Parameters.AddWithValue("@UnitName", this.UnitNameTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@UnitNameNepali", this.UnitNameNepaliTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@IsActive", this.IsActiveCheckBox.Value);
                Cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                // Convert.ToInt32 accepts the posted-back id whether it arrives as a number or as
                // numeric text such as "7".
                Cmd.Parameters.AddWithValue("@UnitId", Convert.ToInt32(this.SelectedId.Value));

                try
                {
                    RetString = DatabaseOperationClass.ExecuteNonQuery(Cmd);
                   
                    if (RetString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ईकाइको विवरण सम्पादन गरिएको छ ।", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(RetString, false, "");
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

        /// <summary>
        /// Has no try/catch, so a SqlException raised by the query propagates out through
        /// Page_Load.
        /// </summary>
        private void LoadDetails()
        {
            string SQLCmd = "SELECT * FROM LabUnits WHERE UnitId=@UnitId;";

            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                Cmd.Parameters.AddWithValue("@UnitId", Convert.ToInt32(this.SelectedId.Value));

                using (DataTable dt = DatabaseOperationClass.GetDataTable(Cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        this.UnitNameTextField.Text = dt.Rows[0]["UnitName"].ToString();
                        this.UnitNameNepaliTextField.Text = dt.Rows[0]["UnitNameNepali"].ToString();
                        // The bit column reads as "True" or "False", which Convert.ToBoolean turns
                        // back into the checkbox value.
                        this.IsActiveCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        // A missing row, for example id 0 from an absent selectedId, is reported
                        // as an error instead of leaving a silently empty form.
                        MessageBoxClass.ShowErrorMessage("यस ईकाइको विवरण भेटिएन !", false, "NP");   
                    }
                }
            }
        }
    }
}
