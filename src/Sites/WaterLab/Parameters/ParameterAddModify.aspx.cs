/*
 * Serves a form, opened inside the parameters list window, that either inserts a new LabParameters
 * row or edits an existing one, depending on the formType request value read on first load.
 * Page_Load reads formType and selectedId, hides the toolbar buttons that do not apply, and in
 * edit mode stores the id in SelectedId and fills the controls through LoadDetails.
 * AddNewButton_Click and SaveButton_Click are Ext.Net direct events that read the same controls,
 * bind them as SQL parameters and run an INSERT or an UPDATE. Both treat the returned string "1"
 * as success and show any other returned text, or a caught SqlException message, as an error.
 */
namespace IxtaBex.Sites.WaterLab.Parameters
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;
    
    public class ParameterAddModify : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.WebControls.SqlDataSource LabParameterCategorySqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource LabUnitsSqlDataSource;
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
        /// Holds the ParameterId being edited; it is set from the selectedId request value on first
        /// load and read back by SaveButton_Click and LoadDetails, and is left unset in add mode.
        /// </summary>
        protected Ext.Net.Hidden SelectedId;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox LabParameterCategoryComboBox;
        protected Ext.Net.Store Store1;
        protected Ext.Net.TextField ParameterNameTextField;
        protected Ext.Net.TextField ParameterNameNepaliTextField;
        protected Ext.Net.ComboBox UnitsComboBox;
        protected Ext.Net.Store UnitsStore;
        protected Ext.Net.TextField WHOValueTextField;
        protected Ext.Net.TextField NGValueTextField;
        protected Ext.Net.NumberField MinValueField;
        protected Ext.Net.NumberField MaxValueField;
        protected Ext.Net.ComboBox MonitoringFrequencyComboBox;
        /// <summary>
        /// Shown only in edit mode; the insert statement has no IsActive column, so for new rows
        /// that value is left to the table.
        /// </summary>
        protected Ext.Net.Checkbox IsActiveCheckBox;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration runs only on full page requests, not on the direct-event requests
            // the buttons send.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Ext.Net.Icon.Add);
            }

            // Setup runs once on first load; direct events post back, so the mode and the loaded
            // values are not reapplied over the user's edits.
            if (!IsPostBack)
            {
                // Requires a UserId entry in session; if it is missing, ToString throws
                // NullReferenceException before any control is set.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string formType = Request["formType"];

                // Any formType other than exactly EditForm, including none at all, opens the form
                // in add mode.
                if (formType == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    this.IsActiveCheckBox.Hidden = false;
                    // Convert.ToInt32 turns "12" into 12 and a missing selectedId into 0, while
                    // non-numeric text throws FormatException; the id must be stored before
                    // LoadDetails reads it.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadDetails();
                }
                else
                {
                    this.SaveButton.Hidden = true;
                    this.LabParameterCategoryComboBox.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string SQLCmd = string.Empty;
            string RetString = string.Empty;
            
            // INSERT ... SELECT with only parameter values inserts exactly one row built from the
            // form; ParameterId, IsActive and EntryDate are not supplied here.
            SQLCmd = @"INSERT INTO LabParameters(CategoryId, ParameterName, ParameterNameNepali, LabUnitId, WHOValue, NGValue, 
                        MinValue, MaxValue, MonitoringFrequencyId, EntryByUserId)
                    SELECT @CategoryId, @ParameterName, @ParameterNameNepali, @LabUnitId, @WHOValue, @NGValue, 
                        @MinValue, @MaxValue, @MonitoringFrequencyId, @EntryByUserId;";
                                
            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                // The three combo boxes contribute their selected item's value rather than their
                // displayed text.
                Cmd.Parameters.AddWithValue("@CategoryId", LabParameterCategoryComboBox.SelectedItem.Value);
                Cmd.Parameters.AddWithValue("@ParameterName", this.ParameterNameTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@ParameterNameNepali", this.ParameterNameNepaliTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@LabUnitId", this.UnitsComboBox.SelectedItem.Value);
                Cmd.Parameters.AddWithValue("@WHOValue", this.WHOValueTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@NGValue", this.NGValueTextField.Text.Trim());
                // MinValue and MaxValue are sent as trimmed text, which leaves conversion to the
                // column's numeric type to SQL Server.
                Cmd.Parameters.AddWithValue("@MinValue", this.MinValueField.Text.Trim());
                Cmd.Parameters.AddWithValue("@MaxValue", this.MaxValueField.Text.Trim());
                Cmd.Parameters.AddWithValue("@MonitoringFrequencyId", this.MonitoringFrequencyComboBox.SelectedItem.Value);
                // The user id is taken from session rather than from LoggedUserIdHiddenField, so
                // whatever that field posts back is not used.
                Cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    RetString = DatabaseOperationClass.ExecuteNonQuery(Cmd);
                    
                    // Success is the exact string "1"; any other return, such as "0", is shown to
                    // the user as the error text.
                    if (RetString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ प्यारामिटर थपीएको छ ।", false, "");
                        // Clearing the form and refocusing the name field lets the next parameter
                        // be entered without reopening the window; the combo selections are
                        // cleared as well.
                        this.AddModifyFormPanel.Reset();
                        this.ParameterNameTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(RetString, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string SQLCmd = string.Empty;
            string RetString = string.Empty;

            // Overwrites every editable column and also replaces EntryByUserId and EntryDate with
            // the current user and the server time, so the row records its last editor rather than
            // its creator.
            SQLCmd = @"UPDATE LabParameters SET CategoryId=@CategoryId, ParameterName=@ParameterName, ParameterNameNepali=@ParameterNameNepali, 
                        LabUnitId=@LabUnitId, WHOValue=@WHOValue, NGValue=@NGValue, MinValue=@MinValue, MaxValue=@MaxValue, 
                        MonitoringFrequencyId=@MonitoringFrequencyId, EntryByUserId=@EntryByUserId, EntryDate=GETDATE(), IsActive=@IsActive
                    WHERE ParameterId=@ParameterId;";
                                
            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                Cmd.Parameters.AddWithValue("@CategoryId", LabParameterCategoryComboBox.SelectedItem.Value);
                Cmd.Parameters.AddWithValue("@ParameterName", this.ParameterNameTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@ParameterNameNepali", this.ParameterNameNepaliTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@LabUnitId", this.UnitsComboBox.SelectedItem.Value);
                Cmd.Parameters.AddWithValue("@WHOValue", this.WHOValueTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@NGValue", this.NGValueTextField.Text.Trim());
                Cmd.Parameters.AddWithValue("@MinValue", this.MinValueField.Text.Trim());
                Cmd.Parameters.AddWithValue("@MaxValue", this.MaxValueField.Text.Trim());
                Cmd.Parameters.AddWithValue("@MonitoringFrequencyId", this.MonitoringFrequencyComboBox.SelectedItem.Value);
                Cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                // The checkbox value binds as IsActive, so a parameter can be deactivated here
                // without being deleted.
                Cmd.Parameters.AddWithValue("@IsActive", this.IsActiveCheckBox.Value);
                // SelectedId comes back from the client on this request; ToString binds it as
                // text, for example "12", which SQL Server compares with ParameterId.
                Cmd.Parameters.AddWithValue("@ParameterId", this.SelectedId.Value.ToString());

                try
                {
                    RetString = DatabaseOperationClass.ExecuteNonQuery(Cmd);
                   
                    if (RetString == "1")
                    {
                        // The edit path passes true where the add path passes false, and it does
                        // not reset the form.
                        MessageBoxClass.ShowInformationMessage("प्यारामिटर विवरण सम्पादन गरीएको छ ।", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(RetString, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
        }

        protected void LoadDetails()
        {
            // Returns without querying when no id has been stored.
            if (this.SelectedId.Value == null)
            {
                return;
            }

            string SQLCmd = "SELECT * FROM LabParameters WHERE ParameterId=@ParameterId;";

            using (SqlCommand Cmd = new SqlCommand(SQLCmd))
            {
                Cmd.Parameters.AddWithValue("@ParameterId", this.SelectedId.Value);

                try
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(Cmd))
                    {
                        // An id with no matching row, such as 0 from a missing selectedId, leaves
                        // the form blank and shows no message.
                        if (dt.Rows.Count > 0)
                        {
                            // Setting SelectedItem.Value preselects the combo by value, so the
                            // stored CategoryId text must match a value in the combo's store.
                            LabParameterCategoryComboBox.SelectedItem.Value = dt.Rows[0]["CategoryId"].ToString();
                            this.ParameterNameTextField.Text = dt.Rows[0]["ParameterName"].ToString();
                            this.ParameterNameNepaliTextField.Text = dt.Rows[0]["ParameterNameNepali"].ToString();
                            this.UnitsComboBox.SelectedItem.Value = dt.Rows[0]["LabUnitId"].ToString();
                            this.WHOValueTextField.Text = dt.Rows[0]["WHOValue"].ToString();
                            this.NGValueTextField.Text = dt.Rows[0]["NGValue"].ToString();
                            this.MinValueField.Text = dt.Rows[0]["MinValue"].ToString();
                            this.MaxValueField.Text = dt.Rows[0]["MaxValue"].ToString();
                            this.MonitoringFrequencyComboBox.SelectedItem.Value = dt.Rows[0]["MonitoringFrequencyId"].ToString();
                            // A bit column's ToString gives "True" or "False", which
                            // Convert.ToBoolean parses back into the checkbox value.
                            this.IsActiveCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Only SqlException is caught; the message puts the server error number first,
                    // so error 208 shows as "208 ~ " followed by the server text.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }
            }
        }
    }
}
