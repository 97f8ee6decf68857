/*
 * Adds or edits one pump log row in PumpLogs. On first load, Page_Load fills the Nepali (BS) date
 * fields with today's server date. For an "EditForm" request it then calls LoadDetails, which
 * overwrites those fields with the stored row. AddNewButton_Click and SaveButton_Click run the
 * same validation chain: fiscal year, date parts, BS-to-AD conversion, fiscal-year range and meter
 * order. Each then sends a parameterised INSERT or UPDATE through DatabaseOperationClass. The
 * station and power-source selections adjust the form: one prefills the previous meter reading,
 * the other shows or hides the fuel field.
 */
#region NameSpaces
using System;
using Ext.Net;
using System.Drawing;
using System.Data;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
#endregion

namespace IxtaBex.Sites.OfficeAdministration.PumpLogBook.LogBook
{
    public partial class LogBookAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // DirectEvent callbacks are Ajax requests, so the icon is registered only when the
            // full page is rendered.
            if (!ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.ClockEdit);
            }
            #region Actions 3
            // Runs once per page load; later postbacks and DirectEvents keep the values set here.
            if (!IsPostBack)
            {
                // The session must hold UserId, because calling ToString on a missing entry throws
                // a NullReferenceException.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                DateTime serverDate = DataExtractionClass.GetServerDate();
                // Prefills the date with today; in edit mode LoadDetails runs after this and
                // replaces it with the stored date.
                LoadCurrentNepaliDate(serverDate.Date);
                string formType = Request["formType"];
                if (formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws a
                    // FormatException on non-numeric text; an id of 0 matches no row, so
                    // LoadDetails leaves the defaults in place.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadDetails();
                }
                else
                {
                    // In add mode only AddNewButton is shown, so only an INSERT can be issued from
                    // this form.
                    SaveButton.Hidden = true;
                    StationNameComboBox.Focus();
                }
            }
            #endregion
        }
        /// <summary>
        /// Saving pump on and off data into the database
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            #region Actions 4
            string nepaliDate = String.Empty;
            string cnvrtdCurrentDate = string.Empty;
            string commandText = string.Empty;
            string message = string.Empty;
            // The checks run in a fixed order and stop at the first failure with one message. The
            // date must convert before the range check, because Convert.ToDateTime("") would
            // throw.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "NepaliDateBSDate");
            }
            else
            {
                // The BS string is stored as DateBS, and the converted AD string is stored as
                // DateAD. An empty conversion result marks an impossible BS date.
                nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                cnvrtdCurrentDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                if (cnvrtdCurrentDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(cnvrtdCurrentDate), FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else if (Convert.ToInt32(CurrentUnitField.Text) < Convert.ToInt32(PreviousUnitField.Text))
                {
                    MessageBoxClass.ShowWarningMessage("हालको अंक साविकको अंक भन्दा बढी हुनु पर्दछ ।", false, "CurrentUnitField");
                }
                else
                {
                    // Every value is sent as a parameter; EntryDate is not set by this statement.
                    commandText = @"INSERT INTO PumpLogs(PumpingStationId, FiscalYearId, DateAD, DateBS, PowerSource,  
                        StartFrom, EndTo, ProductionPreviousUnit, ProductionCurrentUnit, PumpOperatorId, 
                        Remarks, EntryByUserId, FuelConsumption)
                    SELECT @PumpingStationId, @FiscalYearId, @DateAD, @DateBS, @PowerSource,  
                        @StartFrom, @EndTo, @ProductionPreviousUnit, @ProductionCurrentUnit, @PumpOperatorId, 
                        @Remarks, @EntryByUserId, @FuelConsumption;";
                    // The command carries no connection; DatabaseOperationClass executes it.
                    using (SqlCommand cmdObj = new SqlCommand(commandText))
                    {
                        cmdObj.Parameters.AddWithValue("@PumpingStationId", StationNameComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@DateAD", cnvrtdCurrentDate);
                        cmdObj.Parameters.AddWithValue("@DateBS", nepaliDate);
                        cmdObj.Parameters.AddWithValue("@PowerSource", PowerSourceComboBox.SelectedItem.Value);
                        // SelectedTime values go in as TimeSpan, and LoadDetails later parses them
                        // back with TimeSpan.Parse.
                        cmdObj.Parameters.AddWithValue("@StartFrom", StartFromTimeField.SelectedTime);
                        cmdObj.Parameters.AddWithValue("@EndTo", EndToTimeField.SelectedTime);
                        cmdObj.Parameters.AddWithValue("@ProductionPreviousUnit", PreviousUnitField.Text);
                        cmdObj.Parameters.AddWithValue("@ProductionCurrentUnit", CurrentUnitField.Text);
                        cmdObj.Parameters.AddWithValue("@PumpOperatorId", StaffNameComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                        // The author is taken from the session, not from LoggedUserIdHiddenField.
                        cmdObj.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        // When the fuel field is hidden (power source "1"), an empty string is
                        // usually sent here.
                        cmdObj.Parameters.AddWithValue("@FuelConsumption", FuelConsumptionField.Text);
                        try
                        {
                            // The helper returns a string: "1" counts as success, and any other
                            // text is shown to the user as the error.
                            message = DatabaseOperationClass.ExecuteNonQuery(cmdObj);
                            if (message == "1")
                            {
                                MessageBoxClass.ShowInformationMessage("नयाँ लग थपीएको छ ।", false, "");
                                // Reset clears every field, so the lines below restore the
                                // add-mode defaults: a hidden, optional fuel field and a full-day
                                // 12:00 am to 11:55 pm span.
                                AddModifyFormPanel.Reset();
                                StationNameComboBox.Focus();
                                FuelConsumptionField.Hidden = true;
                                FuelConsumptionField.AllowBlank = true;
                                EndToTimeField.Text = "11:55 pm";
                                StartFromTimeField.Text = "12:00 am";
                            }
                            else
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(message, false, "");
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
            }
            #endregion
        }
        /// <summary>
        /// Updating pump on and off data in the database
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            #region Actions 4
            string nepaliDate = String.Empty;
            string cnvrtdCurrentDate = string.Empty;
            string commandText = string.Empty;
            string message = string.Empty;
            // This validation is a copy of AddNewButton_Click's, so any change to the rules must
            // be made in both methods.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "NepaliDateBSDate");
            }
            else
            {
                nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                cnvrtdCurrentDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                if (cnvrtdCurrentDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(cnvrtdCurrentDate), FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else if (Convert.ToInt32(CurrentUnitField.Text) < Convert.ToInt32(PreviousUnitField.Text))
                {
                    MessageBoxClass.ShowWarningMessage("हालको अंक साविकको अंक भन्दा बढी हुनु पर्दछ ।", false, "CurrentUnitField");
                }
                else
                {
                    // Besides the form values, the update stamps EntryDate with the database
                    // server time and records the editing user as EntryByUserId.
                    commandText = @"UPDATE PumpLogs SET PumpingStationId=@PumpingStationId, FiscalYearId=@FiscalYearId, DateAD=@DateAD, DateBS=@DateBS, 
                        PowerSource=@PowerSource, StartFrom=@StartFrom, EndTo=@EndTo, ProductionPreviousUnit=@ProductionPreviousUnit, 
                        ProductionCurrentUnit=@ProductionCurrentUnit, PumpOperatorId=@PumpOperatorId, Remarks=@Remarks, 
                        EntryDate=GETDATE(), EntryByUserId=@EntryByUserId, FuelConsumption=@FuelConsumption
                    WHERE PumpLogId=@PumpLogId;";
                    using (SqlCommand cmdObj = new SqlCommand(commandText))
                    {
                        cmdObj.Parameters.AddWithValue("@PumpingStationId", StationNameComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@DateAD", cnvrtdCurrentDate);
                        cmdObj.Parameters.AddWithValue("@DateBS", nepaliDate);
                        cmdObj.Parameters.AddWithValue("@PowerSource", PowerSourceComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@StartFrom", StartFromTimeField.SelectedTime);
                        cmdObj.Parameters.AddWithValue("@EndTo", EndToTimeField.SelectedTime);
                        cmdObj.Parameters.AddWithValue("@ProductionPreviousUnit", PreviousUnitField.Text);
                        cmdObj.Parameters.AddWithValue("@ProductionCurrentUnit", CurrentUnitField.Text);
                        cmdObj.Parameters.AddWithValue("@PumpOperatorId", StaffNameComboBox.SelectedItem.Value);
                        cmdObj.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                        cmdObj.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        cmdObj.Parameters.AddWithValue("@FuelConsumption", FuelConsumptionField.Text);
                        // The row key comes from SelectedId, which Page_Load set from the
                        // selectedId request value.
                        cmdObj.Parameters.AddWithValue("@PumpLogId", SelectedId.Value.ToString());
                        try
                        {
                            message = DatabaseOperationClass.ExecuteNonQuery(cmdObj);
                            if (message == "1")
                            {
                                // Unlike the add path, the form is not reset after a successful
                                // edit.
                                MessageBoxClass.ShowInformationMessage("लग विवरण सम्पादन गरीएको छ ।", true, "");
                            }
                            else
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(message, false, "");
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
            }
            #endregion
        }
        /// <summary>
        /// Prefills the previous meter reading with the latest current reading logged for the
        /// chosen station.
        /// </summary>
        protected void StationNameComboBox_Select(object sender, DirectEventArgs e)
        {
            // "Latest" means the newest DateAD, with ties broken by the later EndTo time.
            string commandText = @"SELECT TOP 1 ProductionCurrentUnit FROM PumpLogs 
                            WHERE PumpingStationId=@PumpingStationId 
                            ORDER BY DateAD DESC, EndTo DESC;";
            using (SqlCommand cmdObj = new SqlCommand(commandText))
            {
                cmdObj.Parameters.AddWithValue("@PumpingStationId", StationNameComboBox.SelectedItem.Value);
                try
                {
                    string previousUnit = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmdObj));
                    // With no earlier log the scalar is null or DBNull, which Convert.ToString
                    // turns into "", so a station's first log starts from 0.
                    if (previousUnit == "")
                    {
                        this.PreviousUnitField.Text = "0";
                    }
                    else
                    {
                        this.PreviousUnitField.Text = previousUnit;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                }
            }
        }
        /// <summary>
        /// Power source "1" hides the fuel field and makes it optional; any other value shows it
        /// and makes it required.
        /// </summary>
        protected void PowerSourceComboBox_Select(object sender, DirectEventArgs e)
        {
            if (PowerSourceComboBox.SelectedItem.Value == "1")
            {
                FuelConsumptionField.Hidden = true;
                FuelConsumptionField.AllowBlank = true;
            }
            else
            {
                FuelConsumptionField.Hidden = false;
                FuelConsumptionField.AllowBlank = false;
            }
        }
        /// <summary>
        /// For loading the details of the pump log
        /// </summary>
        protected void LoadDetails()
        {
            #region Actions 3
            // Without a selected id the form keeps its defaults.
            if (SelectedId.Value == null)
            {
                //No action to be performed
            }
            else
            {
                string commandText = @"SELECT * FROM PumpLogs WHERE PumpLogId=@PumpLogId;";
                using (SqlCommand cmdObj = new SqlCommand(commandText))
                {
                    cmdObj.Parameters.AddWithValue("@PumpLogId", SelectedId.Value);
                    try
                    {
                        using (DataTable myDataTable = DatabaseOperationClass.GetDataTable(cmdObj))
                        {
                            // If no row matches, the fields keep whatever Page_Load put in them.
                            if (myDataTable.Rows.Count > 0)
                            {
                                StationNameComboBox.SelectedItem.Value = myDataTable.Rows[0]["PumpingStationId"].ToString();
                                FiscalYearComboBox.SelectedItem.Value = myDataTable.Rows[0]["FiscalYearId"].ToString();
                                string nepaliDate = myDataTable.Rows[0]["DateBS"].ToString();
                                PowerSourceComboBox.SelectedItem.Value = myDataTable.Rows[0]["PowerSource"].ToString();
                                // The stored time text is parsed back to a TimeSpan, for example
                                // "06:30:00" becomes 6 hours 30 minutes.
                                StartFromTimeField.SelectedTime = TimeSpan.Parse(myDataTable.Rows[0]["StartFrom"].ToString());
                                EndToTimeField.SelectedTime = TimeSpan.Parse(myDataTable.Rows[0]["EndTo"].ToString());
                                PreviousUnitField.Text = myDataTable.Rows[0]["ProductionPreviousUnit"].ToString();
                                CurrentUnitField.Text = myDataTable.Rows[0]["ProductionCurrentUnit"].ToString();
                                StaffNameComboBox.SelectedItem.Value = myDataTable.Rows[0]["PumpOperatorId"].ToString();
                                RemarksTextField.Text = myDataTable.Rows[0]["Remarks"].ToString();
                                FuelConsumptionField.Text = myDataTable.Rows[0]["FuelConsumption"].ToString();
                                // This repeats PowerSourceComboBox_Select's toggle, so the fuel
                                // field matches the loaded power source; keep the two in step.
                                if (PowerSourceComboBox.SelectedItem.Value == "1")
                                {
                                    FuelConsumptionField.Hidden = true;
                                    FuelConsumptionField.AllowBlank = true;
                                }
                                else
                                {
                                    FuelConsumptionField.Hidden = false;
                                    FuelConsumptionField.AllowBlank = false;
                                }
                                string[] splitedDate = new string[3];
                                // DateBS is split as year/month/day, so "2075/04/15" fills year
                                // 2075, month 04 and day 15. A value with fewer than three parts
                                // throws an IndexOutOfRangeException.
                                splitedDate = nepaliDate.Split(new char[] { '/' }, 3);
                                NepaliDateBSYear.Text = splitedDate[0];
                                NepaliDateBSMonth.Text = splitedDate[1];
                                NepaliDateBSDate.Text = splitedDate[2];
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        // The SQL Server error number is shown in front of the message, joined by
                        // " ~ ".
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Filling the Nepali date fields from the given English date
        /// </summary>
        /// <param name="englishDate"></param>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            #region Actions
            string[] splitedDate = new string[3];
            // The converted string is read as year/month/day, the same layout LoadDetails splits.
            string currentDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            splitedDate = currentDate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = splitedDate[2];
            NepaliDateBSMonth.Text = splitedDate[1];
            NepaliDateBSYear.Text = splitedDate[0];
            #endregion
        }
    }
}
