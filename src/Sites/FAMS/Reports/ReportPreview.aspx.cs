/*
 * Lets a user pick a report type and its filters, builds that user's rows in temporary report
 * tables, then shows the result in a local RDLC report viewer. ShowReportButton_Click validates
 * the filters and clears and refills the temp table the type needs. Those rows are keyed by the
 * logged user id held in LoggedUserIdHiddenField. It then redirects back to this same page with
 * the choices in the query string. On that fresh, non-postback load, Page_Load reads RType and the
 * other query values, picks the .rdlc file and sets SqlDataSource2's query, which reads either
 * those per-user temp rows or database views directly. The select and check handlers only show,
 * hide, clear and rebind filter controls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

using Ext.Net;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;
using System.Net.Mail;

namespace IxtaBex.Sites.FAMS.Reports
{
    public partial class ReportPreview : BasePageClass
    {
        /// <summary>
        /// Runs the display side of the round trip. Work is done only on a first, non-postback
        /// request, which is what the redirects from ShowReportButton_Click produce; postbacks and
        /// direct events leave the viewer as it was. With no RType in the query string the viewer
        /// is hidden and the page acts as a plain filter form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string reportType, fiscalYearId, staffId,
                   itemUsageId, maintenanceTopicId, assetsStatus;

            bool showAll;

            if (!IsPostBack)
            {
                reportType = this.Context.Request.QueryString["RType"];
                // The redirects write this key as FYID; the lookup still matches because ASP.NET
                // query-string keys compare without regard to case. Redirects for types 14 and 15
                // carry no fiscal year, so the value is null for them, and of the branches below
                // only types 10 and 16 read it.
                fiscalYearId = this.Context.Request.QueryString["FYId"];
                staffId = this.Context.Request.QueryString["SID"];

                // If the current fiscal year id converts to empty text, the page warns, disables
                // Panel1 and returns before the session, temp tables or viewer are touched, so no
                // report can be requested.
                if (DataExtractionClass.GetCurrentFiscalYearId().ToString() == "") {
                    MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस ।", false, "");
                    this.Panel1.Disabled = true;
                    return;
                }

                // Every temp-table clear, insert and report query in this page filters on this
                // value as UserSessionId, so each user sees only their own rows. The session must
                // hold a UserId here, since calling ToString on a missing entry would throw.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Fills the from/to Nepali date boxes with the date range returned for the
                // argument, as defaults for the filter form.
                LoadFiscalYearDateRange("");

                // Clears only this user's TempStockItemsSummary rows. The TempStockItemsReport,
                // TempAssetsReport and TempStockItemsExpenses rows that ShowReportButton_Click
                // filled just before redirecting are left alone, so they are still there for the
                // query set below.
                DatabaseOperationClass.ClearTempTable("TempStockItemsSummary", this.LoggedUserIdHiddenField.Value.ToString());

                if (reportType == null)
                {
                    this.ReportViewer1.Visible = false;
                }
                else
                {
                    this.ReportViewer1.Visible = true;

                    // Types 1, 2 and 3 read the same per-user TempStockItemsReport rows; they
                    // differ in the .rdlc layout and, for type 2, in the single stock item the
                    // rows were prepared for. The command first deletes this user's rows whose ten
                    // quantity and amount columns are all zero, then selects what remains, so
                    // items with no figures at all do not appear.
                    if (reportType == "1")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/InventoryStock.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"DELETE FROM TempStockItemsReport 
                                                                        WHERE OpeningQuantity=0 AND OpeningAmount=0 AND 
                                                                            PurchasedQuantity=0 AND PurchasedAmount=0 AND 
                                                                            AnudanAnyeQuantity=0 AND AnudanAnyeAmount=0 AND 
                                                                            ExpensesQuantity=0 AND ExpensesAmount=0 AND 
                                                                            BalanceQuantity=0 AND BalanceAmount=0 AND 
                                                                            UserSessionId='{0}';
                                                                    SELECT * FROM TempStockItemsReport 
                                                                        WHERE UserSessionId='{0}';",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "2")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/InventoryStock.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"DELETE FROM TempStockItemsReport 
                                                                        WHERE OpeningQuantity=0 AND OpeningAmount=0 AND 
                                                                            PurchasedQuantity=0 AND PurchasedAmount=0 AND 
                                                                            AnudanAnyeQuantity=0 AND AnudanAnyeAmount=0 AND 
                                                                            ExpensesQuantity=0 AND ExpensesAmount=0 AND 
                                                                            BalanceQuantity=0 AND BalanceAmount=0 AND 
                                                                            UserSessionId='{0}';
                                                                    SELECT * FROM TempStockItemsReport 
                                                                        WHERE UserSessionId='{0}';",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "3")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/InventoryStockParentwiseSummary.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"DELETE FROM TempStockItemsReport 
                                                                        WHERE OpeningQuantity=0 AND OpeningAmount=0 AND 
                                                                            PurchasedQuantity=0 AND PurchasedAmount=0 AND 
                                                                            AnudanAnyeQuantity=0 AND AnudanAnyeAmount=0 AND 
                                                                            ExpensesQuantity=0 AND ExpensesAmount=0 AND 
                                                                            BalanceQuantity=0 AND BalanceAmount=0 AND 
                                                                            UserSessionId='{0}';
                                                                    SELECT * FROM TempStockItemsReport 
                                                                        WHERE UserSessionId='{0}';",
                                                                       this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "4")
                    {
                        // Types 4, 7, 8, 9, 11 and 13 all select this user's TempAssetsReport rows
                        // that have ApalekhanQuantity of at least 1 or a positive balance quantity
                        // or amount; only the layout file differs. Rows with none of the three are
                        // left out of the report but stay in the table.
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStock.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempAssetsReport 
                                                                        WHERE UserSessionId='{0}' AND (ApalekhanQuantity>=1 OR BalanceQuantity>0 OR BalanceAmount>0);",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "5")
                    {
                        // ShowAll is compared with the exact text True, which is what
                        // ShowReportButton_Click writes by formatting a bool. When true, every
                        // staff member's DemandFormView rows with StockOfStaff above zero are
                        // shown and SID is ignored; otherwise the rows are limited to SID through
                        // a bound parameter.
                        showAll = this.Context.Request.QueryString["ShowAll"] == "True";
                        if (showAll == true)
                        {
                            this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AllStaffStock.rdlc";
                            this.SqlDataSource2.SelectCommand = @"SELECT * FROM DemandFormView 
                                                                WHERE StockOfStaff > 0
                                                            ORDER BY DateAD;";
                        }
                        else
                        {                            
                            this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/StaffStock.rdlc";
                            this.SqlDataSource2.SelectCommand = @"SELECT * FROM DemandFormView 
                                                                        WHERE StaffId=@StaffId AND StockOfStaff > 0
                                                                        ORDER BY DateAD;";
                            // The parameter is added with the SID text as its value, and
                            // SqlDataSource binds it to @StaffId when the report pulls its data.
                            this.SqlDataSource2.SelectParameters.Add("StaffId", staffId);
                        }                        
                    }
                    else if (reportType == "6")
                    {
                        // Type 6 always filters on the item usage id from IUID; ShowAll only
                        // decides whether the staff filter is also applied and which layout is
                        // used.
                        showAll = this.Context.Request.QueryString["ShowAll"] == "True";
                        itemUsageId = this.Context.Request.QueryString["IUID"];
                        if (showAll == true)
                        {
                            this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AllStaffItemUsage.rdlc";
                                this.SqlDataSource2.SelectCommand = @"SELECT * FROM DemandFormView 
                                                                WHERE ItemUsageId=@ItemUsageId
                                                            ORDER BY DateAD;";
                            this.SqlDataSource2.SelectParameters.Add("ItemUsageId", itemUsageId);
                        }
                        else
                        {
                            this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/StaffItemUsage.rdlc";
                            this.SqlDataSource2.SelectCommand = @"SELECT * FROM DemandFormView 
                                                                        WHERE StaffId=@StaffId AND ItemUsageId = @ItemUsageId
                                                                        ORDER BY DateAD;";
                            this.SqlDataSource2.SelectParameters.Add("StaffId", staffId);
                            this.SqlDataSource2.SelectParameters.Add("ItemUsageId", itemUsageId);
                        }
                    }
                    else if (reportType == "7")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStock.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempAssetsReport 
                                                                        WHERE UserSessionId='{0}' AND (ApalekhanQuantity>=1 OR BalanceQuantity>0 OR BalanceAmount>0);",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "8")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStockParentwiseSummary.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempAssetsReport 
                                                                        WHERE UserSessionId='{0}' AND (ApalekhanQuantity>=1 OR BalanceQuantity>0 OR BalanceAmount>0);",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());                 
                    }
                    else if (reportType == "9")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStockLocationwise.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempAssetsReport 
                                                                        WHERE UserSessionId='{0}' AND (ApalekhanQuantity>=1 OR BalanceQuantity>0 OR BalanceAmount>0);",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "10")
                    {
                        // Type 10 binds both the maintenance topic from MTID and the fiscal year
                        // from the query string, and excludes rows whose IsDeleted flag is set.
                        maintenanceTopicId = this.Context.Request.QueryString["MTID"];
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/MaintenanceReport.rdlc";
                        this.SqlDataSource2.SelectCommand = @"SELECT * FROM MaintenanceDemandFormFullView  
                                                                        WHERE MaintenanceTopicId=@MaintenanceTopicId AND FiscalYearId=@FiscalYearId AND IsDeleted=0;";
                        this.SqlDataSource2.SelectParameters.Add("MaintenanceTopicId", maintenanceTopicId);
                        this.SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                    }
                    else if (reportType == "11")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStockParentwiseDepreciationDetailsSummary.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempAssetsReport 
                                                                        WHERE UserSessionId='{0}' AND (ApalekhanQuantity>=1 OR BalanceQuantity>0 OR BalanceAmount>0);",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "12")
                    {
                        // Type 12 reads every TempStockItemsExpenses row of this user, as built by
                        // PrepareStockItemsExpensesReport before the redirect.
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/StockExpensesReport.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempStockItemsExpenses 
                                                                        WHERE UserSessionId='{0}';",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "13")
                    {
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStockDepreciationDetailsSummary.rdlc";
                        this.SqlDataSource2.SelectCommand = string.Format(@"SELECT * FROM TempAssetsReport 
                                                                        WHERE UserSessionId='{0}' AND (ApalekhanQuantity>=1 OR BalanceQuantity>0 OR BalanceAmount>0);",
                                                                        this.LoggedUserIdHiddenField.Value.ToString());
                    }
                    else if (reportType == "14")
                    {
                        // Type 14 reads StockItemsView directly with no fiscal year or user
                        // filter: ItemType 2, a parent stock item other than 2, and the status
                        // code passed in the AS query value.
                        assetsStatus = this.Context.Request.QueryString["AS"];
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsStatuswiseReport.rdlc";
                        this.SqlDataSource2.SelectCommand = @"SELECT * FROM StockItemsView
                                                                        WHERE ItemType=2 AND ParentStockItemId<>2 AND Status=@Status;";
                        this.SqlDataSource2.SelectParameters.Add("Status", assetsStatus);
                    }
                    else if (reportType == "15")
                    {                        
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/AssetsAsItemLocationwise.rdlc";
                        // Type 15 takes every row of AssetsAsItemLocationsView with no filter.
                        this.SqlDataSource2.SelectCommand = @"SELECT * FROM AssetsAsItemLocationsView;";
                    }
                    else if (reportType == "16")
                    {
                        maintenanceTopicId = this.Context.Request.QueryString["MTID"];
                        this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/MaintenanceReportSummary.rdlc";
                        // Type 16 covers all maintenance topics of the fiscal year; DISTINCT
                        // collapses the rows of the full view to one per unique combination of
                        // these five columns, so repeated lines of the same form and bill count
                        // once.
                        this.SqlDataSource2.SelectCommand = @"SELECT DISTINCT FormNumber, MaintenanceTopicName, BillNumber, 
                                                                        TotalBillVATAmount, TotalBillAmount 
                                                                        FROM MaintenanceDemandFormFullView  
                                                                        WHERE FiscalYearId=@FiscalYearId AND IsDeleted=0;";
                        this.SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                    }
                }
            }
        }

        /// <summary>
        /// Re-fills the from/to date boxes with the chosen fiscal year's Nepali date range, so the
        /// defaults follow the selection in the form.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Shows only the filter controls the chosen report type needs; ShowReportButton_Click
        /// later validates those same controls by type. Types 2 and 7 also rebind the stock item
        /// list: type 2 to active items with ItemType 1 and parent 1, type 7 to active items with
        /// ItemType 2 and parent 2. Type 12 swaps the date range for the month range.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                StockItemsComboBox.Hidden = false;
                // Clearing the text forces a fresh choice from the rebound list, since
                // ShowReportButton_Click rejects types 2 and 7 while this box is empty.
                StockItemsComboBox.Text = "";
                StaffCF.Hidden = true;
                ItemUsagesComboBox.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                
                StockItemsSqlDataSource.SelectCommand = "SELECT * FROM StockItems WHERE ItemType=1 AND IsActive=1 AND ParentStockItemId=1;";
                // DataBind re-runs StockItemsSqlDataSource with the command just set and refreshes
                // the store behind StockItemsComboBox.
                StockItemsStore.DataBind();

            }
            else if (ReportTypeComboBox.SelectedItem.Value == "5")
            {
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = false;
                ItemUsagesComboBox.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
                
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "6")
            {
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = false;
                ItemUsagesComboBox.Hidden = false;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "7")
            {                                
                StockItemsComboBox.Hidden = false;
                StockItemsComboBox.Text = "";
                StaffCF.Hidden = true;
                ItemUsagesComboBox.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                // The name-wise combined flag is offered for types 4, 7 and 13 and is passed as it
                // stands to PrepareAssetsReport when the asset report is built.
                IsNameWiseCombinedReportCheckBox.Hidden = false;
                StockItemsSqlDataSource.SelectCommand = "SELECT * FROM StockItems WHERE ItemType=2 AND IsActive=1 AND ParentStockItemId=2;";
                StockItemsStore.DataBind();
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "10")
            {
                StockItemsComboBox.Hidden = true;
                StockItemsComboBox.Text = "";
                StaffCF.Hidden = true;
                ItemUsagesComboBox.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = false;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "12")
            {
                StockItemsComboBox.Hidden = true;
                StockItemsComboBox.Text = "";
                StaffCF.Hidden = true;
                ItemUsagesComboBox.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = true;
                MonthsCF.Hidden = false;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "4")
            {
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "13")
            {
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "14")
            {
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = true;
                // Types 14 and 15 hide the fiscal year box as well as the date and month inputs;
                // their queries in Page_Load use no fiscal year.
                this.FiscalYearComboBox.Hidden = true;
                this.MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = false;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "15")
            {
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = true;
                this.FiscalYearComboBox.Hidden = true;
                this.MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
            }
            else
            {
                // Any other value, such as 1, 3, 8, 9, 11 or 16, is shown the date range only.
                StockItemsComboBox.Hidden = true;
                StaffCF.Hidden = true;
                MaintenanceTopicsComboBox.Hidden = true;
                DateCompositeField.Hidden = false;
                MonthsCF.Hidden = true;
                this.AssetsStatusComboBox.Hidden = true;
                IsNameWiseCombinedReportCheckBox.Hidden = true;
            }
        }
        
        /// <summary>
        /// Validates the filters for the chosen report type, prepares the per-user temp table where
        /// the type needs one, then redirects to this page with RType and the other choices in the
        /// query string, where Page_Load picks the layout and query. Each failed check shows a
        /// message and returns before anything is cleared or written.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            string dateFromBS, dateToBS;
            bool showAllStaff;
            string staffId;

            // Report type and fiscal year are checked for every type, before any type-specific
            // check.
            if (ReportTypeComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रिपोर्टको प्रकार छान्नुहोस ।", false, "ReportTypeComboBox");
                return;
            }
            else if (FiscalYearComboBox.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            // Type 12 works on whole months, so it needs both month boxes and leaves the converted
            // dates empty; every other type must give a from and a to date that convert and fall
            // inside the selected fiscal year.
            if (ReportTypeComboBox.SelectedItem.Value == "12")
            {
                if (MonthsFromComboBox.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                    return;
                }

                if (MonthsToComboBox.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                    return;
                }

                dateFromBS = "";
                dateToBS = "";
            }
            else
            {
                // An empty result from ConvertToEnglishDate is treated as an invalid Nepali date;
                // a non-empty one is parsed with Convert.ToDateTime and checked against the range
                // of the fiscal year selected in the combo box.
                dateFromBS = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                if (dateFromBS == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                else
                {
                    if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateFromBS), FiscalYearComboBox.SelectedItem.Value))
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                        return;
                    }
                }

                dateToBS = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                if (dateToBS == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    return;
                }
                else
                {
                    if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateToBS), FiscalYearComboBox.SelectedItem.Value))
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                        return;
                    }
                }
            }

            // Types 2 and 7 report on one stock item and so need one chosen; types 5 and 6 need a
            // staff name unless ShowAllStaffCheckBox is checked, type 6 also needs an item usage,
            // and type 10 needs a maintenance topic.
            if (ReportTypeComboBox.SelectedItem.Value == "2" ||
                    ReportTypeComboBox.SelectedItem.Value == "7")
            {
                if (StockItemsComboBox.Text == "")
                {
                    MessageBoxClass.ShowStockItemsEmptyMessage();
                    return;
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "5")
            {
                if (ShowAllStaffCheckBox.Checked == false)
                {
                    if (StaffNameComboBox.Text == "")
                    {
                        MessageBoxClass.ShowStaffNameEmptyMessage();
                        return;
                    }
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "6")
            {
                if (ShowAllStaffCheckBox.Checked == false)
                {
                    if (StaffNameComboBox.Text == "")
                    {
                        MessageBoxClass.ShowStaffNameEmptyMessage();
                        return;
                    }
                }

                if (ItemUsagesComboBox.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सामाग्रीको प्रयोजन छान्नुहोस् ।", false, "ItemUsagesComboBox");
                    return;
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "10")
            {
                if (MaintenanceTopicsComboBox.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया मर्मत शीर्षक छान्नुहोस् ।", false, "MaintenanceTopicsComboBox");
                    return;
                }
            }
            
            // These formatted from/to texts are built from the date boxes for every type and
            // passed to the prepare methods alongside the converted dates.
            string NepaliDateBSMonthFromFormatted = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            string NepaliDateBSMonthToFormatted = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            
            // Types 1 and 3 clear this user's TempStockItemsReport rows and refill them for all
            // items, passing an empty stock item id; type 2 below does the same for the single
            // chosen item. A non-empty reply from PrepareStockItemsReport is shown as a warning
            // and no redirect happens.
            if (ReportTypeComboBox.SelectedItem.Value == "1" ||
                 ReportTypeComboBox.SelectedItem.Value == "3")
            {
                DatabaseOperationClass.ClearTempTable("TempStockItemsReport", this.LoggedUserIdHiddenField.Value.ToString());

                string response = DataExtractionClass.PrepareStockItemsReport(this.LoggedUserIdHiddenField.Value.ToString(),
                                                                                FiscalYearComboBox.SelectedItem.Value,
                                                                                FiscalYearComboBox.SelectedItem.Text,
                                                                                "",
                                                                                dateFromBS,
                                                                                dateToBS,
                                                                                NepaliDateBSMonthFromFormatted,
                                                                                NepaliDateBSMonthToFormatted);
                if (response != "")
                {
                    MessageBoxClass.ShowWarningMessage(response, false, "");
                    return;
                }
                else
                {
                    // The redirect carries only the type and fiscal year; the data reaches the
                    // next request through the temp table, keyed by the same user id. SID=0 is
                    // written, but only types 5 and 6 read SID.
                    Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&SID=0", 
                                                                        ReportTypeComboBox.SelectedItem.Value,
                                                                        FiscalYearComboBox.SelectedItem.Value));
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                DatabaseOperationClass.ClearTempTable("TempStockItemsReport", this.LoggedUserIdHiddenField.Value.ToString());

                string response = DataExtractionClass.PrepareStockItemsReport(this.LoggedUserIdHiddenField.Value.ToString(),
                                                                                FiscalYearComboBox.SelectedItem.Value,
                                                                                FiscalYearComboBox.SelectedItem.Text,
                                                                                StockItemsComboBox.SelectedItem.Value,
                                                                                dateFromBS,
                                                                                dateToBS,
                                                                                NepaliDateBSMonthFromFormatted,
                                                                                NepaliDateBSMonthToFormatted);
                if (response != "")
                {
                    MessageBoxClass.ShowWarningMessage(response, false, "");
                    return;
                }
                else
                {
                    Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&SID=0", 
                                                                        ReportTypeComboBox.SelectedItem.Value,
                                                                        FiscalYearComboBox.SelectedItem.Value));
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "4" ||
                        ReportTypeComboBox.SelectedItem.Value == "8" || 
                        ReportTypeComboBox.SelectedItem.Value == "9" ||
                        ReportTypeComboBox.SelectedItem.Value == "11" ||
                        ReportTypeComboBox.SelectedItem.Value == "13"
                        )
            {
                // Types 4, 8, 9, 11 and 13 rebuild this user's TempAssetsReport rows for all
                // assets, passing an empty item id, the name-wise combined flag and false as the
                // last argument; type 7 below does the same for the chosen item.
                DatabaseOperationClass.ClearTempTable("TempAssetsReport", this.LoggedUserIdHiddenField.Value.ToString());

                string response = DataExtractionClass.PrepareAssetsReport(this.LoggedUserIdHiddenField.Value.ToString(),
                                                                            FiscalYearComboBox.SelectedItem.Value, 
                                                                            FiscalYearComboBox.SelectedItem.Text,
                                    "", dateFromBS, dateToBS, NepaliDateBSMonthFromFormatted, NepaliDateBSMonthToFormatted, 
                                    IsNameWiseCombinedReportCheckBox.Checked, false);
                if (response != "")
                {
                    MessageBoxClass.ShowWarningMessage(response, false, "");
                    return;
                }
                else
                {
                    Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&SID=0",
                                                                        ReportTypeComboBox.SelectedItem.Value,
                                                                        FiscalYearComboBox.SelectedItem.Value));
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "5")
            {
                // With ShowAllStaffCheckBox checked, the staff id is sent as 0 and ShowAll as
                // True, the text of the formatted bool; Page_Load then ignores SID. Types 5 and 6
                // need no temp table, since their reports read DemandFormView directly.
                if (ShowAllStaffCheckBox.Checked)
                {
                    showAllStaff = true;
                    staffId = "0";
                }
                else
                {
                    showAllStaff = false;
                    staffId = StaffNameComboBox.SelectedItem.Value;
                }
                
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&SID={2}&ShowAll={3}",
                                                                        ReportTypeComboBox.SelectedItem.Value,
                                                                        FiscalYearComboBox.SelectedItem.Value,
                                                                        staffId,
                                                                        showAllStaff));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "6")
            {
                if (ShowAllStaffCheckBox.Checked)
                {
                    showAllStaff = true;
                    staffId = "0";
                }
                else
                {
                    showAllStaff = false;
                    staffId = StaffNameComboBox.SelectedItem.Value;
                }
                
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&SID={2}&ShowAll={3}&IUID={4}",
                                                                        ReportTypeComboBox.SelectedItem.Value,
                                                                        FiscalYearComboBox.SelectedItem.Value,
                                                                        staffId,
                                                                        showAllStaff,
                                                                        ItemUsagesComboBox.SelectedItem.Value));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "7")
            {
                DatabaseOperationClass.ClearTempTable("TempAssetsReport", this.LoggedUserIdHiddenField.Value.ToString());

                string response = DataExtractionClass.PrepareAssetsReport(this.LoggedUserIdHiddenField.Value.ToString(),
                                                                            FiscalYearComboBox.SelectedItem.Value, 
                                                                            FiscalYearComboBox.SelectedItem.Text,
                                                                            StockItemsComboBox.SelectedItem.Value, 
                                                                            dateFromBS, dateToBS, NepaliDateBSMonthFromFormatted, NepaliDateBSMonthToFormatted, 
                                                                            IsNameWiseCombinedReportCheckBox.Checked, false);
                if (response != "")
                {
                    MessageBoxClass.ShowWarningMessage(response, false, "");
                    return;
                }
                else
                {
                    Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&SID=0",
                                                                        ReportTypeComboBox.SelectedItem.Value,
                                                                        FiscalYearComboBox.SelectedItem.Value));
                }
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "10")
            {
                // Type 10 passes the chosen maintenance topic id as MTID; its report reads the
                // maintenance view directly.
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}&MTID={2}&SID=0",
                                                    ReportTypeComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value, MaintenanceTopicsComboBox.SelectedItem.Value));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "12")
            {
                // Type 12 clears this user's TempStockItemsExpenses rows, converts both chosen
                // months to month ids and builds the table before redirecting.
                DatabaseOperationClass.ClearTempTable("TempStockItemsExpenses", this.LoggedUserIdHiddenField.Value.ToString());

                PrepareStockItemsExpensesReport(this.LoggedUserIdHiddenField.Value.ToString(),
                                                    FiscalYearComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Text,
                                                    DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value),
                                                    DataExtractionClass.GetNepaliMonthId(MonthsToComboBox.SelectedItem.Value));
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}",
                                                    ReportTypeComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "14")
            {
                // Type 14 sends only the chosen asset status as AS; no fiscal year goes in the
                // query, and its query in Page_Load uses none.
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&AS={1}",
                                                    ReportTypeComboBox.SelectedItem.Value, 
                                                    this.AssetsStatusComboBox.SelectedItem.Value));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "15")
            {
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}",
                                                    ReportTypeComboBox.SelectedItem.Value));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "16")
            {
                // Type 16 sends only the fiscal year; the maintenance topic box plays no part in
                // it.
                Response.Redirect(string.Format(@"~/Sites/FAMS/Reports/ReportPreview.aspx?RType={0}&FYID={1}",
                                                    ReportTypeComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value));
            }
        }
        
        /// <summary>
        /// Checking the box clears and disables the staff name box, which lets the type 5 and 6
        /// checks skip the staff name; unchecking only enables the box again and leaves its text
        /// empty.
        /// </summary>
        protected void ShowAllStaffCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllStaffCheckBox.Checked)
            {
                this.StaffNameComboBox.Text = "";
                this.StaffNameComboBox.Disabled = true;
            }
            else
            {
                this.StaffNameComboBox.Disabled = false;
            }
        }
        
        /// <summary>
        /// Limits the to-month list to months at or after the chosen from-month. For example, if
        /// the from-month maps to MonthId 5, only active NepaliMonths rows with MonthId 5 or more
        /// are offered, in MonthId order. The to-month text is cleared first so an earlier choice
        /// outside the new range does not stay selected.
        /// </summary>
        protected void MonthsFromComboBox_Select(object sender, DirectEventArgs e)
        {
            string monthId;
            
            if (MonthsFromComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
            }
            else
            {
                this.MonthsToComboBox.Text = "";

                monthId = DataExtractionClass.GetNepaliMonthId(this.MonthsFromComboBox.SelectedItem.Value);
                this.MonthsToSqlDataSource.SelectCommand = string.Format(@"SELECT * FROM NepaliMonths 
                                                        WHERE MonthId >= {0} AND IsActive=1 ORDER BY MonthId;",
                                                        monthId);
                this.MonthsToStore.DataBind();
            }
        }
        
        /// <summary>
        /// Builds one TempStockItemsSummary row per stock item of the fiscal year. For each item,
        /// the opening figures are added to purchases and issues are subtracted to get the balance.
        /// The balance value comes from GetStockOnHandAmount or, when that is zero, from the
        /// opening unit price. The first insert that does not report "1", or that throws a
        /// SqlException, shows an error and stops; rows inserted before it stay.
        /// </summary>
        protected void PrepareInventoryItemsSummary(int fiscalYearId)
        {
            int rowCount;
            string responseCode = string.Empty;
            string sqlCommand = string.Empty;
            string fiscalYearName, stockItemId, stockItemName, parentStockItemName, 
                   unitSettingId, compareUnitName;
            double opQty, opAmt, purQty, purAmt, issQty, issAmt, 
                   balQty, balAmt, avgAmt;

            // Rows whose ParentStockItemName is '-' are excluded; every other opening-balance row
            // of the fiscal year is summarised.
            sqlCommand = @"SELECT * FROM StockItemsOBView WHERE ParentStockItemName<>'-' AND FiscalYearId=@FiscalYearId;";
            using(SqlCommand sqlCmd = new SqlCommand(sqlCommand))
            {
                try {
                    sqlCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                    using (DataTable dt = DatabaseOperationClass.GetDataTable(sqlCmd)) {
                        rowCount = dt.Rows.Count;

                        if (rowCount > 0) 
                        {
                            for (int i = 0; i < rowCount; i++) 
                            {
                                fiscalYearName = dt.Rows[i]["FiscalYearName"].ToString();
                                stockItemId = dt.Rows[i]["StockItemId"].ToString();
                                stockItemName = dt.Rows[i]["StockItemName"].ToString();
                                parentStockItemName = dt.Rows[i]["ParentStockItemName"].ToString();
                                unitSettingId = dt.Rows[i]["UnitSettingId"].ToString();
                                compareUnitName = dt.Rows[i]["CompareUnitName"].ToString();
                                opQty = Convert.ToDouble(dt.Rows[i]["OpeningQuantity"]);
                                opAmt = Convert.ToDouble(dt.Rows[i]["TotalAmount"]);
                                // The StockQuantity read here is replaced below by purchases minus
                                // issues, so the view's own figure never reaches the table.
                                balQty = Convert.ToDouble(dt.Rows[i]["StockQuantity"]);
                                purQty = DataExtractionClass.GetPurchaseQuantity(stockItemId, fiscalYearId);
                                purAmt = DataExtractionClass.GetPurchaseAmount(stockItemId, fiscalYearId);
                                issQty = DataExtractionClass.GetIssueQuantity(stockItemId, fiscalYearId);

                                // Worked example: opening 10 units worth 500, purchases of 5 units
                                // worth 300, issues of 6 units. Then purQty is 15, purAmt 800 and
                                // balQty 9. If GetStockOnHandAmount returns 0, avgAmt falls back
                                // to 500 / 10 = 50 per unit times 9 = 450, and issAmt is 800 − 450
                                // = 350.
                                purQty = opQty + purQty;
                                purAmt = opAmt + purAmt;
                                balQty = purQty - issQty;
                                avgAmt = DataExtractionClass.GetStockOnHandAmount(stockItemId, fiscalYearId, balQty);
                                // The fallback runs only when GetStockOnHandAmount gives zero;
                                // with no opening quantity there is no unit price to use, so the
                                // balance value stays zero instead of dividing by zero.
                                if (avgAmt == 0)
                                {
                                    if (opQty == 0)
                                    {
                                        avgAmt = 0;
                                        avgAmt = 0;
                                    }
                                    else
                                    {
                                        avgAmt = (opAmt / opQty);
                                        avgAmt = (balQty * avgAmt);
                                    }
                                }
                                // The issued amount is the opening-plus-purchase value minus the
                                // balance value; with no issues it is set to zero even if that
                                // difference is not zero.
                                if (issQty > 0)
                                {
                                    issAmt = (purAmt - avgAmt);
                                }
                                else
                                {
                                    issAmt = 0;
                                }

                                // PurchasedQty and PurchasedAmount store totals that include
                                // opening stock, and BalanceAmount stores avgAmt, which by this
                                // point is the value of the whole balance, not a per-unit price.
                                sqlCommand = @"INSERT INTO TempStockItemsSummary(UserSessionId, FiscalYearId, FiscalYearName, StockItemId, StockItemName, ParentStockItemName, UnitSettingId, CompareUnitName, PurchasedQty, PurchasedAmount, IssuedQty, IssuedAmount, BalanceQty, BalanceAmount) SELECT @UserSessionId, @FiscalYearId, @FiscalYearName, @StockItemId, @StockItemName, @ParentStockItemName, @UnitSettingId, @CompareUnitName, @PurchasedQty, @PurchasedAmount, @IssuedQty, @IssuedAmount, @BalanceQty, @BalanceAmount;";

                                using (SqlCommand cmd = new SqlCommand(sqlCommand))
                                {
                                    cmd.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                                    cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                    cmd.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                    cmd.Parameters.AddWithValue("@StockItemId", stockItemId);

                                    cmd.Parameters.AddWithValue("@StockItemName", stockItemName);
                                    cmd.Parameters.AddWithValue("@ParentStockItemName", parentStockItemName);
                                    cmd.Parameters.AddWithValue("@UnitSettingId", unitSettingId);
                                    cmd.Parameters.AddWithValue("@CompareUnitName", compareUnitName);

                                    cmd.Parameters.AddWithValue("@PurchasedQty", purQty);
                                    cmd.Parameters.AddWithValue("@PurchasedAmount", purAmt);
                                    cmd.Parameters.AddWithValue("@IssuedQty", issQty);
                                    cmd.Parameters.AddWithValue("@IssuedAmount", issAmt);
                                    cmd.Parameters.AddWithValue("@BalanceQty", balQty);
                                    cmd.Parameters.AddWithValue("@BalanceAmount", avgAmt);
                                    
                                    try
                                    {
                                        // The outcome comes back as text; anything other than "1"
                                        // is shown as a user-friendly error and ends the whole
                                        // loop.
                                        responseCode = DatabaseOperationClass.ExecuteNonQuery(cmd);
                                        if ( responseCode != "1")
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(responseCode, false, "");
                                            return;
                                        }
                                    }
                                    catch (SqlException ex)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When the fiscal year has no item rows, an information message is
                            // shown and nothing is inserted.
                            MessageBoxClass.ShowInformationMessage("यस आर्थिक वर्षमा कुनै सामाग्री भेटिएन ।", false, "");
                            return;
                        }
                    }
                }
                finally {
                }
            }
        }

        /// <summary>
        /// Takes the range as two strings in year/month/day order and copies each part into the
        /// matching from or to boxes. Splitting with a limit of 3 keeps any further slashes in the
        /// day part; for "2070/04/01" the year box gets 2070, the month 04 and the day 01. An empty
        /// start or end string leaves those boxes unchanged.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] nepaliDate = new string[3] { "00", "00", "00" };
            string[] tempDate = new string[3] { "00", "00", "00" };
            string[] dateRange = new string[2] { "", "" };

            dateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);
            if (dateRange[0] != "")
            {
                nepaliDate = dateRange[0].Split(new char[] { '/' }, 3);
                this.NepaliDateBSYearFrom.Text = nepaliDate[0];
                this.NepaliDateBSMonthFrom.Text = nepaliDate[1];
                this.NepaliDateBSDateFrom.Text = nepaliDate[2];
            }
            
            if (dateRange[1] != "")
            {
                nepaliDate = dateRange[1].Split(new char[] { '/' }, 3);
                this.NepaliDateBSYearTo.Text = nepaliDate[0];
                this.NepaliDateBSMonthTo.Text = nepaliDate[1];
                this.NepaliDateBSDateTo.Text = nepaliDate[2];
            }
        }
        
        /// <summary>
        /// Fills TempStockItemsExpenses with one row per active ItemType 1 stock item of the fiscal
        /// year, giving quantity and amount for each Nepali month whose MonthId lies between
        /// monthIdFrom and monthIdTo, plus a balance total. All reads and inserts run on one
        /// connection inside one transaction, so the rows appear together on commit. Returns an
        /// empty string on success, or the SQL error text or a no-items message after rolling back.
        /// </summary>
        public static string PrepareStockItemsExpensesReport(string loggedUserId, string fiscalYearId, string fiscalYearName, string monthIdFrom, string monthIdTo)
        {
            string sqlCommand, stockItemId, stockItemName, parentStockItemName;
            double shrQty = 0, shrAmt = 0, bhdrQty = 0, bhdrAmt = 0,
                   asjQty = 0, asjAmt = 0, ktkQty = 0, ktkAmt = 0,
                   mgsrQty = 0, mgsrAmt = 0, pshQty = 0, pshAmt = 0,
                   mghQty = 0, mghAmt = 0, flgnQty = 0, flgnAmt = 0,
                   chtrQty = 0, chtrAmt = 0, bsshQty = 0, bsshAmt = 0,
                   jshQty = 0, jshAmt = 0, asdQty = 0, asdAmt = 0,
                   balQty = 0, balAmt = 0; 

           // The connection string comes from the IxtaBexConnectionString configuration entry; the
           // @ before the identifier makes it verbatim and has no effect on the name.
           string dbCon = @ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection sqlCon = new SqlConnection(dbCon))
            {
                sqlCon.Open();
                // Each command below is created with this connection and this transaction, since
                // SqlClient rejects commands on a connection with a pending local transaction
                // unless they are enlisted in it.
                SqlTransaction sqlTran = sqlCon.BeginTransaction();

                try
                {
                    sqlCommand = @"SELECT StockItemId, StockItemName, ParentStockItemName
                            FROM StockItemsOBView 
                            WHERE FiscalYearId=@FiscalYearId AND ParentStockItemName <> '-' AND 
                                ItemType=1 AND IsActive=1;";
                    using (SqlCommand sqlCmd = new SqlCommand(sqlCommand, sqlCon, sqlTran))
                    {
                        sqlCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                        using (SqlDataAdapter da = new SqlDataAdapter(sqlCmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                // An empty item list rolls back and returns the no-items message,
                                // so the caller gets text instead of an empty table.
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        // Only the balance totals are reset per item; the
                                        // per-month variables need no reset because every month
                                        // from 1 to 12 except 3 is overwritten by the demand query
                                        // before the estimate query adds to it.
                                        balQty = 0;
                                        balAmt = 0;

                                        stockItemId = dt.Rows[i]["StockItemId"].ToString();
                                        stockItemName = dt.Rows[i]["StockItemName"].ToString();
                                        parentStockItemName = dt.Rows[i]["ParentStockItemName"].ToString();

                                        // Runs two queries for each month number 1 to 12. The
                                        // number is formatted with two digits, so j = 4 becomes
                                        // '04' and the LIKE pattern '%/04/%' matches DateBS values
                                        // with 04 between slashes. The subquery maps that MonthSN
                                        // to its MonthId, and BETWEEN keeps the sums at zero for
                                        // months outside the chosen range.
                                        for(int j = 1; j <= 12; j++)
                                        {
                                            // Demand rows with ItemUsageId 3 are left out. SUM
                                            // without GROUP BY always yields one row, and ISNULL
                                            // turns an empty match into 0, so Rows.Count is at
                                            // least one and the else branch below adds nothing.
                                            sqlCommand = string.Format(@"SELECT ISNULL(SUM(Quantity),0) AS Quantity, ISNULL(SUM(Amount),0) AS Amount 
                                                                FROM DemandFormView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    ItemUsageId<>3 AND 
                                                                    DateBS LIKE '%/{0:00}/%' AND
                                                                    (SELECT MonthId FROM NepaliMonths WHERE MonthSN='{0:00}') BETWEEN @MonthIdFrom AND @MonthIdTo", j);
                                            using (SqlCommand cmd = new SqlCommand(sqlCommand, sqlCon, sqlTran))
                                            {
                                                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                cmd.Parameters.AddWithValue("@MonthIdFrom", Convert.ToInt32(monthIdFrom));
                                                cmd.Parameters.AddWithValue("@MonthIdTo", Convert.ToInt32(monthIdTo));
                                                using (SqlDataAdapter dat = new SqlDataAdapter(cmd))
                                                {
                                                    using (DataTable dtab = new DataTable())
                                                    {
                                                        dat.Fill(dtab);
                                                        if (dtab.Rows.Count > 0)
                                                        {
                                                            // The demand totals are assigned to the month's
                                                            // variable, replacing the previous item's value; the
                                                            // estimate totals for the same month are added to it
                                                            // further down.
                                                            if (j == 1)
                                                            { //Baisakh
                                                                bsshQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                bsshAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 2)
                                                            { //Jestha
                                                                jshQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                jshAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 4)
                                                            { //Shrawan
                                                                shrQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                shrAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 5)
                                                            { //Bhadra
                                                                bhdrQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                bhdrAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 6)
                                                            { //Asoj
                                                                asjQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                asjAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 7)
                                                            { //Kartik
                                                                ktkQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                ktkAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 8)
                                                            { //Marg
                                                                mgsrQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                mgsrAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 9)
                                                            { //Push
                                                                pshQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                pshAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 10)
                                                            { //Magh
                                                                mghQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                mghAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 11)
                                                            { //Falgun
                                                                flgnQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                flgnAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 12)
                                                            { //Chaitra
                                                                chtrQty = Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                chtrAmt = Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else
                                                            {
                                                                // Month number 3 has no named variable: its totals
                                                                // go only into balQty and balAmt, and asdQty and
                                                                // asdAmt stay zero.
                                                                asdQty = 0;
                                                                asdAmt = 0;
                                                            }

                                                            // balQty and balAmt collect the totals of all twelve
                                                            // months from both views, month 3 included.
                                                            balQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                            balAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                        }
                                                        else
                                                        {
                                                            balQty += 0;
                                                            balAmt += 0;
                                                        }
                                                    }
                                                }
                                            }

                                            // The same month filter is applied to
                                            // EstimateFormView, without the item usage condition,
                                            // and its totals are added to that month's demand
                                            // totals.
                                            sqlCommand = string.Format(@"SELECT ISNULL(SUM(Quantity),0) AS Quantity, ISNULL(SUM(Amount),0) AS Amount 
                                                                FROM EstimateFormView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    DateBS LIKE '%/{0:00}/%' AND
                                                                    (SELECT MonthId FROM NepaliMonths WHERE MonthSN='{0:00}') BETWEEN @MonthIdFrom AND @MonthIdTo", j);
                                            using (SqlCommand cmd = new SqlCommand(sqlCommand, sqlCon, sqlTran))
                                            {
                                                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                cmd.Parameters.AddWithValue("@MonthIdFrom", Convert.ToInt32(monthIdFrom));
                                                cmd.Parameters.AddWithValue("@MonthIdTo", Convert.ToInt32(monthIdTo));
                                                using (SqlDataAdapter dat = new SqlDataAdapter(cmd))
                                                {
                                                    using (DataTable dtab = new DataTable())
                                                    {
                                                        dat.Fill(dtab);
                                                        if (dtab.Rows.Count > 0)
                                                        {
                                                            if (j == 1)
                                                            { //Baisakh
                                                                bsshQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                bsshAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 2)
                                                            { //Jestha
                                                                jshQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                jshAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 4)
                                                            { //Shrawan
                                                                shrQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                shrAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 5)
                                                            { //Bhadra
                                                                bhdrQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                bhdrAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 6)
                                                            { //Asoj
                                                                asjQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                asjAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 7)
                                                            { //Kartik
                                                                ktkQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                ktkAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 8)
                                                            { //Marg
                                                                mgsrQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                mgsrAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 9)
                                                            { //Push
                                                                pshQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                pshAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 10)
                                                            { //Magh
                                                                mghQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                mghAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 11)
                                                            { //Falgun
                                                                flgnQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                flgnAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else if (j == 12)
                                                            { //Chaitra
                                                                chtrQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                                chtrAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                            }
                                                            else
                                                            {
                                                                asdQty = 0;
                                                                asdAmt = 0;
                                                            }

                                                            balQty += Convert.ToDouble(dtab.Rows[0]["Quantity"]);
                                                            balAmt += Convert.ToDouble(dtab.Rows[0]["Amount"]);
                                                        }
                                                        else
                                                        {
                                                            balQty += 0;
                                                            balAmt += 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // The column list starts at Shrawan and ends with Asad
                                        // before the balance columns; each month's amount is
                                        // rounded to two decimals when bound below.
                                        sqlCommand = @"INSERT INTO TempStockItemsExpenses(UserSessionId, FiscalYearName, ParentStockItemName, StockItemName, 
                                                    ShrawanQuantity, ShrawanAmount, BhadraQuantity, BhadraAmount, AsojQuantity, AsojAmount, 
                                                    KartikQuantity, KartikAmount, MangsirQuantity, MangsirAmount, PoushQuantity, PoushAmount, 
                                                    MaghQuantity, MaghAmount, FalgunQuantity, FalgunAmount, ChaitraQuantity, ChaitraAmount,
                                                    BaisakhQuantity, BaisakhAmount, JesthaQuantity, JesthaAmount, AsadQuantity, AsadAmount,
                                                    BalanceQuantity, BalanceAmount)
                                                SELECT @UserSessionId, @FiscalYearName, @ParentStockItemName, @StockItemName, 
                                                    @ShrawanQuantity, @ShrawanAmount, @BhadraQuantity, @BhadraAmount, @AsojQuantity, @AsojAmount, 
                                                    @KartikQuantity, @KartikAmount, @MangsirQuantity, @MangsirAmount, @PoushQuantity, @PoushAmount, 
                                                    @MaghQuantity, @MaghAmount, @FalgunQuantity, @FalgunAmount, @ChaitraQuantity, @ChaitraAmount,
                                                    @BaisakhQuantity, @BaisakhAmount, @JesthaQuantity, @JesthaAmount, @AsadQuantity, @AsadAmount,
                                                    @BalanceQuantity, @BalanceAmount;";
                                        using (SqlCommand cmd = new SqlCommand(sqlCommand, sqlCon, sqlTran))
                                        {
                                            cmd.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                                            cmd.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                            cmd.Parameters.AddWithValue("@ParentStockItemName", parentStockItemName);
                                            cmd.Parameters.AddWithValue("@StockItemName", stockItemName);

                                            cmd.Parameters.AddWithValue("@ShrawanQuantity", shrQty);
                                            cmd.Parameters.AddWithValue("@ShrawanAmount", Math.Round(shrAmt,2));
                                            cmd.Parameters.AddWithValue("@BhadraQuantity", bhdrQty);
                                            cmd.Parameters.AddWithValue("@BhadraAmount", Math.Round(bhdrAmt,2));
                                            cmd.Parameters.AddWithValue("@AsojQuantity", asjQty);
                                            cmd.Parameters.AddWithValue("@AsojAmount", Math.Round(asjAmt,2));
                                            cmd.Parameters.AddWithValue("@KartikQuantity", ktkQty);
                                            cmd.Parameters.AddWithValue("@KartikAmount", Math.Round(ktkAmt,2));
                                            cmd.Parameters.AddWithValue("@MangsirQuantity", mgsrQty);
                                            cmd.Parameters.AddWithValue("@MangsirAmount", Math.Round(mgsrAmt,2));
                                            cmd.Parameters.AddWithValue("@PoushQuantity", pshQty);
                                            cmd.Parameters.AddWithValue("@PoushAmount", Math.Round(pshAmt,2));
                                            cmd.Parameters.AddWithValue("@MaghQuantity", mghQty);
                                            cmd.Parameters.AddWithValue("@MaghAmount", Math.Round(mghAmt,2));
                                            cmd.Parameters.AddWithValue("@FalgunQuantity", flgnQty);
                                            cmd.Parameters.AddWithValue("@FalgunAmount", Math.Round(flgnAmt,2));
                                            cmd.Parameters.AddWithValue("@ChaitraQuantity", chtrQty);
                                            cmd.Parameters.AddWithValue("@ChaitraAmount", Math.Round(chtrAmt,2));
                                            cmd.Parameters.AddWithValue("@BaisakhQuantity", bsshQty);
                                            cmd.Parameters.AddWithValue("@BaisakhAmount", Math.Round(bsshAmt, 2));
                                            cmd.Parameters.AddWithValue("@JesthaQuantity", jshQty);
                                            cmd.Parameters.AddWithValue("@JesthaAmount", Math.Round(jshAmt,2));

                                            // The Asad column is the balance minus the eleven
                                            // named months, which leaves exactly the month 3
                                            // totals. For example, with balQty 20 and the eleven
                                            // named months summing to 14, AsadQuantity is 6.
                                            // Amounts are rounded to two decimal places;
                                            // quantities are stored unrounded.
                                            cmd.Parameters.AddWithValue("@AsadQuantity", balQty - (shrQty + bhdrQty + asjQty + 
                                                                                                    ktkQty + mgsrQty + pshQty + 
                                                                                                    mghQty + flgnQty + chtrQty + 
                                                                                                    bsshQty + jshQty));
                                            cmd.Parameters.AddWithValue("@AsadAmount", Math.Round(balAmt - (shrAmt + bhdrAmt + asjAmt + 
                                                                                                    ktkAmt + mgsrAmt + pshAmt + 
                                                                                                    mghAmt + flgnAmt + chtrAmt + 
                                                                                                    bsshAmt + jshAmt), 2));
                                            cmd.Parameters.AddWithValue("@BalanceQuantity", balQty);
                                            cmd.Parameters.AddWithValue("@BalanceAmount", Math.Round(balAmt,2));

                                            try
                                            {
                                                // A SqlException on any insert rolls back every row
                                                // written so far in this call and returns the error
                                                // text.
                                                cmd.ExecuteNonQuery();
                                            }
                                            catch (SqlException ex)
                                            {
                                                sqlTran.Rollback();
                                                return ex.Message;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    sqlTran.Rollback();
                                    return "माफ गर्नुहोला, कुनै सामाग्री भेटिएन ।";
                                }
                            }
                        }
                        // Commit happens only after every item's row is inserted. If an exception
                        // escapes from one of the queries, disposing the transaction in the
                        // finally block rolls back the uncommitted work.
                        sqlTran.Commit();
                        sqlCon.Close();
                        sqlCon.Dispose();
                        
                        return "";
                    }
                }
                finally
                {
                    sqlTran.Dispose();
                }
            }
        }
    }
}
