/*
 * Builds payroll reports in two steps. First, the filter form's direct events check the chosen
 * report type, fiscal year, months, staff member and bank details, then redirect back to this page
 * with those choices in the query string. On that new request, Page_Load reads the query string
 * and points SqlDataSource2 at PaySlipView or AdditionalPaySlipView with matching parameters. For
 * the individual sheet it also sets up SqlDataSource3, and it picks the .rdlc layout for the
 * ReportViewer. The report type codes "1" to "15" must agree across ReportTypeComboBox, the select
 * handlers, ShowReportButton_Click and Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using Microsoft.Reporting.WebForms;

namespace IxtaBex.Sites.Payroll.Reports
{
    public partial class PaySlipReport : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // All setup sits under the IsPostBack check, so it runs once per GET request, such as
            // the one the redirect from ShowReportButton_Click produces.
            if (!IsPostBack)
            {
                // The date comes from DataExtractionClass.GetServerDate with its time part
                // dropped, not from DateTime.Now. It is shown in the Nepali calendar as the
                // default date that the bank reports save.
                DateTime serverDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(serverDate.Date);

                // Query string values go into the select parameters as raw strings, and a missing
                // key gives null. With no ReportType the page only shows the filter form, so the
                // viewer is hidden.
                string reportType = this.Context.Request.QueryString["ReportType"];
                string FYID = this.Context.Request.QueryString["FYID"];
                string fromMonthId = this.Context.Request.QueryString["MID"];

                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // This is the default data set: every PaySlipView row for one fiscal year and
                    // month. Types 1, 2, 4, 11, 12, 13 and 14 keep it, while other branches
                    // replace SelectCommand but leave the two parameters added below in the
                    // collection.
                    SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId;";
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", FYID);
                    SqlDataSource2.SelectParameters.Add("MonthId", fromMonthId);
                    // Each code picks one layout. Types 3 and 6 share the same row filter, as do 5
                    // and 7, and differ only in the .rdlc file.
                    if (reportType == "1")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/MonthlySalarySheet.rdlc";
                    }
                    else if (reportType == "2")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/BankDepositReport.rdlc";
                    }
                    else if (reportType == "3")
                    {
                        // Only staff with a non-zero ProvidentFundAdd are listed, so people
                        // outside the fund drop out.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND ProvidentFundAdd !=0;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/ProvidentFundDeductReport.rdlc";
                    }
                    else if (reportType == "4")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/InsuranceDeductReport.rdlc";
                    }
                    else if (reportType == "5")
                    {
                        // Rows whose WellfareFundDeduct is zero are left out of the welfare fund
                        // report.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND WellfareFundDeduct !=0;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/WellfareFundDeductReport.rdlc";
                    }
                    else if (reportType == "6")
                    {
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND ProvidentFundAdd !=0;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/ProvidentFundDepositReport.rdlc";
                    }
                    else if (reportType == "7")
                    {
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND WellfareFundDeduct !=0;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/WellfareFundYearlyDepositReport.rdlc";
                    }
                    else if (reportType == "8")
                    {
                        // Additional pay covers the whole fiscal year and the query does not use
                        // MonthId, which is why ShowReportButton_Click sends MID=0 for this type.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM AdditionalPaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/AdditionalAllowanceReport.rdlc";
                    }
                    else if (reportType == "9")
                    {
                        // The individual sheet is for one staff member over an inclusive month
                        // range, so MIDTo and SID are read only here. For example, MID=3 and
                        // MIDTo=6 return that person's rows for months 3, 4, 5 and 6.
                        string toMonthId = this.Context.Request.QueryString["MIDTo"];
                        string staffId = this.Context.Request.QueryString["SID"];

                        SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND StaffId=@StaffId 
                                                                        AND MonthId BETWEEN @MonthId AND @MonthIdTo;";
                        SqlDataSource2.SelectParameters.Add("StaffId", staffId);
                        SqlDataSource2.SelectParameters.Add("MonthIdTo", toMonthId);
                        // This second data set holds all of the staff member's additional pay rows
                        // in the fiscal year, not limited to the month range. SqlDataSource3 needs
                        // its own FiscalYearId and StaffId parameters because each data source has
                        // its own parameter collection.
                        SqlDataSource3.SelectCommand = @"SELECT * FROM AdditionalPaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND StaffId=@StaffId;";
                        SqlDataSource3.SelectParameters.Add("FiscalYearId", FYID);
                        SqlDataSource3.SelectParameters.Add("StaffId", staffId);

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/IndividualSalarySheet.rdlc";
                    }
                    else if (reportType == "10")
                    {
                        // This uses > 0 rather than != 0, so only positive NagarikLaganiDeduct
                        // values appear in the letter.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PaySlipView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND NagarikLaganiDeduct>0;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/NagarikLaganiLetter.rdlc";
                    }
                    else if (reportType == "11")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/InsuranceBankDepositReport.rdlc";
                    }
                    else if (reportType == "12")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/TaxDeductReport.rdlc";
                    }
                    else if (reportType == "13")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/NagarikLaganiKoshDeductReport.rdlc";
                    }
                    else if (reportType == "14")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/AnyeKattaReport.rdlc";
                    }
                    else if (reportType == "15")
                    {
                        // Like type 8, this reads additional pay for the whole fiscal year, even
                        // though the redirect for this type carries a month id.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM AdditionalPaySlipView   
                                                                        WHERE FiscalYearId=@FiscalYearId;";
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Payroll/AdditionalBankDepositReport.rdlc";
                    }
                    else
                    {
                        // An unknown code shows a warning and returns before the viewer is made
                        // visible.
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, कुनै रिपोर्ट भेटिएन ।", false, "");
                        return;
                    }

                    ReportViewer1.Visible = true;
                }
            }
        }

        /// <summary>
        /// The to-month and staff boxes apply only to type 9. For any other type they are hidden
        /// and the handler stops.
        /// </summary>
        protected void MonthsFromComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "9")
            {
                MonthsToComboBox.Hidden = false;
                StaffNameComboBox.Hidden = false;
            }
            else
            {
                MonthsToComboBox.Hidden = true;
                StaffNameComboBox.Hidden = true;
                return;
            }

            // Once a start month is chosen, the to-month list is rebuilt to offer only active
            // months from that one onward, which keeps MonthIdTo at or above MonthId for the
            // BETWEEN in Page_Load. For example, start month 5 leaves months 5, 6 and on, in
            // order. SelectParameters is cleared before MonthId is added so repeated selections
            // never stack two parameters with the same name.
            if (MonthsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
            }
            else
            {
                MonthsToComboBox.Text = "";
                MonthsToSqlDataSource.SelectCommand = @"SELECT * FROM NepaliMonths 
                                                                        WHERE MonthId >= @MonthId AND IsActive=1 ORDER BY MonthId;";
                MonthsToSqlDataSource.SelectParameters.Clear();
                MonthsToSqlDataSource.SelectParameters.Add("MonthId", MonthsComboBox.SelectedItem.Value);
                MonthsToStore.DataBind();
            }
        }

        /// <summary>
        /// Type 9 gets the to-month and staff boxes, and the bank deposit types 2, 11 and 15 get
        /// the bank fields. Every other type hides all of them, and the note on MonthsComboBox
        /// changes to match.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "9")
            {
                MonthsToComboBox.Hidden = false;
                MonthsComboBox.Note = "देखी";
                StaffNameComboBox.Hidden = false;
                BankCF.Hidden = true;
            }
            else if ((ReportTypeComboBox.SelectedItem.Value == "2") ||
                        (ReportTypeComboBox.SelectedItem.Value == "11") ||
                            (ReportTypeComboBox.SelectedItem.Value == "15"))
            {
                MonthsToComboBox.Hidden = true;
                MonthsComboBox.Note = ".";
                StaffNameComboBox.Hidden = true;
                BankCF.Hidden = false;
            }
            else
            {
                MonthsToComboBox.Hidden = true;
                MonthsComboBox.Note = ".";
                StaffNameComboBox.Hidden = true;
                BankCF.Hidden = true;
            }
        }

        /// <summary>
        /// Checks run in a fixed order, starting with the fiscal year, and the first missing value
        /// shows a message instead of redirecting. If all checks pass, the handler redirects to
        /// this page, where Page_Load builds the report from the query string.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "8")
            {
                // Type 8 needs no month, so 0 fills the MID slot.
                this.Response.Redirect(string.Format(@"~/Sites/Payroll/Reports/PaySlipReport.aspx?ReportType={0}&FYID={1}&MID={2}",
                                                            ReportTypeComboBox.SelectedItem.Value,
                                                            FiscalYearsComboBox.SelectedItem.Value,
                                                            0));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "9")
            {
                // Type 9 needs the start month, end month and staff member, checked in that order.
                if (MonthsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                }
                else if (MonthsToComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया महिनाको नाम छान्नुहोस्!", false, "MonthsToComboBox");
                }
                else if (StaffNameComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowStaffNameEmptyMessage();
                }
                else
                {
                    this.Response.Redirect(string.Format(@"~/Sites/Payroll/Reports/PaySlipReport.aspx?ReportType={0}&FYID={1}&MID={2}&MIDTo={3}&SID={4}",
                                                        ReportTypeComboBox.SelectedItem.Value,
                                                        FiscalYearsComboBox.SelectedItem.Value,
                                                        MonthsComboBox.SelectedItem.Value,
                                                        MonthsToComboBox.SelectedItem.Value,
                                                        StaffNameComboBox.SelectedItem.Value));
                }
            }
            else
            {
                if (MonthsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                }
                else
                {
                    // Bank deposit reports need a bank name and address that are non-blank after
                    // trimming. Both are stored before the redirect so the report can read them
                    // from OrganizationInfo.
                    if ((ReportTypeComboBox.SelectedItem.Value == "2") ||
                            (ReportTypeComboBox.SelectedItem.Value == "11")||
                                (ReportTypeComboBox.SelectedItem.Value == "15"))
                    {
                        if (BankNameTextField.Text.Trim() == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया बैंकको नाम हाल्नुहोस् ।", false, "BankNameTextField");
                            return;
                        }

                        if (BankAddressTextField.Text.Trim() == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया बैंकको ठेगाना हाल्नुहोस् ।", false, "BankAddressTextField");
                            return;
                        }

                        UpdateBankDetails();
                    }

                    this.Response.Redirect(string.Format(@"~/Sites/Payroll/Reports/PaySlipReport.aspx?ReportType={0}&FYID={1}&MID={2}",
                                                        ReportTypeComboBox.SelectedItem.Value,
                                                        FiscalYearsComboBox.SelectedItem.Value,
                                                        MonthsComboBox.SelectedItem.Value));
                }
            }
        }

        /// <summary>
        /// Writes the trimmed bank name, address and DateTextField text into OrganizationInfo. The
        /// statement has no WHERE clause, so every row of that table gets these values. A
        /// SqlException is shown to the user and swallowed, while other exception types propagate
        /// to the caller.
        /// </summary>
        protected void UpdateBankDetails()
        {
            string _query = @"UPDATE OrganizationInfo SET BankName=@BankName, BankAddress=@BankAddress, Date=@Date;";

            using (SqlCommand _cmd = new SqlCommand(_query))
            {
                _cmd.Parameters.AddWithValue("@BankName", BankNameTextField.Text.Trim());
                _cmd.Parameters.AddWithValue("@BankAddress", BankAddressTextField.Text.Trim());
                _cmd.Parameters.AddWithValue("@Date", DateTextField.Text.Trim());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(_cmd);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
        }
        
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            // Stores the Nepali-calendar string for the given Gregorian date, which
            // UpdateBankDetails later saves as the Date column.
            DateTextField.Text = FormProcessingClass.ConvertToNepaliDate(englishDate);
        }
    }

}
