/*
 * Lists customers who, by the chosen dates, have no unpaid meter readings, uncleared COAR
 * balances, open credit sales or matching ledger rows, and who have a stored photo. The page works
 * in two passes. On the first visit there is no ReportType in the query string, so only the filter
 * form shows. ShowReportButton_Click checks the form, converts the two Nepali dates to AD dates
 * and redirects back to this page with every choice in the query string. On that GET, Page_Load
 * picks one of three SQL variants from AllData and ReportType, fills TempCustomerICard with the
 * matching customers, gives the same SELECT to SqlDataSource2 and loads the report into
 * ReportViewer1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Ext.Net;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;


namespace IxtaBex.Sites.Election
{
    /// <summary>
    /// The filter choices pass from the form to the report only through the redirect URL, so each
    /// report request can be rebuilt from its query string alone.
    /// </summary>
    public class ElectionNameList2 : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource WardNumberSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource AreaNumberSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource TapUsagesSqlDataSource;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox WardAreaTypeComboBox;
        protected Ext.Net.CompositeField WardCF;
        protected Ext.Net.ComboBox WardNumberComboBox;
        protected Ext.Net.Store WardNumberStore;
        protected Ext.Net.ComboBox AreaNumberComboBox;
        protected Ext.Net.Store AreaNumberStore;
        protected Ext.Net.Checkbox ShowAllWardCheckBox;
        protected Ext.Net.CompositeField TapInstallationDateCF;
        protected Ext.Net.NumberField NepaliDateBSYearFrom;
        protected Ext.Net.Label NepaliDateSepLabel1;
        protected Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected Ext.Net.Label NepaliDateSepLabel2;
        protected Ext.Net.NumberField NepaliDateBSDateFrom;
        protected Ext.Net.CompositeField DuesCF;
        protected Ext.Net.ComboBox FiscalYearsComboBox;
        protected Ext.Net.Store FiscalYearsStore;
        protected Ext.Net.ComboBox MonthsComboBox;
        protected Ext.Net.Store MonthsStore;
        protected Ext.Net.CompositeField CashPaidDateCF;
        protected Ext.Net.NumberField CashPaidYearBS;
        protected Ext.Net.Label Label1;
        protected Ext.Net.NumberField CashPaidMonthBS;
        protected Ext.Net.Label Label2;
        protected Ext.Net.NumberField CashPaidDateBS;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        /// <summary>
        /// Work runs only when IsPostBack is false. That covers the first form view and the GET
        /// that the redirect in ShowReportButton_Click produces.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // If the session holds no UserId entry, ToString throws, so the page needs a
                // session that has one.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Preselects the current Nepali month so the month box is not empty.
                // ShowReportButton_Click later turns whatever value is selected into MID through
                // GetNepaliMonthId.
                this.MonthsComboBox.SelectedItem.Value = FormProcessingClass.GetCurrentNepaliMonth();

                DateTime serverDateTime = DataExtractionClass.GetServerDate();

                string sqlQuery, tempTableSqlQuery;
                string reportType = Context.Request.QueryString["ReportType"];

                // No ReportType means the plain form is wanted. The viewer is hidden and no
                // temp-table or query work happens.
                if (reportType == null)
                {
                    this.ReportViewer1.Visible = false;
                    return;
                }

                // Called before the INSERT below, which only appends rows to TempCustomerICard.
                DatabaseOperationClass.ClearTempTable("TempCustomerICard");

                // The query keys are: AllData ("1" for every ward or area, "0" for one), WAN (the
                // chosen number's text, or "0"), FYID (fiscal year value), MID (month id), TID (AD
                // date for tap installation and dues) and CPD (AD cash-paid date).
                string allData = Context.Request.QueryString["AllData"];
                string wardAreaNumber = Context.Request.QueryString["WAN"];

                string fiscalYearId = Context.Request.QueryString["FYID"];
                string monthId = Context.Request.QueryString["MID"];
                string outstandingTillDate = Context.Request.QueryString["TID"];
                string cashPaidDate = Context.Request.QueryString["CPD"];
                
                // AllData takes precedence over ReportType. With "1", neither WardNumber nor
                // AreaNumber is filtered, and @WardAreaNumber is still bound but does not appear
                // in the SQL.
                if (allData == "1")
                {
                    // A customer is listed when the tap was installed on or before TID and the
                    // customer is in none of the excluded sets. Those sets are: unpaid meter
                    // readings, uncleared COAR balances, open credit sales, a missing or
                    // zero-length Photo, and ledger rows with particulars 1 or 4 dated on or after
                    // CPD. A reading, sale or ledger row of an earlier fiscal year counts whatever its month;
                    // in the chosen fiscal year only months up to MID count. If any subquery yields
                    // a NULL CustomerId, NOT IN matches no row and the list comes out empty.
                    sqlQuery = @"SELECT * FROM CustomerICardView 
                                                    WHERE TapInstallationDateAD <= @OutstandingTillDate
                                                        AND CustomerId NOT IN (
                                                        SELECT CustomerId FROM MeterReadingEntries WHERE PaymentStatus=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM COAR WHERE OutstandingAmount>0 AND IsClear=0 and FiscalYearId<=@FiscalYearId
                                                        UNION
                                                        SELECT CustomerId FROM CreditSales WHERE Status=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x )
                                                        UNION
                                                        SELECT CustomerId FROM CustomerLedgerView WHERE DateAD>=@CashPaidDate AND (MeterReadingFiscalYearId<@FiscalYearId OR (MeterReadingFiscalYearId=@FiscalYearId AND
                                                            MonthId<=@MonthId)) AND ParticularsId IN (1,4)
                                                    );";

                    // The INSERT repeats sqlQuery's WHERE clause word for word, so
                    // TempCustomerICard gets the CustomerId and CustomerCode of the customers the
                    // report lists. Each of the three branches holds such a pair, and a change to
                    // one string needs the same change in its partner.
                    tempTableSqlQuery = @"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) 
                                                SELECT CustomerId, CustomerCode FROM CustomerICardView 
                                                    WHERE TapInstallationDateAD <= @OutstandingTillDate
                                                        AND CustomerId NOT IN (
                                                        SELECT CustomerId FROM MeterReadingEntries WHERE PaymentStatus=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM COAR WHERE OutstandingAmount>0 AND IsClear=0 and FiscalYearId<=@FiscalYearId
                                                        UNION
                                                        SELECT CustomerId FROM CreditSales WHERE Status=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x )
                                                        UNION
                                                        SELECT CustomerId FROM CustomerLedgerView WHERE DateAD>=@CashPaidDate AND (MeterReadingFiscalYearId<@FiscalYearId OR (MeterReadingFiscalYearId=@FiscalYearId AND
                                                            MonthId<=@MonthId)) AND ParticularsId IN (1,4)
                                                    );";
                }
                else
                {
                    // Any ReportType other than "1" falls to the AreaNumber branch, including a
                    // value that is neither "1" nor "2".
                    if (reportType == "1")
                    {
                        // Example with FYID=5 and MID=3: an unpaid reading from fiscal year 4
                        // month 11, or from year 5 month 3, excludes the customer, but one from
                        // year 5 month 4 does not. A COAR row counts in any month of years up to
                        // 5, because that subquery has no MonthId test.
                        sqlQuery = @"SELECT * FROM CustomerICardView 
                                                    WHERE TapInstallationDateAD <= @OutstandingTillDate AND WardNumber=@WardAreaNumber
                                                        AND CustomerId NOT IN (
                                                        SELECT CustomerId FROM MeterReadingEntries WHERE PaymentStatus=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM COAR WHERE OutstandingAmount>0 AND IsClear=0 and FiscalYearId<=@FiscalYearId
                                                        UNION
                                                        SELECT CustomerId FROM CreditSales WHERE Status=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x )
                                                        UNION
                                                        SELECT CustomerId FROM CustomerLedgerView WHERE DateAD>=@CashPaidDate AND (MeterReadingFiscalYearId<@FiscalYearId OR (MeterReadingFiscalYearId=@FiscalYearId AND
                                                            MonthId<=@MonthId)) AND ParticularsId IN (1,4)
                                                    );";

                        // Same customer set as the SELECT above, limited to WardNumber = WAN.
                        tempTableSqlQuery = @"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) 
                                                    SELECT CustomerId, CustomerCode FROM CustomerICardView 
                                                    WHERE TapInstallationDateAD <= @OutstandingTillDate AND WardNumber=@WardAreaNumber
                                                        AND CustomerId NOT IN (
                                                        SELECT CustomerId FROM MeterReadingEntries WHERE PaymentStatus=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM COAR WHERE OutstandingAmount>0 AND IsClear=0 and FiscalYearId<=@FiscalYearId
                                                        UNION
                                                        SELECT CustomerId FROM CreditSales WHERE Status=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x )
                                                        UNION
                                                        SELECT CustomerId FROM CustomerLedgerView WHERE DateAD>=@CashPaidDate AND (MeterReadingFiscalYearId<@FiscalYearId OR (MeterReadingFiscalYearId=@FiscalYearId AND
                                                            MonthId<=@MonthId)) AND ParticularsId IN (1,4)
                                                    );";
                    }
                    else
                    {
                        // Same conditions as the ward branch, except that WAN is compared with
                        // AreaNumber.
                        sqlQuery = @"SELECT * FROM CustomerICardView 
                                                    WHERE TapInstallationDateAD <= @OutstandingTillDate AND AreaNumber=@WardAreaNumber
                                                        AND CustomerId NOT IN (
                                                        SELECT CustomerId FROM MeterReadingEntries WHERE PaymentStatus=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM COAR WHERE OutstandingAmount>0 AND IsClear=0 and FiscalYearId<=@FiscalYearId
                                                        UNION
                                                        SELECT CustomerId FROM CreditSales WHERE Status=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x )
                                                        UNION
                                                        SELECT CustomerId FROM CustomerLedgerView WHERE DateAD>=@CashPaidDate AND (MeterReadingFiscalYearId<@FiscalYearId OR (MeterReadingFiscalYearId=@FiscalYearId AND
                                                            MonthId<=@MonthId)) AND ParticularsId IN (1,4)
                                                    );";

                        // Paired INSERT for the area branch; it must keep the same WHERE clause as
                        // the SELECT above.
                        tempTableSqlQuery = @"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) 
                                                    SELECT CustomerId, CustomerCode FROM CustomerICardView 
                                                    WHERE TapInstallationDateAD <= @OutstandingTillDate AND AreaNumber=@WardAreaNumber
                                                        AND CustomerId NOT IN (
                                                        SELECT CustomerId FROM MeterReadingEntries WHERE PaymentStatus=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM COAR WHERE OutstandingAmount>0 AND IsClear=0 and FiscalYearId<=@FiscalYearId
                                                        UNION
                                                        SELECT CustomerId FROM CreditSales WHERE Status=0 and (FiscalYearId<@FiscalYearId or (FiscalYearId=@FiscalYearId and MonthId<=@MonthId))
                                                        UNION
                                                        SELECT CustomerId FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x )
                                                        UNION
                                                        SELECT CustomerId FROM CustomerLedgerView WHERE DateAD>=@CashPaidDate AND (MeterReadingFiscalYearId<@FiscalYearId OR (MeterReadingFiscalYearId=@FiscalYearId AND
                                                            MonthId<=@MonthId)) AND ParticularsId IN (1,4)
                                                    );";
                    }

                }

                // A null query value becomes an empty string here, so AddWithValue never gets
                // null. Every value is sent as a string, and SQL Server converts it to the
                // column's type during comparison, so a TID, CPD, FYID or MID that will not
                // convert makes the command fail. @WardAreaNumber is added even in the AllData
                // branch, where the SQL does not use it.
                using (SqlCommand sqlCommand = new SqlCommand(tempTableSqlQuery))
                {
                    sqlCommand.Parameters.AddWithValue("@OutstandingTillDate", outstandingTillDate ?? string.Empty);
                    sqlCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId ?? string.Empty);
                    sqlCommand.Parameters.AddWithValue("@MonthId", monthId ?? string.Empty);
                    sqlCommand.Parameters.AddWithValue("@WardAreaNumber", wardAreaNumber ?? string.Empty);
                    sqlCommand.Parameters.AddWithValue("@CashPaidDate", cashPaidDate ?? string.Empty);
                    DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                }

                // SqlDataSource2 gets the SELECT form of the same query. Its parameters take the
                // raw query-string values, so a missing key reaches it as null, not as the empty
                // string used for the INSERT.
                this.SqlDataSource2.SelectCommand = sqlQuery;
                this.SqlDataSource2.SelectParameters.Add("OutstandingTillDate", outstandingTillDate);
                this.SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                this.SqlDataSource2.SelectParameters.Add("MonthId", monthId);
                this.SqlDataSource2.SelectParameters.Add("WardAreaNumber", wardAreaNumber);
                this.SqlDataSource2.SelectParameters.Add("CashPaidDate", cashPaidDate);


                this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/CustomerListForElection2.rdlc";
                this.ReportViewer1.Visible = true;

                // The report's only parameter is the raw ReportType string, "1" for ward or any
                // other value for area.
                ReportParameter[] parameter = new ReportParameter[1];
                parameter[0] = new ReportParameter("ReportType", reportType);
                this.ReportViewer1.LocalReport.SetParameters(parameter);
                this.ReportViewer1.LocalReport.Refresh();
            }
        }

        /// <summary>
        /// Both number boxes sit inside WardCF, so switching type changes only the field label,
        /// which box is hidden and the checkbox caption. An empty selection shows a warning, and a
        /// value other than "1" or "2" changes nothing.
        /// </summary>
        protected void WardAreaTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (this.WardAreaTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रिपोर्टको प्रकार छान्नुहोस् ।", false, "WardAreaTypeComboBox");
            }
            else if (WardAreaTypeComboBox.SelectedItem.Value == "1")
            {
                this.WardCF.FieldLabel = "वडा नं.";
                this.WardNumberComboBox.Hidden = false;
                this.AreaNumberComboBox.Hidden = true;
                this.ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण वडाको रिपोर्ट";
            }
            else if (WardAreaTypeComboBox.SelectedItem.Value == "2")
            {
                this.WardCF.FieldLabel = "ईकाइ नं.";
                this.WardNumberComboBox.Hidden = true;
                this.AreaNumberComboBox.Hidden = false;
                this.ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण ईकाइको रिपोर्ट";
            }
            else
            {

            }

        }

        /// <summary>
        /// Checking the box disables and clears both number boxes, whichever type is active.
        /// Unchecking only re-enables them, so the earlier selection is not restored.
        /// </summary>
        protected void ShowAllWardCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllWardCheckBox.Checked)
            {
                this.WardNumberComboBox.Disabled = true;
                this.WardNumberComboBox.Clear();

                this.AreaNumberComboBox.Disabled = true;
                this.AreaNumberComboBox.Clear();
            }
            else
            {
                this.WardNumberComboBox.Disabled = false;
                this.AreaNumberComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Checks run in this order: number selection (unless all are wanted), the TID date, fiscal
        /// year, month, then the CPD date. The first failure shows its message and returns without
        /// redirecting. A type value other than "1", including no selection, takes the area path
        /// with ReportType "2".
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {

            string reportType, monthId, allData, wardAreaNumber;
            if (WardAreaTypeComboBox.SelectedItem.Value == "1")
            {
                reportType = "1";

                if (ShowAllWardCheckBox.Checked)
                {
                    allData = "1";
                    // "0" is only a filler for WAN. AllData "1" makes Page_Load drop the number
                    // filter, so this value is never compared.
                    wardAreaNumber = "0";
                }
                else
                {
                    if (this.WardNumberComboBox.Text == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया वडा नं छान्नुहोस् ।", false, "WardNumberComboBox");
                        return;
                    }
                    // The box's Text, not its Value, becomes WAN, and Page_Load compares it
                    // directly with WardNumber or AreaNumber.
                    wardAreaNumber = this.WardNumberComboBox.SelectedItem.Text;
                    allData = "0";
                }
            }
            else
            {
                reportType = "2";

                if (ShowAllWardCheckBox.Checked)
                {
                    allData = "1";
                    wardAreaNumber = "0";
                }
                else
                {
                    if (this.AreaNumberComboBox.Text == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया ईकाइ नं छान्नुहोस् ।", false, "AreaNumberComboBox");
                        return;
                    }
                    wardAreaNumber = this.AreaNumberComboBox.SelectedItem.Text;
                    allData = "0";
                }
            }

            // ConvertToEnglishDate takes month, day and year in that order and returns an empty
            // string for a date it cannot convert, which is the only invalid-date signal checked
            // here.
            string outstandingTillDateAD = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);
            if (outstandingTillDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            if (this.FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            if (this.MonthsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }

            // MID is derived from the selected month's value, not its text. Page_Load compares it
            // with MonthId in every subquery that has a month test.
            monthId = DataExtractionClass.GetNepaliMonthId(this.MonthsComboBox.SelectedItem.Value);
            string cashPaidDateAD = FormProcessingClass.ConvertToEnglishDate(this.CashPaidMonthBS.Text, this.CashPaidDateBS.Text, this.CashPaidYearBS.Text);
            if (cashPaidDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("CashPaidDateBS");
                return;
            }
            // FYID is the fiscal year box's Value. The values are put into the URL without
            // encoding, and Page_Load reads them back under the same keys.
            Response.Redirect(string.Format("~/Sites/Election/ElectionNameList2.aspx?ReportType={0}&AllData={1}&WAN={2}&FYID={3}&MID={4}&TID={5}&CPD={6}",
                reportType, allData, wardAreaNumber, this.FiscalYearsComboBox.SelectedItem.Value, monthId, outstandingTillDateAD, cashPaidDateAD));
        }
    }
}
