/*
 * Builds a remarks report of meter-reading entries for one fiscal year and month, in two round
 * trips. ShowReportButton_Click checks the form and redirects back to this same page with the
 * choices in the query string: ReportType 1 covers all meter readers, ReportType 2 adds UID for
 * one reader, RId carries the remark, and SR 1 asks for every non-empty remark. Page_Load, on that
 * non-postback request, picks one of four queries over MeterReadingEntryView. It binds to
 * SqlDataSource2 only the parameters that query names, chooses the report definition and shows
 * ReportViewer1. The check handlers keep the combo boxes in line with the show-all boxes.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class CustomerReportByMeterReadingRemarks : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string reportTypeStr, fyIdStr, monthSNStr, remarksIdStr, meterReaderIdStr, showAllStr;

                string reportType = Context.Request.QueryString["ReportType"];
                fyIdStr = Context.Request.QueryString["FYID"];
                monthSNStr = Context.Request.QueryString["MSN"];
                remarksIdStr = Context.Request.QueryString["RId"];
                showAllStr = Context.Request.QueryString["SR"];
                // Stays null for ReportType 1, because only the per-reader branch reads UID and
                // only that branch binds EntryByUserId.
                meterReaderIdStr = null;

                // Without ReportType the request carries no report choices, so only the selection
                // form is shown and the viewer stays hidden.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // Any ReportType other than "1" is treated as the per-reader report, and any
                    // SR other than "0" as the all-remarks report. For example, ReportType=2&SR=0
                    // selects the query filtered by both RemarksId and EntryByUserId.
                    if (reportType == "1")
                    {
                        if (showAllStr == "0")
                        {
                            reportTypeStr = "SELECT CustomerCode, CustomerName, Address, MobileNumber, TapStatusName, FullName, Remarks \r\n                                            FROM MeterReadingEntryView WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND RemarksId=@RemarksId;";
                        }
                        else
                        {
                            // The all-remarks variant drops the RemarksId filter and keeps only
                            // rows whose Remarks text is not empty.
                            reportTypeStr = "SELECT CustomerCode, CustomerName, Address, MobileNumber, TapStatusName, FullName, Remarks \r\n                                            FROM MeterReadingEntryView WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND Remarks <> '';";
                        }
                    }
                    else
                    {
                        meterReaderIdStr = Context.Request.QueryString["UID"];

                        if (showAllStr == "0")
                        {
                            reportTypeStr = "SELECT CustomerCode, CustomerName, Address, MobileNumber, TapStatusName, FullName, Remarks \r\n                                                    FROM MeterReadingEntryView WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND RemarksId=@RemarksId AND \r\n                                                        EntryByUserId=@EntryByUserId;";
                        }
                        else
                        {
                            reportTypeStr = "SELECT CustomerCode, CustomerName, Address, MobileNumber, TapStatusName, FullName, Remarks \r\n                                                        FROM MeterReadingEntryView WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND \r\n                                                EntryByUserId=@EntryByUserId AND Remarks <> '';";
                        }
                    }

                    SqlDataSource2.SelectCommand = reportTypeStr;

                    // Clear first so the collection holds exactly the parameters added below. Each
                    // one is added under the same condition that put its placeholder into the
                    // query: RemarksId only when SR is "0", EntryByUserId only when ReportType is
                    // not "1".
                    SqlDataSource2.SelectParameters.Clear();
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", fyIdStr);
                    SqlDataSource2.SelectParameters.Add("MonthSN", monthSNStr);

                    if (showAllStr == "0")
                    {
                        SqlDataSource2.SelectParameters.Add("RemarksId", remarksIdStr);
                    }

                    if (reportType != "1")
                    {
                        SqlDataSource2.SelectParameters.Add("EntryByUserId", meterReaderIdStr);
                    }

                    // The report definition follows SR, not ReportType: a single remark uses
                    // MeterReadingRemarksReport.rdlc and all remarks use
                    // MeterReadingFullRemarksReport.rdlc.
                    if (showAllStr == "0")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterReadingRemarksReport.rdlc";
                    }
                    else
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterReadingFullRemarksReport.rdlc";
                    }

                    ReportViewer1.Visible = true;
                }
            }
        }
        /// <summary>
        /// Checks, in order, the fiscal year, the month and then the remark (only when not all
        /// remarks). It stops at the first failure with its message; otherwise it redirects so that
        /// Page_Load renders the report from the query string.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            if (MonthsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }

            int showAll;

            // showAll becomes the SR value: 0 means a remark must be picked and filtered on, 1
            // means all non-empty remarks are listed.
            if (!ShowAllRemarksCheckBox.Checked)
            {
                if (RemarksComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया कैफियत छान्नुहोस् ।", false, "RemarksComboBox");
                    return;
                }

                showAll = 0;
            }
            else
            {
                showAll = 1;
            }

            // With ShowAllCheckBox checked, the redirect uses ReportType 1 and omits UID. RId is
            // still sent, but Page_Load ignores it when SR is 1.
            if (ShowAllCheckBox.Checked)
            {
                Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/CustomerReportByMeterReadingRemarks.aspx?ReportType={0}&FYID={1}&MSN={2}&RId={3}&SR={4}",
                    1, FiscalYearsComboBox.SelectedItem.Value, MonthsComboBox.SelectedItem.Value, RemarksComboBox.SelectedItem.Value, 
                    showAll));
            }
            else
            {
                // A reader is required only for ReportType 2; its selected value goes into UID and
                // becomes the EntryByUserId filter.
                if (MeterReadersComboBox.Text == "")
                {
                    MessageBoxClass.ShowMeterReaderEmptyMessage("MeterReadersComboBox");
                    return;
                }
                else
                {
                    Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/CustomerReportByMeterReadingRemarks.aspx?ReportType={0}&FYID={1}&MSN={2}&RId={3}&UID={4}&SR={5}",
                        2, FiscalYearsComboBox.SelectedItem.Value, MonthsComboBox.SelectedItem.Value, RemarksComboBox.SelectedItem.Value, 
                        MeterReadersComboBox.SelectedItem.Value, showAll));
                }
            }
        }
        /// <summary>
        /// Looks up the selected reader's serial-number range in MeterReadingRangeList. It stores
        /// the first row's SNFrom and SNTo in hidden fields, or "0" for both when the reader has no
        /// row, and stores nothing when the selection text is empty.
        /// </summary>
        protected void MeterReadersComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (MeterReadersComboBox.SelectedItem.Text == "")
            {
                return;
            }

            string sqlQueryStr = "SELECT * FROM MeterReadingRangeList WHERE MeterReaderUserId=@MeterReaderUserId;";

            using (SqlCommand commandSql = new SqlCommand(sqlQueryStr))
            {
                commandSql.Parameters.AddWithValue("@MeterReaderUserId", MeterReadersComboBox.SelectedItem.Value);

                using (DataTable meterReadingRangeDataTable = DatabaseOperationClass.GetDataTable(commandSql))
                {
                    if (meterReadingRangeDataTable.Rows.Count > 0)
                    {
                        SNFromHiddenField.Value = Convert.ToString(meterReadingRangeDataTable.Rows[0]["SNFrom"]);
                        SNToHiddenField.Value = Convert.ToString(meterReadingRangeDataTable.Rows[0]["SNTo"]);
                    }
                    else
                    {
                        SNFromHiddenField.Value = "0";
                        SNToHiddenField.Value = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Checking clears and disables the reader combo, matching the all-readers branch of
        /// ShowReportButton_Click. Unchecking re-enables it without restoring the earlier choice.
        /// </summary>
        protected void ShowAllCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowAllCheckBox.Checked)
            {
                MeterReadersComboBox.Clear();
                MeterReadersComboBox.Disabled = true;
            }
            else
            {
                MeterReadersComboBox.Disabled = false;
            }
        }
        /// <summary>
        /// Same pattern for remarks: checking clears and disables RemarksComboBox, and
        /// ShowReportButton_Click then skips checking it. Unchecking re-enables it empty.
        /// </summary>
        protected void ShowAllRemarksCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowAllRemarksCheckBox.Checked)
            {
                RemarksComboBox.Clear();
                RemarksComboBox.Disabled = true;
            }
            else
            {
                RemarksComboBox.Disabled = false;
            }
        }
    }
}
