/*
 * Shows cheque transaction reports for one bank account head over a date range inside a fiscal
 * year. ShowReportButton_Click checks the chosen fiscal year, bank and Nepali from/to dates, then
 * redirects back to this page with those choices in the query string. On that non-postback request
 * Page_Load reads RT, FYID, BID, DF, DT, NDF and NDT. It picks the SQL and .rdlc for the report
 * type, binds them to SqlDataSource1 and ReportViewer1, and refreshes the report.
 * LoadFiscalYearDateRange fills the six Nepali date fields from a fiscal year's start and end,
 * both on first load and whenever the fiscal year selection changes.
 */
using System;
using System.Data.SqlClient;

using Ext.Net;


namespace IxtaBex.Sites.Accounts
{
    public partial class ChequeTransactionsReport : ApplicationLogic.BasePageClass
    {     
        protected void Page_Load(object sender, EventArgs e)
        {
            // All work happens on the first GET, and postbacks and direct events leave the viewer
            // as it was. The button handler reaches the report by redirecting here, which is again
            // a non-postback request.
            if (!IsPostBack)
            {
                // The user id is kept in the hidden field so that the report's prepared-by name
                // can be looked up from it further down.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // An empty fiscal year id is passed here, and the date fields are filled only for
                // the range parts that come back non-empty.
                LoadFiscalYearDateRange("");

                string reportType = Context.Request.QueryString["RT"];

                // Without RT the page is only the criteria form, so the viewer is hidden.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string sqlCmdStr; string reportTitle; string reportDateBS;
                    string reportPreparedByUserName; string nepaliDateFrom; string nepaliDateTo;

                    // FYID and BID feed the SQL filters and DF and DT are the English dates used
                    // in the BETWEEN. NDF and NDT are formatted Nepali dates that are only passed
                    // on as report parameters.
                    string fiscalYearId = Context.Request.QueryString["FYID"];
                    string bankHeadId = Context.Request.QueryString["BID"];

                    nepaliDateFrom = Context.Request.QueryString["NDF"];
                    nepaliDateTo = Context.Request.QueryString["NDT"];

                    string dateFrom = Context.Request.QueryString["DF"];
                    string dateTo = Context.Request.QueryString["DT"];

                    ReportViewer1.Visible = true;
                    
                    // RT 1 lists every row with a non-empty ChequeNumber and DrCrId 2 for the bank
                    // head in the range. RT 2 adds IsChequeCleared=0, so only uncleared cheques
                    // remain. Each type uses its own .rdlc file.
                    if (reportType == "1")
                    {
                        sqlCmdStr = @"SELECT JournalVoucherId, FiscalYearName, ValueDateBS, VoucherNumber, AccountHeadName, 
                                                ChequeNumber, ChequeAmount, PaymentReceivedBy, IsAcPayee, IsChequeCleared
                                            FROM JournalVoucherView 
                                            WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND 
                                                ChequeNumber<>'' AND DrCrId=2 AND ValueDateAD BETWEEN @DateFrom AND @DateTo
                                            ORDER BY VoucherNumber;";

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/AllChequeTransactions.rdlc";
                    }
                    else if (reportType == "2")
                    {
                        sqlCmdStr = @"SELECT JournalVoucherId, FiscalYearName, ValueDateBS, VoucherNumber, AccountHeadName, 
                                                ChequeNumber, ChequeAmount, PaymentReceivedBy, IsAcPayee, IsChequeCleared
                                            FROM JournalVoucherView 
                                            WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND 
                                                ChequeNumber<>'' AND DrCrId=2 AND IsChequeCleared=0 AND 
                                                ValueDateAD BETWEEN @DateFrom AND @DateTo
                                            ORDER BY VoucherNumber;";

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/UnclearedCheques.rdlc";
                    }
                    else
                    {
                        // Any other RT value returns before the query and report parameters are
                        // set, even though the viewer has already been made visible.
                        return;
                    }
                    
                    SqlDataSource1.SelectCommand = sqlCmdStr;
                    // Clearing first keeps the four named parameters from being added twice to the
                    // data source.
                    SqlDataSource1.SelectParameters.Clear();
                    SqlDataSource1.SelectParameters.Add("FiscalYearId", fiscalYearId);
                    SqlDataSource1.SelectParameters.Add("AccountHeadId", bankHeadId);
                    // The dates go in as the raw query-string strings, and their conversion to the
                    // column type is left to the data source and SQL Server.
                    SqlDataSource1.SelectParameters.Add("DateFrom", dateFrom);
                    SqlDataSource1.SelectParameters.Add("DateTo", dateTo);
                
                    reportDateBS = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetServerDateTimeBS();
                    reportPreparedByUserName = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    // These names must match parameters declared in the .rdlc chosen above, or the
                    // report viewer rejects them.
                    ReportViewer1.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter[] {
                                    new Microsoft.Reporting.WebForms.ReportParameter("ReportPreparedBy", reportPreparedByUserName),
                                    new Microsoft.Reporting.WebForms.ReportParameter("ReportDate", reportDateBS),
                                    new Microsoft.Reporting.WebForms.ReportParameter("DateFrom", nepaliDateFrom),
                                    new Microsoft.Reporting.WebForms.ReportParameter("DateTo", nepaliDateTo)});

                    // Refresh comes last so the report renders with the query, path and parameters
                    // already in place.
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Selecting a year overwrites both date ranges with that year's start and end,
            // replacing any dates typed earlier.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Checks run in order: fiscal year, bank, from date, then to date. The first failure
            // shows a message aimed at the named field, and nothing further happens.
            if (FiscalYearComboBox.Text.Trim() == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (BanksNameComboBox.Text.Trim() == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया बैंकको नाम छान्नुहोस् ।", false, "BanksNameComboBox");
            }
            else
            {
                // The arguments go month, day, year, and an empty result is treated as a date that
                // could not be converted.
                string engDateFrom = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(
                                                NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                // Once converted, each date must also fall inside the selected fiscal year as
                // judged by IsinValidDateRange, with the From date checked before the To date is
                // converted.
                if (engDateFrom == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                }
                else if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDateFrom),
                                                                                FiscalYearComboBox.SelectedItem.Value) == false)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                }
                else
                {
                    string engDateTo = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(
                                                NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                    if (engDateTo == "")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    }
                    else if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDateTo),
                                                                                FiscalYearComboBox.SelectedItem.Value) == false)
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    }
                    else
                    {
                        // Alongside the English dates used by the query, formatted Nepali dates
                        // are built for display in the report header.
                        string formattedDateFrom = ApplicationLogic.Utility.FormProcessingClass.FormatedDate(
                                                        NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                        string formattedDateTo = ApplicationLogic.Utility.FormProcessingClass.FormatedDate(
                                                        NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                        // Redirecting here with the criteria in the query string hands control to
                        // Page_Load's non-postback branch, which builds the report.
                        Response.Redirect(String.Format("~/Sites/Accounts/ChequeTransactionsReport.aspx?RT={0}&FYID={1}&BID={2}&DF={3}&DT={4}&NDF={5}&NDT={6}",
                            ReportTypeComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value,
                            BanksNameComboBox.SelectedItem.Value,
                            engDateFrom, engDateTo, formattedDateFrom, formattedDateTo));
                    }
                }                
            }
        }

        /// <summary>
        /// Takes a fiscal year's Nepali start and end dates as year/month/day strings and copies
        /// their parts into the From and To number fields. An empty start or end leaves that set of
        /// fields untouched.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] nepaliDateBSParts = new string[3];
            string[] formattedNepaliDate = new string[3];

            string[] myDateRange = new string[2];
            
            // The array created above is replaced by the returned one, where index 0 is the start
            // and index 1 the end.
            myDateRange = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            if (myDateRange[0] != "")
            {
                // With a limit of 3, a value like a/b/c/d splits into a, b and c/d, so anything
                // past the second slash stays in the day field.
                nepaliDateBSParts = myDateRange[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = nepaliDateBSParts[0];
                NepaliDateBSMonthFrom.Text = nepaliDateBSParts[1];
                NepaliDateBSDateFrom.Text = nepaliDateBSParts[2];
            }

            if (myDateRange[1] != "")
            {
                nepaliDateBSParts = myDateRange[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = nepaliDateBSParts[0];
                NepaliDateBSMonthTo.Text = nepaliDateBSParts[1];
                NepaliDateBSDateTo.Text = nepaliDateBSParts[2];
            }
        }

    }
}
