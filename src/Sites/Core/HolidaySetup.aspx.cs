/*
 * Adds and removes holidays per fiscal year. On first load the Nepali (BS) date fields are filled
 * with the converted server date. Picking a fiscal year rebinds the grid, and the client-callable
 * Save and RemoveHoliday methods insert or delete HolidaySetups rows. Each successful insert or
 * delete ends with LoadGrid, which rebinds HolidayStore through HolidaySqlDataSource filtered by
 * the selected fiscal year. The database layer returns a string: "1" is handled as success, and
 * any other text is shown to the user as an error.
 */
using System;
using System.Web;
using System.Web.UI;

using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;

using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.Core
{
    public partial class HolidaySetup : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so later postbacks don't reset the date fields back
            // to today.
            if (!IsPostBack)
            {
                // .Date drops the time part before conversion, so only the calendar day of the
                // server date is shown.
                DateTime serverDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(serverDate.Date);
                // Throws if the session has no UserId. Inserts take EntryByUserId from the session.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Focus starts on the fiscal year because the grid stays empty until a year is
                // selected.
                FiscalYearsComboBox.Focus();
            }
        }

        /// <summary>
        /// Each selection rebinds the grid to the chosen year's holidays.
        /// </summary>
        protected void FiscalYearsComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadGrid();     
        }

        /// <summary>
        /// Validates the BS date and the holiday name, then inserts one row. Validation stops at
        /// the first failure and focuses the offending field. It takes no event arguments and is
        /// reached through the Save direct method.
        /// </summary>
        protected void SaveButton_Click()
        {
            string sqlInsertCommand, bsDate;
            string result = string.Empty;
            // Arguments go in month, day, year order; an empty result is handled below as an
            // invalid Nepali date.
            string datead = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (datead == "")
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
            else
            {
                // Uses the same month, day, year order to build the BS text stored next to the
                // converted AD date.
                bsDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                // A blank or whitespace-only name is rejected before any database work.
                if (HolidayNameTextField.Text.Trim() == "")
                    MessageBoxClass.ShowWarningMessage("कृपया विदाको नाम हाल्नुहोस्!", false, "HolidayNameTextField");
                else
                {
                    // INSERT ... SELECT over parameters only, with no FROM, inserts exactly one
                    // row.
                    sqlInsertCommand = @"INSERT INTO HolidaySetups(FiscalYearId, DateAD, DateBS, HolidayName, AllowGracePeriod, EntryByUserId) 
                            SELECT @FiscalYearId, @DateAD, @DateBS, @HolidayName, @AllowGracePeriod, @EntryByUserId;";

                    using (SqlCommand cmd = new SqlCommand(sqlInsertCommand))
                    {
                        // The year comes from the combo box, so the new row belongs to the year
                        // the grid is showing.
                        cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                        // Convert.ToDateTime parses the converted string using the server's
                        // current culture.
                        cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(datead));
                        cmd.Parameters.AddWithValue("@DateBS", bsDate);
                        cmd.Parameters.AddWithValue("@HolidayName", HolidayNameTextField.Text.Trim());
                        cmd.Parameters.AddWithValue("@AllowGracePeriod", AllowGracePeriod.Value);
                        cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                        try
                        {
                            result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                            if (result == "1")
                            {
                                MessageBoxClass.ShowInformationMessage("विदाको विवरण थपीएको छ ।", false, "");
                                FiscalYearsComboBox.Focus();
                                HolidayNameTextField.Clear();
                                // Clears only the name and resets grace period to its checked
                                // default. Year and date stay, so several holidays can be entered
                                // in turn.
                                AllowGracePeriod.Checked = true;
                                
                                LoadGrid();
                            }
                            else
                            {
                                // Any other result string is shown and the grid is not reloaded.
                                MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, ""); return;
                            }
                        }
                        catch (SqlException ex)
                        {
                            // SQL errors are shown as the error number, a tilde, then the message.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, ""); return;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Exposed by Ext.Net to client script, which passes the selected row's HolidaySetupId.
        /// </summary>
        [DirectMethod]
        public void RemoveHoliday(string selectedId)
        {
            string sqlDeleteCommand = @"DELETE FROM HolidaySetups WHERE HolidaySetupId=@HolidaySetupId;";

            using (SqlCommand cmd = new SqlCommand(sqlDeleteCommand))
            {
                // The client id is bound as a parameter rather than placed in the SQL text.
                cmd.Parameters.AddWithValue("@HolidaySetupId", selectedId);
                
                try
                {
                    string result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // Anything but "1" counts as failure and skips the reload.
                    if (result != "1")
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, ""); return;
                    }
                    MessageBoxClass.ShowInformationMessage("विदाको विवरण हटाईएको छ ।", false, "");
                    LoadGrid();

                }
                catch (SqlException ex)
                {
                    // Unlike the insert path, delete errors show the raw SQL message without its
                    // number.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, MessageBoxClass.ErrorNotificationPosition.NP); return;
                }

            }
        }

        /// <summary>
        /// Lets client script run the same validation and insert as the save button.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();

        }

        /// <summary>
        /// Splits the converted date into at most three '/'-separated parts: index 0 year, 1 month,
        /// 2 day. For example, "2080/05/12" fills year 2080, month 05, day 12. Fewer than three
        /// parts would throw on the indexing below.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] bsDateComponents = new string[3];
            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            bsDateComponents = nepaliDate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = bsDateComponents[2];
            NepaliDateBSMonth.Text = bsDateComponents[1];
            NepaliDateBSYear.Text = bsDateComponents[0];
        }

        protected void LoadGrid()
        {
            // Clearing first keeps repeated calls from piling up duplicate FiscalYearId
            // parameters.
            HolidaySqlDataSource.SelectParameters.Clear();
            HolidaySqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            HolidaySqlDataSource.SelectCommand = @"SELECT * FROM HolidaySetupView 
                                                                    WHERE FiscalYearId=@FiscalYearId ORDER BY DateAD;";
            // Binding the store runs the select and sends the rows, ordered by AD date, to the
            // grid.
            HolidayStore.DataBind();
        }
        
    }
}
