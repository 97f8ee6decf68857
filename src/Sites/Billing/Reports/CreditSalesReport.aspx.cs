/*
 * Lets a user pick a fiscal year, a month range and either one item or all items, then shows
 * credit sales for that choice in a local RDLC report. The button handler checks the picks and
 * redirects to this same page with them in the query string. On that fresh GET, Page_Load reads
 * the keys, sets the SQL and its parameters on SqlDataSource2, and passes heading values to the
 * report. Picking a start month narrows the end-month list, and the all-items box turns the item
 * picker off.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.Billing.Reports
{
    public partial class CreditSalesReport : ApplicationLogic.BasePageClass
    {
        #region =======PAEG LOAD EVENT HANDLER=======
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on a first GET. The redirect from ShowReportButton_Click arrives as such a
            // GET, while the DirectEvent postbacks below leave the report as it stands.
            if (!IsPostBack)
            {
                // Expects the session to hold UserId. The hidden field keeps it so the preparer's
                // name can be looked up for the report heading.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                String LocalSQLQuery, FiscalYearId, MonthIdFrom, MonthIdTo;
                String ReportType = Context.Request.QueryString["ReportType"];
                FiscalYearId = Context.Request.QueryString["FYID"];
                MonthIdFrom = Context.Request.QueryString["MIDF"];
                MonthIdTo = Context.Request.QueryString["MIDT"];

                // No ReportType means no filters were submitted yet, so only the filter form
                // shows.
                if (ReportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    //getting values from query string
                    String MonthNameFrom = Context.Request.QueryString["MF"];
                    String MonthNameTo = Context.Request.QueryString["MT"];
                    String AllItems = Context.Request.QueryString["AI"];
                    String ItemId = Context.Request.QueryString["PID"];

                    // AI is "1" when the all-items box was ticked. That query drops the item
                    // filter and keeps only rows with IsMonthlyRecurring=0, while the other query
                    // filters by one ParticularsId. BETWEEN includes both ends, so MIDF=3 and
                    // MIDT=5 take months 3, 4 and 5.
                    if (AllItems == "1")
                    {
                        LocalSQLQuery = @"SELECT * FROM CreditSalesView
                                                WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthIdFrom AND @MonthIdTo AND 
                                                IsMonthlyRecurring=0 AND Status=0;";
                    }
                    else
                    {
                        LocalSQLQuery = @"SELECT * FROM CreditSalesView
                                                WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthIdFrom AND @MonthIdTo AND 
                                                ParticularsId=@ParticularsId AND Status=0;";
                    }

                    SqlDataSource2.SelectCommand = LocalSQLQuery;
                    // Cleared first so parameters from the markup are not kept alongside the ones
                    // added here.
                    SqlDataSource2.SelectParameters.Clear();
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", FiscalYearId);
                    SqlDataSource2.SelectParameters.Add("MonthIdFrom", MonthIdFrom);
                    SqlDataSource2.SelectParameters.Add("MonthIdTo", MonthIdTo);
                    // ParticularsId is added only for the single-item query, since the all-items
                    // SQL has no such placeholder.
                    if (AllItems != "1")
                    {
                        SqlDataSource2.SelectParameters.Add("ParticularsId", ItemId);
                    }

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/CreditSalesReport.rdlc";
                    ReportViewer1.Visible = true;

                    //Getting server date and user name
                    String DateTimeServerBS = DataExtractionClass.GetServerDateTimeBS();
                    String UserName = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    //Setting up report paramaters
                    ReportParameter[] Parameters = new ReportParameter[]
                        {
                            new ReportParameter("ReportPreparedBy",UserName),
                            new ReportParameter("ReportDate",DateTimeServerBS),
                            new ReportParameter("MonthFrom",MonthNameFrom),
                            new ReportParameter("MonthTo",MonthNameTo)
                        };
                    // These names must match parameters defined in the RDLC file. MonthFrom and
                    // MonthTo carry the month names from MF and MT, as text for display, not the
                    // ids used in the query.
                    this.ReportViewer1.LocalReport.SetParameters(Parameters);
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }
        #endregion

        #region =======BUTTON CLICK EVENTS=======
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Checks run in the order fiscal year, start month, end month; the first empty pick
            // shows its warning and stops the handler.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            else if (MonthsFromComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया महिनाको नाम छान्नुहोस्!", false,
                    MonthsFromComboBox.ID);
                return;
            }
            else if (MonthsToComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया महिनाको नाम छान्नुहोस्!", false,
                    MonthsToComboBox.ID);
                return;
            }

            String ReportType = "1";
            String MonthFrom, MonthTo, AllItems, ItemId;

            //Checking All Items Check box value
            if (AllItemsCheckBox.Checked)
            {
                // ItemId gets "0" only to fill the PID slot in the URL; Page_Load ignores it when
                // AI is "1".
                AllItems = "1";
                ItemId = "0";
            }
            else
            {
                if (ParticularsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सामाग्रीको नाम छान्नुहोस्!", false,
                        ParticularsComboBox.ID);
                    return;
                }
                else
                {
                    AllItems = "0";
                    ItemId = ParticularsComboBox.SelectedItem.Value;
                }
            }

            //Getting Month Ids
            MonthFrom = DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value);
            // Both month ids come from GetNepaliMonthId applied to each combo's value, and these
            // ids are what Page_Load compares with MonthId BETWEEN.
            MonthTo = DataExtractionClass.GetNepaliMonthId(MonthsToComboBox.SelectedItem.Value);

            // Redirecting instead of binding here sends the choices through the query string, so
            // Page_Load rebuilds the report on a GET.
            Response.Redirect(String.Format("~/Sites/Billing/Reports/CreditSalesReport.aspx?ReportType={0}&FYID={1}&MIDF={2}&MIDT={3}&MF={4}&MT={5}&AI={6}&PID={7}",
                ReportType, FiscalYearsComboBox.SelectedItem.Value, MonthFrom, MonthTo,
                MonthsFromComboBox.SelectedItem.Text, MonthsToComboBox.SelectedItem.Text,
                AllItems, ItemId));
        }
        #endregion

        #region =======PAGE CONTROLS TEXT CHNAGED EVENTS=======
        protected void MonthsFromComboBox_Select(object sender, DirectEventArgs e)
        {
            if (MonthsFromComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }
            else
            {
                //Clearing value from end-month combobox
                MonthsToComboBox.Text = "";

                // After the end month is cleared, its list is reloaded with only active months
                // whose id is at least the chosen start month, ordered by id, so the range cannot
                // be picked backwards.
                String MonthIdStarting = DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value);

                MonthsToSqlDataSource.SelectCommand = @"SELECT * FROM NepaliMonths 
                                                        WHERE MonthId >= @MonthIdStarting AND IsActive=1 ORDER BY MonthId;";
                MonthsToSqlDataSource.SelectParameters.Clear();
                MonthsToSqlDataSource.SelectParameters.Add("MonthIdStarting", MonthIdStarting);
                MonthsToStore.DataBind();
            }
        }
        /// <summary>
        /// While the all-items box is ticked, the item picker is emptied and disabled to match the
        /// all-items query; unticking only re-enables it.
        /// </summary>
        protected void AllItemsCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (AllItemsCheckBox.Checked)
            {
                ParticularsComboBox.Text = "";
                ParticularsComboBox.Disabled = true;
            }
            else
            {
                ParticularsComboBox.Disabled = false;
            }
        }
        #endregion
    }
}
