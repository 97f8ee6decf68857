/*
 * Produces a depreciation report for account heads that allow depreciation, built from rows staged
 * per user in TempDepreciationReport. ShowReportButton_Click checks the Nepali from/to dates
 * against the selected fiscal year and deletes the user's earlier staged rows. It then calls
 * InsertInTempTable to write one row per depreciable head and redirects with RT=1 and the
 * formatted dates. Page_Load on that non-postback request selects the staged rows by the same user
 * id and renders DepreciationReport.rdlc from them. The staging table is the shared state: the
 * rows written during the click are what the next load reads, keyed by Session["UserId"].
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Ext.Net;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Accounts
{
    public partial class DepreciationReport : ApplicationLogic.BasePageClass
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first GET, which includes the redirect made by the button handler.
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // The current date comes from DataExtractionClass.GetServerDate rather than
                // DateTime.Now, and only its date part is used to prefill the fields.
                DateTime serverEnglishDate = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetServerDate();

                LoadCurrentNepaliDate(serverEnglishDate.Date);

                string reportType = Context.Request.QueryString["RT"];

                // Without RT only the date form is shown.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string reportDateBS;
                    string reportPreparedByUserName;

                    // Here DF and DT carry formatted Nepali dates that are used only as report
                    // parameters, because the date filtering already happened when the rows were
                    // staged.
                    string nepaliDateFrom = Context.Request.QueryString["DF"];
                    string nepaliDateTo = Context.Request.QueryString["DT"];

                    ReportViewer1.Visible = true;

                    // No date or fiscal year filter is applied: the report shows whatever rows
                    // InsertInTempTable staged for this user. The match uses the id in the hidden
                    // field, which is the same Session value that was written as UserSessionId.
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempDepreciationReport 
                                                                    WHERE UserSessionId=@UserSessionId";
                    // Clearing keeps UserSessionId from being added twice.
                    SqlDataSource1.SelectParameters.Clear();
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/DepreciationReport.rdlc";

                    reportDateBS = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetServerDateTimeBS();
                    reportPreparedByUserName = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    // These names must match parameters declared in DepreciationReport.rdlc.
                    ReportViewer1.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter[] {
                                    new Microsoft.Reporting.WebForms.ReportParameter("ReportPreparedBy", reportPreparedByUserName),
                                    new Microsoft.Reporting.WebForms.ReportParameter("ReportDate", reportDateBS),
                                    new Microsoft.Reporting.WebForms.ReportParameter("DateFrom", nepaliDateFrom),
                                    new Microsoft.Reporting.WebForms.ReportParameter("DateTo", nepaliDateTo)});

                    // Refresh comes last so the viewer renders with the data source and parameters
                    // set.
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Emptiness of the six date fields is checked first. Each date is then converted and
            // checked against the fiscal year, From before To. Every failure shows a message and
            // returns before the staging table is touched.
            if (NepaliDateBSYearFrom.Text == "" || NepaliDateBSMonthFrom.Text == "" || NepaliDateBSDateFrom.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया सहि मिति देखी हाल्नुहोस् !", false, "");
                return;
            }
            else if (NepaliDateBSYearTo.Text == "" || NepaliDateBSMonthTo.Text == "" || NepaliDateBSDateTo.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया सहि मिति सम्म हाल्नुहोस् !", false, "");
                return;
            }
            else
            {
                // The arguments go month, day, year, and an empty string coming back means the
                // date could not be converted.
                string engDateFrom = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(
                                                NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                if (engDateFrom == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                else if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDateFrom),
                                                                                    FiscalYearComboBox.SelectedItem.Value) == false)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                    return;
                }
                else
                {
                    string engDateTo = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(
                                                NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                    if (engDateTo == "")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                        return;
                    }
                    else if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDateTo),
                                                                                      FiscalYearComboBox.SelectedItem.Value) == false)
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                        return;
                    }
                    else
                    {
                        string formattedDateFrom = ApplicationLogic.Utility.FormProcessingClass.FormatedDate(
                                                        NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                        string formattedDateTo = ApplicationLogic.Utility.FormProcessingClass.FormatedDate(
                                                        NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                        // Deleting the user's earlier staged rows first keeps a second run from
                        // adding onto the rows left by the previous one.
                        ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ClearTempTable("TempDepreciationReport",
                                                                                              Session["UserId"].ToString());

                        // Rows are written before the redirect so that the following Page_Load
                        // finds them in place.
                        InsertInTempTable(FiscalYearComboBox.SelectedItem.Value, engDateFrom, engDateTo);
                        
                        // RT is always 1 here, and DF and DT now hold the formatted Nepali dates,
                        // not the English ones.
                        Response.Redirect(String.Format("~/Sites/Accounts/DepreciationReport.aspx?RT=1&DF={0}&DT={1}",
                            formattedDateFrom, formattedDateTo));
                    }
                }
            }
        }

        /// <summary>
        /// Handles each account head in AccountHeadOBView with AllowDepreciation=1 for the fiscal
        /// year. For each one it sums the journal amounts between the English dates and inserts one
        /// staging row with opening, added and total balance plus the depreciation rate. Each head
        /// costs two more commands, a SELECT and an INSERT.
        /// </summary>
        protected void InsertInTempTable(string selectedFiscalYearId, string englishDateFrom, string englishDateTo)
        {
            double addedBalance, openingBalance;
            string accountHeadId, particulars, depreciationRate;

            string sqlString = @"SELECT AccountHeadId, AccountHeadName, OpeningBalance, DepreciationRate
                                    FROM AccountHeadOBView
                                WHERE FiscalYearId=@FiscalYearId AND 
                                    AllowDepreciation=1;";

            using (SqlCommand cmd = new SqlCommand(sqlString))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYearId);

                using (DataTable myDataTable = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.GetDataTable(cmd))
                {
                    // When there are no depreciable heads, a warning is shown and no rows are
                    // written, so the report will have nothing to show.
                    if (myDataTable.Rows.Count > 0)
                    {
                        for (int ctr = 0; ctr < myDataTable.Rows.Count; ctr++)
                        {
                            accountHeadId = myDataTable.Rows[ctr]["AccountHeadId"].ToString();
                            particulars = myDataTable.Rows[ctr]["AccountHeadName"].ToString();
                            // OpeningBalance is read as a double, while DepreciationRate is kept
                            // in its string form and written back unchanged.
                            openingBalance = Convert.ToDouble(myDataTable.Rows[ctr]["OpeningBalance"]);
                            depreciationRate = myDataTable.Rows[ctr]["DepreciationRate"].ToString();

                            // AddedBalance is the debit sum minus the credit sum in the range.
                            // Because the WHERE fixes both grouping columns, the query returns
                            // either one row or none.
                            sqlString = @"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) - SUM(CreditAmount) AS AddedBalance, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo)
                                                    GROUP BY AccountHeadId, FiscalYearId;";

                            using (SqlCommand cmd2 = new SqlCommand(sqlString))
                            {
                                cmd2.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYearId);
                                cmd2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                // The strings are parsed to DateTime here, and CONVERT(date, ...)
                                // in the SQL makes the comparison by date only.
                                cmd2.Parameters.AddWithValue("@DateFrom", Convert.ToDateTime(englishDateFrom));
                                cmd2.Parameters.AddWithValue("@DateTo", Convert.ToDateTime(englishDateTo));

                                using (DataTable myDataTable2 = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.GetDataTable(cmd2))
                                {
                                    // A head with no vouchers in the range gets no row back, so
                                    // its added balance is taken as zero.
                                    if (myDataTable2.Rows.Count > 0)
                                    {
                                        addedBalance = Convert.ToDouble(myDataTable2.Rows[0]["AddedBalance"]);
                                    }
                                    else
                                    {
                                        addedBalance = 0.00;
                                    }
                                }
                            }

                            // INSERT ... SELECT with only parameters adds exactly one row per
                            // head.
                            sqlString = @"INSERT INTO TempDepreciationReport(UserSessionId, FiscalYearName, Particulars, 
                                            OpeningBalance, AddedBalance, TotalBalance, DepreciationRate)
                                    SELECT @UserSessionId, @FiscalYearName, @Particulars, 
                                            @OpeningBalance, @AddedBalance, @TotalBalance, @DepreciationRate;";

                            using (SqlCommand cmd3 = new SqlCommand(sqlString))
                            {
                                cmd3.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                // The fiscal year name comes from the combo box's visible text,
                                // not from the queried rows.
                                cmd3.Parameters.AddWithValue("@FiscalYearName", FiscalYearComboBox.SelectedItem.Text);
                                cmd3.Parameters.AddWithValue("@Particulars", particulars);
                                cmd3.Parameters.AddWithValue("@OpeningBalance", openingBalance);
                                cmd3.Parameters.AddWithValue("@AddedBalance", addedBalance);
                                // Example: an opening balance of 1000, with debits of 500 and
                                // credits of 200 in the range, gives AddedBalance 300 and
                                // TotalBalance 1300.
                                cmd3.Parameters.AddWithValue("@TotalBalance", (openingBalance + addedBalance));
                                cmd3.Parameters.AddWithValue("@DepreciationRate", depreciationRate);

                                // A SqlException shows its message and returns, ending the loop,
                                // and rows already inserted for earlier heads stay in the table.
                                try
                                {
                                    ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(cmd3);
                                }
                                catch (SqlException ex)
                                {
                                    ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("<b>ह्रास कट्टी गर्नुपर्ने कुनैपनी लेखा शिर्षक भेटिएन ।</b>", false, "");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The result of ConvertToNepaliDate is split on '/' into year, month and day, in that
        /// order. The same three parts go into both the From and To fields, so the default range is
        /// a single day.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDateBSParts = new string[3];
            string nepaliDateBS = ApplicationLogic.Utility.FormProcessingClass.ConvertToNepaliDate(englishDate);

            nepaliDateBSParts = nepaliDateBS.Split(new char[] { '/' }, 3);

            NepaliDateBSYearFrom.Text = nepaliDateBSParts[0];
            NepaliDateBSMonthFrom.Text = nepaliDateBSParts[1];
            NepaliDateBSDateFrom.Text = nepaliDateBSParts[2];

            NepaliDateBSYearTo.Text = nepaliDateBSParts[0];
            NepaliDateBSMonthTo.Text = nepaliDateBSParts[1];
            NepaliDateBSDateTo.Text = nepaliDateBSParts[2];
        }

    }
}
