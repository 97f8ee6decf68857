/*
 * Runs an attendance-settings page. It connects to one of three kinds of attendance device, copies
 * the device's punch log into AttendanceLogRecords, turns unanalyzed records into per-day rows in
 * AttendanceReports, and maintains the AttendanceShifts table. ConnectDeviceButton_Click has to
 * run before ImportLogsButton_Click, because it stores the device model in
 * GlobalConstants.deviceModel and the connection handle in static fields of the device classes,
 * and the import reads both. The import picks a per-model reader that hands each record to
 * funcMakeGeneralLogFileData, and then AnalyzeLogRecords matches each staff member's day against a
 * shift. ReverifyButton_Click clears the analysis for one date so that the next analysis run
 * rebuilds it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Web.Services;
using System.Data.SqlClient;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Attendance
{
    public partial class Settings : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        #region "Control events"

        protected void SaveDeviceSettingsButton_Click(object sender, DirectEventArgs e)
        {
            // Commits the grid's pending client-side edits through the primary store. The
            // confirmation message is shown without checking the outcome of the commit.
            this.DeviceSettingsGridPanel.Store.Primary.CommitChanges();
            MessageBoxClass.ShowInformationMessage("मेशिनको सेटिङ्ग सदर गरिएको छ ।", false);
        }

        protected void ConnectDeviceButton_Click(object sender, DirectEventArgs e)
        {
            string[] strDeviceParameters = new string[6];
            // Positions in the returned array are read as: 0 port, 1 machine number, 2 IP address,
            // 3 license, 4 timeout, 5 protocol type, 6 device model.
            strDeviceParameters = AttendanceClass.ExtractAttendanceDeviceParameters(this.DeviceIdComboBox.SelectedItem.Value);

            // A slot holding the literal text "NULL" means that setting was never filled in for
            // this device. If any of the seven slots is unset, the page only warns and nothing
            // connects.
            if (strDeviceParameters[0] == "NULL" || strDeviceParameters[1] == "NULL" || strDeviceParameters[2] == "NULL" ||
                strDeviceParameters[3] == "NULL" || strDeviceParameters[4] == "NULL" || strDeviceParameters[5] == "NULL" || strDeviceParameters[6] == "NULL")
            {
                MessageBoxClass.ShowWarningMessage("<b>हाजिरीको सेटिङ्ग भेटिएन !</b> <br/> कृपया पहिले सेटिङ्ग मिलाउनुहोस् ।", false);
                return;
            }

            // The button is turned off here. Each model branch below then sets Disabled itself,
            // depending on whether the connection succeeded.
            this.ConnectDeviceButton.Enabled = false;

            int nPort = Convert.ToInt32(strDeviceParameters[0]);
            int nMachineNo = Convert.ToInt32(strDeviceParameters[1]);
            string strIPAddress = strDeviceParameters[2];
            int nLicense = Convert.ToInt32(strDeviceParameters[3]);
            int nTimeOut = Convert.ToInt32(strDeviceParameters[4]);
            int nProtocolType = Convert.ToInt32(strDeviceParameters[5]);
            int nPassword = 0;                                                  // Device Password

            // The model code is kept in a static field, so every later request in the application
            // sees it. ImportLogsButton_Click relies on this field to choose the matching reader.
            GlobalConstants.deviceModel = Convert.ToString(strDeviceParameters[6]);
            long nResult;


            // Models A and B use the same sequence: drop the previous handle, re-enable the device
            // on it, then open a new network connection and keep the new handle in the class's
            // static field.
            if (GlobalConstants.deviceModel == "A")
            {
                AttendanceClass.FK_DisConnect(AttendanceClass.gnCommHandleIndex);
                AttendanceClass.FK_EnableDevice(AttendanceClass.gnCommHandleIndex, 1);
                // FK_ConnectNet returns the handle on success. A value of zero or below is treated
                // as failure and shown to the user as the error code.
                AttendanceClass.gnCommHandleIndex = AttendanceClass.FK_ConnectNet(nPort, strIPAddress, nLicense, nProtocolType, nPassword, nTimeOut, nMachineNo);

                if (AttendanceClass.gnCommHandleIndex > 0)
                {
                    // gbOpenFlag is set only on the model A path. The B and C branches leave no
                    // such flag.
                    AttendanceClass.gbOpenFlag = true;
                    MessageBoxClass.ShowInformationMessage(String.Format("हाजिरी मेशिन नं. {0} कनेक्ट भएको छ !", this.DeviceIdComboBox.SelectedItem.Value), false);

                    this.ConnectDeviceButton.Text = String.Format("हाजिरी मेशिन नं. {0} कनेक्टेड", this.DeviceIdComboBox.SelectedItem.Value);
                    this.ConnectDeviceButton.Disabled = true;
                    // Import is unlocked only after a successful connect, which keeps the user
                    // from reading from a handle that was never opened.
                    this.ImportLogsButton.Disabled = false;
                }
                else
                {
                    nResult = AttendanceClass.gnCommHandleIndex;
                    MessageBoxClass.ShowErrorMessage(string.Format("हाजिरी मेशिन नं. {0} कनेक्ट हुन सकेन। ईरर कोड: {1}", this.DeviceIdComboBox.SelectedItem.Value, nResult), false, "NP");
                    this.ConnectDeviceButton.Text = "हाजिरी मेशिन कनेक्ट";
                    this.ConnectDeviceButton.Disabled = false;
                    this.ImportLogsButton.Disabled = true;
                }

            }
            else if (GlobalConstants.deviceModel == "B")
            {
                AttendanceClassModelB.FK_DisConnect(AttendanceClassModelB.nCommHandleIndex);
                AttendanceClassModelB.FK_EnableDevice(AttendanceClassModelB.nCommHandleIndex, 1);
                AttendanceClassModelB.nCommHandleIndex = AttendanceClassModelB.FK_ConnectNet(nPort, strIPAddress, nLicense, nProtocolType, nPassword, nTimeOut, nMachineNo);

                if (AttendanceClassModelB.nCommHandleIndex > 0)
                {
                    MessageBoxClass.ShowInformationMessage(String.Format("हाजिरी मेशिन नं. {0} कनेक्ट भएको छ !", this.DeviceIdComboBox.SelectedItem.Value), false);

                    this.ConnectDeviceButton.Text = String.Format("हाजिरी मेशिन नं. {0} कनेक्टेड", this.DeviceIdComboBox.SelectedItem.Value);
                    this.ConnectDeviceButton.Disabled = true;
                    this.ImportLogsButton.Disabled = false;
                }
                else
                {
                    nResult = AttendanceClassModelB.nCommHandleIndex;
                    MessageBoxClass.ShowErrorMessage(string.Format("हाजिरी मेशिन नं. {0} कनेक्ट हुन सकेन। ईरर कोड: {1}", this.DeviceIdComboBox.SelectedItem.Value, nResult), false, "NP");
                    this.ConnectDeviceButton.Text = "हाजिरी मेशिन कनेक्ट";
                    this.ConnectDeviceButton.Disabled = false;
                    this.ImportLogsButton.Disabled = true;
                }
            }
            else if (GlobalConstants.deviceModel == "C")
            {

                // Model C checks its connection by IP address. The license value is passed as the
                // second argument, and on failure the error code is read from the static
                // idwErrorCode.
                if (AttendanceClassModelC.IsDeviceConnected(strIPAddress, nLicense))
                {
                    
                    MessageBoxClass.ShowInformationMessage(String.Format("हाजिरी मेशिन नं. {0} कनेक्ट भएको छ !", this.DeviceIdComboBox.SelectedItem.Value), false);

                    this.ConnectDeviceButton.Text = String.Format("हाजिरी मेशिन नं. {0} कनेक्टेड", this.DeviceIdComboBox.SelectedItem.Value);
                    this.ConnectDeviceButton.Disabled = true;
                    this.ImportLogsButton.Disabled = false;
                }
                else
                {
                    nResult = AttendanceClassModelC.idwErrorCode;
                    MessageBoxClass.ShowErrorMessage(string.Format("हाजिरी मेशिन नं. {0} कनेक्ट हुन सकेन। ईरर कोड: {1}", this.DeviceIdComboBox.SelectedItem.Value, nResult), false, "NP");
                    this.ConnectDeviceButton.Text = "हाजिरी मेशिन कनेक्ट";
                    this.ConnectDeviceButton.Disabled = false;
                    this.ImportLogsButton.Disabled = true;
                }

            }
            else
            {
                // An unknown model code stays stored in GlobalConstants.deviceModel, so a later
                // import also ends with the wrong-model message.
                MessageBoxClass.ShowErrorMessage("गलत मेशिन मोडल !", true, "NP");
            }

            
        }

        protected void ImportLogsButton_Click(object sender, DirectEventArgs e)
        {
            // Chooses the reader that belongs to the model saved by the last connect. Models A and
            // B pass false for the flag argument.
            if (GlobalConstants.deviceModel == "A")
            {
                funcGetGeneralLogData(false);
            }
            else if (GlobalConstants.deviceModel == "B")
            {
                funcGetGeneralLogDataModelB(false);
            }
            else if (GlobalConstants.deviceModel == "C")
            {
                funcGetGeneralLogDataModelC();
            }
            else
            {
                MessageBoxClass.ShowErrorMessage("गलत मेशिन मोडल !", true, "NP");
                return;
            }
            
            // Analysis runs after any of the three readers returns, even when the reader reported
            // an error. It covers every unanalyzed record in the table, not only the ones read
            // just now.
            MessageBoxClass.ShowProcessingMessage("हाजिरी रेकर्ड चेक गरिदैछ, कृपया प्रतिक्षा गर्नुहोस्...");
            AnalyzeLogRecords();
            MessageBoxClass.ShowInformationMessage("हाजिरी रेकर्ड आयात गरिएको छ ।", false);
        }

        protected void SaveShiftSettingsButton_Click(object sender, DirectEventArgs e)
        {
            string strQuery = string.Empty;

            // Each of the four times is validated in a fixed order: the field must be non-empty,
            // then IsValidTime must accept the trimmed text, and only then is it parsed. The first
            // failure stops the save with a field-specific warning. Nothing checks that the four
            // times are in order relative to one another.
            if (this.ShiftNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सिफ्टको नाम हाल्नुहोस् ।", false);
                return;
            }

            if (this.EarliestInField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया चाँडो आउने समय हाल्नुहोस् ।", false);
                return;
            }

            if (FormProcessingClass.IsValidTime(this.EarliestInField.Text.Trim()) == false)
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि चाँडो आउने समय हाल्नुहोस् ।", false);
                return;
            }
            TimeSpan earlistIn = TimeSpan.Parse(this.EarliestInField.Text);

            if (this.CheckInField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया चेक ईन समय हाल्नुहोस् ।", false);
                return;
            }

            if (FormProcessingClass.IsValidTime(this.CheckInField.Text.Trim()) == false)
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि चेक ईन समय हाल्नुहोस् ।", false);
                return;
            }
            TimeSpan checkIn = TimeSpan.Parse(this.CheckInField.Text);

            if (this.CheckOutField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया चेक आउट समय हाल्नुहोस् ।", false);
                return;
            }

            if (FormProcessingClass.IsValidTime(this.CheckOutField.Text.Trim()) == false)
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि चेक आउट समय हाल्नुहोस् ।", false);
                return;
            }
            TimeSpan checkOut = TimeSpan.Parse(this.CheckOutField.Text);

            if (this.LatestOutField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ढिलो जाने समय हाल्नुहोस् ।", false);
                return;
            }

            if (FormProcessingClass.IsValidTime(this.LatestOutField.Text.Trim()) == false)
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि ढिलो जाने समय हाल्नुहोस् ।", false);
                return;
            }
            TimeSpan latestOut = TimeSpan.Parse(this.LatestOutField.Text);

            // FormTypeHiddenField is set to "Edit" only by EditButton_Click and is cleared after a
            // successful save. Any other value produces an INSERT.
            if (this.FormTypeHiddenField.Value.ToString() == "Edit")
            {
                strQuery =
                    @"UPDATE AttendanceShifts SET ShiftName=@ShiftName, EarliestIn=@EarliestIn, CheckIn=@CheckIn, CheckOut=@CheckOut, 
                            LatestOut=@LatestOut, NeedCheckOut=@NeedCheckOut, Status=@Status 
                        WHERE AttendanceShiftId=@AttendanceShiftId;";
            }
            else
            {
                // The insert does not supply Status, so a new shift gets whatever value the table
                // itself provides for that column.
                strQuery =
                    @"INSERT INTO AttendanceShifts(ShiftName, EarliestIn, CheckIn, CheckOut, LatestOut, NeedCheckOut) 
                            SELECT @ShiftName, @EarliestIn, @CheckIn, @CheckOut, @LatestOut, @NeedCheckOut;";
            }

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@ShiftName", FormProcessingClass.UpperCaseWords(this.ShiftNameTextField.Text));
                // The "h\:mm" format keeps only hours and minutes without a leading zero. For
                // example, 09:05:40 is stored as "9:05", and 13:30 as "13:30".
                cmd.Parameters.AddWithValue("@EarliestIn", earlistIn.ToString(@"h\:mm"));
                cmd.Parameters.AddWithValue("@CheckIn", checkIn.ToString(@"h\:mm"));
                cmd.Parameters.AddWithValue("@CheckOut", checkOut.ToString(@"h\:mm"));
                cmd.Parameters.AddWithValue("@LatestOut", latestOut.ToString(@"h\:mm"));
                cmd.Parameters.AddWithValue("@NeedCheckOut", this.NeedCheckOutCheckBox.Value);

                if (FormTypeHiddenField.Value.ToString() == "Edit")
                {
                    cmd.Parameters.AddWithValue("@Status", this.StatusCheckBox.Value);
                    // The id comes from the same hidden field that EditButton_Click used to load
                    // the row, so the row that was loaded is the row that gets updated.
                    cmd.Parameters.AddWithValue("@AttendanceShiftId", this.SelectedDataIdHiddenField.Value.ToString());
                }

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    MessageBoxClass.ShowInformationMessage("हाजिरी सिफ्ट सदर गरीएको छ ।", false);

                    // Once the save succeeds, the form is reset. The status checkbox goes back to
                    // checked, ShiftStore is re-bound so the grid shows the change, and the form
                    // type is cleared so the next save is an insert.
                    this.ShiftNameTextField.Clear();
                    this.EarliestInField.Clear();
                    this.CheckInField.Clear();
                    this.CheckOutField.Clear();
                    this.LatestOutField.Clear();
                    this.NeedCheckOutCheckBox.Checked = false;
                    this.StatusCheckBox.Checked = true;

                    this.ShiftStore.DataBind();
                    this.FormTypeHiddenField.Clear();
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown as "number ~ message" and the form keeps its input, so
                    // the user can correct it and save again.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                }

            }
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string selectedId = this.SelectedDataIdHiddenField.Value.ToString();
            string strQuery = string.Empty;

            if (selectedId == null)
            {
                return;
            }

            // The form type has to be set before loading. If it is not, the next save will insert
            // a new shift instead of updating this one.
            this.FormTypeHiddenField.Value = "Edit";
            LoadShiftDetails(selectedId);
        }

        /// <summary>
        /// Not wired as a server event handler. It is reached as a direct method from the client
        /// script that ConfirmBox registers.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string selectedId = this.SelectedDataIdHiddenField.Value.ToString();
            string strQuery = string.Empty;

            if (selectedId == null)
            {
                return;
            }

            strQuery = "DELETE FROM AttendanceShifts WHERE AttendanceShiftId=@AttendanceShiftId;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@AttendanceShiftId", selectedId);
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    MessageBoxClass.ShowInformationMessage("हाजिरी सिफ्ट हटाईएको छ ।", false);
                    // The client-side script reloads the grid and turns off Edit and Delete,
                    // because the selected row no longer exists. Clearing the hidden id stops a
                    // later action from using the deleted row's id.
                    ExtNet.AddScript("ShiftStore.reload(); DeleteButton.disable(); EditButton.disable();");
                    this.SelectedDataIdHiddenField.SetValue(null);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                }

            }
        }

        protected void ReverifyButton_Click(object sender, DirectEventArgs e)
        {
            if (this.NepaliDateBSYear.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया साल हाल्नुहोस् ।", false, this.NepaliDateBSYear.Text);
                return;
            }

            if (this.NepaliDateBSMonth.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया महिना हाल्नुहोस् ।", false, this.NepaliDateBSMonth.Text);
                return;
            }

            if (this.NepaliDateBSDate.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया दिन हाल्नुहोस् ।", false, this.NepaliDateBSDate.Text);
                return;
            }

            // The arguments are passed in the order month, day, year. The resulting text must
            // match how LogDateBS was written by funcMakeGeneralLogFileData, or no rows will
            // match.
            string nepDate = FormProcessingClass.FormatedDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            string strQuery = string.Empty;

            // Both statements run in one batch. The day's records go back to IsAnalyzed=0 and its
            // reports are removed, so the next AnalyzeLogRecords run, which follows every import,
            // rebuilds that day's reports from scratch.
            strQuery =
                @"UPDATE AttendanceLogRecords SET IsAnalyzed=0 
                            WHERE LogDateBS=@LogDateBS;
                            DELETE FROM AttendanceReports WHERE LogDateBS=@LogDateBS;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@LogDateBS", nepDate);

                try
                {
                    var returnMessage = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // ExecuteNonQuery returns text here. Only the exact string "1" counts as
                    // success, and any other text is shown to the user as the error.
                    if (returnMessage == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("तपाईले हाल्नु भएको मितिको हाजिरी रिपोर्ट रि-चेक गरिएको छ ।", false);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(returnMessage, false);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                    return;
                }

            }

        }

        [DirectMethod]
        public void ConfirmBox()
        {
            // If the user answers yes, the client calls DeleteButton_Click as a direct method. Any
            // other answer does nothing.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो सिफ्ट हटाउन चाहनुहुन्छ ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Copies the first matching shift row into the form. If the id matches no row, the fields
        /// keep their old values while the form type is still "Edit".
        /// </summary>
        protected void LoadShiftDetails(string selectedId)
        {
            string strQuery = @"SELECT * FROM AttendanceShifts WHERE AttendanceShiftId=@AttendanceShiftId;";
            
            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@AttendanceShiftId", selectedId);

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        this.ShiftNameTextField.Text = dt.Rows[0][@"ShiftName"].ToString();
                        this.EarliestInField.Text = dt.Rows[0][@"EarliestIn"].ToString();
                        this.CheckInField.Text = dt.Rows[0][@"CheckIn"].ToString();
                        this.CheckOutField.Text = dt.Rows[0][@"CheckOut"].ToString();
                        this.LatestOutField.Text = dt.Rows[0][@"LatestOut"].ToString();
                        this.NeedCheckOutCheckBox.Value = Convert.ToBoolean(dt.Rows[0][@"NeedCheckOut"]);
                        this.StatusCheckBox.Value = Convert.ToBoolean(dt.Rows[0][@"Status"]);
                    }
                }
            }
        }

        /// <summary>
        /// Device order: disable, load the log into the reader, read until the end, empty the log,
        /// re-enable. Re-enabling runs on every path after the connection check, including a
        /// failed load; the log is emptied only after a complete read.
        /// </summary>
        private void funcGetGeneralLogData(bool abUSBFlag)
        {
            int idwTMachineNumber = 0;
            int idwEnrollNumber = 0;
            int idwEMachineNumber = 0;
            DateTime idwDate = DateTime.MinValue;
            int idwValue = 0;
            int i = 0;
            int ret = 0;

            // Turning the device off is also the connection check. A result of 0 means there is no
            // usable handle, and the method returns before touching the log.
            ret = AttendanceClass.FK_EnableDevice(AttendanceClass.gnCommHandleIndex, 0);
            if (ret == 0)
            {
                MessageBoxClass.ShowErrorMessage(string.Format("{0}", @"<b>हाजिरी मेशिन कनेक्ट भएको छैन !</b> <br/> कृपया हाजिरी सेटिङ्गबाट मेशिन कनेक्ट गर्नुहोस् ।"), false, "NP");
                return;
            }

            idwValue = 0;
            ret = AttendanceClass.FK_LoadGeneralLogData(AttendanceClass.gnCommHandleIndex, idwValue);

            if (ret != 1)
            {
                MessageBoxClass.ShowErrorMessage(string.Format("ईरर: {0}", ret), false, "NP");
            }
            else
            {
                i = 1;
                while (true)
                {
                    // Each call returns one record through the ref arguments. Any result other
                    // than 1 ends the loop, and -7 is turned into 1 because it is the normal end
                    // of the log rather than a failure.
                    ret = AttendanceClass.FK_GetGeneralLogData(AttendanceClass.gnCommHandleIndex, ref idwTMachineNumber, ref idwEnrollNumber, ref idwEMachineNumber, ref idwDate);
                    if (ret != 1)
                    {
                        if (ret == -7)
                        {
                            ret = 1;
                        }

                        break;
                    }



                    // The second, third and fourth values from the device are stored in that order
                    // as StaffId, VerifyMode and InOutMode. A SqlException rethrown from this call
                    // leaves the loop and this method, so the log is not emptied.
                    funcMakeGeneralLogFileData(i, idwTMachineNumber, idwEnrollNumber, idwEMachineNumber, idwDate);
                }

                if (ret == 1)
                {
                    MessageBoxClass.ShowInformationMessage("हाजिरी रेकर्ड आयात गरिएको छ ।", false);
                }
                else
                {
                    MessageBoxClass.ShowErrorMessage(string.Format("ईरर: {0}", ret), false, "NP");
                }

            }

            // Only a read that ended normally empties the device log, so records that were not
            // copied stay on the device for the next import.
            if (ret == 1)
            {
                AttendanceClass.FK_EmptyGeneralLogData(AttendanceClass.gnCommHandleIndex);
            }
            AttendanceClass.FK_EnableDevice(AttendanceClass.gnCommHandleIndex, 1);
        }

        /// <summary>
        /// Writes one device record into AttendanceLogRecords, storing the date both as a calendar
        /// date and as a converted Nepali date. New rows are left for AnalyzeLogRecords to pick up,
        /// which assumes IsAnalyzed starts at 0 for them.
        /// </summary>
        private void funcMakeGeneralLogFileData(long anCount, long aSEnrollNumber, long aVerifyMode, long aInOutMode, DateTime adwDate)
        {
            string strQuery = string.Empty;

            string inNepDate = FormProcessingClass.ConvertToNepaliDate(adwDate.Date);

            strQuery =
                @"INSERT INTO AttendanceLogRecords(StaffId, VerifyMode, InOutMode, LogDateAD, LogDateBS, LogTime)
                        SELECT @StaffId, @VerifyMode, @InOutMode, @LogDateAD, @LogDateBS, @LogTime;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@StaffId", aSEnrollNumber);
                cmd.Parameters.AddWithValue("@VerifyMode", aVerifyMode);
                cmd.Parameters.AddWithValue("@InOutMode", aInOutMode);
                cmd.Parameters.AddWithValue("@LogDateAD", adwDate.Date);
                cmd.Parameters.AddWithValue("@LogDateBS", inNepDate);
                // ToShortTimeString uses the current culture and drops seconds. For example,
                // 09:05:40 under en-US is stored as "9:05 AM". AnalyzeLogRecords later takes MIN
                // and MAX over this value.
                cmd.Parameters.AddWithValue("@LogTime", adwDate.ToShortTimeString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                }
                catch (SqlException)
                {
                    throw;
                }
            }


        }

        /// <summary>
        /// Builds one AttendanceReports row for each staff member and log date that still has
        /// unanalyzed records. The earliest and latest LogTime of that day serve as the check-in
        /// and check-out times.
        /// </summary>
        private void AnalyzeLogRecords()
        {
            int result;
            int calculatedState = 0;
            bool shiftNeedCheckOut;
            string strQuery = string.Empty;
            string[] dateParseString = new string[3];
            DateTime aCheckIn, aCheckOut, shiftCheckIn, shiftCheckOut;
            string gStaffId, gLogDateAD, gLogDateBS, gDateTo, gShiftName, gShiftEarliestIn, gShiftCheckIn, gShiftCheckOut, gShiftLatestOut;
            string gCheckIn, gCheckOut, gRemarks;

            strQuery = @"SELECT StaffId, LogDateAD, LogDateBS, MIN(LogTime) AS CheckIn, MAX(LogTime) as CheckOut 
                        FROM AttendanceLogRecords 
                        WHERE IsAnalyzed=0
                        GROUP BY StaffId, LogDateAD, LogDateBS;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                using (DataTable dtLog = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dtLog.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtLog.Rows.Count; i++)
                        {
                            gStaffId = dtLog.Rows[i]["StaffId"].ToString();
                            gLogDateAD = dtLog.Rows[i]["LogDateAD"].ToString();
                            gLogDateBS = dtLog.Rows[i]["LogDateBS"].ToString();
                            gCheckIn = dtLog.Rows[i]["CheckIn"].ToString();
                            gCheckOut = dtLog.Rows[i]["CheckOut"].ToString();

                            aCheckIn = Convert.ToDateTime(gCheckIn);
                            aCheckOut = Convert.ToDateTime(gCheckOut);
                            // The split allows at most three parts, and the third part, the text
                            // after the second '/', is used as the shift's DateTo bound. A date
                            // with fewer than two slashes makes the index throw.
                            dateParseString = gLogDateBS.Split(new char[] { '/' }, 3);
                            gDateTo = dateParseString[2];

                            #region "Shift Selection"
                            // TOP 1 is used without an ORDER BY, so when several rows satisfy
                            // StaffId and DateTo, which shift is chosen is left to the database.
                            // If no row matches, the group is skipped and its records stay at
                            // IsAnalyzed=0, so they are examined again on every later run.
                            strQuery = @"SELECT TOP 1 * FROM ShiftsManagementView  
                                            WHERE StaffId=@StaffId AND DateTo >= @DateTo;";

                            using (SqlCommand cmd1 = new SqlCommand(strQuery))
                            {
                                cmd1.Parameters.AddWithValue("@StaffId", gStaffId);
                                cmd1.Parameters.AddWithValue("@DateTo", gDateTo);

                                using (DataTable dtShift = DatabaseOperationClass.GetDataTable(cmd1))
                                {
                                    if (dtShift.Rows.Count > 0)
                                    {
                                        gShiftName = dtShift.Rows[0]["ShiftName"].ToString();
                                        gShiftEarliestIn = dtShift.Rows[0]["EarliestIn"].ToString();
                                        gShiftCheckIn = dtShift.Rows[0]["CheckIn"].ToString();
                                        gShiftCheckOut = dtShift.Rows[0]["CheckOut"].ToString();
                                        gShiftLatestOut = dtShift.Rows[0]["LatestOut"].ToString();
                                        shiftNeedCheckOut = Convert.ToBoolean(dtShift.Rows[0]["NeedCheckOut"]);

                                        // The shift times hold only a time of day, so
                                        // Convert.ToDateTime puts them on the current date. The
                                        // log times are converted the same way, so the comparisons
                                        // below compare only time of day.
                                        shiftCheckIn = Convert.ToDateTime(gShiftCheckIn);
                                        shiftCheckOut = Convert.ToDateTime(gShiftCheckOut);

                                        // Arriving at exactly the shift check-in time is not
                                        // counted as late. Only a later time, where the result is
                                        // 1, sets the late flag.
                                        result = aCheckIn.CompareTo(shiftCheckIn);
                                        if (result == 1)
                                        {
                                            calculatedState = 1;  // Late In
                                        }
                                        else
                                        {
                                            calculatedState = 0;  // No action
                                        }

                                        result = aCheckOut.CompareTo(shiftCheckOut);
                                        if (result == -1)
                                        {
                                            // Remarks is a sum: 0 means on time, 1 late in, 2
                                            // early out, 3 both. For example, with a 10:00 to
                                            // 17:00 shift, an arrival at 10:15 and a departure at
                                            // 16:30 give 1 + 2 = 3.
                                            calculatedState = calculatedState + 2;  // Early Out
                                        }

                                        gRemarks = calculatedState.ToString();

                                        // The insert and the IsAnalyzed update run in one batch.
                                        // Marking every record of that staff member and BS date
                                        // keeps the day from being reported twice.
                                        strQuery = @"INSERT INTO AttendanceReports(StaffId, LogDateAD, LogDateBS, ShiftName, ShiftEarliestIn,
                                                        ShiftCheckIn, ShiftCheckOut, ShiftLatestOut, ShiftNeedCheckOut,
                                                        CheckIn, CheckOut, Remarks) 
                                                    SELECT @StaffId, @LogDateAD, @LogDateBs, @ShiftName, @ShiftEarliestIn,
                                                        @ShiftCheckIn, @ShiftCheckOut, @ShiftLatestOut, @ShiftNeedCheckOut,
                                                        @CheckIn, @CheckOut, @Remarks;
                                                UPDATE AttendanceLogRecords SET IsAnalyzed = 1 
                                                    WHERE StaffId=@StaffId AND LogDateBS=@LogDateBS;";

                                        using (SqlCommand cmd2 = new SqlCommand(strQuery))
                                        {
                                            cmd2.Parameters.AddWithValue("@StaffId", gStaffId);
                                            cmd2.Parameters.AddWithValue("@LogDateAD", gLogDateAD);
                                            cmd2.Parameters.AddWithValue("@LogDateBS", gLogDateBS);
                                            cmd2.Parameters.AddWithValue("@ShiftName", gShiftName);
                                            cmd2.Parameters.AddWithValue("@ShiftEarliestIn", gShiftEarliestIn);
                                            // The shift check-in and check-out are sent as
                                            // DateTime values carrying the current date. The other
                                            // shift times are sent as the text read from the view.
                                            cmd2.Parameters.AddWithValue("@ShiftCheckIn", shiftCheckIn);
                                            cmd2.Parameters.AddWithValue("@ShiftCheckOut", shiftCheckOut);
                                            cmd2.Parameters.AddWithValue("@ShiftLatestOut", gShiftLatestOut);
                                            cmd2.Parameters.AddWithValue("@ShiftNeedCheckOut", shiftNeedCheckOut);
                                            cmd2.Parameters.AddWithValue("@CheckIn", aCheckIn);
                                            cmd2.Parameters.AddWithValue("@CheckOut", aCheckOut);
                                            cmd2.Parameters.AddWithValue("@Remarks", gRemarks);

                                            try
                                            {
                                                DatabaseOperationClass.ExecuteNonQuery(cmd2);
                                            }
                                            catch (SqlException)
                                            {
                                                // A SQL error ends the whole analysis. Groups
                                                // processed earlier stay recorded, and the rest stay
                                                // unanalyzed until the next run.
                                                return;
                                            }
                                        }

                                    }
                                }
                            }
                            #endregion

                        }
                    }
                }
            }
            


        }

        //modelB
        private void funcGetGeneralLogDataModelB(bool abUSBFlag)
        {
            uint idwTMachineNumber = 0;
            int idwEnrollNumber = 0;
            int idwEMachineNumber = 0;
            DateTime idwDate = DateTime.MinValue;
            int idwValue = 0;
            int i = 0;
            int ret = 0;

            // Follows the same disable, load, read, empty, re-enable order as
            // funcGetGeneralLogData, but against the model B class and its static handle.
            ret = AttendanceClassModelB.FK_EnableDevice(AttendanceClassModelB.nCommHandleIndex, 0);
            if (ret == 0)
            {
                MessageBoxClass.ShowErrorMessage(string.Format("{0}", @"<b>हाजिरी मेशिन कनेक्ट भएको छैन !</b> <br/> कृपया हाजिरी सेटिङ्गबाट मेशिन कनेक्ट गर्नुहोस् ।"), false, "NP");
                return;
            }

            idwValue = 0;
            ret = AttendanceClassModelB.FK_LoadGeneralLogData(AttendanceClassModelB.nCommHandleIndex, idwValue);
            
            if(ret != 1)
            {
                MessageBoxClass.ShowErrorMessage(string.Format("ईरर: {0}", ret), false, "NP");

            }
            else
            {
                i = 1;
                while (true)
                {
                    // As with model A, a result of -7 marks the normal end of the log and is
                    // treated as success. Any other non-1 result keeps the device log from being
                    // emptied.
                    ret = AttendanceClassModelB.FK_GetGeneralLogData(AttendanceClassModelB.nCommHandleIndex, ref idwTMachineNumber, ref idwEnrollNumber, ref idwEMachineNumber, ref idwDate);
                    if (ret != 1)
                    {
                        if (ret == -7)
                        {
                            ret = 1;
                        }
                        
                        break;
                    }

                    
                    
                    // The first value is an unsigned int here. It is widened to long and stored as
                    // StaffId, just as on the model A path.
                    funcMakeGeneralLogFileData(i, idwTMachineNumber, idwEnrollNumber, idwEMachineNumber, idwDate);
                }

                if (ret == 1)
                {
                    MessageBoxClass.ShowInformationMessage("हाजिरी रेकर्ड आयात गरिएको छ ।", false);
                }
                else
                {
                    MessageBoxClass.ShowErrorMessage(string.Format("ईरर: {0}",ret), false, "NP");
                }
            }

            if (ret == 1)
            {
                AttendanceClassModelB.FK_EmptyGeneralLogData(AttendanceClassModelB.nCommHandleIndex);
            }
            AttendanceClassModelB.FK_EnableDevice(AttendanceClassModelB.nCommHandleIndex, 1);
        }


        private void funcGetGeneralLogDataModelC()
        {
            int i = 0;
            int idwErrorCode = 0;
            string idwEnrollNumber1 = "0";
            int idwVerifyMode = 0;
            int idwInOutMode = 0;
            int idwYear = 0;
            int idwMonth = 0;
            int idwDay = 0;
            int idwHour = 0;
            int idwMinute = 0;
            int idwSecond = 0;
            int idwWorkCode = 0;
            DateTime idwDate = DateTime.MinValue;


            // Model C keeps its own connected flag instead of a handle, and the reader stops here
            // if the device is not connected.
            if (!AttendanceClassModelC.bIsConnected)
            {
                MessageBoxClass.ShowErrorMessage(string.Format("{0}", @"<b>हाजिरी मेशिन कनेक्ट भएको छैन !</b> <br/> कृपया हाजिरी सेटिङ्गबाट मेशिन कनेक्ट गर्नुहोस् ।"), false, "NP");
                return;
            }

            // The device is disabled while its log is read. The call at the end of the method
            // turns it back on whether or not the read succeeded.
            AttendanceClassModelC.axCZKEM1.EnableDevice(AttendanceClassModelC.iMachineNumber, false); 

            if (AttendanceClassModelC.axCZKEM1.ReadGeneralLogData(AttendanceClassModelC.iMachineNumber))
            {
                // Each successful call returns one record split into date and time parts. The loop
                // ends at the first call that returns false.
                while(AttendanceClassModelC.axCZKEM1.SSR_GetGeneralLogData(AttendanceClassModelC.iMachineNumber, out idwEnrollNumber1, out idwVerifyMode, out idwInOutMode, out idwYear, out idwMonth, out idwDay, out idwHour, out idwMinute, out idwSecond, ref idwWorkCode))
                {
                    i++;

                    // The parts are joined without padding, for example "2014-3-7 9:5:0".
                    // Convert.ToDateTime parses this with the current culture. The enroll number
                    // arrives as text and must be numeric for the conversion to Int32 that
                    // follows.
                    idwDate = Convert.ToDateTime(String.Format("{0}-{1}-{2} {3}:{4}:{5}", idwYear.ToString(), idwMonth.ToString(), idwDay.ToString(), idwHour.ToString(), idwMinute.ToString(), idwSecond.ToString()));
                    funcMakeGeneralLogFileData(i, Convert.ToInt32(idwEnrollNumber1), idwVerifyMode, idwInOutMode, idwDate);
                }

                // The device log is cleared as soon as the record loop ends. Any record that
                // failed to save is then lost from the device.
                AttendanceClassModelC.axCZKEM1.ClearGLog(AttendanceClassModelC.iMachineNumber);
            }
            else
            {
                AttendanceClassModelC.axCZKEM1.GetLastError(ref idwErrorCode);
                // A failed read with a last-error code of 0 is reported as an empty log rather
                // than as an error.
                if (idwErrorCode != 0)
                {
                    MessageBoxClass.ShowErrorMessage(string.Format("हाजिरी मेशिनबाट रेकर्ड आयात गर्न सकिएन । ईरर कोड: {0}", idwErrorCode.ToString()), false, "NP");
                }
                else
                {
                    MessageBoxClass.ShowErrorMessage("हाजिरी मेशिनमा कुनै रेकर्ड भेटिएन ।", false, "NP");
                }
            }

            AttendanceClassModelC.axCZKEM1.EnableDevice(AttendanceClassModelC.iMachineNumber, true); 
        }


        #endregion


        
    }
}
