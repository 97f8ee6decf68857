/*
 * Builds a report of completed tap repairs over a date range, either for one staff member or for
 * all staff. On each non-postback load, LoadCurrentNepaliDate converts the server date and fills
 * both the From and To date fields with it. ShowReportButton_Click requires a staff member unless
 * ShowAllCheckBox is checked. It converts the From and To dates (year, month and day boxes) with
 * ConvertToEnglishDate, then redirects to this page with RT, SID, DF and DT. Page_Load then
 * filters TapRepairView rows where IsCompleted=1 by RepairDateAD, and also by RepairByStaffId when
 * RT is "0".
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public class TapRepairedReport : BasePageClass
    {
        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.SqlDataSource StaffsSqlDataSource;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.CompositeField UsersCF;
        protected Ext.Net.ComboBox StaffNameComboBox;
        protected Ext.Net.Store StaffsStore;
        protected Ext.Net.Checkbox ShowAllCheckBox;
        protected Ext.Net.CompositeField DateCompositeFromField;
        protected Ext.Net.NumberField NepaliDateBSYearFrom;
        protected Ext.Net.Label NepaliDateSepLabel1;
        protected Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected Ext.Net.Label NepaliDateSepLabel2;
        protected Ext.Net.NumberField NepaliDateBSDateFrom;
        protected Ext.Net.CompositeField DateCompositeToField;
        protected Ext.Net.NumberField NepaliDateBSYearTo;
        protected Ext.Net.Label NepaliDateSepLabel3;
        protected Ext.Net.NumberField NepaliDateBSMonthTo;
        protected Ext.Net.Label NepaliDateSepLabel4;
        protected Ext.Net.NumberField NepaliDateBSDateTo;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        #endregion

        #region Page Events

        /// <summary>
        /// The date fields are refilled with the server's date on every non-postback load,
        /// including the redirected one, so they show today rather than the range just requested.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The date comes from DataExtractionClass rather than the web server clock; only
                // its date part is passed on.
                DateTime serverDate = DataExtractionClass.GetServerDate();

                // The Session indexer returns null for a missing key, so ToString throws here if
                // UserId is absent.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();


                LoadCurrentNepaliDate(serverDate.Date);

                #region Report

                string reportType;
                string dateFrom;
                string dateTo;
                string staffId;

                reportType = Context.Request.QueryString["RT"];
                dateFrom = Context.Request.QueryString["DF"];
                dateTo = Context.Request.QueryString["DT"];
                staffId = Context.Request.QueryString["SID"];

                // With no RT only the form is shown.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else if (reportType == "0")
                {
                    SqlDataSource2.SelectCommand =
                                      @"SELECT * FROM TapRepairView  
                                                                    WHERE (RepairDateAD BETWEEN @DateFrom AND @DateTo) AND
                                                                        RepairByStaffId=@StaffId AND IsCompleted=1;";
                    SqlDataSource2.SelectParameters.Add("DateFrom", dateFrom);
                    SqlDataSource2.SelectParameters.Add("DateTo", dateTo);
                    SqlDataSource2.SelectParameters.Add("StaffId", staffId);

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapRepairedReport.rdlc";

                    ReportViewer1.Visible = true;
                }
                else
                {
                    SqlDataSource2.SelectCommand =
                                      @"SELECT * FROM TapRepairView  
                                                                    WHERE (RepairDateAD BETWEEN @DateFrom AND @DateTo) AND IsCompleted=1;";
                    SqlDataSource2.SelectParameters.Add("DateFrom", dateFrom);
                    SqlDataSource2.SelectParameters.Add("DateTo", dateTo);

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapRepairedReport.rdlc";

                    ReportViewer1.Visible = true;
                }
                #endregion
            }
        }
        #endregion

        #region Compoents Events
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // A staff member is required only when "show all" is off.
            if (ShowAllCheckBox.Checked == false)
            {
                if (StaffNameComboBox.SelectedItem.Text == "")
                {
                    IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowStaffNameEmptyMessage();
                    return;
                }
            }

            // ConvertToEnglishDate takes month, day, then year; an empty result marks an invalid
            // date and stops the handler.
            string dateFrom =
                IxtaBex.ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text,
                    NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            if (dateFrom == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            string dateTo =
                IxtaBex.ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text,
                    NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            if (dateTo == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            // SID 0 is only a filler here, since the all-staff branch in Page_Load does not use
            // it.
            if (ShowAllCheckBox.Checked)
            {
                Response.Redirect(string.Format(
                    @"~/Sites/CustomersInfo/Reports/TapRepairedReport.aspx?RT={0}&SID={1}&DF={2}&DT={3}",
                    1, 0, dateFrom, dateTo));
            }
            else
            {
                Response.Redirect(string.Format(
                    @"~/Sites/CustomersInfo/Reports/TapRepairedReport.aspx?RT={0}&SID={1}&DF={2}&DT={3}",
                    0, StaffNameComboBox.SelectedItem.Value, dateFrom, dateTo));
            }

        }

        protected void ShowAllCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllCheckBox.Checked)
            {
                StaffNameComboBox.Clear();
                StaffNameComboBox.Disabled = true;
            }
            else
            {
                StaffNameComboBox.Disabled = false;
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Loads the current Nepali date.
        /// </summary>
        /// <param name="englishDate">The English date which is current date according to the server.</param>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            // Split with a count of 3 returns at most three parts, in year, month, day order. The
            // three parts are copied into both the From and To fields. A converted date with fewer
            // than two slashes would make the indexing below throw.
            string[] splittedDate = new string[3];
            string nepaliDate = IxtaBex.ApplicationLogic.Utility.FormProcessingClass.ConvertToNepaliDate(englishDate);
            splittedDate = nepaliDate.Split(new Char[] { '/' }, 3);
            NepaliDateBSYearFrom.Text = splittedDate[0];
            NepaliDateBSMonthFrom.Text = splittedDate[1];
            NepaliDateBSDateFrom.Text = splittedDate[2];

            NepaliDateBSYearTo.Text = splittedDate[0];
            NepaliDateBSMonthTo.Text = splittedDate[1];
            NepaliDateBSDateTo.Text = splittedDate[2];
        }
        #endregion
    }
}
