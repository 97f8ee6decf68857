/* Purpose: To add or edit remarks that would be entered by meter reader during reading meter */

using System;
using System.Data;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingRemarkAddModify : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The CogStar icon is registered only on full page requests, not on Ajax calls.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.CogStar);
            }
            if (!IsPostBack)
            {
                // Reads Session["UserId"] with ToString, so a session without that key throws
                // here.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                var formType = Request["formType"];
                // MeterReadingRemarksList.EditButton_Click sends "EditForm" together with
                // selectedId. Any other value, including "AddForm" or no value at all, opens the
                // add mode, where only AddNewButton is shown.
                if (formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;

                    // Convert.ToInt32 turns a missing selectedId into 0, which LoadDetails then
                    // reports as not found. Text that is not a number throws.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

                    // The active checkbox appears only in edit mode; the insert in add mode does
                    // not send IsActive.
                    IsActiveCheckBox.Hidden = false;
                   
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    RemarksTextField.Focus();
                }
            }
        }

        /// <summary>
        /// Inserts the remark with the tap-repair flag and the session user id. On "1" it resets
        /// the form and refocuses the text, so the window stays open for the next entry.
        /// </summary>
        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string errMessage = string.Empty;
            string sqlText = @"INSERT INTO MeterReadingRemarks(Remarks, IsTapRepairTopic, EntryByUserId) 
                        SELECT @Remarks, @IsTapRepairTopic, @EntryByUserId;";

            using (SqlCommand insCmd = new SqlCommand(sqlText))
            {
                insCmd.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                insCmd.Parameters.AddWithValue("@IsTapRepairTopic", IsTapRepairTopicCheckbox.Value);
                insCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    errMessage = DatabaseOperationClass.ExecuteNonQuery(insCmd);
                    if (errMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("नयाँ कैफियत थपीएको छ ।", false, "");
                        AddModifyFormPanel.Reset();

                        RemarksTextField.Focus();
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(errMessage, false, "");
                        return;
                    }                    
                }
                catch (SqlException sqlEx)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage($"{sqlEx.Number.ToString()} ~ {sqlEx.Message}", false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Rewrites the remark chosen by SelectedId. EntryDate is set to the database's GETDATE and
        /// EntryByUserId to the current user, so after an edit both show the last editor, not the
        /// creator.
        /// </summary>
        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string sqlText = string.Empty;
            string errMessage = string.Empty;

            sqlText = @"UPDATE MeterReadingRemarks SET Remarks=@Remarks, IsTapRepairTopic=@IsTapRepairTopic, IsActive=@IsActive,
                        EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                    WHERE RemarksId=@RemarksId;";
            using (SqlCommand updCmd = new SqlCommand(sqlText))
            {
                updCmd.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                updCmd.Parameters.AddWithValue("@IsTapRepairTopic", IsTapRepairTopicCheckbox.Value);
                updCmd.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                updCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                // SelectedId was set by Page_Load in edit mode. The add mode hides SaveButton, so
                // this handler belongs to the edit path.
                updCmd.Parameters.AddWithValue("@RemarksId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    errMessage = DatabaseOperationClass.ExecuteNonQuery(updCmd);
                    if (errMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("कैफियत सम्पादन गरिएको छ ।", true, "");
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(errMessage, false, "");
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage($"{sqlEx.Number.ToString()} ~ {sqlEx.Message}", false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the row chosen by SelectedId into the fields. The bit columns go through ToString
        /// and Convert.ToBoolean, which accepts "True" and "False".
        /// </summary>
        private void LoadDetails()
        {
            string sqlText = @"SELECT * FROM MeterReadingRemarks WHERE RemarksId=@RemarksId;";

            using (SqlCommand selCmd = new SqlCommand(sqlText))
            {
                selCmd.Parameters.AddWithValue("@RemarksId", Convert.ToInt32(SelectedId.Value));
                using (DataTable dt = DatabaseOperationClass.GetDataTable(selCmd))
                {
                    // When no row matches, for example after the remark was deleted or when the id
                    // is 0, an error is shown and the fields stay as they were.
                    if (dt.Rows.Count > 0)
                    {
                        RemarksTextField.Text = dt.Rows[0]["Remarks"].ToString();
                        IsTapRepairTopicCheckbox.Value = Convert.ToBoolean(dt.Rows[0]["IsTapRepairTopic"].ToString());
                        IsActiveCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage("यस कैफियतको विवरण भेटिएन !", false, "NP");
                        return;
                    }
                }
            }
        }
    }
}
