/*
 * Builds a cash collection report for the logged-in user in two round trips.
 * ShowReportButton_Click checks the chosen report type and filters, then composes up to four
 * SELECT statements. It copies the matching ledger, advance, outstanding and cancelled-receipt
 * rows into TempCashCollectionReport and TempCancelledReceiptReport on one transaction, tagged
 * with the session user id. It then redirects back to this page with the choices encoded in the
 * query string. On that fresh request Page_Load reads the query string, points the SqlDataSource
 * controls at the same user's temp rows and picks an RDLC file for ReportViewer1, while the
 * remaining Ext.Net handlers keep the filter controls and option checkboxes consistent with each
 * other.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Billing.Reports
{
    public partial class CashCollectionReport : BasePageClass
    {
        /// <summary>
        /// Renders the report half of the page. It reads the flags that ShowReportButton_Click
        /// wrote into the redirect URL and sets the SelectCommand of SqlDataSource2, 3 or 4 to read
        /// only this user's temp rows. It then pairs that query with an RDLC layout, so the query
        /// and the layout must be changed together.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything below depends on query string values produced by the redirect, so it only
            // runs when the page is requested fresh, including the redirect itself. Postbacks keep
            // whatever viewer and control state they already had.
            if (!IsPostBack)
            {
                // Today's date comes from DataExtractionClass.GetServerDate. Only its Date part is
                // passed on, and it is used solely to prefill the two Nepali date pickers.
                DateTime currentEnglishDate = DataExtractionClass.GetServerDate();

                // The session user id is copied into a hidden field because every temp-table read
                // and write on this page filters on it as UserSessionId. If the session holds no
                // UserId entry, the ToString call throws a NullReferenceException before anything
                // else loads.
                LoggedUserIdHiddenField.Value = (Session["UserId"]).ToString();
                // DisplayButton has to run after the hidden field is filled, because it reads the
                // same id to decide whether VoucherEntryButton is shown at all.
                DisplayButton((LoggedUserIdHiddenField.Value).ToString());
                // Both date pickers are reset to today's BS date on every fresh request, including
                // the report redirect, so a previously chosen date range is not restored after the
                // report is shown.
                LoadCurrentNepaliDate(currentEnglishDate.Date);

                // Each flag arrives as "1" or "0" from the redirect in ShowReportButton_Click, or
                // as null when the parameter is absent, so every test below compares against a
                // literal string. SS comes from the summary checkbox, SDR from the detailed
                // checkbox, HC from the holiday checkbox, and PG carries the gateway id. The
                // advance and outstanding redirects omit PG, SDR and HC, so those three read as
                // null after such runs.
                string reportType = this.Context.Request.QueryString["ReportType"];
                string showAmountAdjustedFromAdvanceCheckBox = this.Context.Request.QueryString["AdvOnly"];
                string showOutstandingAmountAdjustedCheckbox = this.Context.Request.QueryString["OSOnly"];
                string showSummaryInExcelCheckbox = this.Context.Request.QueryString["SS"];
                string showOnlineCollectionReportCheckbox = this.Context.Request.QueryString["OnlineOnly"];
                string onlineGatewayComboBox = this.Context.Request.QueryString["PG"];
                string detailedReportOnlyCheckbox = this.Context.Request.QueryString["SDR"];
                string showHolidayCollectionCheckbox = this.Context.Request.QueryString["HC"];

                // Restores the online-only state of the filter form after the redirect. The two
                // adjustment checkboxes are cleared and locked, and the gateway selector is shown
                // again, because the online path and the adjustment paths exclude each other in
                // ShowReportButton_Click.
                if (showOnlineCollectionReportCheckbox == "1")
                {
                    ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
                    ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
                    ShowOutstandingAmountAdjustedCheckbox.Checked = false;
                    ShowOutstandingAmountAdjustedCheckbox.Disabled = true;

                    OnlineGatewayComboBox.Hidden = false;
                    // PG here is the same gateway id that filtered CustomerLedgerView when the
                    // temp rows were built. It is also passed further down as the
                    // PaymentGatewayName report parameter.
                    OnlineGatewayComboBox.SelectedItem.Value = onlineGatewayComboBox;    
                    OnlineCollectionReportOnlyCheckbox.Checked = true;
                }
                else
                {
                    // Outside online mode, the adjustment options are unlocked and the gateway
                    // selector is hidden. Their checked state is not changed here.
                    ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
                    ShowOutstandingAmountAdjustedCheckbox.Disabled = false;
                    OnlineGatewayComboBox.Hidden = true;
                    OnlineCollectionReportOnlyCheckbox.Checked = false;
                }

                // Every redirect issued by ShowReportButton_Click includes ReportType. When it is
                // missing, the viewer stays hidden and the voucher button stays disabled, since no
                // temp rows were prepared for display.
                if (reportType == null)
                {
                    VoucherEntryButton.Disabled = true;
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // Once a report has been prepared, the voucher button is enabled. Whether it
                    // is visible at all was decided earlier by DisplayButton.
                    VoucherEntryButton.Disabled = false;

                    // Report type 2 covers a single month. The nested tests choose between plain
                    // cash collection, online-only collection, and the two adjustment reports, and
                    // each branch pairs its SELECT with a matching RDLC file.
                    if (reportType == "2")
                    {
                        // Both adjustment flags must be exactly "0" for the collection layouts. A
                        // null flag falls into the else branch, which treats anything other than
                        // AdvOnly "1" as the outstanding report.
                        if (showAmountAdjustedFromAdvanceCheckBox == "0" && showOutstandingAmountAdjustedCheckbox == "0")
                        {
                            if (showOnlineCollectionReportCheckbox == "1")
                            {
                                // DENSE_RANK over DateAD numbers rows by distinct date within this
                                // user's rows, so rows on the same date share a SerialNumber:
                                // dates 1, 1 and 3 of a month give 1, 1, 2. The WHERE filter
                                // leaves a single partition. The final ORDER BY ReceiptNumber only
                                // sets the row order and does not change the ranks.
                                SqlDataSource4.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY DateAD) 
                                                                            AS SerialNumber, *
                                                                    FROM TempOnlineCashCollectionReportView
                                                                    WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                                // SDR "1" selects the full layout. "0", or a missing SDR, selects
                                // the Compact file.
                                if (detailedReportOnlyCheckbox == "1")
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MonthlyOnlineCollectionReport.rdlc";
                                }
                                else
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MonthlyOnlineCollectionReportCompact.rdlc";
                                }
                            }
                            else
                            {
                                // Cash rows are limited to OnlinePaymentTranId = '' so that
                                // receipts carrying an online transaction id are left out. Rows
                                // written without one store an empty string there, either passed
                                // literally or produced by Convert.ToString from a DBNull column.
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY DateAD) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' AND OnlinePaymentTranId = '' 
                                                                        ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                // Cancelled receipts live in a separate temp table and are bound
                                // through SqlDataSource3. Every cancelled row written for this
                                // user is listed, in ReceiptNumber order.
                                SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                        WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                                if (detailedReportOnlyCheckbox == "1")
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MonthlyCashCollectionReport.rdlc";
                                }
                                else
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MonthlyCashCollectionReportCompact.rdlc";
                                }
                            }
                        }
                        else
                        {
                            // Both monthly adjustment variants run the same SELECT, ranked by
                            // MonthId and ordered by TempId then MonthId. Only the RDLC file
                            // differs, because ShowReportButton_Click filled the temp rows from
                            // different source columns for each variant.
                            if (showAmountAdjustedFromAdvanceCheckBox == "1")
                            {
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId, MonthId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyAdvanceAdjustedReport.rdlc";
                            }
                            else
                            {
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId, MonthId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyOutstandingAdjustedReport.rdlc";
                            }
                        }
                    }

                    else if (reportType == "3")
                    {
                        // The holiday option reuses the monthly cash layouts. The temp rows were
                        // already limited to holiday dates when they were written, so no holiday
                        // filter is needed here. HC is only present in the general-path redirect,
                        // so adjustment runs never reach this branch.
                        if (showHolidayCollectionCheckbox == "1")
                        {
                            SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY DateAD) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' AND OnlinePaymentTranId = '' 
                                                                        ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                            SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                        WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                            if (detailedReportOnlyCheckbox == "1")
                            {
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MonthlyCashCollectionReport.rdlc";
                            }
                            else
                            {
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MonthlyCashCollectionReportCompact.rdlc";
                            }   
                        }
                        else
                        {
                            // Without the holiday option, the yearly layouts are used and ranking
                            // switches to MonthId, so SerialNumber counts distinct months: rows
                            // from months 4, 4 and 6 get 1, 1, 2.
                            if (showAmountAdjustedFromAdvanceCheckBox == "0" && showOutstandingAmountAdjustedCheckbox == "0")
                            {
                                if (showOnlineCollectionReportCheckbox == "1")
                                {
                                    SqlDataSource4.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempOnlineCashCollectionReportView
                                                                    WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                                    if (detailedReportOnlyCheckbox == "1")
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyOnlineCollectionReport.rdlc";
                                    }
                                    else
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyOnlineCollectionReportCompact.rdlc";
                                    }
                                }
                                else
                                {
                                    SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' AND OnlinePaymentTranId = '' 
                                                                        ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                    SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                            WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                                    if (detailedReportOnlyCheckbox == "1")
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyCashCollectionReport.rdlc";
                                    }
                                    else
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyCashCollectionReportCompact.rdlc"; 
                                    }
                                }
                            }
                            else
                            {
                                // Yearly adjustment reports order by TempId alone. The monthly and
                                // month-range variants add MonthId as a second sort key.
                                if (showAmountAdjustedFromAdvanceCheckBox == "1")
                                {
                                    SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyAdvanceAdjustedReport.rdlc";
                                }
                                else
                                {
                                    SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyOutstandingAdjustedReport.rdlc";
                                }
                            }
                        }

                    }

                    else if (reportType == "7")
                    {
                        // Type 7 is a range of months. It follows the yearly branch of type 3 but
                        // offers no detailed/compact choice, so the detailed yearly layouts are
                        // always used and SDR is ignored.
                        if (showAmountAdjustedFromAdvanceCheckBox == "0" && showOutstandingAmountAdjustedCheckbox == "0")
                        {
                            if (showOnlineCollectionReportCheckbox == "1")
                            {
                                SqlDataSource4.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempOnlineCashCollectionReportView
                                                                    WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyOnlineCollectionReport.rdlc";
                            }
                            else
                            {
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' AND OnlinePaymentTranId = '' 
                                                                        ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                            WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyCashCollectionReport.rdlc";
                            }
                        }
                        else
                        {
                            if (showAmountAdjustedFromAdvanceCheckBox == "1")
                            {
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId, MonthId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyAdvanceAdjustedReport.rdlc";

                            }
                            else
                            {
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY MonthId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId, MonthId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/YearlyOutstandingAdjustedReport.rdlc";
                            }
                        }
                    }

                    else if (reportType == "8")
                    {
                        // Type 8 reads TempCashCollectionReportView without a SerialNumber column.
                        // Like the other cash queries, it excludes rows that carry an online
                        // transaction id.
                        SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempCashCollectionReportView  
                                                                    WHERE UserSessionId='{0}' AND OnlinePaymentTranId = '' 
                                                                        ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                        SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                            WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                        // For type 8, SS alone chooses between the summary and full commission
                        // layouts. SDR is not consulted.
                        if (showSummaryInExcelCheckbox == "1")
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/CashCollectionComissionReportSummary.rdlc";
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/CashCollectionComissionReport.rdlc";    
                        }
                    }

                    else
                    {
                        // Types 1, 4, 5 and 6, and any other ReportType value, land here. These
                        // read the views without DENSE_RANK, and SS takes priority over SDR when
                        // the layout is chosen.
                        if (showAmountAdjustedFromAdvanceCheckBox == "0" && showOutstandingAmountAdjustedCheckbox == "0")
                        {
                            if (showOnlineCollectionReportCheckbox == "1")
                            {
                                // Online rows are all of this user's rows in
                                // TempOnlineCashCollectionReportView. Unlike the cash queries, no
                                // OnlinePaymentTranId filter is applied.
                                SqlDataSource4.SelectCommand = string.Format(@"SELECT * FROM TempOnlineCashCollectionReportView   
                                                                    WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                                // A summary request wins over the detailed flag. Only when SS is
                                // not "1" does SDR choose between the detailed and Compact
                                // layouts.
                                if (showSummaryInExcelCheckbox == "1")
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/OnlineCollectionReportSummary.rdlc";
                                }
                                else
                                {
                                    if (detailedReportOnlyCheckbox == "1")
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/OnlineCollectionReport.rdlc";
                                    }
                                    else
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/OnlineCollectionReportCompact.rdlc";
                                    }     
                                }
                            }
                            else
                            {
                                // The cash variant uses the same SS-then-SDR layout choice as the
                                // online one. It also binds the cancelled receipts for this user
                                // to SqlDataSource3.
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempCashCollectionReportView  
                                                                    WHERE UserSessionId='{0}' AND OnlinePaymentTranId = '' 
                                                                        ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                            WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                        (LoggedUserIdHiddenField.Value).ToString());

                                if (showSummaryInExcelCheckbox == "1")
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/CashCollectionReportSummary.rdlc";
                                }
                                else
                                {
                                    if (detailedReportOnlyCheckbox == "1")
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/CashCollectionReport.rdlc";
                                    }
                                    else
                                    {
                                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/CashCollectionReportCompact.rdlc";
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (showAmountAdjustedFromAdvanceCheckBox == "1")
                            {
                                // Day-range adjustment reports rank by TempId, so each temp row
                                // gets its own SerialNumber whenever its TempId differs from the
                                // others.
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY TempId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/AdvanceAdjustedReport.rdlc";
                            }
                            else
                            {
                                SqlDataSource2.SelectCommand = string.Format(@"SELECT DENSE_RANK() OVER 
                                                                        (PARTITION BY UserSessionId ORDER BY TempId) 
                                                                            AS SerialNumber, *
                                                                    FROM TempCashCollectionReport
                                                                    WHERE UserSessionId='{0}' ORDER BY TempId;",
                                                        (LoggedUserIdHiddenField.Value).ToString());
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/OutstandingAdjustedReport.rdlc";
                            }
                        }
                    }

                    // The viewer is only made visible after one of the branches above has assigned
                    // a ReportPath.
                    ReportViewer1.Visible = true;

                    // The PG value is handed to the report as PaymentGatewayName only when the
                    // online flag is "1". Other layouts receive no parameters from this page.
                    if (showOnlineCollectionReportCheckbox == "1")
                    {
                        Microsoft.Reporting.WebForms.ReportParameter[] p1 = new Microsoft.Reporting.WebForms.ReportParameter[1];
                        p1[0] = new Microsoft.Reporting.WebForms.ReportParameter("PaymentGatewayName", onlineGatewayComboBox);
                        ReportViewer1.LocalReport.SetParameters(p1);
                    }

                    // Refresh is called last, after the report path, the data source queries and
                    // the parameters are all in place.
                    ReportViewer1.LocalReport.Refresh();
                }
                
            }
        }

        /// <summary>
        /// Checking the advance option clears and locks the summary, online and outstanding
        /// options; in ShowReportButton_Click the advance path is tested before both the
        /// outstanding path and the online flag. Unchecking only unlocks the three boxes and does
        /// not restore their earlier checked state.
        /// </summary>
        protected void ShowAmountAdjustedFromAdvanceCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowAmountAdjustedFromAdvanceCheckBox.Checked)
            {
                ShowSummaryOnlyCheckbox.Checked = false;
                ShowSummaryOnlyCheckbox.Disabled = true;
                OnlineCollectionReportOnlyCheckbox.Checked = false;
                OnlineCollectionReportOnlyCheckbox.Disabled = true;
                ShowOutstandingAmountAdjustedCheckbox.Checked = false;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = true;
            }
            else
            {
                ShowSummaryOnlyCheckbox.Disabled = false;
                OnlineCollectionReportOnlyCheckbox.Disabled = false;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = false;
            }
        }

        /// <summary>
        /// Mirror of the advance handler: checking the outstanding option clears and locks summary,
        /// online and advance. Between the two handlers, checking one adjustment option always
        /// unchecks the other.
        /// </summary>
        protected void ShowOutstandingAmountAdjustedCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowOutstandingAmountAdjustedCheckbox.Checked)
            {
                ShowSummaryOnlyCheckbox.Checked = false;
                ShowSummaryOnlyCheckbox.Disabled = true;
                OnlineCollectionReportOnlyCheckbox.Checked = false;
                OnlineCollectionReportOnlyCheckbox.Disabled = true;
                ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
            }
            else
            {
                ShowSummaryOnlyCheckbox.Disabled = false;
                OnlineCollectionReportOnlyCheckbox.Disabled = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
            }
        }

        /// <summary>
        /// The online option clears and locks only the advance option and reveals the gateway
        /// selector. The outstanding option stays enabled, but checking it afterwards clears the
        /// online option through its own handler.
        /// </summary>
        protected void OnlineCollectionReportOnlyCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (OnlineCollectionReportOnlyCheckbox.Checked)
            {
                ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
                OnlineGatewayComboBox.Hidden = false;
            }
            else
            {
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
                OnlineGatewayComboBox.Hidden = true;
            }
        }
        /// <summary>
        /// Keeps the end-month list in step with the chosen start month. For type 2, which needs
        /// one month only, the end selector is hidden. For the other types, the end list is rebound
        /// to active months whose MonthId is not below the start month's id.
        /// </summary>
        protected void MonthsFromComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                MonthsToComboBox.Hidden = true;
            }
            else
            {
                MonthsToComboBox.Hidden = false;

                // An empty start selection shows a message instead of rebinding the end list.
                if (MonthsFromComboBox.SelectedItem.Text == "")
                {

                    MessageBoxClass.ShowMonthNameEmptyMessage();
                }
                else
                {
                    // The end month text is cleared before rebinding, so an end choice made for an
                    // earlier start month is not carried over into the new list.
                    MonthsToComboBox.Text = "";
                    // GetNepaliMonthId turns the combo value into the MonthId compared in
                    // NepaliMonths. The result is placed unquoted in the WHERE clause, as a
                    // numeric comparison.
                    string monthId = DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value);

                    MonthsToSqlDataSource.SelectCommand = string.Format(@"SELECT * FROM NepaliMonths 
                                                        WHERE MonthId >= {0} AND IsActive=1 ORDER BY MonthId;", monthId);
                    // DataBind on the store re-runs MonthsToSqlDataSource with the new
                    // SelectCommand and sends the rows to the end-month list.
                    MonthsToStore.DataBind();
                }
            }
        }

        /// <summary>
        /// Shows only the inputs the selected report type reads and locks the options it does not
        /// use. DateCompositeField serves the date-range types 1, 5, 6 and 8; MonthsCF serves the
        /// month types 2 and 7; ReceiptCF serves type 4. UsersComboBox serves types 5 and 8, and
        /// ParticularsComboBox serves type 6.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                DateCompositeField.Hidden = false;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = true;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = true;
                ReceiptCF.Hidden = true;
                OnlineCF.Disabled = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = false;
                // The holiday option is only enabled for type 3, the only type whose queries read
                // HolidaySetups.
                HolidayCollectionCheckbox.Disabled = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                DateCompositeField.Hidden = true;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = false;
                // Type 2 needs only a start month, so the end month selector inside MonthsCF is
                // hidden even though MonthsCF itself is shown.
                MonthsToComboBox.Hidden = true;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = true;
                ReceiptCF.Hidden = true;
                OnlineCF.Disabled = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = false;
                HolidayCollectionCheckbox.Disabled = true;
                MonthsFromComboBox.Note = ".";
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "3")
            {
                DateCompositeField.Hidden = true;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = true;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = true;
                ReceiptCF.Hidden = true;
                OnlineCF.Disabled = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = false;
                HolidayCollectionCheckbox.Disabled = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "4")
            {
                DateCompositeField.Hidden = true;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = true;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = true;
                ReceiptCF.Hidden = false;
                OnlineCF.Disabled = true;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = true;
                HolidayCollectionCheckbox.Disabled = true;
                // Types 4, 5, 6 and 8 disable the online and adjustment options and clear the
                // online and advance checkboxes. The outstanding checkbox is disabled but keeps
                // its checked state, and ShowReportButton_Click warns and stops if it is still
                // checked for these types.
                OnlineCollectionReportOnlyCheckbox.Checked = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "5")
            {
                DateCompositeField.Hidden = false;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = true;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = false;
                ReceiptCF.Hidden = true;
                OnlineCF.Disabled = true;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = true;
                HolidayCollectionCheckbox.Disabled = true;
                OnlineCollectionReportOnlyCheckbox.Checked = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
                // The current user selection is cleared before the list is rebound. Otherwise
                // values picked for a different report type could stay selected.
                UsersComboBox.ClearValue();
                // Type 5 binds UsersStore to UsersSqlDataSource, while type 8 binds it to
                // ComissionUsersSqlDataSource. Switching between the two types therefore swaps the
                // list contents.
                UsersStore.DataSourceID = "UsersSqlDataSource";
                UsersStore.DataBind();
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "6")
            {
                DateCompositeField.Hidden = false;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = true;
                ParticularsComboBox.Hidden = false;
                UsersComboBox.Hidden = true;
                ReceiptCF.Hidden = true;
                OnlineCF.Disabled = true;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = true;
                HolidayCollectionCheckbox.Disabled = true;
                OnlineCollectionReportOnlyCheckbox.Checked = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "7")
            {
                DateCompositeField.Hidden = true;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = false;
                // Type 7 shows both the start and end month selectors. The end list is filled by
                // MonthsFromComboBox_Select once a start month is chosen.
                MonthsToComboBox.Hidden = false;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = true;
                ReceiptCF.Hidden = true;
                MonthsFromComboBox.Note = "देखी";
                OnlineCF.Disabled = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = false;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = false;
                HolidayCollectionCheckbox.Disabled = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "8")
            {
                DateCompositeField.Hidden = false;
                FiscalYearsComboBox.Hidden = false;
                MonthsCF.Hidden = true;
                ParticularsComboBox.Hidden = true;
                UsersComboBox.Hidden = false;
                ReceiptCF.Hidden = true;
                OnlineCF.Disabled = true;
                ShowAmountAdjustedFromAdvanceCheckBox.Disabled = true;
                ShowOutstandingAmountAdjustedCheckbox.Disabled = true;
                HolidayCollectionCheckbox.Disabled = true;
                OnlineCollectionReportOnlyCheckbox.Checked = false;
                ShowAmountAdjustedFromAdvanceCheckBox.Checked = false;
                UsersComboBox.ClearValue();
                UsersStore.DataSourceID = "ComissionUsersSqlDataSource";
                UsersStore.DataBind();
            }
        }

        /// <summary>
        /// Collects the filters, fills the per-user temp tables and redirects so that Page_Load
        /// renders the result. Each report type checks its own inputs and returns early with a
        /// message box on the first failure; the temp tables have already been cleared by then.
        /// Three write paths follow: advance-adjusted, outstanding-adjusted, and the general path,
        /// which also copies cancelled receipts.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // arr receives the year, month and day parts of a BS date whenever the month is
            // derived from dateBS further down.
            string[] arr = new string[3];
            string fiscalYearId = "";
            double amountPaid;
            double amountPaidFromAdvance, additionalOutstandingAmount;
            string dateAD, dateBS, monthId, monthSN, monthName, customerId, customerCode, customerName, particularsId, particularsName;
            string fine, discount, totalAmount, receiptNumber, remarks, userName, userIds;
            string sqlText, sqlText2, sqlText3, sqlText4;
            // paymentGatewayId starts as "0" and is always overwritten before use, with the
            // selected gateway or with an empty string. A combo value of "0" selects any gateway
            // in the queries below.
            string onlinePaymentTranId, receiptPaymentGatewayId, paymentGatewayId = "0";
            string showSummaryOnly, showHolidayReport, showDetailedReportOnly, showPaymentGatewayReport;

            // ConnectionStrings returns null for an unknown name, so a missing
            // IxtaBexConnectionString entry throws a NullReferenceException here.
            string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // ClearTempTable is called for both tables with this user id before any validation.
            // Its effect stands even when a later check returns early.
            DatabaseOperationClass.ClearTempTable("TempCashCollectionReport", (LoggedUserIdHiddenField.Value).ToString());
            DatabaseOperationClass.ClearTempTable("TempCancelledReceiptReport", (LoggedUserIdHiddenField.Value).ToString());
            // userName is written into every temp row as ReportPreparedBy.
            userName = DataExtractionClass.GetUserName((LoggedUserIdHiddenField.Value).ToString());

            // The checkbox states become "1"/"0" strings because they travel to Page_Load in the
            // redirect query string and are compared there as strings.
            if (ShowSummaryOnlyCheckbox.Checked == true)
            {
                showSummaryOnly = "1";
            }
            else
            {
                showSummaryOnly = "0";
            }
            
            if (HolidayCollectionCheckbox.Checked == true)
            {
                showHolidayReport = "1";
            }
            else
            {
                showHolidayReport = "0";
            }
            
            if (DetailedReportOnlyCheckbox.Checked == true)
            {
                showDetailedReportOnly = "1";
            }
            else
            {
                showDetailedReportOnly = "0";
            }

            // Online runs require a gateway choice, and its value becomes paymentGatewayId.
            // Non-online runs set it to an empty string, which the general redirect then carries
            // as PG.
            if (OnlineCollectionReportOnlyCheckbox.Checked == true)
            {
                showPaymentGatewayReport = "1";

                if (OnlineGatewayComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया अनलाईन भुक्तानी माध्यम छान्नुहोस् ।", false, "OnlineCollectionReportOnlyCheckbox");
                    return;
                }
                else
                {
                    paymentGatewayId = OnlineGatewayComboBox.SelectedItem.Value;
                }
            }
            else
            {
                showPaymentGatewayReport = "0";
                paymentGatewayId = "";
            }

            // The fiscal year and start month values are escaped once here and reused by the
            // filters of types 2, 3 and 7. EscapeSqlText returns null for a null value, and
            // string.Format renders a null argument as an empty string.
            string fiscalYearValue = EscapeSqlText(FiscalYearsComboBox.SelectedItem.Value);
            string monthFromValue = EscapeSqlText(MonthsFromComboBox.SelectedItem.Value);

            // Type 1 is a BS date range converted to AD. In this branch dateAD holds the converted
            // start date and monthId holds the converted end date. Both ends must pass
            // IsinValidDateRange for the selected fiscal year.
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                // An empty result from ConvertToEnglishDate is treated as an invalid date, and
                // focus goes to the start day field.
                dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                if (dateAD == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                else
                {
                    if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearsComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                        return;
                    }
                }

                // The end date goes through the same conversion and fiscal-year check as the start
                // date, with its own focus target.
                monthId = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                if (monthId == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    return;
                }
                else
                {
                    if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(monthId), FiscalYearsComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                        return;
                    }
                }
                
                // Advance-adjusted rows come from two sources, meter readings and credit sales,
                // each with PaidAmountFromAdvance > 0 and a date inside the range. The
                // cancelled-receipt queries are left empty.
                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView WHERE PaidAmountFromAdvance > 0 AND 
                                            MeterReadingDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                ORDER BY MeterReadingEntryId;",
                                                Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));

                    sqlText2 = string.Format(@"SELECT * FROM CreditSalesView WHERE PaidAmountFromAdvance > 0 AND 
                                                EntryDate BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                            ORDER BY CreditSalesId;",
                                            Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));

                    sqlText3 = "";
                    sqlText4 = "";
                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView WHERE AddedOutstandingAmount > 0 AND 
                                            MeterReadingDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                ORDER BY MeterReadingEntryId;",
                                                Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));

                    sqlText2 = "";
                    sqlText3 = "";
                    sqlText4 = "";
                }
                else
                {
                    // In the general case, non-online runs read ledger rows with PaymentGatewayId
                    // = '', additional receipts, and both kinds of cancelled receipts. Online runs
                    // read ledger rows only.
                    if (showPaymentGatewayReport == "0")
                    {
                        sqlText = string.Format(@"SELECT * FROM CustomerLedgerView WHERE PaymentGatewayId='' AND IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}') ORDER BY ReceiptNumber, ParticularsId;",
                                            Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));

                        sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView WHERE IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}') ORDER BY ReceiptNumber, ParticularsId;",
                                            Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));

                        // Cancelled receipts are matched on CancelledDateAD as a datetime, so the
                        // end bound gets 23:59:59:999 appended to cover the whole last day. The
                        // queries above use CONVERT(date, …), which compares whole days and needs
                        // no time part. These two queries use the raw dateAD and monthId strings
                        // rather than Convert.ToDateTime.
                        sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView WHERE IsCancelled=1 AND CancelledDateAD BETWEEN CONVERT(datetime, '{0}') AND CONVERT(datetime, '{1} 23:59:59:999') ORDER BY ReceiptNumber;",
                                            dateAD, monthId);

                        sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView WHERE IsCancelled=1 AND CancelledDateAD BETWEEN CONVERT(datetime, '{0}') AND CONVERT(datetime, '{1} 23:59:59:999') ORDER BY ReceiptNumber;",
                                            dateAD, monthId);
                    }
                    else
                    {
                        // A gateway id of "0" selects every online ledger row, meaning any
                        // non-empty PaymentGatewayId. Any other id restricts the rows to that
                        // gateway, compared as an N'' Unicode literal after escaping.
                        if (paymentGatewayId == "0")
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView WHERE PaymentGatewayId <> '' AND IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}') ORDER BY ReceiptNumber, ParticularsId;",
                                        Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));
                        }
                        else
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView WHERE PaymentGatewayId=N'{0}' AND IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{1}') AND CONVERT(date, '{2}') ORDER BY ReceiptNumber, ParticularsId;",
                                        EscapeSqlText(paymentGatewayId), Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId));   
                        }

                        sqlText2 = "";
                        sqlText3 = "";
                        sqlText4 = "";
                    }     
                }
            }

            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                // Type 2 is one month within a fiscal year, matched with LIKE '%/month/%' on the
                // BS date text laid out as year/month/day. For a month value of 04, '2079/04/15'
                // matches and '2079/05/04' does not, because the trailing day has no slash after
                // it.
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                if (MonthsFromComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                    return;
                }

                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    // The advance report builds its month filter once for each source view,
                    // because the meter reading and credit sales views name their BS date columns
                    // differently.
                    string value1 = string.Format("MeterReadingDateBS LIKE '%/{0}/%' ", monthFromValue);
                    string value2 = string.Format("CreditSalesDateBS LIKE '%/{0}/%' ", monthFromValue);

                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView 
                                            WHERE PaidAmountFromAdvance > 0 AND FiscalYearId='{0}' AND ({1})
                                        ORDER BY MeterReadingEntryId;",
                                        fiscalYearValue, value1);

                    sqlText2 = string.Format(@"SELECT * FROM CreditSalesView 
                                            WHERE PaidAmountFromAdvance > 0 AND FiscalYearId='{0}' AND ({1})
                                        ORDER BY CreditSalesId;",
                                        fiscalYearValue, value2);

                    sqlText3 = "";
                    sqlText4 = "";

                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    string value1 = string.Format("MeterReadingDateBS LIKE '%/{0}/%' ", monthFromValue);

                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView 
                                            WHERE AddedOutstandingAmount > 0 AND FiscalYearId='{0}' AND ({1})
                                        ORDER BY MeterReadingEntryId;",
                                        fiscalYearValue, value1);

                    sqlText2 = "";
                    sqlText3 = "";
                    sqlText4 = "";
                }
                else
                {
                    // In the general monthly case, ledger and additional receipts match on DateBS,
                    // while cancelled receipts match on CancelledDateBS. A receipt therefore
                    // appears under the month it was cancelled in.
                    if (showPaymentGatewayReport == "0")
                    {
                        sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND DateBS LIKE '%/{1}/%' ORDER BY ReceiptNumber, ParticularsId;",
                                                    fiscalYearValue, monthFromValue);

                        sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND DateBS LIKE '%/{1}/%' ORDER BY ReceiptNumber, ParticularsId;",
                                                    fiscalYearValue, monthFromValue);

                        sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND CancelledDateBS LIKE '%/{1}/%' ORDER BY ReceiptNumber;",
                                                    fiscalYearValue, monthFromValue);

                        sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND CancelledDateBS LIKE '%/{1}/%' ORDER BY ReceiptNumber;",
                                                    fiscalYearValue, monthFromValue);
                    }
                    else
                    {
                        if (paymentGatewayId == "0")
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                                    WHERE PaymentGatewayId <> '' AND IsCancelled=0 AND FiscalYearId='{0}' AND DateBS LIKE '%/{1}/%' ORDER BY ReceiptNumber, ParticularsId;",
                                                fiscalYearValue, monthFromValue);
                        }
                        else
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                                     WHERE PaymentGatewayId=N'{0}' AND IsCancelled=0 AND FiscalYearId='{1}' AND DateBS LIKE '%/{2}/%' ORDER BY ReceiptNumber, ParticularsId;",
                                                EscapeSqlText(paymentGatewayId), fiscalYearValue, monthFromValue);
                        }

                        sqlText2 = "";
                        sqlText3 = "";
                        sqlText4 = "";
                    }     
                }
            }

            else if (ReportTypeComboBox.SelectedItem.Value == "3")
            {
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();

                    return;
                }

                // Type 3 covers the whole fiscal year, so FiscalYearId alone limits the rows for
                // the adjustment queries and the plain collection queries.
                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView 
                                            WHERE PaidAmountFromAdvance > 0 AND FiscalYearId='{0}'
                                        ORDER BY MeterReadingEntryId;;",
                                        fiscalYearValue);

                    sqlText2 = string.Format(@"SELECT * FROM CreditSalesView 
                                            WHERE PaidAmountFromAdvance > 0 AND FiscalYearId='{0}'
                                        ORDER BY CreditSalesId;",
                                        fiscalYearValue);

                    sqlText3 = "";
                    sqlText4 = "";
                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView 
                                            WHERE AddedOutstandingAmount > 0 AND FiscalYearId='{0}'
                                        ORDER BY MeterReadingEntryId;;",
                                        fiscalYearValue);

                    sqlText2 = "";
                    sqlText3 = "";
                    sqlText4 = "";
                }
                else
                {
                    if (showPaymentGatewayReport == "0")
                    {
                        // The holiday option keeps only rows whose date is listed in HolidaySetups
                        // for the same fiscal year. Cancelled receipts are compared on their
                        // cancellation date instead.
                        if (showHolidayReport == "1")
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND 
                                            DateAD IN (SELECT DateAD FROM HolidaySetups WHERE FiscalYearId='{0}')
                                        ORDER BY ReceiptNumber, ParticularsId;",
                                    fiscalYearValue);

                            sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND 
                                            DateAD IN (SELECT DateAD FROM HolidaySetups WHERE FiscalYearId='{0}')
                                        ORDER BY ReceiptNumber, ParticularsId;",
                                    fiscalYearValue);

                            sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView  
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND 
                                            CancelledDateAD IN (SELECT DateAD FROM HolidaySetups WHERE FiscalYearId='{0}')
                                        ORDER BY ReceiptNumber;",
                                    fiscalYearValue);

                            sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView                                 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND 
                                            CancelledDateAD IN (SELECT DateAD FROM HolidaySetups WHERE FiscalYearId='{0}')
                                        ORDER BY ReceiptNumber;",
                                    fiscalYearValue);
                        }
                        else
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' ORDER BY ReceiptNumber, ParticularsId;",
                                    fiscalYearValue);

                            sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' ORDER BY ReceiptNumber, ParticularsId;",
                                    fiscalYearValue);

                            sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView  
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' ORDER BY ReceiptNumber;",
                                    fiscalYearValue);

                            sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' ORDER BY ReceiptNumber;",
                                    fiscalYearValue);
                        }
                    }
                    else
                    {
                        if (paymentGatewayId == "0")
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                                    WHERE PaymentGatewayId <> '' AND IsCancelled=0 AND FiscalYearId='{0}' ORDER BY ReceiptNumber, ParticularsId;",
                                                fiscalYearValue);
                        }
                        else
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                                    WHERE PaymentGatewayId=N'{0}' AND IsCancelled=0 AND FiscalYearId='{1}' ORDER BY ReceiptNumber, ParticularsId;",
                                                EscapeSqlText(paymentGatewayId), fiscalYearValue);   
                        }

                        sqlText2 = "";
                        sqlText3 = "";
                        sqlText4 = "";
                    }
                }
            }

            else if (ReportTypeComboBox.SelectedItem.Value == "4")
            {
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                // Type 4 is a receipt number range, and both ends must be filled in.
                if (ReceiptNumberFrom.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया रसिद नं. देखि हाल्नुहोस् ।", false, "ReceiptNumberFrom");
                    return;
                }

                if (ReceiptNumberTo.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया रसिद नं. सम्म हाल्नुहोस् ।", false, "ReceiptNumberTo");
                    return;
                }

                // Convert.ToInt32 parses both bounds to check that the start is not above the end.
                // A non-numeric entry raises FormatException here instead of showing a message.
                if (Convert.ToInt32(ReceiptNumberFrom.Text) > Convert.ToInt32(ReceiptNumberTo.Text))
                {
                    MessageBoxClass.ShowWarningMessage("कृपया रसिद नं. सम्मको अंक देखिको अंक भन्दा बढी हाल्नुहोस् ।", false, "ReceiptNumberTo");
                    return;
                }



                // The adjustment options are not available for receipt ranges. Either checkbox
                // stops the run with a warning pointing at ReportTypeComboBox.
                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    MessageBoxClass.ShowWarningMessage("यो रिपोर्टको प्रकारमा अग्रिम बाट समायोजन भएको रकमको रिपोर्ट मात्र हेर्न मिल्दैन ।", false, "ReportTypeComboBox");
                    return;
                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    MessageBoxClass.ShowWarningMessage("यो रिपोर्टको प्रकारमा बक्यौता रकम समायोजन भएको रकमको रिपोर्ट मात्र हेर्न मिल्दैन ।", false, "ReportTypeComboBox");
                    return;
                }
                else
                {
                    // All four queries share the fiscal year and receipt bounds, covering ledger
                    // rows, additional receipts and both cancelled views.
                    sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND ReceiptNumber BETWEEN '{1}' AND '{2}' ORDER BY ReceiptNumber, ParticularsId;",
                                    fiscalYearValue, ReceiptNumberFrom.Text, ReceiptNumberTo.Text);

                    sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND ReceiptNumber BETWEEN '{1}' AND '{2}' ORDER BY ReceiptNumber, ParticularsId;",
                                    fiscalYearValue, ReceiptNumberFrom.Text, ReceiptNumberTo.Text);

                    sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView  
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND ReceiptNumber BETWEEN '{1}' AND '{2}' ORDER BY ReceiptNumber;",
                                    fiscalYearValue, ReceiptNumberFrom.Text, ReceiptNumberTo.Text);

                    sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND ReceiptNumber BETWEEN '{1}' AND '{2}' ORDER BY ReceiptNumber;",
                                    fiscalYearValue, ReceiptNumberFrom.Text, ReceiptNumberTo.Text);
                }
            }

            else if ((ReportTypeComboBox.SelectedItem.Value == "5") || (ReportTypeComboBox.SelectedItem.Value == "8"))
            {
                // Types 5 and 8 share their validation and queries: a BS date range plus one or
                // more users. They differ only in the user list bound to UsersComboBox and in the
                // layout Page_Load picks.
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                if (dateAD == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                else
                {
                    if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearsComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                        return;
                    }
                }

                monthId = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                if (monthId == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    return;
                }
                else
                {
                    if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(monthId), FiscalYearsComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                        return;
                    }
                }

                // Builds a comma-separated IN list from the selected users, keeping only values
                // that parse as long. Selecting 12 and 40 gives "12, 40, ", which becomes "12, 40,
                // 0" after the closing step below.
                userIds = "";
                foreach (Ext.Net.SelectedListItem item in UsersComboBox.SelectedItems)
                {
                    long selectedUserId;
                    if (long.TryParse(item.Value, out selectedUserId))
                    {
                        userIds += selectedUserId + ", ";
                    }
                }

                // If no selected value parses as a number, the list stays empty and a warning is
                // shown instead of running the queries.
                if (userIds == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया कुनै एक नगद संकलनकर्ताको नाम छान्नुहोस् ।", false, "UsersComboBox");
                    return;
                }
                else
                {
                    // The trailing 0 closes the list after the last ", " so the IN clause is well
                    // formed. Matching is not affected unless a user id of 0 exists.
                    userIds += "0";
                }

                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    MessageBoxClass.ShowWarningMessage("यो रिपोर्टको प्रकारमा अग्रिम बाट समायोजन भएको रकमको रिपोर्ट मात्र हेर्न मिल्दैन ।", false, "ReportTypeComboBox");
                    return;
                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    MessageBoxClass.ShowWarningMessage("यो रिपोर्टको प्रकारमा बक्यौता रकम समायोजन भएको रकमको रिपोर्ट मात्र हेर्न मिल्दैन ।", false, "ReportTypeComboBox");
                    return;
                }
                else
                {
                    // Ledger and additional receipts match on EntryByUserId, while cancelled
                    // receipts match on CancelledByUserId. A user's report therefore lists the
                    // receipts that user entered and the cancellations that user made.
                    sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND 
                                        CONVERT(date, '{1}') AND EntryByUserId IN ({2}) ORDER BY ReceiptNumber, ParticularsId;",
                                        Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId), userIds);

                    sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND 
                                        CONVERT(date, '{1}') AND EntryByUserId IN ({2}) ORDER BY ReceiptNumber, ParticularsId;",
                                        Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId), userIds);

                    sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView  
                                        WHERE IsCancelled=1 AND CancelledDateAD BETWEEN CONVERT(datetime, '{0}') AND 
                                        CONVERT(datetime, '{1} 23:59:59:999') AND CancelledByUserId IN ({2}) ORDER BY ReceiptNumber;",
                                        dateAD, monthId, userIds);

                    sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView
                                        WHERE IsCancelled=1 AND CancelledDateAD BETWEEN CONVERT(datetime, '{0}') AND 
                                        CONVERT(datetime, '{1} 23:59:59:999') AND CancelledByUserId IN ({2}) ORDER BY ReceiptNumber;",
                                        dateAD, monthId, userIds);
                }
            }

            else if (ReportTypeComboBox.SelectedItem.Value == "6")
            {
                // Type 6 is a date range plus one particulars item. Only ledger rows and
                // additional receipts are read, so no cancelled receipts are listed for this type.
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                if (dateAD == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                else
                {
                    if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearsComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                        return;
                    }
                }

                monthId = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                if (monthId == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    return;
                }
                else
                {
                    if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(monthId), FiscalYearsComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                        return;
                    }
                }

                // The particulars check comes after both date checks, so date problems are
                // reported first.
                if (ParticularsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowParticularsEmptyMessage();
                    return;
                }

                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    MessageBoxClass.ShowWarningMessage("यो रिपोर्टको प्रकारमा अग्रिम बाट समायोजन भएको रकमको रिपोर्ट मात्र हेर्न मिल्दैन ।", false, "ReportTypeComboBox");
                    return;
                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    MessageBoxClass.ShowWarningMessage("यो रिपोर्टको प्रकारमा बक्यौता रकम समायोजन भएको रकमको रिपोर्ट मात्र हेर्न मिल्दैन ।", false, "ReportTypeComboBox");
                    return;
                }
                else
                {
                    // The selected particulars value is escaped and compared against ParticularsId
                    // in both views.
                    sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND 
                                        CONVERT(date, '{1}') AND ParticularsId='{2}' ORDER BY ReceiptNumber, ParticularsId;",
                                        Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId), EscapeSqlText(ParticularsComboBox.SelectedItem.Value));

                    sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND DateAD BETWEEN CONVERT(date, '{0}') AND 
                                        CONVERT(date, '{1}') AND ParticularsId='{2}' ORDER BY ReceiptNumber, ParticularsId;",
                                        Convert.ToDateTime(dateAD), Convert.ToDateTime(monthId), EscapeSqlText(ParticularsComboBox.SelectedItem.Value));

                    sqlText3 = "";
                    sqlText4 = "";
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "7")
            {
                // Type 7 is a range of months within a fiscal year. value1 to value4 hold the
                // month filters for DateBS, CancelledDateBS, MeterReadingDateBS and
                // CreditSalesDateBS respectively.
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                if (MonthsFromComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                    return;
                }

                if (MonthsToComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                    return;
                }

                string value1, value2, value3, value4;
                // When the start and end months are the same, one LIKE per column is enough, and
                // it uses the escaped start value directly.
                if (MonthsFromComboBox.SelectedItem.Value == MonthsToComboBox.SelectedItem.Value)
                {
                    value1 = string.Format("DateBS LIKE '%/{0}/%' ", monthFromValue);
                    value2 = string.Format("CancelledDateBS LIKE '%/{0}/%' ", monthFromValue);
                    value3 = string.Format("MeterReadingDateBS LIKE '%/{0}/%' ", monthFromValue);
                    value4 = string.Format("CreditSalesDateBS LIKE '%/{0}/%' ", monthFromValue);
                }
                else
                {
                    value1 = "";
                    value3 = "";
                    value4 = "";
                    value2 = "";
                    // For a true range, both combo values are turned into numeric month ids with
                    // GetNepaliMonthId. The loop then visits every id from start to end inclusive,
                    // converting each one with ChangeToMonthSN before it goes into the pattern.
                    int monthSNfrom = Convert.ToInt32(DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value));
                    int monthSNto = Convert.ToInt32(DataExtractionClass.GetNepaliMonthId(MonthsToComboBox.SelectedItem.Value));
                    for (int i = monthSNfrom; i <= monthSNto; i++)
                    {
                        monthName = FormProcessingClass.ChangeToMonthSN(i.ToString());
                        // Every clause but the last ends with OR. For ids 4 to 6, value1 becomes
                        // three DateBS LIKE clauses joined by OR, which the queries wrap in
                        // parentheses so the ORs stay inside the FiscalYearId condition. If the
                        // start id is above the end id, the loop never runs and all four strings
                        // stay empty.
                        if (i == monthSNto)
                        {
                            value1 = value1 + string.Format("DateBS LIKE '%/{0}/%' ", monthName);
                            value2 = value2 + string.Format("CancelledDateBS LIKE '%/{0}/%' ", monthName);
                            value3 = value3 + string.Format("MeterReadingDateBS LIKE '%/{0}/%' ", monthName);
                            value4 = value4 + string.Format("CreditSalesDateBS LIKE '%/{0}/%' ", monthName);
                        }
                        else
                        {
                            value1 = value1 + string.Format("DateBS LIKE '%/{0}/%' OR ", monthName);
                            value2 = value2 + string.Format("CancelledDateBS LIKE '%/{0}/%' OR ", monthName);
                            value3 = value3 + string.Format("MeterReadingDateBS LIKE '%/{0}/%' OR ", monthName);
                            value4 = value4 + string.Format("CreditSalesDateBS LIKE '%/{0}/%' OR ", monthName);
                        }
                    }
                }

                // The advance report uses value3 for meter readings and value4 for credit sales,
                // matching each view's BS date column.
                if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
                {
                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView 
                                            WHERE PaidAmountFromAdvance > 0 AND FiscalYearId='{0}' AND ({1})
                                        ORDER BY MeterReadingEntryId;",
                                        fiscalYearValue, value3);

                    sqlText2 = string.Format(@"SELECT * FROM CreditSalesView 
                                            WHERE PaidAmountFromAdvance > 0 AND FiscalYearId='{0}' AND ({1})
                                        ORDER BY CreditSalesId;",
                                        fiscalYearValue, value4);
                    sqlText3 = "";
                    sqlText4 = "";
                }
                else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
                {
                    sqlText = string.Format(@"SELECT * FROM MeterReadingEntryView 
                                            WHERE AddedOutstandingAmount > 0 AND FiscalYearId='{0}' AND ({1})
                                        ORDER BY MeterReadingEntryId;",
                                        fiscalYearValue, value3);

                    sqlText2 = "";
                    sqlText3 = "";
                    sqlText4 = "";                    
                }
                else
                {
                    // The general month-range queries use value1 for ledger rows and additional
                    // receipts, and value2 for both cancelled views.
                    if (showPaymentGatewayReport == "0")
                    {
                        sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND ({1}) ORDER BY ReceiptNumber, ParticularsId;",
                                        fiscalYearValue, value1);

                        sqlText2 = string.Format(@"SELECT * FROM AdditionalCashReceiptView 
                                        WHERE IsCancelled=0 AND FiscalYearId='{0}' AND ({1}) ORDER BY ReceiptNumber, ParticularsId;",
                                        fiscalYearValue, value1);

                        sqlText3 = string.Format(@"SELECT * FROM CancelledReceiptView 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND ({1}) ORDER BY ReceiptNumber;",
                                        fiscalYearValue, value2);

                        sqlText4 = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView 
                                        WHERE IsCancelled=1 AND FiscalYearId='{0}' AND ({1}) ORDER BY ReceiptNumber;",
                                        fiscalYearValue, value2);
                    }
                    else
                    {
                        if (paymentGatewayId == "0")
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                                    WHERE IsCancelled=0 AND PaymentGatewayId <> '' AND FiscalYearId='{0}' AND ({1}) ORDER BY ReceiptNumber, ParticularsId;",
                                                fiscalYearValue, value1);
                        }
                        else
                        {
                            sqlText = string.Format(@"SELECT * FROM CustomerLedgerView 
                                                    WHERE IsCancelled=0 AND PaymentGatewayId=N'{0}' AND FiscalYearId='{1}' AND ({2}) ORDER BY ReceiptNumber, ParticularsId;",
                                                EscapeSqlText(paymentGatewayId), fiscalYearValue, value1);   
                        }
                        

                        sqlText2 = "";
                        sqlText3 = "";
                        sqlText4 = "";
                    }   
                }
            }
            else
            {
                // An unrecognised report type leaves all four query strings empty.
                sqlText = "";

                sqlText2 = "";
                sqlText3 = "";
                sqlText4 = "";
            }

            // Three write paths follow, tested in the same priority as the query building: advance
            // first, then outstanding, then the general path. Each opens its own connection and
            // transaction, commits only after every insert has succeeded, and ends with a redirect
            // carrying the flags Page_Load needs.
            if (ShowAmountAdjustedFromAdvanceCheckBox.Checked == true)
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    // The reads and the temp-table inserts share one transaction. SqlClient
                    // requires every command on a connection with a pending local transaction to
                    // be given that transaction, so each SqlCommand receives tran.
                    SqlTransaction tran = con.BeginTransaction();

                    using (SqlCommand command1 = new SqlCommand(sqlText, con, tran))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter(command1))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                // da.Fill reads the whole result into the DataTable before the
                                // loop starts, so the inserts that follow do not conflict with an
                                // open reader on the same connection.
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        dateAD = Convert.ToString(dt.Rows[i]["MeterReadingDateAD"]);
                                        dateBS = Convert.ToString(dt.Rows[i]["MeterReadingDateBS"]);
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        customerId = Convert.ToString(dt.Rows[i]["CustomerId"]);
                                        customerCode = Convert.ToString(dt.Rows[i]["CustomerCode"]);
                                        customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                        // Meter reading rows carry no particulars id of their own,
                                        // so a fixed id of 1 and a fixed particulars name are
                                        // written. The fine is 0, no outstanding amount is added,
                                        // and receiptNumber is "0".
                                        particularsId = "1";
                                        particularsName = "पानी महशुल";
                                        fine = "0";
                                        discount = Convert.ToString(dt.Rows[i]["Discount"]);
                                        totalAmount = Convert.ToString(dt.Rows[i]["TotalAmount"]);
                                        amountPaidFromAdvance = Convert.ToDouble(dt.Rows[i]["PaidAmountFromAdvance"]);
                                        additionalOutstandingAmount = 0;
                                        receiptNumber = "0";
                                        remarks = Convert.ToString(dt.Rows[i]["Remarks"]);

                                        monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                        monthName = Convert.ToString(dt.Rows[i]["MonthName"]);
                                        // ChangeToMonthId maps the row's MonthSN to the MonthId
                                        // stored with it in the temp row; Page_Load's yearly
                                        // queries rank and sort on that column.
                                        monthId = FormProcessingClass.ChangeToMonthId(monthSN);

                                        if (InsertIntoTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                            dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                            customerCode, customerName, particularsId, particularsName, fine, discount,
                                            totalAmount, amountPaidFromAdvance, additionalOutstandingAmount, receiptNumber, 
                                            remarks, userName, "", "") == false)
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                            tran.Rollback();

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    using (SqlCommand command2 = new SqlCommand(sqlText2, con, tran))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter(command2))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        // Credit sales rows provide only an AD EntryDate. The BS
                                        // date is computed with ConvertToNepaliDate, and the month
                                        // name is derived from MonthSN with
                                        // ChangeMonthSNToMonthName.
                                        dateAD = Convert.ToString(dt.Rows[i]["EntryDate"]);
                                        dateBS = FormProcessingClass.ConvertToNepaliDate(Convert.ToDateTime(dateAD));
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                        monthName = FormProcessingClass.ChangeMonthSNToMonthName(monthSN);
                                        customerCode = Convert.ToString(dt.Rows[i]["CustomerCode"]);
                                        customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                        particularsId = Convert.ToString(dt.Rows[i]["ParticularsId"]);
                                        particularsName = Convert.ToString(dt.Rows[i]["TariffName"]);
                                        totalAmount = Convert.ToString(dt.Rows[i]["Amount"]);
                                        amountPaidFromAdvance = Convert.ToDouble(dt.Rows[i]["PaidAmountFromAdvance"]);

                                        receiptNumber = "0";
                                        remarks = "";
                                        monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                        // The stored total adds the advance portion to the row's
                                        // Amount, both handled as doubles: an Amount of 300 with
                                        // PaidAmountFromAdvance of 200 is stored as "500".
                                        totalAmount = Convert.ToString(Convert.ToDouble(totalAmount) + Convert.ToDouble(amountPaidFromAdvance));

                                        if (InsertIntoTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                            dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                            customerCode, customerName, particularsId, particularsName, "0", "0",
                                            totalAmount, amountPaidFromAdvance, 0, receiptNumber, 
                                            remarks, userName, "", "") == false)
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                            tran.Rollback();

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The commit is reached only after both loops finish without a failed insert.
                    // Close and Dispose repeat what the using block would do at its end.
                    tran.Commit();
                    con.Close();
                    con.Dispose();

                    // The advance redirect fixes OnlineOnly=0, AdvOnly=1 and OSOnly=0 and leaves
                    // out PG, SDR and HC, so Page_Load reads those three as null.
                    Response.Redirect(string.Format("~/Sites/Billing/Reports/CashCollectionReport.aspx?ReportType={0}&SS={1}&OnlineOnly=0&AdvOnly=1&OSOnly=0",
                                        ReportTypeComboBox.SelectedItem.Value, showSummaryOnly));
                }
            }
            else if (ShowOutstandingAmountAdjustedCheckbox.Checked == true)
            {
                // The outstanding-adjusted path copies only meter readings with
                // AddedOutstandingAmount > 0. The other three query strings are not read on this
                // path.
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    SqlTransaction tran = con.BeginTransaction();

                    using (SqlCommand command1 = new SqlCommand(sqlText, con, tran))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter(command1))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        dateAD = Convert.ToString(dt.Rows[i]["MeterReadingDateAD"]);
                                        dateBS = Convert.ToString(dt.Rows[i]["MeterReadingDateBS"]);
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        customerId = Convert.ToString(dt.Rows[i]["CustomerId"]);
                                        customerCode = Convert.ToString(dt.Rows[i]["CustomerCode"]);
                                        customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                        particularsId = "1";
                                        particularsName = "पानी महशुल";
                                        // Here the row's Fine is kept and the discount is fixed at
                                        // 0, the reverse of the advance path.
                                        // AddedOutstandingAmount goes into the outstanding column
                                        // and the advance column is 0.
                                        fine = Convert.ToString(dt.Rows[i]["Fine"]);
                                        discount = "0";
                                        totalAmount = Convert.ToString(dt.Rows[i]["TotalAmount"]);
                                        amountPaidFromAdvance = 0;
                                        additionalOutstandingAmount = Convert.ToDouble(dt.Rows[i]["AddedOutstandingAmount"]);
                                        receiptNumber = "0";
                                        remarks = Convert.ToString(dt.Rows[i]["Remarks"]);

                                        monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                        monthName = Convert.ToString(dt.Rows[i]["MonthName"]);
                                        monthId = FormProcessingClass.ChangeToMonthId(monthSN);

                                        if (InsertIntoTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                            dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                            customerCode, customerName, particularsId, particularsName, fine, discount,
                                            totalAmount, amountPaidFromAdvance, additionalOutstandingAmount, receiptNumber, 
                                            remarks, userName, "", "") == false)
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                            tran.Rollback();

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    tran.Commit();
                    con.Close();
                    con.Dispose();

                    // This redirect mirrors the advance one, with AdvOnly=0 and OSOnly=1.
                    Response.Redirect(string.Format("~/Sites/Billing/Reports/CashCollectionReport.aspx?ReportType={0}&SS={1}&OnlineOnly=0&AdvOnly=0&OSOnly=1",
                                        ReportTypeComboBox.SelectedItem.Value, showSummaryOnly));
                }
            }
            else
            {
                // The general path copies ledger rows first, then additional receipts, cancelled
                // receipts and cancelled additional receipts. Each of the last three runs only
                // when its query text is not empty.
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    SqlTransaction tran = con.BeginTransaction();

                    using (SqlCommand command1 = new SqlCommand(sqlText, con, tran))
                    {
                        // A CommandTimeout of 0 removes the time limit for the ledger query, which
                        // can cover a whole fiscal year. The other commands keep the default
                        // timeout.
                        command1.CommandTimeout = 0;

                        using (SqlDataAdapter da = new SqlDataAdapter(command1))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        dateAD = Convert.ToString(dt.Rows[i]["DateAD"]);
                                        dateBS = Convert.ToString(dt.Rows[i]["DateBS"]);
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        customerId = Convert.ToString(dt.Rows[i]["CustomerId"]);
                                        customerCode = Convert.ToString(dt.Rows[i]["CustomerCode"]);
                                        customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                        particularsId = Convert.ToString(dt.Rows[i]["ParticularsId"]);
                                        particularsName = Convert.ToString(dt.Rows[i]["TariffName"]);
                                        fine = Convert.ToString(dt.Rows[i]["Fine"]);
                                        discount = Convert.ToString(dt.Rows[i]["Discount"]);
                                        totalAmount = Convert.ToString(dt.Rows[i]["TotalAmount"]);

                                        // AdvanceOSAmount holds advance and outstanding in one
                                        // signed number, which is split into the two columns
                                        // further down.
                                        amountPaid = Convert.ToDouble(dt.Rows[i]["AdvanceOSAmount"]);
                                        receiptNumber = Convert.ToString(dt.Rows[i]["ReceiptNumber"]);
                                        remarks = Convert.ToString(dt.Rows[i]["Remarks"]);

                                        onlinePaymentTranId = Convert.ToString(dt.Rows[i]["OnlinePaymentTranId"]);
                                        receiptPaymentGatewayId = Convert.ToString(dt.Rows[i]["PaymentGatewayId"]);

                                        // The month recorded for each row depends on the report
                                        // type. Type 2 takes the selected month, types 3 and 7
                                        // read the month from the row's DateBS, and all other
                                        // types use the row's MonthSN and MonthName columns.
                                        if (ReportTypeComboBox.SelectedItem.Value == "2")
                                        {
                                            monthSN = MonthsFromComboBox.SelectedItem.Value;
                                            monthName = MonthsFromComboBox.SelectedItem.Text;
                                            monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                        }
                                        else if (ReportTypeComboBox.SelectedItem.Value == "3")
                                        {
                                            // Split with a limit of 3 gives year, month and day.
                                            // For DateBS "2079/04/15", arr[1] is "04":
                                            // Convert.ToInt32 turns it into 4 for
                                            // ChangeNepMonthNumberToText, and "04" itself goes to
                                            // ChangeToMonthId.
                                            arr = dateBS.Split(new char[] { '/' }, 3);
                                            monthSN = arr[1];

                                            monthName = FormProcessingClass.ChangeNepMonthNumberToText(Convert.ToInt32(monthSN));
                                            monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                        }
                                        else if (ReportTypeComboBox.SelectedItem.Value == "7")
                                        {
                                            arr = dateBS.Split(new char[] { '/' }, 3);
                                            monthSN = arr[1];

                                            monthName = FormProcessingClass.ChangeNepMonthNumberToText(Convert.ToInt32(monthSN));
                                            monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                        }
                                        else
                                        {
                                            monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                            monthName = Convert.ToString(dt.Rows[i]["MonthName"]);
                                            monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                        }


                                        // Ledger rows arrive ordered by ReceiptNumber, so several
                                        // particulars rows can belong to one receipt.
                                        // ReceiptNumberHiddenField holds the previous row's
                                        // receipt number, and the signed amount is applied only on
                                        // the first row of each receipt; later rows of the same
                                        // receipt get zero in both columns.
                                        if (Convert.ToString(ReceiptNumberHiddenField.Value) != receiptNumber)
                                        {
                                            // Non-negative values count as advance and negative
                                            // ones as outstanding: 150 is stored as advance 150
                                            // and outstanding 0, while -80 becomes advance 0 and
                                            // outstanding 80.
                                            if (amountPaid >= 0)
                                            {
                                                amountPaidFromAdvance = amountPaid;
                                                additionalOutstandingAmount = 0;
                                            }
                                            else
                                            {
                                                amountPaidFromAdvance = 0;
                                                additionalOutstandingAmount = amountPaid * -1;
                                            }
                                        }
                                        else
                                        {
                                            amountPaidFromAdvance = 0;
                                            additionalOutstandingAmount = 0;
                                        }

                                        if (InsertIntoTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                            dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                            customerCode, customerName, particularsId, particularsName, fine, discount,
                                            totalAmount, amountPaidFromAdvance, additionalOutstandingAmount, receiptNumber, remarks, userName,
                                            onlinePaymentTranId, receiptPaymentGatewayId) == false)
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                            tran.Rollback();

                                            return;
                                        }

                                        // After the first ledger row only, one extra row is
                                        // written with ParticularsId "2", a fixed particulars name
                                        // and zero amounts. It reuses that row's date, month,
                                        // customer and receipt details and is written once per
                                        // run, not once per receipt.
                                        if (i == 0)
                                        {
                                            if (InsertIntoTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                                dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                                customerCode, customerName, "2", "अग्रिम जम्मा", "0", "0", "0", 0, 0, receiptNumber,
                                                remarks, userName, onlinePaymentTranId, receiptPaymentGatewayId) == false)
                                            {
                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                tran.Rollback();

                                                return;
                                            }
                                        }

                                        // The hidden fields are updated after the inserts, so the
                                        // next iteration compares its receipt number against this
                                        // row's.
                                        CustomerIdHiddenField.Value = Convert.ToString(customerId);
                                        ReceiptNumberHiddenField.Value = Convert.ToString(receiptNumber);
                                    }
                                }
                            }
                        }
                    }

                    if (sqlText2 != "")
                    {
                        using (SqlCommand command2 = new SqlCommand(sqlText2, con, tran))
                        {
                            using (SqlDataAdapter da = new SqlDataAdapter(command2))
                            {
                                using (DataTable dt = new DataTable())
                                {
                                    da.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dt.Rows.Count; i++)
                                        {
                                            // Additional receipts have no customer code, so "-" is
                                            // written. They carry no fine, discount, advance or
                                            // outstanding amounts.
                                            dateAD = Convert.ToString(dt.Rows[i]["DateAD"]);
                                            dateBS = Convert.ToString(dt.Rows[i]["DateBS"]);
                                            fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                            string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                            monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                            monthName = Convert.ToString(dt.Rows[i]["MonthName"]);
                                            customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                            particularsId = Convert.ToString(dt.Rows[i]["ParticularsId"]);
                                            particularsName = Convert.ToString(dt.Rows[i]["TariffName"]);
                                            totalAmount = Convert.ToString(dt.Rows[i]["TotalAmount"]);
                                            receiptNumber = Convert.ToString(dt.Rows[i]["ReceiptNumber"]);
                                            remarks = Convert.ToString(dt.Rows[i]["Remarks"]);

                                            monthId = FormProcessingClass.ChangeToMonthId(monthSN);

                                            if (InsertIntoTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                                dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                                "-", customerName, particularsId, particularsName, "0", "0",
                                                totalAmount, 0, 0, receiptNumber, remarks, userName, "", "") == false)
                                            {
                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                tran.Rollback();

                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Cancelled receipts go to TempCancelledReceiptReport through
                    // InsertIntoCancelledReceiptTempTable, dated by their cancellation, with the
                    // ReceivedAmount column as the total.
                    if (sqlText3 != "")
                    {
                        using (SqlCommand command3 = new SqlCommand(sqlText3, con, tran))
                        {
                            using (SqlDataAdapter da = new SqlDataAdapter(command3))
                            {
                                using (DataTable dt = new DataTable())
                                {
                                    da.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dt.Rows.Count; i++)
                                        {
                                            dateAD = Convert.ToString(dt.Rows[i]["CancelledDateAD"]);
                                            dateBS = Convert.ToString(dt.Rows[i]["CancelledDateBS"]);
                                            fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                            string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                            customerCode = Convert.ToString(dt.Rows[i]["CustomerCode"]);
                                            customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                            receiptNumber = Convert.ToString(dt.Rows[i]["ReceiptNumber"]);
                                            string cancelledByUser = Convert.ToString(dt.Rows[i]["CancelledByUser"]);
                                            remarks = Convert.ToString(dt.Rows[i]["CancelRemarks"]);
                                            totalAmount = Convert.ToString(dt.Rows[i]["ReceivedAmount"]);

                                            // The month for cancelled rows follows the same
                                            // per-type rule as the ledger rows, except that types
                                            // 3 and 7 take it from CancelledDateBS.
                                            if (ReportTypeComboBox.SelectedItem.Value == "2")
                                            {
                                                monthSN = MonthsFromComboBox.SelectedItem.Value;
                                                monthName = MonthsFromComboBox.SelectedItem.Text;
                                                monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                            }
                                            else if (ReportTypeComboBox.SelectedItem.Value == "3")
                                            {
                                                arr = dateBS.Split(new char[] { '/' }, 3);
                                                monthSN = arr[1];

                                                monthName = FormProcessingClass.ChangeNepMonthNumberToText(Convert.ToInt32(monthSN));
                                                monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                            }
                                            else if (ReportTypeComboBox.SelectedItem.Value == "7")
                                            {
                                                arr = dateBS.Split(new char[] { '/' }, 3);
                                                monthSN = arr[1];

                                                monthName = FormProcessingClass.ChangeNepMonthNumberToText(Convert.ToInt32(monthSN));
                                                monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                            }
                                            else
                                            {
                                                // For report types that are not month-based,
                                                // cancelled rows get MonthSN "0", an empty month
                                                // name and MonthId "0".
                                                monthSN = "0";
                                                monthName = "";
                                                monthId = "0";
                                            }

                                            if (InsertIntoCancelledReceiptTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                                dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                                customerCode, customerName, receiptNumber, totalAmount, remarks, cancelledByUser, userName) == false)
                                            {
                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                tran.Rollback();

                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (sqlText4 != "")
                    {
                        using (SqlCommand command4 = new SqlCommand(sqlText4, con, tran))
                        {
                            using (SqlDataAdapter da = new SqlDataAdapter(command4))
                            {
                                using (DataTable dt = new DataTable())
                                {
                                    da.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dt.Rows.Count; i++)
                                        {
                                            dateAD = Convert.ToString(dt.Rows[i]["CancelledDateAD"]);
                                            dateBS = Convert.ToString(dt.Rows[i]["CancelledDateBS"]);
                                            fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                            string fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                            // Cancelled additional receipts likewise use "-" as
                                            // the customer code, and take their total from the
                                            // PaidAmount column.
                                            customerCode = "-";
                                            customerName = Convert.ToString(dt.Rows[i]["CustomerName"]);
                                            receiptNumber = Convert.ToString(dt.Rows[i]["ReceiptNumber"]);
                                            string cancelledByUser = Convert.ToString(dt.Rows[i]["CancelledByUser"]);
                                            remarks = Convert.ToString(dt.Rows[i]["CancelRemarks"]);
                                            totalAmount = Convert.ToString(dt.Rows[i]["PaidAmount"]);

                                            if (ReportTypeComboBox.SelectedItem.Value == "2")
                                            {
                                                monthSN = MonthsFromComboBox.SelectedItem.Value;
                                                monthName = MonthsFromComboBox.SelectedItem.Text;
                                                monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                            }
                                            else if (ReportTypeComboBox.SelectedItem.Value == "3")
                                            {
                                                arr = dateBS.Split(new char[] { '/' }, 3);
                                                monthSN = arr[1];

                                                monthName = FormProcessingClass.ChangeNepMonthNumberToText(Convert.ToInt32(monthSN));
                                                monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                            }
                                            else if (ReportTypeComboBox.SelectedItem.Value == "7")
                                            {
                                                arr = dateBS.Split(new char[] { '/' }, 3);
                                                monthSN = arr[1];

                                                monthName = FormProcessingClass.ChangeNepMonthNumberToText(Convert.ToInt32(monthSN));
                                                monthId = FormProcessingClass.ChangeToMonthId(monthSN);
                                            }
                                            else
                                            {
                                                monthSN = "0";
                                                monthName = "";
                                                monthId = "0";
                                            }

                                            if (InsertIntoCancelledReceiptTempTable(con, tran, (LoggedUserIdHiddenField.Value).ToString(),
                                                dateAD, dateBS, fiscalYearId, fiscalYearName, monthId, monthSN, monthName,
                                                customerCode, customerName, receiptNumber, totalAmount, remarks, cancelledByUser, userName) == false)
                                            {
                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                tran.Rollback();

                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The commit happens only when every insert in all four sections has
                    // succeeded.
                    tran.Commit();
                    con.Close();
                    con.Dispose();

                    // This redirect carries every flag Page_Load branches on (SS, OnlineOnly, PG,
                    // SDR and HC), with both adjustment flags at 0. PG is empty for non-online
                    // runs.
                    Response.Redirect(string.Format("~/Sites/Billing/Reports/CashCollectionReport.aspx?ReportType={0}&SS={1}&OnlineOnly={2}&AdvOnly=0&OSOnly=0&PG={3}&SDR={4}&HC={5}",
                                        ReportTypeComboBox.SelectedItem.Value, showSummaryOnly, showPaymentGatewayReport, paymentGatewayId, showDetailedReportOnly, showHolidayReport));
                }
            }
        }

        /// <summary>
        /// Opens the voucher entry form in AddModifyWindow. VType is one of two fixed strings
        /// chosen by the online checkbox and is embedded in the JavaScript object passed to the
        /// window's load call.
        /// </summary>
        protected void VoucherEntryButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string vType;

            if (OnlineCollectionReportOnlyCheckbox.Checked)
            {
                vType = "ReceiptAutoOnline";
            }
            else
            {
                 vType = "ReceiptAuto";
            }

            // The load configuration is set before the title, Reload and Show, so the window opens
            // on the voucher page with the chosen VType and with nocache set.
            AddModifyWindow.Call("load", new Ext.Net.JRawValue(
                    "{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'AddForm', VType: '" + vType + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ आम्दानी भौचर दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Both chart items redirect to ChartTest.aspx with fixed query values, and only CT differs
        /// between line and bar. None of the current filter values are passed along.
        /// </summary>
        protected void ChartLineMenuItem_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            Response.Redirect("~/Sites/ChartTest.aspx?CT=line&USID=1&RT=MCC&RN=नगद संकलन रिपोर्ट&LN=रकम");    
        }

        protected void ChartBarMenuItem_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            Response.Redirect("~/Sites/ChartTest.aspx?CT=bar&USID=1&RT=MCC&RN=नगद संकलन रिपोर्ट&LN=रकम");
        }
        /// <summary>
        /// The detailed and summary options exclude each other. Checking one clears and locks the
        /// other, and unchecking only unlocks it.
        /// </summary>
        protected void DetailedReportOnlyCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (DetailedReportOnlyCheckbox.Checked)
            {
                ShowSummaryOnlyCheckbox.Checked = false;
                ShowSummaryOnlyCheckbox.Disabled = true;
            }
            else
            {
                ShowSummaryOnlyCheckbox.Disabled = false;
            }
        }

        protected void ShowSummaryOnlyCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowSummaryOnlyCheckbox.Checked)
            {
                DetailedReportOnlyCheckbox.Checked = false;
                DetailedReportOnlyCheckbox.Disabled = true;
            }
            else
            {
                DetailedReportOnlyCheckbox.Disabled = false;
            }
        }
        /// <summary>
        /// Inserts one row into TempCashCollectionReport on the caller's connection and
        /// transaction. It returns true on success. On a SqlException it shows the error number and
        /// message, rolls back tran itself, and returns false.
        /// </summary>
        private bool InsertIntoTempTable(SqlConnection con, SqlTransaction tran,
            string userSessionId, string dateAD, string dateBS, string fiscalYearId, string fiscalYearName, string monthId,
            string monthSN, string monthName, string customerCode, string customerName, string particularsId, string particulars,
            string fine, string discount, string totalAmount, double advanceAmount, double outstandingAmount, string receiptNumber, string remarks, string reportPreparedBy,
            string onlinePaymentTranId, string paymentGatewayId)
        {
            // INSERT … SELECT built only from parameters inserts exactly one row per call.
            string sqlText = @"INSERT INTO TempCashCollectionReport(UserSessionId, DateAD, DateBS, FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, CustomerCode, CustomerName,
                                ParticularsId, Particulars, Fine, Discount, TotalAmount, AdvanceAmount, OutstandingAmount, ReceiptNumber, Remarks, ReportPreparedBy, OnlinePaymentTranId, PaymentGatewayId)
                            SELECT @UserSessionId, @DateAD, @DateBS, @FiscalYearId, @FiscalYearName, @MonthId, @MonthSN, @MonthName, @CustomerCode, @CustomerName,
                                @ParticularsId, @Particulars, @Fine, @Discount, @TotalAmount, @AdvanceAmount, @OutstandingAmount, @ReceiptNumber, @Remarks, @ReportPreparedBy, @OnlinePaymentTranId, @PaymentGatewayId;";

            using (SqlCommand com = new SqlCommand(sqlText, con, tran))
            {
                com.Parameters.AddWithValue("@UserSessionId", userSessionId);
                // dateAD is converted to DateTime before the try block, and only SqlException is
                // caught. An unparsable date therefore throws FormatException to the caller
                // instead of returning false. The amounts other than the two doubles are passed as
                // strings, and SQL Server converts them to the column types.
                com.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(dateAD));
                com.Parameters.AddWithValue("@DateBS", dateBS);
                com.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                com.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                com.Parameters.AddWithValue("@MonthId", monthId);
                com.Parameters.AddWithValue("@MonthSN", monthSN);
                com.Parameters.AddWithValue("@MonthName", monthName);
                com.Parameters.AddWithValue("@CustomerCode", customerCode);
                com.Parameters.AddWithValue("@CustomerName", customerName);
                com.Parameters.AddWithValue("@ParticularsId", particularsId);
                com.Parameters.AddWithValue("@Particulars", particulars);
                com.Parameters.AddWithValue("@Fine", fine);
                com.Parameters.AddWithValue("@Discount", discount);
                com.Parameters.AddWithValue("@TotalAmount", totalAmount);
                com.Parameters.AddWithValue("@AdvanceAmount", advanceAmount);
                com.Parameters.AddWithValue("@OutstandingAmount", outstandingAmount);
                com.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                com.Parameters.AddWithValue("@Remarks", remarks);
                com.Parameters.AddWithValue("@ReportPreparedBy", reportPreparedBy);

                com.Parameters.AddWithValue("@OnlinePaymentTranId", onlinePaymentTranId);
                com.Parameters.AddWithValue("@PaymentGatewayId", paymentGatewayId);

                try
                {
                    com.ExecuteNonQuery();
                    return true;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",ex.Number.ToString(), ex.Message) , false, "");
                    tran.Rollback();

                    return false;
                }
            }
        }
        /// <summary>
        /// Follows the same contract as InsertIntoTempTable, but for TempCancelledReceiptReport:
        /// one parameterized row, true on success, and rollback plus false on a SqlException.
        /// </summary>
        private bool InsertIntoCancelledReceiptTempTable(SqlConnection con, SqlTransaction tran,
            string userSessionId, string cancelledDateAD, string cancelledDateBS, string fiscalYearId, string fiscalYearName, string monthId,
            string monthSN, string monthName, string customerCode, string customerName, string receiptNumber, string totalAmount,
                string cancelRemarks, string cancelledByUser, string reportPreparedBy)
        {
            string sqlText = @"INSERT INTO TempCancelledReceiptReport(UserSessionId, CancelledDateAD, CancelledDateBS, 
                                FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, CustomerCode, CustomerName,
                                ReceiptNumber, TotalAmount, CancelRemarks, CancelledByUser, ReportPreparedBy)
                            SELECT @UserSessionId, @CancelledDateAD, @CancelledDateBS, 
                                @FiscalYearId, @FiscalYearName, @MonthId, @MonthSN, @MonthName, @CustomerCode, @CustomerName,
                                @ReceiptNumber, @TotalAmount, @CancelRemarks, @CancelledByUser, @ReportPreparedBy;";

            using (SqlCommand com = new SqlCommand(sqlText, con, tran))
            {
                com.Parameters.AddWithValue("@UserSessionId", userSessionId);
                // cancelledDateAD must parse as a DateTime. This conversion also sits outside the
                // try block.
                com.Parameters.AddWithValue("@CancelledDateAD", Convert.ToDateTime(cancelledDateAD));
                com.Parameters.AddWithValue("@CancelledDateBS", cancelledDateBS);
                com.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                com.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                com.Parameters.AddWithValue("@MonthId", monthId);
                com.Parameters.AddWithValue("@MonthSN", monthSN);
                com.Parameters.AddWithValue("@MonthName", monthName);
                com.Parameters.AddWithValue("@CustomerCode", customerCode);
                com.Parameters.AddWithValue("@CustomerName", customerName);
                com.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                com.Parameters.AddWithValue("@TotalAmount", totalAmount);
                com.Parameters.AddWithValue("@CancelRemarks", cancelRemarks);
                com.Parameters.AddWithValue("@CancelledByUser", cancelledByUser);
                com.Parameters.AddWithValue("@ReportPreparedBy", reportPreparedBy);

                try
                {
                    com.ExecuteNonQuery();
                    return true;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    tran.Rollback();

                    return false;
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '…' literal in the composed SQL:
        /// O'Brien becomes O''Brien. A null value stays null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills both the start and end BS date pickers with the given AD date converted to BS and
        /// split into year, month and day.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] arr = new string[3];
            string currentNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // Split with a limit of 3 yields at most three parts. If ConvertToNepaliDate returns
            // fewer than three slash-separated parts, indexing arr throws
            // IndexOutOfRangeException.
            arr = currentNepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSYearFrom.Text = arr[0];
            NepaliDateBSMonthFrom.Text = arr[1];
            NepaliDateBSDateFrom.Text = arr[2];

            NepaliDateBSYearTo.Text = arr[0];
            NepaliDateBSMonthTo.Text = arr[1];
            NepaliDateBSDateTo.Text = arr[2];
        }

        /// <summary>
        /// Decides whether VoucherEntryButton is visible. The button starts hidden and becomes
        /// visible if any MenuAccessPermissions row for the user has MenuId 0, 1 or 2; other MenuId
        /// values leave it hidden.
        /// </summary>
        protected void DisplayButton(string userId)
        {
            VoucherEntryButton.Hidden = true;

            // An empty user id returns before any query runs, leaving the button hidden.
            if(userId == "")
            {
                return;
            }

            string selectSqlText = "SELECT * FROM MenuAccessPermissions WHERE UserId=@UserId;";
            string menuId;

            using(SqlCommand selectCommand = new SqlCommand(selectSqlText))
            {
                selectCommand.Parameters.AddWithValue("@UserId", userId);
                using (DataTable dtbl = DatabaseOperationClass.GetDataTable(selectCommand))
                {
                    if (dtbl.Rows.Count > 0)
                    {

                        for (int i = 0; i < dtbl.Rows.Count; i++)
                        {
                            menuId = dtbl.Rows[i]["MenuId"].ToString();

                            // The three MenuId cases all set the same result, so one matching row
                            // is enough and the order of the rows does not matter.
                            if (menuId == "0")
                            {
                                VoucherEntryButton.Hidden = false;
                            }
                            else if (menuId == "1")
                            {
                                VoucherEntryButton.Hidden = false;
                            }
                            else if (menuId == "2")
                            {
                                VoucherEntryButton.Hidden = false;
                            }
                        }
                    }
                }
            }
        }
        
}
}
