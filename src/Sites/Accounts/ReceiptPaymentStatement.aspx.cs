/*
 * Builds a receipt and payment statement for a user-chosen fiscal year and Nepali (BS) date range,
 * and shows it in a ReportViewer. The show-report click validates the inputs and clears the user's
 * rows in the two temp tables. It then calls PrepareTrialBalance to fill TempTrialBalance with
 * bank- and cash-related net amounts per account head. PrepareReport turns those rows, plus
 * opening and closing bank and cash balances, into receipt or payment rows in TempReceivePayment.
 * The click then redirects back to this page with a query string, and Page_Load binds the report
 * to the current user's temp rows and sets its header parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;


namespace IxtaBex.Sites.Accounts
{
    public partial class ReceiptPaymentStatement : IxtaBex.ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Runs only on the first request. The report is shown only when the redirect from
        /// ShowReportButton_Click has supplied a USID query value.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A UserId must be in session; calling ToString on a missing entry throws. Every
                // temp-table read and write on this page is keyed by this hidden field's value.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string userSession = Context.Request.QueryString["USID"];
                string dateFrom = Context.Request.QueryString["DF"];
                string dateTo = Context.Request.QueryString["DT"];

                // An empty id is passed because no fiscal year is selected yet. The date fields
                // are filled only for whichever range end comes back non-empty.
                LoadFiscalYearDateRange("");

                // With no USID the page shows only the input form. USID acts as a switch, and the
                // data rows are filtered by the session user id, not by this query value.
                if (userSession == null)
                {
                    this.ReportViewer1.Visible = false;
                } 
                else
                {

                    string von = Context.Request.QueryString["DF"];
                    string tu = Context.Request.QueryString["DT"];
                    string seight = Context.Request.QueryString["SER"];

                    this.ReportViewer1.Visible = true;

                    // The report's receipt side reads the rows InsertIntoTempTable wrote with
                    // isReceivableAccount true.
                    this.SqlDataSource2.SelectCommand = @"SELECT * FROM TempReceivePayment 
                                                                        WHERE UserSessionId=@UserSessionId AND IsReceivableAccount=1;";
                    this.SqlDataSource2.SelectParameters.Add("UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());

                    this.SqlDataSource3.SelectCommand = @"SELECT * FROM TempReceivePayment 
                                                                        WHERE UserSessionId=@UserSessionId AND IsReceivableAccount=0;";
                    // This is the payment side (flag 0), filtered by the same session user id.
                    // Both sources read whatever PrepareReport last wrote for this user.
                    this.SqlDataSource3.SelectParameters.Add("UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());

                    // SER carries the English-report flag from the click handler. "1" selects the
                    // English layout, and any other value, including none, selects the default
                    // layout.
                    if (seight == "1")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/ReceiptPaymentStatementEnglish.rdlc";
                    } 
                    else
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/ReceiptPaymentStatement.rdlc";
                    }

                    // The header's prepared-by and report-date values are looked up again on each
                    // display rather than carried in the query string.
                    string reportDataTime = DataExtractionClass.GetServerDateTimeBS();
                    string updolater = DataExtractionClass.GetUserName(this.LoggedUserIdHiddenField.Value.ToString());

                    // The four parameter names must match parameters declared in both .rdlc files.
                    // DateFrom and DateTo are the formatted BS strings passed as DF and DT.
                    Microsoft.Reporting.WebForms.ReportParameter[] parameters = new Microsoft.Reporting.WebForms.ReportParameter[4];

                    parameters[0] = new Microsoft.Reporting.WebForms.ReportParameter("ReportPreparedBy", updolater);
                    parameters[1] = new Microsoft.Reporting.WebForms.ReportParameter("ReportDate", reportDataTime);
                    parameters[2] = new Microsoft.Reporting.WebForms.ReportParameter("DateFrom", von);
                    parameters[3] = new Microsoft.Reporting.WebForms.ReportParameter("DateTo", tu);

                    this.ReportViewer1.LocalReport.SetParameters(parameters);
                    this.ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        #region Button and related event handling
        /// <summary>
        /// Selecting a fiscal year overwrites the six date fields with that year's BS start and end
        /// dates.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            LoadFiscalYearDateRange(this.FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// The checks run in order: fiscal year, then from-date fields, then to-date fields, then
        /// conversion, then whether each date lies in the fiscal year. Only the first failing check
        /// shows its warning, and nothing is written to the database until all checks pass.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            int khulaAajha;

            // An empty selected text is treated as no fiscal year chosen.
            if (this.FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !", false, "");
            }
            else if (this.NepaliDateBSYearFrom.Text == "" || this.NepaliDateBSMonthFrom.Text == "" || this.NepaliDateBSDateFrom.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति देखी हाल्नुहोस् !", false, "");
            }
            else if (this.NepaliDateBSYearTo.Text == "" || this.NepaliDateBSMonthTo.Text == "" || this.NepaliDateBSDateTo.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति सम्म हाल्नुहोस् !", false, "");
            }
            else
            {
                // The user id is read again from session because this handler runs on a postback
                // and may not rely on Page_Load's first-request assignment.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Both temp tables are emptied for this user first. PrepareReport reads every
                // TempTrialBalance row for the user, so leftover rows from an earlier run would be
                // counted again.
                DatabaseOperationClass.ClearTempTable("TempReceivePayment", this.LoggedUserIdHiddenField.Value.ToString());
                DatabaseOperationClass.ClearTempTable("TempTrialBalance", this.LoggedUserIdHiddenField.Value.ToString());

                // The BS month, day and year are converted to an AD date string. An empty result
                // marks a date that could not be converted, and the focus goes to the day field.
                string dateFromEN = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);

                if (dateFromEN == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateFromEN), this.FiscalYearComboBox.SelectedItem.Value))
                {
                    // A date that converts but falls outside the selected fiscal year is rejected,
                    // with focus on the month field.
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                }
                else
                {
                    // The to-date is converted only after the from-date has passed both of its
                    // checks.
                    string dateToEN = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

                    if (dateToEN == "")
                    {
                        MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    }
                    else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateToEN), this.FiscalYearComboBox.SelectedItem.Value))
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    }
                    else
                    {
                        // The flag is 1 for English and 0 otherwise. It picks the label language
                        // in PrepareReport and becomes SER in the redirect, which picks the .rdlc.
                        if (this.ShowReportInEnglishCheckBox.Checked)
                        {
                            khulaAajha = 1;
                        }
                        else
                        {
                            khulaAajha = 0;
                        }

                        // These formatted BS strings travel as DF and DT into the report's
                        // DateFrom and DateTo parameters. InsertIntoTempTable builds the same
                        // strings again from the same fields.
                        string replaceDateFrom = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);
                        string replaceDateTo = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

                        // Order matters here: PrepareReport reads the TempTrialBalance rows this
                        // call writes. The redirect then triggers a fresh first-request load,
                        // where Page_Load binds the report.
                        PrepareTrialBalance(this.FiscalYearComboBox.SelectedItem.Value, dateFromEN, dateToEN);
                        PrepareReport(khulaAajha);

                        Response.Redirect(string.Format("~/Sites/Accounts/ReceiptPaymentStatement.aspx?USID={0}&DF={1}&DT={2}&SER={3}",
                                                            this.LoggedUserIdHiddenField.Value.ToString(), replaceDateFrom, replaceDateTo, khulaAajha));
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Writes TempReceivePayment rows in this order: bank opening, cash opening, one row per
        /// non-bank, non-cash trial-balance row, bank closing, cash closing. The closing steps
        /// depend on the opening values stored in hidden fields earlier in the same call. A
        /// database error in any step shows its message and returns, so later rows are not written.
        /// </summary>
        protected void PrepareReport(int showEnglishReport)
        {
            string com;

            // Sums the opening balances of all AccountType 2 heads for the selected fiscal year.
            // ISNULL makes an empty set give 0 rather than null. The English label marks type 2 as
            // bank.
            com = @"SELECT ISNULL(SUM(OpeningBalance), 0) FROM AccountHeadOBView 
                        WHERE FiscalYearId=@FiscalYearId AND AccountType=2;";
            var command1 = new SqlCommand(com);

            try
            {
                command1.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearComboBox.SelectedItem.Value);
                string openingBalance;

                try
                {
                    openingBalance = Convert.ToString(DatabaseOperationClass.GetScalarValue(command1));
                    // This value is kept so the bank closing step further down can add it to the
                    // period's bank movement.
                    this.OpeningBankBalanceHiddenField.Value = openingBalance;

                    if (showEnglishReport == 1)
                    {
                        // Opening balances go on the receipt side (flag true) with a zero payment
                        // amount.
                        InsertIntoTempTable("Bank Opening Balance", openingBalance, "0", true);
                    }
                    else
                    {
                        InsertIntoTempTable("गत वर्षको बैंक मौज्दात", openingBalance, "0", true);
                    }
                }
                catch (SqlException erm1)
                {
                    MessageBoxClass.ShowWarningMessage(erm1.Message, false, "");
                    return;
                }
            }
            finally
            {
                if (command1 != null) ((IDisposable)command1).Dispose();
            }

            // This is the same opening-balance sum for AccountType 3, which the English labels
            // mark as cash.
            com = @"SELECT ISNULL(SUM(OpeningBalance), 0) FROM AccountHeadOBView 
                        WHERE FiscalYearId=@FiscalYearId AND AccountType=3;";
            var command5 = new SqlCommand(com);

            try
            {
                command5.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                string openingBalance;

                try
                {
                    openingBalance = Convert.ToString(DatabaseOperationClass.GetScalarValue(command5));
                    // The cash closing step reads this value.
                    this.OpeningCashBalanceHiddenField.Value = openingBalance;

                    if (showEnglishReport == 1)
                    {
                        InsertIntoTempTable("Cash Opening Balance", openingBalance, "0", true);
                    }
                    else
                    {
                        InsertIntoTempTable("गत वर्षको नगद मौज्दात", openingBalance, "0", true);
                    }
                }
                catch (SqlException erm1)
                {
                    MessageBoxClass.ShowWarningMessage(erm1.Message, false, "");
                    return;
                }
            }
            finally
            {
                if (command5 != null) ((IDisposable)command5).Dispose();
            }
            

            // Reads every TempTrialBalance row written for this user by PrepareTrialBalance.
            com = @"SELECT * FROM TempTrialBalance WHERE UserSessionId=@UserSessionId";
            var command2 = new SqlCommand(com);

            try
            {
                command2.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());

                var dtblTransaction = DatabaseOperationClass.GetDataTable(command2);

                try
                {
                    // With no rows, only the opening balances and the closing balances are
                    // written.
                    if (dtblTransaction.Rows.Count > 0)
                    {
                        string particulars;
                        string particularsEnglish;
                        string debitAmount;
                        string creditAmount;
                        string masterAccountHeadId;
                        string accountType;

                        for (int cn = 0; cn < dtblTransaction.Rows.Count; cn++)
                        {
                            particulars = Convert.ToString(dtblTransaction.Rows[cn]["Particulars"]);
                            particularsEnglish = Convert.ToString(dtblTransaction.Rows[cn]["ParticularsEnglish"]);
                            debitAmount = Convert.ToString(dtblTransaction.Rows[cn]["DebitAmount"]);
                            creditAmount = Convert.ToString(dtblTransaction.Rows[cn]["CreditAmount"]);
                            masterAccountHeadId = Convert.ToString(dtblTransaction.Rows[cn]["MasterAccountHeadId"]);
                            accountType = Convert.ToString(dtblTransaction.Rows[cn]["AccountType"]);

                            // In English mode the English account-head name replaces the default
                            // name.
                            if (showEnglishReport == 1)
                            {
                                particulars = particularsEnglish;
                            }

                            // Bank (2) and cash (3) heads are skipped here; their effect appears
                            // in the opening and closing rows instead.
                            if (accountType == "2" || accountType == "3")
                            {
                                continue;
                            }

                            // For master heads 1 and 2, DebitAmount is a net (debit minus credit)
                            // and may be negative. Negative means a net credit, so the sign is
                            // flipped and the amount becomes a receipt. Example: -1500 becomes a
                            // receipt of 1500, and 800 stays a payment of 800.
                            if (masterAccountHeadId == "1")                 // संपती
                            {
                                if (Convert.ToDouble(debitAmount) < 0)
                                {
                                    debitAmount = Convert.ToString(Convert.ToDouble(debitAmount) * -1);
                                    InsertIntoTempTable(particulars, debitAmount, "0", true);
                                }
                                else
                                {
                                    InsertIntoTempTable(particulars, "0", debitAmount, false);
                                }
                            } 
                            else if (masterAccountHeadId == "2")            // दायित्व
                            {
                                if (Convert.ToDouble(debitAmount) < 0)
                                {
                                    debitAmount = Convert.ToString(Convert.ToDouble(debitAmount) * -1);
                                    InsertIntoTempTable(particulars, debitAmount, "0", true);
                                }
                                else
                                {
                                    InsertIntoTempTable(particulars, "0", debitAmount, false);
                                }
                            }
                            else if (masterAccountHeadId == "3")            // आमदानी
                            {
                                // Master head 3 rows always go to the receipt side, using the
                                // stored CreditAmount, with no sign check.
                                InsertIntoTempTable(particulars, creditAmount, "0", true);
                            }
                            else                                            // खर्च
                            {
                                // Every other master head (in practice 4, given
                                // PrepareTrialBalance's filter) goes to the payment side using
                                // DebitAmount as stored.
                                InsertIntoTempTable(particulars, "0", debitAmount, false);
                            }
                        }
                    }
                }
                finally
                {
                    if (dtblTransaction != null) ((IDisposable)dtblTransaction).Dispose();
                }
            }
            finally
            {
                if (command2 != null) ((IDisposable)command2).Dispose();
            }

            // Adds up the net debits stored for bank-type heads over the period.
            com = @"SELECT ISNULL(SUM(DebitAmount), 0) FROM TempTrialBalance 
                        WHERE UserSessionId=@UserSessionId AND AccountType=2;";
            using (var command6 = new SqlCommand(com))
            {
                command6.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                string closingBalance;

                try
                {
                    closingBalance = Convert.ToString(DatabaseOperationClass.GetScalarValue(command6));
                    // Closing bank equals opening bank plus net bank debit. Example: opening 10000
                    // and net debit 2500 give 12500. It is written on the payment side so it sits
                    // opposite the opening receipt.
                    closingBalance = Convert.ToString(Convert.ToDouble(this.OpeningBankBalanceHiddenField.Value.ToString()) + Convert.ToDouble(closingBalance));

                    if (showEnglishReport == 1)
                    {
                        InsertIntoTempTable("Bank Closing Balance", "0", closingBalance, false);
                    }
                    else
                    {
                        InsertIntoTempTable("बैंक मौज्दात", "0", closingBalance, false);
                    }
                }
                catch (SqlException erm1)
                {
                    MessageBoxClass.ShowWarningMessage(erm1.Message, false, "");
                    return;
                }
            }
            
            // This is the same closing computation for cash-type heads (AccountType 3).
            com = @"SELECT ISNULL(SUM(DebitAmount), 0) FROM TempTrialBalance 
                        WHERE UserSessionId=@UserSessionId AND AccountType=3;";
            using (var command4 = new SqlCommand(com))
            {
                command4.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                string closingBalance;

                try
                {
                    closingBalance = Convert.ToString(DatabaseOperationClass.GetScalarValue(command4));
                    closingBalance = Convert.ToString(Convert.ToDouble(this.OpeningCashBalanceHiddenField.Value.ToString()) + Convert.ToDouble(closingBalance));

                    if (showEnglishReport == 1)
                    {
                        InsertIntoTempTable("Cash Closing Balance", "0", closingBalance, false);
                    }
                    else
                    {
                        InsertIntoTempTable("नगद मौज्दात", "0", closingBalance, false);
                    }
                }
                catch (SqlException erm1)
                {
                    MessageBoxClass.ShowWarningMessage(erm1.Message, false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Writes one TempReceivePayment row for the current user. Every row carries the same user
        /// name, fiscal year and BS date range. isReceivableAccount decides whether the row appears
        /// in the report's receipt source or its payment source.
        /// </summary>
        private void InsertIntoTempTable(string particulars, string receiveAmount, string paymentAmount, bool isReceivableAccount)
        {
            // The user name and both formatted dates are looked up again on every call, even
            // though they are the same for every row of one run.
            string updatedByName = DataExtractionClass.GetUserName(this.LoggedUserIdHiddenField.Value.ToString());
            string dateFromBS = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);
            string dateToBS = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

            string com1;

            // The amounts are passed as strings, and the database's conversion to the column types
            // applies.
            com1 = @"INSERT INTO TempReceivePayment(UserSessionId, FullName, FiscalYearId, FiscalYearName, DateFromBS, DateToBS, 
                                        Particulars, ReceiveAmount, PaymentAmount, IsReceivableAccount)
                            SELECT @UserSessionId, @FullName, @FiscalYearId, @FiscalYearName, @DateFromBS, @DateToBS, 
                                        @Particulars, @ReceiveAmount, @PaymentAmount, @IsReceivableAccount;";

            using (var command1 = new SqlCommand(com1))
            {
                command1.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                command1.Parameters.AddWithValue("@FullName", updatedByName);
                command1.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearComboBox.SelectedItem.Value);
                command1.Parameters.AddWithValue("@FiscalYearName", this.FiscalYearComboBox.SelectedItem.Text);
                command1.Parameters.AddWithValue("@DateFromBS", dateFromBS);
                command1.Parameters.AddWithValue("@DateToBS", dateToBS);
                command1.Parameters.AddWithValue("@Particulars", particulars);
                command1.Parameters.AddWithValue("@ReceiveAmount", receiveAmount);
                command1.Parameters.AddWithValue("@PaymentAmount", paymentAmount);
                command1.Parameters.AddWithValue("@IsReceivableAccount", isReceivableAccount);

                try
                {
                    // A SqlException is shown as a warning, and the row is not written. The caller
                    // is not told and goes on with its next row.
                    DatabaseOperationClass.ExecuteNonQuery(command1);
                }
                catch (SqlException erm1)
                {
                    MessageBoxClass.ShowWarningMessage(erm1.Message, false, "");
                    return;
                }
            }
        }


        /// <summary>
        /// For each non-system account head under master heads 1 to 4, adds up the per-voucher net
        /// amounts inside the AD date range. Only vouchers that also touch a bank or cash head
        /// (AccountType 2 or 3) are counted. One TempTrialBalance row is written per head whose
        /// total is nonzero. The hidden fields serve as scratch storage for each head.
        /// </summary>
        protected void PrepareTrialBalance(string selectedFiscalYear, string englishDateFrom, string englishDateTo)
        {


            int nRows;
            DateTime dt1;
            string com1 = string.Empty;
            string vDate = string.Empty;

            // The server's current date, converted by ConvertToNepaliDate, becomes the ValueDate
            // of every row written, whatever the voucher dates are.
            dt1 = DataExtractionClass.GetServerDate();

            double debitTotal, creditTotal;

            double totalDebitOpBalance, totalCreditOpBalance;
            double transactionDebitBalance, transactionCreditBalance;

            string updatedBykh;
            string messages;
            string particulars;
            string particularsEnglish;
            string accountHeadId;
            string masterAccountId;
            string accountType;
            string voucherId;

            string valueDateAD = FormProcessingClass.ConvertToNepaliDate(dt1);

            // The fiscal year's display name is looked up once and stored on every row.
            string fiscalYearKh = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());

            // System heads (IsSystem=1) and heads outside master heads 1 to 4 never reach the temp
            // table.
            com1 = @"SELECT * FROM AccountHeadView WHERE MasterAccountHeadId IN (1, 2, 3, 4) AND IsSystem=0;";

            using (var command3 = new SqlCommand(com1))
            using (DataTable dt3 = DatabaseOperationClass.GetDataTable(command3))
            {
                nRows = dt3.Rows.Count;

                if (nRows > 0)
                {
                    // All four totals are reset for each head, so each head's row reflects only
                    // its own vouchers.
                    for (int cn3 = 0; cn3 < nRows; cn3++)
                    {
                        accountHeadId = dt3.Rows[cn3]["AccountHeadId"].ToString();
                        particulars = dt3.Rows[cn3]["AccountHeadName"].ToString();
                        particularsEnglish = dt3.Rows[cn3]["AccountHeadNameEnglish"].ToString();
                        masterAccountId = dt3.Rows[cn3]["MasterAccountHeadId"].ToString();
                        accountType = dt3.Rows[cn3]["AccountType"].ToString();
                        transactionDebitBalance = 0;
                        transactionCreditBalance = 0;
                        totalDebitOpBalance = 0;
                        totalCreditOpBalance = 0;

                        this.DebitAmountHiddenField.Value = "0.0";
                        this.CreditAmountHiddenField.Value = "0.0";
                        vDate = valueDateAD;

                        this.TBAccountHeadIdHiddenField.Clear();
                        this.DebitAmountHiddenField.Clear();
                        this.CreditAmountHiddenField.Clear();

                        this.ValueDateADHiddenField.Clear();
                        this.ValueDateBSHiddenField.Clear();

                        // Groups the head's entries by voucher inside the inclusive AD date range.
                        // Credit is always the negative of Debit. Example: a voucher with 500
                        // debit and 200 credit on this head gives Debit 300 and Credit -300.
                        com1 = @"SELECT JournalVoucherId, AccountHeadId, FiscalYearId, 
                                                        SUM(DebitAmount) - SUM(CreditAmount) AS Debit, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo)
                                                    GROUP BY JournalVoucherId, AccountHeadId, FiscalYearId;";

                        using (var command4 = new SqlCommand(com1))
                        {
                            command4.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                            command4.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                            // Both dates are sent as DateTime values and converted to date in SQL.
                            // This drops the time part, so both end days are included in full.
                            command4.Parameters.AddWithValue("@DateFrom", Convert.ToDateTime(englishDateFrom));
                            command4.Parameters.AddWithValue("@DateTo", Convert.ToDateTime(englishDateTo));

                            using (DataTable dt4 = DatabaseOperationClass.GetDataTable(command4))
                            {
                                if (dt4.Rows.Count > 0)
                                {
                                    for (int cn4 = 0; cn4 < dt4.Rows.Count; cn4++)
                                    {
                                        voucherId = dt4.Rows[cn4]["JournalVoucherId"].ToString();

                                        // Each voucher row overwrites this field. Afterwards it
                                        // holds the head id from the last voucher row, and the
                                        // insert below compares it with accountHeadId.
                                        this.TBAccountHeadIdHiddenField.Value = dt4.Rows[cn4]["AccountHeadId"].ToString();
                                        debitTotal = Convert.ToDouble(dt4.Rows[cn4]["Debit"]);
                                        creditTotal = Convert.ToDouble(dt4.Rows[cn4]["Credit"]);

                                        // This checks whether the voucher has any bank or cash
                                        // line. Only such vouchers represent money received or
                                        // paid, so others add nothing.
                                        com1 = @"SELECT * FROM JournalVoucherView 
                                                    WHERE JournalVoucherId=@JournalVoucherId AND 
                                                        AccountType IN (2, 3);";
                                        using (var command5 = new SqlCommand(com1))
                                        {
                                            command5.Parameters.AddWithValue("@JournalVoucherId", voucherId);

                                            using (DataTable dt5 = DatabaseOperationClass.GetDataTable(command5))
                                            {
                                                // Any matching row is enough; the voucher's full net
                                                // for this head is added once, however many bank or
                                                // cash lines it has.
                                                if (dt5.Rows.Count > 0)
                                                {
                                                    transactionDebitBalance += debitTotal;
                                                    transactionCreditBalance += creditTotal;
                                                }
                                                else
                                                {
                                                    transactionDebitBalance += 0;
                                                    transactionCreditBalance += 0;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    transactionDebitBalance = 0;
                                    transactionCreditBalance = 0;
                                }
                            }
                        }

                        // Because each Credit is the negation of Debit, the two totals are exact
                        // negatives of each other. So this test passes exactly when the head's net
                        // over bank and cash vouchers is nonzero, and heads with no movement get
                        // no row.
                        if (transactionDebitBalance != 0 && transactionCreditBalance != 0)
                        {
                            updatedBykh = this.TBAccountHeadIdHiddenField.Value.ToString();

                            if (Convert.ToDouble(transactionDebitBalance) == 0 && Convert.ToDouble(transactionCreditBalance) == 0)
                            {
                                continue;
                            }

                            // The stored DebitAmount is the signed net that PrepareReport later
                            // sorts into receipts and payments by master head.
                            com1 = @"INSERT INTO TempTrialBalance(UserSessionId, FiscalYearName, ValueDate, Particulars, 
                                                MasterAccountHeadId, DebitAmount, CreditAmount, AccountType, ParticularsEnglish) 
                                            SELECT @UserSessionId, @FiscalYearName, @ValueDate, @Particulars, 
                                                @MasterAccountHeadId, @DebitAmount, @CreditAmount, @AccountType, @ParticularsEnglish;";

                            using (var command4 = new SqlCommand(com1))
                            {
                                command4.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                                command4.Parameters.AddWithValue("@FiscalYearName", fiscalYearKh);
                                command4.Parameters.AddWithValue("@Particulars", particulars);
                                command4.Parameters.AddWithValue("@ParticularsEnglish", particularsEnglish);
                                command4.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountId);
                                command4.Parameters.AddWithValue("@AccountType", accountType);

                                // When the field holds this head's id, the accumulated totals are
                                // written. Otherwise a row with zero amounts is written.
                                if (accountHeadId == updatedBykh)
                                {
                                    command4.Parameters.AddWithValue("@ValueDate", valueDateAD);
                                    command4.Parameters.AddWithValue("@DebitAmount", transactionDebitBalance);
                                    command4.Parameters.AddWithValue("@CreditAmount", transactionCreditBalance);
                                }
                                else
                                {
                                    command4.Parameters.AddWithValue("@ValueDate", valueDateAD);

                                    if (masterAccountId == "1" || masterAccountId == "4")
                                    {
                                        command4.Parameters.AddWithValue("@DebitAmount", 0);
                                        command4.Parameters.AddWithValue("@CreditAmount", 0);
                                    }
                                    else
                                    {
                                        command4.Parameters.AddWithValue("@DebitAmount", 0);
                                        command4.Parameters.AddWithValue("@CreditAmount", 0);
                                    }
                                }

                                try
                                {
                                    // ExecuteNonQuery returns a string here, and "1" is taken as
                                    // success. Any other result is shown to the user, and
                                    // PrepareTrialBalance stops, leaving the remaining heads
                                    // unwritten.
                                    messages = DatabaseOperationClass.ExecuteNonQuery(command4);

                                    if (messages != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(messages, false, "");
                                        return;
                                    }
                                }
                                catch (SqlException erm1)
                                {
                                    MessageBoxClass.ShowErrorMessage(erm1.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no eligible account heads, a Nepali warning is shown and nothing is
                    // written to TempTrialBalance.
                    MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> ट्रायल व्यालेन्स बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।", false, "");
                    return;
                }
            }
        }


        /// <summary>
        /// Fills the from- and to-date fields from the fiscal year's BS range. It expects
        /// GetFiscalYearDateBSRange to return two strings in year/month/day form.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] nepaliDateSplitterStart = new string[3];
            string[] nepaliDateSplitterEnd = new string[3];
            string[] fiscalYearDateRange = new string[2];

            fiscalYearDateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // An empty start string leaves the from-date fields as they are.
            if (fiscalYearDateRange[0] != "")
            {
                // Splitting into at most three parts maps index 0 to year, 1 to month and 2 to
                // day. A string with fewer than two slashes leaves an index out of range and
                // throws.
                nepaliDateSplitterStart = fiscalYearDateRange[0].Split(new char[] { '/' }, 3);

                this.NepaliDateBSYearFrom.Text = nepaliDateSplitterStart[0];
                this.NepaliDateBSMonthFrom.Text = nepaliDateSplitterStart[1];
                this.NepaliDateBSDateFrom.Text = nepaliDateSplitterStart[2];
            }
            // The end date is handled on its own, so one side can be filled while the other stays
            // unchanged.
            if (fiscalYearDateRange[1] != "")
            {
                nepaliDateSplitterEnd = fiscalYearDateRange[1].Split(new char[] { '/' }, 3);

                this.NepaliDateBSYearTo.Text = nepaliDateSplitterEnd[0];
                this.NepaliDateBSMonthTo.Text = nepaliDateSplitterEnd[1];
                this.NepaliDateBSDateTo.Text = nepaliDateSplitterEnd[2];
            }
        }
    }
}
