/*
 * Builds consumption reports from meter readings in two passes. ShowReportButton_Click validates
 * the form and may fill this user's rows in TempUnitConsumption (through SaveToTable) or in
 * TempUnitwiseConsumption (through PrepareUnitWiseConsumptionReport). It then redirects to this
 * same page with the choices in the query string. On that first, non-postback load, Page_Load
 * reads ReportType, FYID, MSN, UF, UT, SS and AM, points SqlDataSource2 at a live query or at the
 * matching temp rows, picks an .rdlc layout and sets the preparer and date parameters. The temp
 * rows are keyed by the logged-in user id, so the fill must finish before the redirect.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class UnitConsumptionReport : BasePageClass
    {
        #region "Page Events"

        /// <summary>
        /// Does its work only on the first request, which is the redirect target. Each ReportType
        /// picks a query and a layout. For example,
        /// ReportType=1&amp;AM=0&amp;UF=100&amp;UT=200&amp;SS=1 gives one month's per-customer rows
        /// with 100 to 200 units, shown in the summary layout.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Copies the user id into the hidden field so that later postbacks and the
                // unit-wise queries can read it; if Session["UserId"] is null, ToString throws a
                // NullReferenceException here.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();


                String qSQL, qFYId, qMSN, qUnitFrom, qUnitTo, qShowSumm, qAllMonths;
                qSQL = "";

                String ReportType = Context.Request.QueryString["ReportType"];
                qFYId = Context.Request.QueryString["FYID"];
                qMSN = Context.Request.QueryString["MSN"];
                qUnitFrom = Context.Request.QueryString["UF"];
                qUnitTo = Context.Request.QueryString["UT"];
                qShowSumm = Context.Request.QueryString["SS"];
                qAllMonths = Context.Request.QueryString["AM"];

                // With no query string the page is just the entry form, so the viewer is hidden
                // and all report setup is skipped.
                if (ReportType == null)
                {
                    ReportViewer1.Visible = false;
                    return;
                }
                else
                {
                    if (ReportType == "1")      // Monthly Unit Consumption Report
                    {
                        // AM=0 means a single month: the rows come straight from
                        // MeterReadingEntryView, with no temp table involved.
                        if (qAllMonths == "0")
                        {
                            // TotalUnit is computed inside the derived table so that the outer
                            // WHERE can filter on it. BETWEEN is inclusive: with UF=100 and
                            // UT=200, a reading of 350 after 220 (130 units) is kept, and so are
                            // exactly 100 and 200.
                            qSQL = @"SELECT * FROM (
                                            SELECT FiscalYearId, FiscalYearName, MonthSN, MonthName, CustomerCode, 
                                                CustomerName, Address, CurrentUnit, PreviousUnit, 
                                                CurrentUnit-PreviousUnit AS TotalUnit, 
                                                TotalAmount, PaymentStatus 
                                            FROM MeterReadingEntryView ) TotalUnitConsumed
                                            WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                                        TotalUnit BETWEEN @UnitFrom AND @UnitTo;";

                            // The names added below must match the @ placeholders in qSQL; the
                            // query-string text is handed to the data source unchanged.
                            SqlDataSource2.SelectCommand = qSQL;
                            SqlDataSource2.SelectParameters.Add("FiscalYearId", qFYId);
                            SqlDataSource2.SelectParameters.Add("MonthSN", qMSN);
                            SqlDataSource2.SelectParameters.Add("UnitFrom", qUnitFrom);
                            SqlDataSource2.SelectParameters.Add("UnitTo", qUnitTo);
                            // SS=1 changes only the layout file; both layouts read the same rows.
                            if (qShowSumm == "1")
                            {
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitConsumptionReportSummary.rdlc";
                            }
                            else
                            {
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitConsumptionReport.rdlc";
                            }
                        }
                        else if (qAllMonths == "1")
                        {
                            // AM=1 reads the per-month totals that SaveToTable wrote for this
                            // user, ordered by MonthId so the year appears in month order.
                            qSQL = "SELECT * FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId ORDER BY MonthId;";
                            SqlDataSource2.SelectCommand = qSQL;
                            SqlDataSource2.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());

                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitConsumptionReportYearly.rdlc";
                        }
                        else
                        {
                            // Any other AM value returns before the data source, layout or
                            // parameters are set.
                            return;
                        }
                    }
                    else if (ReportType == "2")             // Ward wise Unit Consumption Report
                    {
                        // Ward-wise and area-wise (type 3) share this query and layout; they
                        // differ only in whether SaveToTable filled WardAreaNumber from WardNumber
                        // or from AreaNumber.
                        qSQL = "SELECT * FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId ORDER BY MonthId, WardAreaNumber;";
                        SqlDataSource2.SelectCommand = qSQL;
                        SqlDataSource2.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitConsumptionWardAreaWiseReportYearly.rdlc";
                    }
                    else if (ReportType == "3")             // Area wise Unit Consumption Report
                    {
                        qSQL = "SELECT * FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId ORDER BY MonthId, WardAreaNumber;";
                        SqlDataSource2.SelectCommand = qSQL;
                        SqlDataSource2.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitConsumptionWardAreaWiseReportYearly.rdlc";
                    }
                    else if (ReportType == "4")             // Unit wise Consumption Report
                    {
                        // Types 4 and 5 read the tariff-band rows that
                        // PrepareUnitWiseConsumptionReport inserted for this user id; FYID, MSN
                        // and the unit range are not used here because they were applied when
                        // those rows were built.
                        qSQL = string.Format(@"SELECT * FROM TempUnitwiseConsumption WHERE UserSessionId={0};",
                            LoggedUserIdHiddenField.Value.ToString());

                        SqlDataSource2.SelectCommand = qSQL;

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitWiseConsumptionReport.rdlc";
                    }
                    else if (ReportType == "5")             // Unit wise Consumption Report (Yearly)
                    {
                        // Reads the same table as type 4; the rows hold yearly totals because the
                        // click handler built them with isYearly set, and only the layout differs.
                        qSQL = string.Format(@"SELECT * FROM TempUnitwiseConsumption WHERE UserSessionId={0};",
                            LoggedUserIdHiddenField.Value.ToString());

                        SqlDataSource2.SelectCommand = qSQL;

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitWiseConsumptionReportYearly.rdlc";
                    }
                    else
                    {
                        ReportViewer1.Visible = true;
                    }


                    // Reached by every branch above that did not return, including an unrecognised
                    // ReportType.
                    String qDateTimeNow = DataExtractionClass.GetServerDateTimeBS();
                    String qUserName = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    // Both names must exist as parameters in whichever .rdlc was chosen, because
                    // LocalReport.SetParameters rejects names the report does not define; that is
                    // also why this block comes after the ReportPath assignment.
                    ReportParameter[] RptParameters = new ReportParameter[2];

                    RptParameters[0] = new ReportParameter("ReportPreparedBy", qUserName);
                    RptParameters[1] = new ReportParameter("ReportDate", qDateTimeNow);

                    ReportViewer1.LocalReport.SetParameters(RptParameters);

                    // Makes the viewer reprocess with the new path, data source and parameters.
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        #endregion

        #region "Helper Functions And Events"

        /// <summary>
        /// Adjusts the form to the chosen type: types 1 and 4 need a single month, and every other
        /// type forces all months. Type 4 also fixes the range at 0 and 0 and locks it, because
        /// that report bands consumption by the tariff table rather than by the typed range; it
        /// also disables the All Months box.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "1")           // Monthly Unit Consumption Report
            {
                AllMonthsCheckBox.Checked = false;
                UnselectMonths();
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "4")      // Unit wise Consumption Report (Monthly)
            {
                AllMonthsCheckBox.Checked = false;
                UnselectMonths();

                // Runs after UnselectMonths, overriding the UnitCF enable that it just performed.
                UnitCF.Disabled = true;
                UnitFrom.Text = "0";
                UnitTo.Text = "0";

                AllMonthsCheckBox.Disabled = true;
            }
            else
            {
                AllMonthsCheckBox.Checked = true;
                SelectAllMonths();
            }
        }

        /// <summary>
        /// Validates the form, fills a temp table where the report type needs one, then redirects
        /// so that Page_Load finds the rows. Single-month requests other than type 4 redirect with
        /// the typed range and summary flag. Single-month type 4 builds tariff-band rows.
        /// All-months requests build yearly tariff-band rows (type 5) or per-month totals through
        /// SaveToTable. A failed check or a failed fill leaves the user on the form.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            String shSummary, shMonthId;

            // if fiscal year combobox is empty, show fiscal year empty message
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else
            {
                // Unchecked means one month: a month, both unit bounds and From ≤ To are required,
                // checked in that order so the first missing field gets the warning.
                if (!AllMonthsCheckBox.Checked)
                {
                    if (MonthsComboBox.SelectedItem.Text == "")
                    {
                        MessageBoxClass.ShowMonthNameEmptyMessage();
                    }
                    else
                    {
                        shMonthId = MonthsComboBox.SelectedItem.Value;

                        if (UnitFrom.Text.Trim() == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिट देखि हाल्नुहोस् ।", false, "UnitFrom");
                        }
                        else if (UnitTo.Text.Trim() == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिट सम्म हाल्नुहोस् ।", false, "UnitTo");
                        }
                        else if (Convert.ToInt32(UnitFrom.Text) > Convert.ToInt32(UnitTo.Text))
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिट सम्मको अंक खपत यूनिट देखिको अंक भन्दा बढी हाल्नुहोस् ।", false, "UnitTo");
                        }
                        else
                        {
                            if (ShowSummaryCheckBox.Checked)
                            {
                                shSummary = "1";
                            }
                            else
                            {
                                shSummary = "0";
                            }

                            // Clears this user's TempUnitwiseConsumption rows first because the
                            // prepare step only inserts; without the clear, earlier rows would
                            // appear again in the report.
                            if (ReportTypeComboBox.SelectedItem.Value == "4")
                            {
                                DatabaseOperationClass.ClearTempTable("TempUnitwiseConsumption", LoggedUserIdHiddenField.Value.ToString());

                                if (PrepareUnitWiseConsumptionReport(false))
                                {
                                    // Range, summary and all-months are sent as 0 because
                                    // Page_Load's type 4 branch reads only the temp rows.
                                    Response.Redirect(String.Format(
                                                "~/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx?ReportType={0}&FYID={1}&MSN={2}&UF={3}&UT={4}&SS={5}&AM={6}",
                                                ReportTypeComboBox.SelectedItem.Value,
                                                FiscalYearsComboBox.SelectedItem.Value,
                                                MonthsComboBox.SelectedItem.Value, 0, 0, 0, 0));
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // Sends the typed range and summary flag with AM=0, which
                                // Page_Load turns into the live single-month query.
                                Response.Redirect(String.Format(
                                                "~/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx?ReportType={0}&FYID={1}&MSN={2}&UF={3}&UT={4}&SS={5}&AM={6}",
                                                ReportTypeComboBox.SelectedItem.Value,
                                                FiscalYearsComboBox.SelectedItem.Value,
                                                shMonthId, UnitFrom.Text, UnitTo.Text, shSummary, 0));
                            }
                        }
                    }
                }
                else
                {
                    // For all months the month is sent as 0, and the range is not checked because
                    // SelectAllMonths already set it to 0..999999999.
                    shMonthId = "0";

                    // Type 5 builds yearly tariff-band rows, with the same clear-then-prepare
                    // order as type 4.
                    if (ReportTypeComboBox.SelectedItem.Value == "5")
                    {
                        DatabaseOperationClass.ClearTempTable("TempUnitwiseConsumption", LoggedUserIdHiddenField.Value.ToString());

                        if (PrepareUnitWiseConsumptionReport(true))
                        {
                            Response.Redirect(String.Format(
                                            "~/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx?ReportType={0}&FYID={1}&MSN={2}&UF={3}&UT={4}&SS={5}&AM={6}",
                                            ReportTypeComboBox.SelectedItem.Value,
                                            FiscalYearsComboBox.SelectedItem.Value,
                                            0, 0, 0, 0, 0));
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Every other type stores per-month totals, and AM=1 tells Page_Load to
                        // read them. SaveToTable deletes the old rows itself, so no separate clear
                        // is needed.
                        if (SaveToTable(FiscalYearsComboBox.SelectedItem.Value, ReportTypeComboBox.SelectedItem.Value))
                        {
                            Response.Redirect(String.Format(
                                            "~/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx?ReportType={0}&FYID={1}&MSN={2}&UF={3}&UT={4}&SS={5}&AM={6}",
                                            ReportTypeComboBox.SelectedItem.Value,
                                            FiscalYearsComboBox.SelectedItem.Value,
                                            shMonthId, 0, 0, 0, 1));
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the month and range controls in step with the box; unchecking it re-enables them
        /// but does not restore the range values that SelectAllMonths overwrote.
        /// </summary>
        protected void AllMonthsCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (AllMonthsCheckBox.Checked)
            {
                SelectAllMonths();
            }
            else
            {
                UnselectMonths();
            }
        }

        /// <summary>
        /// Replaces this user's TempUnitConsumption rows with per-month totals for one fiscal year
        /// in a single batch: units are summed as CurrentUnit-PreviousUnit, amounts are summed and
        /// readings are counted. Type 1 groups by month only. Type 2 adds WardNumber, and every
        /// other value adds AreaNumber, both stored in WardAreaNumber. Returns true only when the
        /// helper's result is the string "1".
        /// </summary>
        private bool SaveToTable(String fiscalYearId, String reportType)
        {
            String qSQL;

            // Doubles any single quote so the value stays inside the quoted '{0}' literal below; a
            // null value becomes an empty string.
            fiscalYearId = (fiscalYearId ?? "").Replace("'", "''");

            if (reportType == "1")
            {
                // The fiscal-year filter sits outside the grouped derived table, so the grouping
                // covers all years before the outer WHERE keeps one. SELECT @UserSessionId, *
                // relies on the derived table's column order matching the INSERT list after
                // UserSessionId.
                qSQL = String.Format(@"DELETE FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId;
                                        INSERT INTO TempUnitConsumption(UserSessionId, FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, TotalUnit, TotalAmount, TotalCustomers)
	                                        SELECT @UserSessionId, * FROM (
		                                        SELECT FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName,  
		                                        SUM(CurrentUnit-PreviousUnit) AS TotalUnit, 
		                                        SUM(TotalAmount) AS TotalAmount, COUNT(CustomerId) AS TotalCustomers 
		                                        FROM MeterReadingEntryView     
		                                        GROUP BY FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName) TotalUnitConsumed
	                                        WHERE FiscalYearId='{0}';
                                        ", fiscalYearId);
            }
            else if (reportType == "2")
            {
                qSQL = String.Format(@"DELETE FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId;
                                        INSERT INTO TempUnitConsumption(UserSessionId, FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, TotalUnit, TotalAmount, TotalCustomers, WardAreaNumber)
	                                        SELECT @UserSessionId, * FROM (
		                                        SELECT FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName,  
		                                        SUM(CurrentUnit-PreviousUnit) AS TotalUnit, 
		                                        SUM(TotalAmount) AS TotalAmount, COUNT(CustomerId) AS TotalCustomers, WardNumber 
		                                        FROM MeterReadingEntryView     
		                                        GROUP BY FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, WardNumber) TotalUnitConsumed
	                                        WHERE FiscalYearId='{0}';
                                        ", fiscalYearId);
            }
            else
            {
                qSQL = String.Format(@"DELETE FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId;
                                        INSERT INTO TempUnitConsumption(UserSessionId, FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, TotalUnit, TotalAmount, TotalCustomers, WardAreaNumber)
	                                        SELECT @UserSessionId, * FROM (
		                                        SELECT FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName,  
		                                        SUM(CurrentUnit-PreviousUnit) AS TotalUnit, 
		                                        SUM(TotalAmount) AS TotalAmount, COUNT(CustomerId) AS TotalCustomers, AreaNumber 
		                                        FROM MeterReadingEntryView     
		                                        GROUP BY FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, AreaNumber) TotalUnitConsumed
	                                        WHERE FiscalYearId='{0}';
                                        ", fiscalYearId);
            }

            String qRetVal;
            using (SqlCommand qCmd = new SqlCommand(qSQL))
            {
                // One parameter serves both the DELETE and the INSERT, so only this user's rows
                // are removed and replaced.
                qCmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                qRetVal = DatabaseOperationClass.ExecuteNonQuery(qCmd);
            }

            // Any result other than "1" counts as failure and keeps the user on the form.
            if (qRetVal == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Select all months
        private void SelectAllMonths()
        {
            // Used whenever a yearly report is chosen. The month is cleared and locked, and the
            // range is widened to 0..999999999 so every reading falls inside it. The summary
            // checkbox is unchecked and locked because the summary layout is used only on the
            // single-month type 1 path.
            MonthsComboBox.Disabled = true;
            MonthsComboBox.Text = "";

            UnitFrom.Text = "0";
            UnitTo.Text = "999999999";

            UnitCF.Disabled = true;
            ShowSummaryCheckBox.Checked = false;
            ShowSummaryCheckBox.Disabled = true;
        }

        // Unselect all months
        private void UnselectMonths()
        {
            // Re-enables the controls but leaves the month empty and the range as last set, so the
            // user must pick a month again.
            MonthsComboBox.Disabled = false;

            UnitCF.Disabled = false;
            ShowSummaryCheckBox.Disabled = false;
        }

        // Prepare Unit wise consumption report
        private bool PrepareUnitWiseConsumptionReport(bool isYearly)
        {
            // Builds one TempUnitwiseConsumption row per tariff band from UnitTariffSettingView,
            // all inside one transaction. A failed statement rolls back every band, and an empty
            // tariff table returns false without committing. Each band totals the readings whose
            // TotalUnit lies in StartingUnit..EndingUnit for its tap type and pipe size, then
            // fills TotalDueAmount from the unpaid readings in the same band.
            String qTapTypeId, qTapTypeName, qPipeSizeId, qPipeSizeName, qStartingUnit, qEndingUnit;
            String qSQL;

            String qConnStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection qConn = new SqlConnection(qConnStr))
            {
                qConn.Open();
                using (SqlTransaction qTr = qConn.BeginTransaction())
                {
                    // The ORDER BY sets the order in which the bands are inserted.
                    qSQL = "SELECT * FROM UnitTariffSettingView ORDER BY TapTypeId, PipeSizeId;";

                    using (SqlCommand qCmd = new SqlCommand(qSQL, qConn, qTr))
                    {
                        using (SqlDataAdapter qSqlAdap = new SqlDataAdapter(qCmd))
                        {
                            using (DataTable qDT = new DataTable())
                            {
                                qSqlAdap.Fill(qDT);

                                // The bands come from the settings table rather than from the
                                // form, so the typed unit range plays no part here.
                                if (qDT.Rows.Count > 0)
                                {
                                    for (int i = 0; i < qDT.Rows.Count; i++)
                                    {
                                        qTapTypeId = qDT.Rows[i]["TapTypeId"].ToString();
                                        qTapTypeName = qDT.Rows[i]["TapTypeName"].ToString();
                                        qPipeSizeId = qDT.Rows[i]["PipeSizeId"].ToString();
                                        qPipeSizeName = qDT.Rows[i]["PipeSizeName"].ToString();
                                        qStartingUnit = qDT.Rows[i]["StartingUnit"].ToString();
                                        qEndingUnit = qDT.Rows[i]["EndingUnit"].ToString();

                                        // Yearly: there is no month filter, MonthName is stored as
                                        // an empty string, and MonthSN holds the number of
                                        // distinct months that had readings in the band.
                                        if (isYearly)
                                        {
                                            // The inner aggregate has no GROUP BY, so it always
                                            // yields exactly one row. SUM over no readings is NULL
                                            // and ISNULL makes it 0, so every band gets a row even
                                            // when it is empty. Example: in a band 0..10, readings
                                            // of 4 and 12 units give TotalCustomers 1 and
                                            // TotalUnit 4. COUNT counts readings, so a customer
                                            // read in three months counts three times in the
                                            // yearly row.
                                            qSQL = @"INSERT INTO TempUnitwiseConsumption(UserSessionId, FiscalYearName, MonthName, 
                                                    TapTypeName, PipeSizeName, StartingUnit, EndingUnit, 
                                                    TotalCustomers, TotalUnit, TotalAmount, MonthSN)
                                                SELECT @UserSessionId, @FiscalYearName, '', 
                                                    @TapTypeName, @PipeSizeName, @StartingUnit, @EndingUnit, * FROM 
                                                    (SELECT ISNULL(COUNT(CustomerId),0) AS TotalCustomers,
                                                        ISNULL(SUM(TotalUnit),0) AS TotalUnit, 
                                                        ISNULL(SUM(TotalAmount),0) AS TotalAmount,
                                                        ISNULL(COUNT(DISTINCT MonthSN),0) AS MonthSN
                                                    FROM MeterReadingEntryView
                                                    WHERE FiscalYearId=@FiscalYearId AND 
                                                        TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId AND 
                                                        TotalUnit BETWEEN @StartingUnit AND @EndingUnit
                                                    ) TotalUnitConsumed;
                                                UPDATE TempUnitwiseConsumption SET TotalDueAmount=
                                                    (SELECT ISNULL(SUM(TotalAmountToPay), 0) AS TotalDueAmount 
                                                    FROM MeterReadingEntryView 
                                                    WHERE FiscalYearId=@FiscalYearId AND 
                                                        TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId AND PaymentStatus=0 AND 
                                                        TotalUnit BETWEEN @StartingUnit AND @EndingUnit
                                                    )
                                                    WHERE FiscalYearName=@FiscalYearName AND 
                                                        TapTypeName=@TapTypeName AND PipeSizeName=@PipeSizeName AND 
                                                        StartingUnit=@StartingUnit AND EndingUnit=@EndingUnit;";
                                        }
                                        else
                                        {
                                            // Monthly: the same shape restricted to
                                            // MonthSN=@MonthSN, with MonthName taken from the
                                            // combo text and MonthSN stored as 0. In both versions
                                            // the trailing UPDATE finds the row just inserted by
                                            // names and band limits, then sets TotalDueAmount to
                                            // the summed TotalAmountToPay of that band's readings
                                            // with PaymentStatus 0.
                                            qSQL = @"INSERT INTO TempUnitwiseConsumption(UserSessionId, FiscalYearName, MonthName, 
                                                    TapTypeName, PipeSizeName, StartingUnit, EndingUnit, 
                                                    TotalCustomers, TotalUnit, TotalAmount, MonthSN)
                                                SELECT @UserSessionId, @FiscalYearName, @MonthName, 
                                                    @TapTypeName, @PipeSizeName, @StartingUnit, @EndingUnit, * FROM 
                                                    (SELECT ISNULL(COUNT(CustomerId),0) AS TotalCustomers,
                                                        ISNULL(SUM(TotalUnit),0) AS TotalUnit, 
                                                        ISNULL(SUM(TotalAmount),0) AS TotalAmount, 0 AS MonthSN 
                                                    FROM MeterReadingEntryView
                                                    WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                                                        TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId AND 
                                                        TotalUnit BETWEEN @StartingUnit AND @EndingUnit
                                                    ) TotalUnitConsumed;
                                                UPDATE TempUnitwiseConsumption SET TotalDueAmount=
                                                    (SELECT ISNULL(SUM(TotalAmountToPay), 0) AS TotalDueAmount 
                                                    FROM MeterReadingEntryView 
                                                    WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                                                        TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId AND PaymentStatus=0 AND 
                                                        TotalUnit BETWEEN @StartingUnit AND @EndingUnit
                                                    )
                                                    WHERE FiscalYearName=@FiscalYearName AND MonthName=@MonthName AND
                                                        TapTypeName=@TapTypeName AND PipeSizeName=@PipeSizeName AND 
                                                        StartingUnit=@StartingUnit AND EndingUnit=@EndingUnit;";
                                        }
                                            

                                        // Each band gets its own command on the shared connection
                                        // and transaction. Ids filter the view while names are
                                        // what gets stored, so both the combo Value and its Text
                                        // are passed.
                                        using (SqlCommand qAddCmd = new SqlCommand(qSQL, qConn, qTr))
                                        {
                                            qAddCmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                            qAddCmd.Parameters.AddWithValue("@FiscalYearName", FiscalYearsComboBox.SelectedItem.Text);
                                            // Only the monthly SQL contains @MonthName and
                                            // @MonthSN.
                                            if (!isYearly)
                                            {
                                                qAddCmd.Parameters.AddWithValue("@MonthName", MonthsComboBox.SelectedItem.Text);
                                                qAddCmd.Parameters.AddWithValue("@MonthSN", MonthsComboBox.SelectedItem.Value);
                                            }

                                            qAddCmd.Parameters.AddWithValue("@TapTypeName", qTapTypeName);
                                            qAddCmd.Parameters.AddWithValue("@PipeSizeName", qPipeSizeName);
                                            qAddCmd.Parameters.AddWithValue("@StartingUnit", qStartingUnit);
                                            qAddCmd.Parameters.AddWithValue("@EndingUnit", qEndingUnit);

                                            qAddCmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                            qAddCmd.Parameters.AddWithValue("@TapTypeId", qTapTypeId);
                                            qAddCmd.Parameters.AddWithValue("@PipeSizeId", qPipeSizeId);

                                            // A SqlException shows its message, rolls back every
                                            // band inserted so far and returns false; other
                                            // exception types propagate to the caller.
                                            try
                                            {
                                                qAddCmd.ExecuteNonQuery();
                                            }
                                            catch (SqlException sex)
                                            {
                                                MessageBoxClass.ShowErrorMessage(sex.Message, false, "NP");

                                                qTr.Rollback();
                                                return false;
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // No tariff bands: warns and returns false, and disposing the
                                    // uncommitted transaction rolls it back.
                                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला युनिट महशुल सेटिङ्ग भेटिएन ।", false, "");
                                    return false;
                                }


                                // Commits only after every band has been inserted; the caller
                                // redirects to the report only when this returns true.
                                qTr.Commit();

                                qConn.Close();
                                qConn.Dispose();

                                return true;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
