/*
 * Lets a user choose filters for a customer list report and then shows that report in a
 * ReportViewer. Filters include report type, a dues-clear option with fiscal year and month, ward
 * or area, tap usage, a Nepali cut-off date and a summary flag. ShowReportButton_Click validates
 * the choices, converts the Nepali date to an English one and redirects back to this page with
 * every choice in the query string. On that non-postback load, Page_Load reads the query string,
 * clears TempCustomerICard, builds matching select and insert SQL texts, fills the temp table,
 * binds the select to SqlDataSource2, picks one of four RDLC files and sets five report
 * parameters. The remaining handlers only show, hide, enable or clear filter controls.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using Microsoft.Reporting.WebForms;


namespace IxtaBex.Sites.Election {
	public partial class ElectionNameList : BasePageClass {

		/// <summary>
		/// All report work happens only when IsPostBack is false; because the button handler
		/// redirects, every report request arrives here as a fresh GET.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
			if (!IsPostBack) {
				// A missing Session["UserId"] makes ToString throw a NullReferenceException; the
				// stored id is read back further down to get the user name for the report.
				LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

				//**Assign current Nepali month to ComboBox
				MonthsComboBox.SelectedItem.Value = FormProcessingClass.GetCurrentNepaliMonth();

				//**Get system date from database
				DateTime todayDate = DataExtractionClass.GetServerDate();

				//**Load Current Nepali Date
				LoadCurrentNepaliDate(todayDate.Date);

				//**Get request parameters from query string
				String requestReportType = EscapeSqlValue(this.Context.Request.QueryString["ReportType"]);

				//**Check if first time page load
				if (requestReportType == null)
				{
					// Without a ReportType value, only the filter form is shown.
					ReportViewer1.Visible = false;
				}
				else 
				{
					//**Get QueryString parameters from Request object
					String requestDuesClearOption = this.Context.Request.QueryString["DCO"];
					// Values placed inside SQL quotes pass through EscapeSqlValue; DCO, IWA, AWA
					// and SS are only compared with literals, and TUN only becomes a report
					// parameter.
					String requestFiscalYearId = EscapeSqlValue(this.Context.Request.QueryString["FYID"]);
					String requestMonthSN = EscapeSqlValue(this.Context.Request.QueryString["MSN"]);
					String requestWardAreaType = this.Context.Request.QueryString["IWA"];
					String requestTapUsageId = EscapeSqlValue(this.Context.Request.QueryString["TUID"]);
					String requestWardAreaNumber = EscapeSqlValue(this.Context.Request.QueryString["WAN"]);
					String requestAreaWiseOption = this.Context.Request.QueryString["AWA"];
					String requestTapUsage = this.Context.Request.QueryString["TUN"];
					String requestTillDate = EscapeSqlValue(this.Context.Request.QueryString["TID"]);
					String requestShowSummary = this.Context.Request.QueryString["SS"];

					//**Clear temp table
					DatabaseOperationClass.ClearTempTable("TempCustomerICard");

					//**Make report filter where clause
					string WardAreaWisePreLabel;
					// Both filter strings are either empty or start with " AND ", so they can be
					// appended directly after a fixed WHERE condition; empty means no filtering on
					// that column.
					string WardAreaWhereClauses;
					string FilterTapUsages;
					string reportTitle;

					//**Query for selecting records to show in report
					string selectQuery;
					// insertQuery writes CustomerId and CustomerCode pairs into TempCustomerICard,
					// which was cleared just above, so each request starts from an empty table.
					string insertQuery;

					// ReportType "0" selects a fixed set of tap statuses at once; any other value
					// is used directly as a single TapStatusId in the else branch.
					if (requestReportType == "0")
					{
						reportTitle = "धारा सुचारु/बन्द/जडान हुँदै गरेका ग्राहकको सुची";

						if (requestWardAreaType == "Ward")
						{
							// The label is passed to the report as the ReportName parameter.
							WardAreaWisePreLabel = "WardWise";

							// AWA "1" comes from ShowAllWardCheckBox and drops the ward filter;
							// WAN is then ignored.
							if (requestAreaWiseOption == "1")
							{
								WardAreaWhereClauses = "";
							}
							else
							{
								// For example, WAN=5 gives " AND WardNumber='5'".
								WardAreaWhereClauses = String.Format(" AND WardNumber='{0}'", requestWardAreaNumber);
							}
						}
						else
						{
							// Any IWA value other than "Ward", including a missing one, filters on
							// AreaNumber.
							WardAreaWisePreLabel = "AreaWise";

							if (requestAreaWiseOption == "1")
							{
								WardAreaWhereClauses = "";
							}
							else
							{
								WardAreaWhereClauses = String.Format(" AND AreaNumber='{0}'", requestWardAreaNumber);
							}
						}

						//**Where condition for tap usages
						if (requestTapUsageId == "0")
						{
							// TUID "0" is sent when ShowAllTapUsageCheckbox is checked; for
							// example, TUID=3 would instead give " AND TapUsageId='3'".
							FilterTapUsages = "";
						}
						else
						{
							FilterTapUsages = String.Format(" AND TapUsageId='{0}'", requestTapUsageId);
						}

						// DCO "0" reads only CustomerICardView; the select is also limited to taps
						// installed on or before the TID date.
						if (requestDuesClearOption == "0")
						{
							selectQuery = String.Format(
								@"SELECT * FROM CustomerICardView WHERE TapInstallationDateAD <= '{0}' AND TapStatusId IN (1, 2, 3, 4, 5, 6, 8) {1} {2}",
								requestTillDate, WardAreaWhereClauses, FilterTapUsages);

							insertQuery = String.Format(
								@"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) SELECT CustomerId, CustomerCode FROM CustomerICardView WHERE TapStatusId IN (1, 4, 5, 6, 8) {0} {1}",
								WardAreaWhereClauses, FilterTapUsages);
						}
						else
						{
							// The first half takes CustomersElectionList rows for the chosen
							// fiscal year and month whose PaymentStatus is not 0. The second half
							// adds CustomerInfoView customers installed by TID, excluding status
							// 7. The second half pads the six billing columns with 0 or '' and
							// ends with TotalAmountToPay 0 and PaymentStatus 1, so both halves
							// have the same 27 columns. Because UNION ALL is used, a customer
							// found in both halves appears twice.
							selectQuery = String.Format(
								@"SELECT MeterReadingEntryId, FiscalYearId, FiscalYearName, MonthId, MonthName, MonthSN, 
	                                                    CustomerId, CustomerCode, TapTypeId, TapUsageId, PipeSizeId, CustomerName, GenderId, Name, MobileNumber, AreaNumber,
	                                                    WardNumber, ToleName, StreetName, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, TapStatusId, TapStatusName,
	                                                    TotalAmountToPay, PaymentStatus FROM CustomersElectionList 
                                                    WHERE FiscalYearId='{0}' AND MonthSN='{1}' AND PaymentStatus <> 0 AND 
                                                TapStatusId IN (1, 2, 3, 4, 5, 6, 8) {3} {4}
                                                UNION ALL
                                                SELECT 0, 0, '', 0, '', 0,
	                                                    CustomerId, CustomerCode, TapTypeId, TapUsageId, PipeSizeId, CustomerName, GenderId, GenderName, MobileNumber,  AreaNumber, 
	                                                    WardNumber, ToleName, StreetName, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, TapStatusId, TapStatusName, 
	                                                    0, 1 FROM CustomerInfoView 
                                                    WHERE TapInstallationDateAD <= '{2}' and TapStatusId not in (7) {3} {4}
                                                ", requestFiscalYearId, requestMonthSN, requestTillDate, WardAreaWhereClauses, FilterTapUsages);

							// Repeats the two halves of the select above, keeping only CustomerId
							// and CustomerCode, so the temp table uses the same filters.
							insertQuery = String.Format(
								@"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) 
                                                    SELECT CustomerId, CustomerCode FROM CustomersElectionList 
                                                    WHERE FiscalYearId='{0}' AND MonthSN='{1}' AND PaymentStatus <> 0 AND 
                                                TapStatusId IN (1, 2, 3, 4, 5, 6, 8) {3} {4}
                                                UNION ALL
                                                SELECT CustomerId, CustomerCode FROM CustomerInfoView 
                                                    WHERE TapInstallationDateAD <= '{2}' and TapStatusId not in (7) {3} {4}
                                                ", requestFiscalYearId, requestMonthSN, requestTillDate, WardAreaWhereClauses, FilterTapUsages);
						}
					}
					else
					{
						if (requestReportType == "1")
						{
							// Only ReportType values 1 and 8 have their own titles.
							reportTitle = "धारा सुचारु गरेका ग्राहकको सुची";
						}
						else if (requestReportType == "8")
						{
							reportTitle = "धारा बन्द (ग्राहकबाट) गरेका ग्राहकको सुची";
						}
						else
						{
							// Any other ReportType value falls back to this title.
							reportTitle = "धारा जडान गर्दै गरेका ग्राहकको सुची";
						}

						if (requestWardAreaType == "Ward")
						{
							WardAreaWisePreLabel = "WardWise";

							if (requestAreaWiseOption == "1")
							{
								WardAreaWhereClauses = "";
							}
							else
							{
								WardAreaWhereClauses = String.Format(" AND WardNumber='{0}'", requestWardAreaNumber);
							}
						}
						else
						{
							WardAreaWisePreLabel = "AreaWise";

							if (requestAreaWiseOption == "1")
							{
								WardAreaWhereClauses = "";
							}
							else
							{
								WardAreaWhereClauses = String.Format(" AND AreaNumber='{0}'", requestWardAreaNumber);
							}
						}

						//**Where condition for tap usages
						if (requestTapUsageId == "0")
						{
							FilterTapUsages = "";
						}
						else
						{
							FilterTapUsages = String.Format(" AND TapUsageId='{0}'", requestTapUsageId);
						}

						// The ReportType value itself is used as the TapStatusId; for example,
						// ReportType=8 gives "TapStatusId='8'". This branch has no
						// installation-date filter.
						if (requestDuesClearOption == "0")
						{
							selectQuery = String.Format(
								@"SELECT * FROM CustomerICardView WHERE TapStatusId='{0}' {1} {2}",
								requestReportType, WardAreaWhereClauses, FilterTapUsages);

							insertQuery = String.Format(
								@"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) SELECT CustomerId, CustomerCode FROM CustomerICardView WHERE TapStatusId='{0}' {1} {2}",
								requestReportType, WardAreaWhereClauses, FilterTapUsages);
						}
						else
						{
							// Placeholder {5} is the ReportType value and restricts both halves of
							// the union to that single status.
							selectQuery = String.Format(
								@"SELECT MeterReadingEntryId, FiscalYearId, FiscalYearName, MonthId, MonthName, MonthSN, 
	                                                    CustomerId, CustomerCode, TapTypeId, TapUsageId, PipeSizeId, CustomerName, GenderId, Name, MobileNumber, AreaNumber,
	                                                    WardNumber, ToleName, StreetName, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, TapStatusId, TapStatusName,
	                                                    TotalAmountToPay, PaymentStatus FROM CustomersElectionList 
                                                    WHERE FiscalYearId='{0}' AND MonthSN='{1}' AND PaymentStatus <> 0 AND 
                                                TapStatusId='{5}' {3} {4}
                                                UNION ALL
                                                SELECT 0, 0, '', 0, '', 0,
	                                                    CustomerId, CustomerCode, TapTypeId, TapUsageId, PipeSizeId, CustomerName, GenderId, GenderName, MobileNumber,  AreaNumber, 
	                                                    WardNumber, ToleName, StreetName, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, TapStatusId, TapStatusName, 
	                                                    0, 1 FROM CustomerInfoView 
                                                    WHERE TapInstallationDateAD <= '{2}' and TapStatusId='{5}' {3} {4}
                                                ", requestFiscalYearId, requestMonthSN, requestTillDate, WardAreaWhereClauses, FilterTapUsages, requestReportType);

							insertQuery = String.Format(
								@"INSERT INTO TempCustomerICard(CustomerId, CustomerCode) 
                                                    SELECT CustomerId, CustomerCode FROM CustomersElectionList 
                                                    WHERE FiscalYearId='{0}' AND MonthSN='{1}' AND PaymentStatus <> 0 AND 
                                                TapStatusId='{5}' {3} {4}
                                                UNION ALL
                                                SELECT CustomerId, CustomerCode FROM CustomerInfoView 
                                                    WHERE TapInstallationDateAD <= '{2}' and TapStatusId='{5}' {3} {4}
                                                ", requestFiscalYearId, requestMonthSN, requestTillDate, WardAreaWhereClauses, FilterTapUsages, requestReportType);
						}
					}

					//**Insert records to temp table
					DataExtractionClass.ExecuteNoResultQuery(insertQuery);

					//**Set sql to report data source
					SqlDataSource2.SelectCommand = selectQuery;

					//**Set rdlc to report source
					if (requestDuesClearOption == "0")
					{
						// DCO and SS together choose one of four RDLC files: SS "0" gives the
						// detailed layout and any other SS value gives the summary layout.
						if (requestShowSummary == "0")
						{
							ReportViewer1.LocalReport.ReportPath = @"Sites/Reports/Customers/CustomerListForElection.rdlc";
						}
						else
						{
							ReportViewer1.LocalReport.ReportPath = @"Sites/Reports/Customers/CustomerListForElectionSummary.rdlc";
						}
					}
					else
					{
						if (requestShowSummary == "0")
						{
							ReportViewer1.LocalReport.ReportPath = @"Sites/Reports/Customers/CustomerListForElectionDuesClear.rdlc";
						}
						else
						{
							ReportViewer1.LocalReport.ReportPath = @"Sites/Reports/Customers/CustomerListForElectionDuesClearSummary.rdlc";
						}
					}
					// The ReportViewer is hidden on a first visit and shown again here.
					ReportViewer1.Visible = true;

					//**Get report report parameters
					String ReportPreparedDateTime = DataExtractionClass.GetServerDateTimeBS();

					// Uses the user id stored in the hidden field at the start of the first load.
					String loggedUsername = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

					// Each parameter name has to match a parameter declared in whichever RDLC file
					// was chosen above.
					ReportParameter rpWardCommiteeName = new ReportParameter("ReportPreparedBy", loggedUsername);
					ReportParameter rpPreFixLabel = new ReportParameter("ReportName", WardAreaWisePreLabel);
					ReportParameter rpReportType = new ReportParameter("ReportType", reportTitle);
					ReportParameter rpReportDate = new ReportParameter("ReportDate", ReportPreparedDateTime);
					// TUN holds the selected combo box text, or the fixed all-usages label when
					// every usage was chosen.
					ReportParameter rpTapUsage = new ReportParameter("TapUsage", requestTapUsage);

					ReportParameter[] reportParameterArray = new ReportParameter[] { 
						rpWardCommiteeName, rpPreFixLabel, rpReportType, rpReportDate, rpTapUsage };

					//**Set report parameters
					ReportViewer1.LocalReport.SetParameters(reportParameterArray);

					//**Refresh report viewer
					ReportViewer1.LocalReport.Refresh();
				}
				
			}
		}

		/// <summary>
		/// Checks inputs in order and stops at the first missing one with a warning. It only
		/// redirects when every check passes.
		/// </summary>
		protected void ShowReportButton_Click(object sender, DirectEventArgs e) {
			if (ReportTypeComboBox.SelectedItem.Text == "") {
				MessageBoxClass.ShowWarningMessage(@"कृपया रिपोर्टको प्रकार छान्नुहोस् ।", false, "ReportTypeComboBox");
			} else {
				String reportTypeID = ReportTypeComboBox.SelectedItem.Value;

				// Without dues-clear, FYID and MSN are sent as "0"; Page_Load uses them only in
				// its dues-clear SQL.
				string duesClearOption;
				string requestFiscalYearId;
				string requestMonthSN;

				if (DuesClearCheckbox.Checked) {
					duesClearOption = "1";

					// These two checks return early; the later checks rely on else branches
					// instead, so nothing after a warning runs.
					if (FiscalYearsComboBox.SelectedItem.Text == "") {
						MessageBoxClass.ShowFiscalYearEmptyMessage();
						return;
					}

					if (MonthsComboBox.SelectedItem.Text == "") {
						MessageBoxClass.ShowMonthNameEmptyMessage();
						return;
					}

					requestFiscalYearId = FiscalYearsComboBox.SelectedItem.Value;
					requestMonthSN = MonthsComboBox.SelectedItem.Value;
				} else {
					duesClearOption = "0";
					requestFiscalYearId = "0";
					requestMonthSN = "0";
				}

				if (WardAreaTypeComboBox.SelectedItem.Text == "") {
					MessageBoxClass.ShowWarningMessage(@"कृपया वडा/ईकाइ नं छान्नुहोस् ।",
						false, WardAreaTypeComboBox.ID);
				} else {
					string requestWardAreaOption;
					string requestWardAreaType;
					string requestWardAreaNumber;
					// In show-all mode, WAN is fixed at "0" and AWA is "1", so Page_Load adds no
					// ward or area filter.
					if (ShowAllWardCheckBox.Checked) {
						requestWardAreaOption = "1";

						if (WardAreaTypeComboBox.SelectedItem.Value == "1") {
							requestWardAreaType = "Ward";
						} else {
							requestWardAreaType = "Area";
						}

						requestWardAreaNumber = "0";
					} else {
						requestWardAreaOption = "0";

						// Only Value "1" means Ward; any other value is treated as Area, which
						// matches the two options handled in WardAreaTypeComboBox_Select.
						if (WardAreaTypeComboBox.SelectedItem.Value == "1") {
							requestWardAreaType = "Ward";
							requestWardAreaNumber = WardNumberComboBox.SelectedItem.Value;
						} else {
							requestWardAreaType = "Area";
							requestWardAreaNumber = AreaNumberComboBox.SelectedItem.Value;
						}
					}

					string requestTapUsageID;
					string requestTapUsage;

					// TUID "0" tells Page_Load to add no tap usage filter.
					if (ShowAllTapUsageCheckbox.Checked) {
						requestTapUsageID = "0";
						requestTapUsage = "सम्पूर्ण धाराका प्रयोजनहरु";
					} else {
						requestTapUsageID = TapUsagesComboBox.SelectedItem.Value;
						requestTapUsage = TapUsagesComboBox.SelectedItem.Text;
					}

					string requestShowSummary;

					if (ShowSummaryCheckbox.Checked) {
						requestShowSummary = "1";
					} else {
						requestShowSummary = "0";
					}

					// Arguments go in month, day, year order. An empty result means the Nepali
					// date is invalid; otherwise the English date is sent as TID and compared with
					// TapInstallationDateAD.
					string selectedEnglishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text,
						NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

					if (selectedEnglishDate == "") {
						MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateFrom.ID);
					} else
						Response.Redirect(String.Format("~/Sites/Election/ElectionNameList.aspx?ReportType={0}&DCO={1}&FYID={2}&MSN={3}&IWA={4}&WAN={5}&AWA={6}&TUID={7}&TUN={8}&TID={9}&SS={10}",
							reportTypeID, duesClearOption, requestFiscalYearId, requestMonthSN,
							requestWardAreaType, requestWardAreaNumber, requestWardAreaOption, requestTapUsageID,
							requestTapUsage, selectedEnglishDate, requestShowSummary));
				}
			}
		}

		/// <summary>
		/// Value "1" shows the ward number box and value "2" shows the area number box; the
		/// composite field label and the show-all checkbox text change to match. Any other value
		/// leaves the form unchanged.
		/// </summary>
		protected void WardAreaTypeComboBox_Select(object sender, DirectEventArgs e) {
			if (WardAreaTypeComboBox.SelectedItem.Text == "") {
				MessageBoxClass.ShowWarningMessage(@"कृपया रिपोर्टको प्रकार छान्नुहोस् ।", false, WardAreaTypeComboBox.ID);
			} else {
				if (WardAreaTypeComboBox.SelectedItem.Value == "1") {
					WardCF.FieldLabel = @"वडा नं.";
					WardNumberComboBox.Hidden = false;
					AreaNumberComboBox.Hidden = true;
					ShowAllWardCheckBox.BoxLabel = @"सम्पूर्ण वडाको रिपोर्ट";
				} else if (WardAreaTypeComboBox.SelectedItem.Value == "2") {
					WardCF.FieldLabel = @"ईकाइ नं.";
					WardNumberComboBox.Hidden = true;
					AreaNumberComboBox.Hidden = false;
					ShowAllWardCheckBox.BoxLabel = @"सम्पूर्ण ईकाइको रिपोर्ट";
				} else {
					//Do nothing
				}
			}
		}

		/// <summary>
		/// Both number boxes are disabled and cleared, whichever is visible, so no stale number
		/// remains; unchecking enables both again.
		/// </summary>
		protected void ShowAllWardCheckBox_Check(object sender, DirectEventArgs e) {
			if (ShowAllWardCheckBox.Checked) {
				WardNumberComboBox.Disabled = true;
				WardNumberComboBox.Clear();
				AreaNumberComboBox.Disabled = true;
				AreaNumberComboBox.Clear();
			} else {
				WardNumberComboBox.Disabled = false;
				AreaNumberComboBox.Disabled = false;
			}
		}

		/// <summary>
		/// DuesCF holds the fiscal year and month boxes, which ShowReportButton_Click reads only
		/// when this checkbox is checked.
		/// </summary>
		protected void DuesClearCheckbox_Check(object sender, DirectEventArgs e) {
			if (DuesClearCheckbox.Checked) {
				DuesCF.Disabled = false;
			} else {
				DuesCF.Disabled = true;
			}
		}

		/// <summary>
		/// Clearing the combo box keeps a previous selection from lingering while every tap usage
		/// is reported.
		/// </summary>
		protected void ShowAllTapUsageCheckbox_Check(object sender, DirectEventArgs e) {
			if (ShowAllTapUsageCheckbox.Checked) {
				TapUsagesComboBox.Disabled = true;
				TapUsagesComboBox.Clear();
			} else {
				TapUsagesComboBox.Disabled = false;
			}
		}

		/// <summary>
		/// Fills the three Nepali date fields from the server date when the page first loads. The
		/// converted string is split on '/' into at most three parts, taken as year, month and day;
		/// a result with fewer than three parts would make the indexing below throw.
		/// </summary>
		protected void LoadCurrentNepaliDate(DateTime englishDate) {
			String[] nepaliDateArray = new String[3];

			String todayNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

			nepaliDateArray = todayNepaliDate.Split(new Char[] { '/' }, 3);

			NepaliDateBSYearFrom.Text = nepaliDateArray[0];
			NepaliDateBSMonthFrom.Text = nepaliDateArray[1];
			NepaliDateBSDateFrom.Text = nepaliDateArray[2];
		}

		/// <summary>
		/// Doubles each single quote so a value stays inside a '...' SQL literal, e.g. O'Neil
		/// becomes O''Neil. A null value stays null, so a missing ReportType still triggers the
		/// first-visit branch.
		/// </summary>
		private static string EscapeSqlValue(String value) {
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
