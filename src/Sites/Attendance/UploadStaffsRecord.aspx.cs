/*
 * Page code for choosing active staff members and writing their ids and names into the attendance
 * machine. On first load the temp table TempAttendanceStaffsRecords is emptied and filled from
 * StaffsInfo, and the grid shows it. The grid and the select-all checkbox set the UploadData flag
 * on its rows. The upload button then picks one of three device routines from the configured
 * model. Each routine checks the connection, disables the device, sends the flagged rows one by
 * one, and enables the device again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Attendance
{
    public partial class UploadStaffsRecord : IxtaBex.ApplicationLogic.BasePageClass
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The temp table is emptied before it is filled, so rows from an earlier visit are
                // not added twice.
                DatabaseOperationClass.ClearTempTable("TempAttendanceStaffsRecords");
                // Only staff with StatusId 1 are copied, with the English name going into
                // StaffName and the Nepali name into StaffNameNepali.
                LoadStaffsInfo();
            }
        }



        protected void SelectAllCheckBox_Check(object sender, DirectEventArgs e)
        {
            string returnValue = string.Empty;
            string strSql = "UPDATE TempAttendanceStaffsRecords SET UploadData=@UploadData;";
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                // Every row gets the same checkbox state, so checking selects all staff for upload
                // and unchecking deselects them all.
                cmd.Parameters.AddWithValue("@UploadData", SelectAllCheckBox.Checked);
                try
                {
                    returnValue = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // The helper returns a string, and only "1" counts as success; any other text
                    // is shown to the user as the error, and the grid is not reloaded.
                    if (returnValue == "1")
                    {
                        SqlDataSource1.SelectCommand = "SELECT * FROM TempAttendanceStaffsRecords;";
                        AttendanceUserRecordsStore.DataBind();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(returnValue, false, "");
                        return;
                    }
                }
                catch (SqlException sqlErr)
                {
                    MessageBoxClass.ShowErrorMessage(sqlErr.Message, false, "NP");
                    return;
                }
            }
        }



        protected void UploadButton_Click(object sender, DirectEventArgs e)
        {
            // Pending edits in the grid's store are committed before the chosen routine reads the
            // flagged rows.
            GridPanel1.Store.Primary.CommitChanges();
            // A model value other than "A", "B" or "C" shows an error and sends nothing.
            if (GlobalConstants.deviceModel == "A")
            {
                UploadDataToDevice();
            }
            else if (GlobalConstants.deviceModel == "B")
            {
                UploadDataToDeviceModelB();
            }
            else if (GlobalConstants.deviceModel == "C")
            {
                UploadDataToDeviceModelC();
            }
            else
            {
                MessageBoxClass.ShowErrorMessage("गलत मेशिन मोडेल ।", true, "NP");
            }
        }



        #region Load Staffs Details
        protected void LoadStaffsInfo()
        {
            // No UploadData value is given here, so a new row starts with whatever the table
            // defines for that column until the grid or the checkbox changes it.
            string strSql = @"INSERT INTO TempAttendanceStaffsRecords(StaffId, StaffName, StaffNameNepali) 
                                SELECT StaffId, StaffNameEnglish, StaffName FROM StaffsInfo WHERE StatusId=1;";
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    AttendanceUserRecordsStore.DataBind();
                }
                catch (SqlException sqlErr)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlErr.Message, false, "");
                    return;
                }
            }
        }
        #endregion Load Staffs Details



        #region Upload Data macComForPullingDevice

        #region Upload Data to Device
        protected void UploadDataToDevice()
        {
            int sUserId;
            // The routine goes on only if disabling the device returns 1; any other code is
            // treated as no connection.
            int nRet = AttendanceClass.FK_EnableDevice(AttendanceClass.gnCommHandleIndex, 0);
            if (nRet != 1)
            {
                MessageBoxClass.ShowErrorMessage(string.Format(@"{0}", "<b>हाजिरी मेशिन कनेक्ट भएको छैन !</b> <br/> कृपया हाजिरी सेटिङ्गबाट मेशिन कनेक्ट गर्नुहोस् ।"), false, "NP");
                return;
            }

            string strUsers;
            // Only rows with UploadData set to 1 are sent; if there are none, a warning is shown
            // and the device is enabled again before returning.
            string strSql = "SELECT * FROM TempAttendanceStaffsRecords WHERE UploadData=1;";
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The machine gets StaffId as its user number and StaffName, which
                            // holds the English name copied in LoadStaffsInfo.
                            sUserId = Convert.ToInt32(dt.Rows[i]["StaffId"]);
                            strUsers = dt.Rows[i]["StaffName"].ToString();
                            nRet = AttendanceClass.FK_SetUserName(AttendanceClass.gnCommHandleIndex, sUserId, strUsers);
                            // The first failed row stops the loop and later rows are not sent; the
                            // device is still enabled again and the closing message still shows.
                            if (nRet != 1)
                            {
                                MessageBoxClass.ShowErrorMessage(string.Format(@"Error {0}", sUserId), false, "NP");
                                break;
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b>कुनै कर्मचारीको विवरण भेटिएन ।</b> <br/>
                                                                कृपया पहिले कर्मचारीको विवरण हाल्नुहोस् ।", false, "");
                        AttendanceClass.FK_EnableDevice(AttendanceClass.gnCommHandleIndex, 1);
                        return;
                    }
                }
            }
            // The device is enabled again on every path that got past the connection check.
            AttendanceClass.FK_EnableDevice(AttendanceClass.gnCommHandleIndex, 1);
            // The final message has the last return code appended to it, so after a break it shows
            // the failing code.
            MessageBoxClass.ShowInformationMessage(@"कर्मचारीको डाटा मेशिनमा अपलोड गरीएको छ ।" + nRet, false, "");
        }
        #endregion Upload Data to Device



        #region Upload Data to Device ModelB
        /// <summary>
        /// Follows the same steps as UploadDataToDevice, but uses the AttendanceClassModelB calls
        /// and its handle index.
        /// </summary>
        protected void UploadDataToDeviceModelB()
        {
            int sUserId;
            // As with model A, any return code other than 1 from disabling the device is reported
            // as no connection.
            int nRet = AttendanceClassModelB.FK_EnableDevice(AttendanceClassModelB.nCommHandleIndex, 0);
            if (nRet != 1)
            {
                MessageBoxClass.ShowErrorMessage(string.Format(@"{0}", "<b>हाजिरी मेशिन कनेक्ट भएको छैन !</b> <br/> कृपया हाजिरी सेटिङ्गबाट मेशिन कनेक्ट गर्नुहोस् ।"), false, "NP");
                return;
            }

            string strUsers;
            string strSql = "SELECT * FROM TempAttendanceStaffsRecords WHERE UploadData=1;";
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            sUserId = Convert.ToInt32(dt.Rows[i]["StaffId"]);
                            strUsers = dt.Rows[i]["StaffName"].ToString();
                            nRet = AttendanceClassModelB.FK_SetUserName(AttendanceClassModelB.nCommHandleIndex, sUserId, strUsers);
                            if (nRet != 1)
                            {
                                MessageBoxClass.ShowErrorMessage(string.Format(@"ईरर {0}", sUserId), false, "NP");
                                break;
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b>कुनै कर्मचारीको विवरण भेटिएन ।</b> <br/>
                                                                कृपया पहिले कर्मचारीको विवरण हाल्नुहोस् ।", false, "");
                        AttendanceClassModelB.FK_EnableDevice(AttendanceClassModelB.nCommHandleIndex, 1);
                        return;
                    }
                }
            }
            AttendanceClassModelB.FK_EnableDevice(AttendanceClassModelB.nCommHandleIndex, 1);
            MessageBoxClass.ShowInformationMessage(@"कर्मचारीको डाटा मेशिनमा अपलोड गरीएको छ ।" + nRet, false, "");
        }
        #endregion Upload Data to Device ModelB



        #region Upload Data to Device BEX-ZK
        /// <summary>
        /// Same flow as the other routines, but this one uses the AttendanceClassModelC connection
        /// flag and the axCZKEM1 calls with the configured machine number.
        /// </summary>
        protected void UploadDataToDeviceModelC()
        {
            // Connection is judged from the stored flag, and no device call is made when it is
            // false.
            if (!AttendanceClassModelC.bIsConnected)
            {
                MessageBoxClass.ShowErrorMessage(string.Format(@"{0}", "<b>हाजिरी मेशिन कनेक्ट भएको छैन !</b> <br/> कृपया हाजिरी सेटिङ्गबाट मेशिन कनेक्ट गर्नुहोस् ।"), false, "NP");
                return;
            }

            AttendanceClassModelC.axCZKEM1.EnableDevice(AttendanceClassModelC.iMachineNumber, false);

            bool bRet;
            string strSql = "SELECT * FROM TempAttendanceStaffsRecords WHERE UploadData=1;";
            using (SqlCommand cmd = new SqlCommand(strSql))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        string sUserId;
                        string strUsers;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // This call takes the user number as a string, so StaffId is converted
                            // to text instead of to an integer.
                            sUserId = Convert.ToString(dt.Rows[i]["StaffId"]);
                            strUsers = dt.Rows[i]["StaffName"].ToString();
                            // Each row sends the staff id and name, with an empty string, 0 and
                            // true for the remaining arguments; a false result names the staff in
                            // the error and stops the loop.
                            bRet = AttendanceClassModelC.axCZKEM1.SSR_SetUserInfo(AttendanceClassModelC.iMachineNumber, sUserId, strUsers, "", 0, true);
                            if (!bRet)
                            {
                                MessageBoxClass.ShowErrorMessage(string.Format("'{0}' कर्मचारीको जानकारी मेशिनमा अपलोड गर्दा केहि समस्या आएको छ । ", strUsers), false, "NP");
                                break;
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b>कुनै कर्मचारीको विवरण भेटिएन ।</b> <br/>
                                                                कृपया पहिले कर्मचारीको विवरण हाल्नुहोस् ।", false, "");
                        AttendanceClassModelC.axCZKEM1.EnableDevice(AttendanceClassModelC.iMachineNumber, true);
                        return;
                    }
                }
            }
            // RefreshData is called before the device is enabled again, and only on the path that
            // went through the rows.
            AttendanceClassModelC.axCZKEM1.RefreshData(AttendanceClassModelC.iMachineNumber);
            AttendanceClassModelC.axCZKEM1.EnableDevice(AttendanceClassModelC.iMachineNumber, true);
            MessageBoxClass.ShowInformationMessage("कर्मचारीको डाटा मेशिनमा अपलोड गरीएको छ । ", false, "");
        }
        #endregion Upload Data to Device BEX-ZK
        #endregion Upload Data macComForPullingDevice

    }
}
