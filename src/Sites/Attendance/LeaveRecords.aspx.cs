/*
 * Manages leave records for one staff member within one fiscal year. On first load it fills the BS
 * date fields with the server date and puts the session user id in a hidden field. Save runs
 * SaveButton_Click, which converts the BS date to AD, checks the staff and leave name, inserts a
 * row and reloads the grid. RemoveLeaveRecord deletes a row by id and reloads the grid. LoadGrid
 * filters by the currently selected fiscal year and staff, so both combos need selections first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Attendance
{
    public partial class LeaveRecords : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks keep the date the user typed instead of
            // resetting it to today.
            if (!IsPostBack)
            {
                DateTime _serverDateTime = DataExtractionClass.GetServerDate();
                // The time of day is dropped before the server date is converted to BS.
                LoadCurrentNepaliDate(_serverDateTime.Date);
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                FiscalYearsComboBox.Focus();
            }
        }

        protected void StaffsComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // The grid is filtered by the newly chosen staff member and the fiscal year already
            // selected.
            LoadGrid();
        }

        protected void SaveButton_Click()
        {
            string _dateAD;
            string _dateBS;
            string _returnResult = string.Empty;

            _dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            // An empty string from the converter is the sign of an invalid BS date, and the staff
            // and name checks run only once the date is valid.
            if (_dateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
            }
            else
            {
                _dateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                // Empty selected text is taken to mean that no staff member has been chosen.
                if(StaffsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया कर्मचारी छान्नुहोस् ।", false, "StaffsComboBox");
                }
                else if (LeaveNameTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया विदाको नाम हाल्नुहोस् ।", false, "LeaveNameTextField");
                }
                else
                {


                    SqlCommand cmd;
                    // INSERT ... SELECT with bound parameters adds a single row and never
                    // concatenates user text into the SQL.
                    string sqlStr = @"INSERT INTO AttendanceLeaveRecords(FiscalYearId, StaffId, DateAD, DateBS, LeaveName, EntryByUserId) 
                            SELECT @FiscalYearId, @StaffId, @DateAD, @DateBS, @LeaveName, @EntryByUserId;";


                    cmd = new SqlCommand(sqlStr);
                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@StaffId", StaffsComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(_dateAD));
                    cmd.Parameters.AddWithValue("@DateBS", _dateBS);
                    cmd.Parameters.AddWithValue("@LeaveName", LeaveNameTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    try
                    {
                        _returnResult = DatabaseOperationClass.ExecuteNonQuery(cmd);
                        // The result is compared as text: "1" counts as success, and any other
                        // returned text is shown to the user as the error.
                        if (_returnResult == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("विदाको विवरण थपीएको छ ।", false, "");
                            FiscalYearsComboBox.Focus();
                            // Fiscal year, staff and date stay as they are, so the reload below
                            // uses the same filter.
                            LeaveNameTextField.Clear();
                            LoadGrid();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(_returnResult, false, "");
                            return;
                        }
                    }
                    catch (SqlException sql)
                    {
                        // Shows the SQL error number and message joined by " ~ ".
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sql.Number.ToString(), sql.Message), false, "");
                        return;
                    }
                    finally
                    {
                        // The command is created before the try block, so it is disposed after a
                        // success, an early return or a SqlException.
                        if (cmd != null)
                            cmd.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Client-callable; selectedId is bound as the AttendanceLeaveRecordId of the row to
        /// delete.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void RemoveLeaveRecord(string selectedId)
        {
            SqlCommand cmd;
            string sqlStr = @"DELETE FROM AttendanceLeaveRecords WHERE AttendanceLeaveRecordId=@AttendanceLeaveRecordId;";


            cmd = new SqlCommand(sqlStr);
            cmd.Parameters.AddWithValue("@AttendanceLeaveRecordId", selectedId);

            try
            {
                // The return value is ignored, so the removed message and the reload follow even
                // when no row matched.
                DatabaseOperationClass.ExecuteNonQuery(cmd);
                MessageBoxClass.ShowInformationMessage("विदाको विवरण हटाईएको छ ।", false, "");
                LoadGrid();
            }
            catch (SqlException sql)
            {
                MessageBoxClass.ShowErrorMessage(sql.Message, true, "NP");
                return;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
        }

        /// <summary>
        /// Client-side entry point that runs the same validation and insert path as the button.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] splitedDate = new string[3];
            string fullDateBS = FormProcessingClass.ConvertToNepaliDate(englishDate);
            // The converter's result is read as year/month/day, split into at most three parts:
            // "2080/05/12" gives year 2080, month 05 and day 12.
            splitedDate = fullDateBS.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = splitedDate[2];
            NepaliDateBSMonth.Text = splitedDate[1];
            NepaliDateBSYear.Text = splitedDate[0];
        }

        protected void LoadGrid()
        {
            LeaveRecordSqlDataSource.SelectCommand = @"SELECT * FROM AttendanceLeaveRecords 
                                                                    WHERE FiscalYearId=@FiscalYearId AND StaffId=@StaffId 
                                                                    ORDER BY DateAD;";
            // Clearing first stops parameters from piling up across repeated LoadGrid calls.
            LeaveRecordSqlDataSource.SelectParameters.Clear();
            LeaveRecordSqlDataSource.SelectParameters.Add("FiscalYearId", Convert.ToString(FiscalYearsComboBox.SelectedItem.Value));
            LeaveRecordSqlDataSource.SelectParameters.Add("StaffId", Convert.ToString(StaffsComboBox.SelectedItem.Value));

            // Rebinding the store runs the select again with the new parameter values.
            LeaveStore.DataBind();
        }
    }
}
