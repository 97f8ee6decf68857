/*
 * Shows the additional pay slips of a chosen fiscal year, and generates them first when that year
 * has none. ShowReportButton_Click counts the year's rows: if any exist it only binds them to the
 * grid; otherwise it opens one connection and transaction, reads PayrollSettings into two arrays
 * by row position, reads the active staff in rank order, computes each person's allowances and tax
 * and inserts one row per person before committing. The grid's SqlDataSource1 query is then
 * pointed at the year and the save and delete buttons are enabled. DeleteButton_Click, reached
 * through ConfirmBox, removes the whole year so that the next show regenerates it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Payroll
{
    public partial class AdditionalPaySlipForm : BasePageClass
    {
   
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Requires a UserId in the session; the value is copied into the hidden field
                // once, on the first load, and a missing session entry throws here.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
            }
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // An empty selected text means no fiscal year was picked, so only a notice is shown
            // and nothing is read or written.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else
            {
                int fiscalYearId;
                // The TryParse result is not checked; a value that does not parse leaves
                // fiscalYearId at 0.
                int.TryParse(FiscalYearsComboBox.SelectedItem.Value, out fiscalYearId);
                string result = DatabaseOperationClass.CountTotalItemsInTableWithValue("AdditionalPaySlipId",
                    "AdditionalPaySlips", string.Format("FiscalYearId={0}", fiscalYearId));
                // The count comes back as text; anything other than "0" means slips already exist
                // for the year, so they are shown instead of being generated again.
                if (result != "0")
                {
                    // fiscalYearId is an int, so the formatted query holds only a number.
                    SqlDataSource1.SelectCommand = string.Format("SELECT * FROM AdditionalPaySlips WHERE FiscalYearId={0};",
                       fiscalYearId);
                    // Binding re-runs the store's data source with the year's query, and the
                    // buttons are enabled because there are now slips to delete.
                    AdditionalPaySlipStore.DataBind();
                    SaveButton.Disabled = false; 
                    DeleteButton.Disabled = false;
                }
                else
                {
                    // The two arrays line up by row position: index k holds the ParticularsId and
                    // AmountPercentage of the k-th PayrollSettings row. Because the loop writes by
                    // row index, the table can have at most 27 rows, and the fixed indices used
                    // later refer to positions in the order the query returns the rows.
                    string[] particularsIds = new string[27];
                    string[] amntPercs = new string[27];
                    string query = "";
                    string staffId, roleName, roleEnglishName, staffName, staffEnglishName, bankName, accountNumber, providentFundNumber;
                    int grade, rankOrder;
                    double baseSalary, gradeRate, gradeAmount, totalSalary, medicalAllowance, maintenanceAllowance, additionalAllowance,
                    additionalAllowanceRate, additionalAllownaceofMonth, uniformAllowance, netSalary, taxDeduct, grandTotalSalary;
                    // Generation uses its own connection from the IxtaBexConnectionString setting
                    // rather than DatabaseOperationClass, since a SqlTransaction only covers
                    // commands run on the connection that began it.
                    string connectionw = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                    using (SqlConnection conn = new SqlConnection(connectionw))
                    {
                        conn.Open();
                        // Every read and insert below shares this transaction, so an insert
                        // failure undoes all rows already written for the year.
                        using (SqlTransaction trans = conn.BeginTransaction())
                        {
                            //Get Payroll Settings
                            query = @"SELECT * FROM PayrollSettings;";
                            using (SqlCommand sqlComm = new SqlCommand(query, conn, trans))
                            {
                                using (SqlDataAdapter sqlDa = new SqlDataAdapter(sqlComm))
                                {
                                    using (DataTable objDataTable = new DataTable())
                                    {
                                        sqlDa.Fill(objDataTable);
                                        if (objDataTable.Rows.Count > 0)
                                        {
                                            for (int k = 0; k < objDataTable.Rows.Count; k++)
                                            {
                                                particularsIds[k] = objDataTable.Rows[k]["ParticularsId"].ToString();
                                                amntPercs[k] = objDataTable.Rows[k]["AmountPercentage"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            MessageBoxClass.ShowWarningMessage("तलबको शिर्षक भेटिएन, कृपया सफ्टवेयर निर्मातालाई सम्पर्क गर्नुहोस् ।", false);
                                            // Returning here leaves the using blocks, and
                                            // disposing a transaction that was never committed
                                            // rolls it back; nothing has been inserted at this
                                            // point.
                                            return;
                                        }
                                    }
                                }
                            }
                            //Get Staffs Data
                            query = @"SELECT StaffId, RoleName, RoleNameEnglish, BaseSalary, Grade, GradeRate, 
                                    RankOrder, StaffName, StaffNameEnglish, 
                                    BankName, AccountNumber, ProvidentFundNumber
                                FROM StaffsInfoView
                            WHERE StatusId=1
                            ORDER BY RankOrder;";
                            // Only staff with StatusId 1 are read, ordered by RankOrder, so slips
                            // are inserted in rank order.
                            using (SqlCommand sqlComm = new SqlCommand(query, conn, trans))
                            {
                                using (SqlDataAdapter sqlDa = new SqlDataAdapter(sqlComm))
                                {
                                    using (DataTable objDataTable = new DataTable())
                                    {
                                        sqlDa.Fill(objDataTable);
                                        if (objDataTable.Rows.Count > 0)
                                        {
                                            // Each staff row is computed and inserted before the
                                            // next is read; an exception outside the insert's try,
                                            // such as a failed conversion, leaves through the
                                            // using blocks and the uncommitted transaction is
                                            // rolled back on disposal.
                                            for (int i = 0; i < objDataTable.Rows.Count; i++)
                                            {
                                                staffId = objDataTable.Rows[i]["StaffId"].ToString();
                                                roleName = objDataTable.Rows[i]["RoleName"].ToString();
                                                roleEnglishName = objDataTable.Rows[i]["RoleNameEnglish"].ToString();
                                                // Numeric columns are converted directly, so a null
                                                // BaseSalary, Grade, GradeRate or RankOrder in the
                                                // view throws rather than becoming zero.
                                                baseSalary = Convert.ToDouble(objDataTable.Rows[i]["BaseSalary"]);
                                                grade = Convert.ToInt32(objDataTable.Rows[i]["Grade"]);
                                                gradeRate = Convert.ToDouble(objDataTable.Rows[i]["GradeRate"]);
                                                rankOrder = Convert.ToInt32(objDataTable.Rows[i]["RankOrder"]);
                                                staffName = objDataTable.Rows[i]["StaffName"].ToString();
                                                staffEnglishName = objDataTable.Rows[i]["StaffNameEnglish"].ToString();
                                                bankName = objDataTable.Rows[i]["BankName"].ToString();
                                                accountNumber = objDataTable.Rows[i]["AccountNumber"].ToString();
                                                providentFundNumber = objDataTable.Rows[i]["ProvidentFundNumber"].ToString();
                                                // Per-staff amounts are fetched by the ParticularsId
                                                // stored at a fixed array position, one lookup per
                                                // particular per person.
                                                additionalAllownaceofMonth = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(particularsIds[24], staffId));
                                                // Worked example: grade 3 at rate 500 plus a monthly
                                                // additional amount of 200 gives gradeAmount 1700;
                                                // with baseSalary 20000, totalSalary is 21700.
                                                gradeAmount = (grade * gradeRate) + additionalAllownaceofMonth;
                                                totalSalary = baseSalary + gradeAmount;
                                                medicalAllowance = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(particularsIds[11], staffId));
                                                maintenanceAllowance = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(particularsIds[12], staffId));
                                                uniformAllowance = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(particularsIds[14], staffId));
                                                additionalAllowanceRate = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(particularsIds[15], staffId));
                                                // The particular at position 15 is used as a
                                                // multiplier, not a percentage: a rate of 0.5 on
                                                // totalSalary 21700 gives additionalAllowance 10850.
                                                additionalAllowance = totalSalary * additionalAllowanceRate;
                                                // netSalary adds only the allowances, not the
                                                // salary: medical 1000, maintenance 500 and uniform
                                                // 0 with the 10850 above give 12350.
                                                netSalary = medicalAllowance + maintenanceAllowance + uniformAllowance + additionalAllowance;
                                                // amntPercs[8] is taken as a percentage of
                                                // additionalAllowance alone: at 10 it gives
                                                // taxDeduct 1085, and grandTotalSalary becomes 12350
                                                // minus 1085, which is 11265.
                                                taxDeduct = (additionalAllowance * Convert.ToDouble(amntPercs[8])) / 100;
                                                grandTotalSalary = netSalary - taxDeduct;
                                                query = @"INSERT INTO AdditionalPaySlips(FiscalYearId, StaffId, RankOrder, RoleName, RoleEnglishName, 
                                                        StaffName, StaffEnglishName,
                                                        BaseSalary, Grade, GradeRate, GradeAmount, TotalSalary, 
                                                        MedicalAllowance, MaintenanceAllowance, AdditionalAllownaceofMonth, 
                                                        AdditionalAllowance, UniformAllowance, NetSalary, TaxDeduct, GrandTotalSalary, 
                                                        BankName, AccountNumber, ProvidentFundNumber) 
                                                SELECT @FiscalYearId, @StaffId, @RankOrder, @RoleName, @RoleEnglishName, 
                                                        @StaffName, @StaffEnglishName,
                                                        @BaseSalary, @Grade, @GradeRate, @GradeAmount, @TotalSalary, 
                                                        @MedicalAllowance, @MaintenanceAllowance, @AdditionalAllownaceofMonth, 
                                                        @AdditionalAllowance, @UniformAllowance, @NetSalary, @TaxDeduct, @GrandTotalSalary, 
                                                        @BankName, @AccountNumber, @ProvidentFundNumber;";
                                                // Each insert runs on the shared connection and
                                                // transaction; money amounts are rounded to two
                                                // decimals, while base salary and grade rate are
                                                // stored as read.
                                                using (SqlCommand sqlComm1 = new SqlCommand(query, conn, trans))
                                                {
                                                    sqlComm1.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                                    sqlComm1.Parameters.AddWithValue("@StaffId", staffId);
                                                    sqlComm1.Parameters.AddWithValue("@RankOrder", rankOrder);
                                                    sqlComm1.Parameters.AddWithValue("@RoleName", roleName);
                                                    sqlComm1.Parameters.AddWithValue("@RoleEnglishName", roleEnglishName);
                                                    sqlComm1.Parameters.AddWithValue("@StaffName", staffName);
                                                    sqlComm1.Parameters.AddWithValue("@StaffEnglishName", staffEnglishName);
                                                    sqlComm1.Parameters.AddWithValue("@BaseSalary", baseSalary);            
                                                    sqlComm1.Parameters.AddWithValue("@Grade", grade);
                                                    sqlComm1.Parameters.AddWithValue("@GradeRate", gradeRate);
                                                    sqlComm1.Parameters.AddWithValue("@GradeAmount", Math.Round(gradeAmount, 2));
                                                    sqlComm1.Parameters.AddWithValue("@TotalSalary", Math.Round(totalSalary, 2));
                                                    sqlComm1.Parameters.AddWithValue("@MedicalAllowance", Math.Round(medicalAllowance, 2));
                                                    sqlComm1.Parameters.AddWithValue("@MaintenanceAllowance", Math.Round(maintenanceAllowance, 2));
                                                    sqlComm1.Parameters.AddWithValue("@AdditionalAllownaceofMonth", additionalAllowanceRate);
                                                    sqlComm1.Parameters.AddWithValue("@AdditionalAllowance", Math.Round(additionalAllowance, 2));
                                                    sqlComm1.Parameters.AddWithValue("@UniformAllowance", Math.Round(uniformAllowance, 2));
                                                    sqlComm1.Parameters.AddWithValue("@NetSalary", Math.Round(netSalary, 2));
                                                    sqlComm1.Parameters.AddWithValue("@TaxDeduct", Math.Round(taxDeduct, 2));
                                                    sqlComm1.Parameters.AddWithValue("@GrandTotalSalary", Math.Round(grandTotalSalary, 2));
                                                    sqlComm1.Parameters.AddWithValue("@BankName", bankName);
                                                    sqlComm1.Parameters.AddWithValue("@AccountNumber", accountNumber);
                                                    sqlComm1.Parameters.AddWithValue("@ProvidentFundNumber", providentFundNumber);
                                                    try
                                                    {
                                                        sqlComm1.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException ex)
                                                    {
                                                        // Rolling back undoes every row inserted for the
                                                        // year so far, so the count stays zero and the next
                                                        // show starts generation again from the beginning.
                                                        trans.Rollback();
                                                        MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                        return; 
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no active staff nothing is inserted, and the
                                            // return disposes the uncommitted transaction.
                                            MessageBoxClass.ShowWarningMessage("कर्मचारीको विवरण भेटिएन, कृपया पहिले कर्मचारीको विवरण भर्नुहोस् ।", false);
                                            return;
                                        }
                                    }
                                }
                            }
                            // Commit happens only after every staff row has been inserted; the
                            // grid query is set afterwards, so it reads the newly committed rows.
                            trans.Commit();
                            conn.Close();
                            conn.Dispose();
                            SqlDataSource1.SelectCommand = string.Format("SELECT * FROM AdditionalPaySlips WHERE FiscalYearId={0};",
                        fiscalYearId);
                            AdditionalPaySlipStore.DataBind();
                            SaveButton.Disabled = false;
                            DeleteButton.Disabled = false;
                        }
                    }
                }
            }
        }

        #region Button Click Event   

        /// <summary>
        /// Only shows a confirmation message; the slips were already written to the table when they
        /// were generated.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
                MessageBoxClass.ShowInformationMessage("तलब भरपाई सुरक्षित राखिएको छ ।", false);
        }

        /// <summary>
        /// Removes every slip of the selected fiscal year in one statement, so showing the year
        /// again regenerates them from the current staff and settings.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string strQuery = string.Empty;
            string result = string.Empty;
            strQuery = "DELETE FROM AdditionalPaySlips WHERE FiscalYearId=@FiscalYearId;";
            using (SqlCommand sqlComm = new SqlCommand(strQuery))
            {
                sqlComm.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(sqlComm);
                    // Success is reported only when the helper returns exactly "1"; any other
                    // returned text is shown as the error.
                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("अतिरिक्त तलब भरपाईको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false);
                        // On success the grid store is reloaded and both buttons are disabled
                        // until the next show enables them.
                        ExtNet.AddScript("AdditionalPaySlipStore.reload(); DeleteButton.disable(); SaveButton.disable();");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown as the server error number, a tilde, then the message.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(),
                        ex.Message), false);
                }
            }
        }
        #endregion

        #region Confirmation Messages

        /// <summary>
        /// The confirmation script calls DeleteButton_Click only when the user answers yes; any
        /// other answer leaves the slips in place.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो अतिरिक्त तलब भरपाईको विवरण मेटाउन चाहनुहुन्छ?",
                "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } ").Show();
        }

        #endregion
    }
}
