/*
 * Page code for assigning attendance shifts to a staff member over ranges of day numbers, where
 * each new range starts the day after the staff's latest saved end day. Choosing a staff member,
 * saving and removing all follow one refresh sequence: rebind the grid to that staff's rows in
 * ShiftsManagementView, call GetMaxDate to prefill the start day, then clear and focus the end-day
 * field. Save and remove also keep the IsLastRecord flag in ShiftsManagement updated for the
 * staff's rows. Each step reads the staff from StaffsComboBox, so a staff must be selected first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Attendance
{
    public partial class SmartShiftManagement : IxtaBex.ApplicationLogic.BasePageClass
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first request is the logged-in user's id copied from session into the
            // hidden field, so this needs Session["UserId"] already set.
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
            }
        }



        protected void StaffsComboBox_Select(object sender, DirectEventArgs e)
        {
            // An empty selected value skips the refresh, so the grid and day fields keep their
            // previous contents.
            if (StaffsComboBox.SelectedItem.Value != "")
            {
                // The parameterized StaffId filter is set again on every refresh, which keeps the
                // grid limited to the selected staff after each postback.
                ShiftsManagementSqlDataSource.SelectCommand = @"SELECT * FROM ShiftsManagementView 
                                                                                WHERE StaffId=@StaffId;";
                ShiftsManagementSqlDataSource.SelectParameters.Clear();
                ShiftsManagementSqlDataSource.SelectParameters.Add("StaffId", StaffsComboBox.SelectedItem.Value);
                ShiftsManagementStore.DataBind();

                // The start day must be recomputed before the end-day field is cleared, because
                // the next range has to continue from this staff's saved ranges.
                GetMaxDate(StaffsComboBox.SelectedItem.Value);
                DateToField.Clear();
                DateToField.Focus();
            }
        }



        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // The checks run in order and only the first one that fails shows a message; day
            // numbers must be below 33, so at most 32, and the start day may equal the end day but
            // may not be greater.
            if (StaffsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowStaffNameEmptyMessage();
            }
            else if (ShiftComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सिफ्टको नाम छान्नुहोस् ।", false, "");
            }
            else if (DateToField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया गते हाल्नुहोस् ।", false, "");
            }
            else if (Convert.ToInt32(DateFromField.Text) >= 33 || Convert.ToInt32(DateToField.Text) >= 33)
            {
                MessageBoxClass.ShowWarningMessage("गते ३२ भन्दा माथिको राख्न मिल्दैन ।", false, "");
            }
            else if (Convert.ToInt32(DateFromField.Text) > Convert.ToInt32(DateToField.Text))
            {
                MessageBoxClass.ShowWarningMessage("गते देखि गते सम्म भन्दा कम हुनुपर्दछ ।", false, "");
            }
            else
            {
                // Both statements run in one batch: every existing row for the staff has
                // IsLastRecord cleared, and then the new range is inserted.
                string strSql = (@"UPDATE ShiftsManagement SET IsLastRecord=0 WHERE StaffId=@StaffId; 
                            INSERT INTO ShiftsManagement(StaffId, ShiftId, DateFrom, DateTo, EntryByUserId) 
                            SELECT @StaffId, @ShiftId, @DateFrom, @DateTo, @EntryByUserId;");
                using (SqlCommand cmd = new SqlCommand(strSql))
                {
                    cmd.Parameters.AddWithValue("@StaffId", StaffsComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@ShiftId", ShiftComboBox.SelectedItem.Value);

                    cmd.Parameters.AddWithValue("@DateFrom", DateFromField.Text);
                    cmd.Parameters.AddWithValue("@DateTo", DateToField.Text);

                    // The entering user comes from session here and not from the hidden field set
                    // in Page_Load.
                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    try
                    {
                        DatabaseOperationClass.ExecuteNonQuery(cmd);

                        // After a successful insert the grid is rebound, so the new row shows and
                        // the start day moves past the new end day.
                        ShiftsManagementSqlDataSource.SelectCommand = @"SELECT * FROM ShiftsManagementView 
                                                                    WHERE StaffId=@StaffId;";
                        ShiftsManagementSqlDataSource.SelectParameters.Clear();
                        ShiftsManagementSqlDataSource.SelectParameters.Add("StaffId", StaffsComboBox.SelectedItem.Value);
                        ShiftsManagementStore.DataBind();

                        GetMaxDate(StaffsComboBox.SelectedItem.Value);
                        DateToField.Clear();
                        DateToField.Focus();
                    }
                    catch (SqlException sqlErr)
                    {
                        // If the database rejects the batch, its message is shown and the form
                        // fields are left as they were.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlErr.Message, false, "");
                        return;
                    }
                }
            }
        }



        /// <summary>
        /// A client script can call this directly, passing the id of the grid row to delete.
        /// </summary>
        [DirectMethod]
        public void RemoveShifts(string selectedId)
        {
            // After the delete, IsLastRecord is set again on the staff's row with the highest
            // ShiftManagementId, so the newest remaining row carries the flag.
            string strSql = (@"DELETE FROM ShiftsManagement WHERE ShiftManagementId=@ShiftManagementId;
                            UPDATE ShiftsManagement SET IsLastRecord=1 
                            WHERE ShiftManagementId = (SELECT MAX(ShiftManagementId) FROM ShiftsManagement WHERE StaffId=@StaffId);");
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                cmd.Parameters.AddWithValue("@ShiftManagementId", selectedId);
                // The staff id comes from the combo box and not from the deleted row, so the flag
                // update applies to whichever staff is selected at that moment.
                cmd.Parameters.AddWithValue("@StaffId", StaffsComboBox.SelectedItem.Value);
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                    ShiftsManagementSqlDataSource.SelectCommand = @"SELECT * FROM ShiftsManagementView 
                                                                    WHERE StaffId=@StaffId;";
                    ShiftsManagementSqlDataSource.SelectParameters.Clear();
                    ShiftsManagementSqlDataSource.SelectParameters.Add("StaffId", StaffsComboBox.SelectedItem.Value);
                    ShiftsManagementStore.DataBind();

                    // Removing the row with the highest end day moves the prefilled start day
                    // back, for example from 21 to 11 if the remaining maximum end day is 10.
                    GetMaxDate(StaffsComboBox.SelectedItem.Value);
                    DateToField.Clear();
                    DateToField.Focus();
                }
                catch (SqlException sqlErr)
                {
                    MessageBoxClass.ShowErrorMessage(sqlErr.Message, true, "NP");
                    return;
                }
            }
        }



        /// <summary>
        /// The parameter holds a staff id; the method writes the next free start day into
        /// DateFromField and returns nothing.
        /// </summary>
        protected void GetMaxDate(string userId)
        {
            string returnValue;

            string strSql = "SELECT MAX(DateTo) FROM ShiftsManagement WHERE StaffId=@StaffId;";
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                cmd.Parameters.AddWithValue("@StaffId", userId);
                try
                {
                    returnValue = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // With no rows for the staff, MAX gives no value and the string is empty, so
                    // the first range starts at day 1.
                    if (returnValue == "")
                    {
                        returnValue = "1";
                    }
                    else
                    {
                        // Otherwise the start day is one past the highest saved end day; for
                        // example, a maximum of 15 gives 16.
                        returnValue = (Convert.ToInt32(returnValue) + 1).ToString();
                    }
                }
                catch (SqlException sqlErr)
                {
                    // On a database error the method returns early and DateFromField keeps its
                    // previous text.
                    MessageBoxClass.ShowErrorMessage(sqlErr.Message, true, "NP");
                    return;
                }
            }
            DateFromField.Text = returnValue.ToString();
        }
    }
}
