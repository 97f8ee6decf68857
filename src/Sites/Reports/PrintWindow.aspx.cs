/*
 * Renders one printable document chosen by the FT request value. Each code fills the queries of
 * SqlDataSource2 to SqlDataSource5 with ids taken from the request and sets the .rdlc path, either
 * fixed in code or looked up by name through DataExtractionClass.GetReportPath. The four receipt
 * types choose a layout with or without a header based on ShowHeaderInReport for the current user.
 * Reports built on per-user temporary tables first compare the USID value with the session's user
 * id. Every rendered report also binds OrganizationInfo, and the toolbar setup at the end depends
 * on the ledger flag and the browser.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using Microsoft.Reporting.WebForms;

namespace IxtaBex.Sites.Reports
{
    public partial class PrintWindow : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first GET, and postbacks skip it.
            if (!IsPostBack)
            {
                bool isLedgerReport = false;
                // Request[...] searches the query string, then form fields, cookies and server
                // variables. A missing FT hides the viewer.
                string reportType = Request["FT"];

                if (reportType == null)
                {
                    this.ReportViewer1.Visible = false;
                }
                else
                {
                    string fiscalYearId = Request["FYID"];
                    string receiptNumber = Request["RN"];

                    // Only the CTITF branch uses this date, as its ReportDate parameter.
                    string nepaliDate = DataExtractionClass.GetServerDateBS();

                    string userSessionId;
                    // Convert.ToString gives an empty string when the session has no UserId. This
                    // id drives the header choice, the USID comparisons and the keys for temporary
                    // rows.
                    userSessionId = Convert.ToString(Session["UserId"]);
                    // True picks the receipt layout with the header, and false picks the matching
                    // WithoutHeader layout.
                    bool showHeader = DataExtractionClass.ShowHeaderInReport(userSessionId);
                    if (reportType == "CMRBP")
                    {
                        // Meter-reading bills are read from TempMeterReadingBill rows stored under
                        // the user's id. A USID that differs from the session user's id shows the
                        // not-found error and stops.
                        if (Request["USID"] != userSessionId)
                        {
                            MessageBoxClass.ShowErrorMessage("तपाईले प्रिन्ट गर्न खोज्नुभएको रिपोर्ट भेटिएन ।", false, "NP");
                            return;
                        }
                        SqlDataSource2.SelectCommand = @"SELECT * FROM TempMeterReadingBill WHERE UserSessionId=@UserSessionId;";
                        SqlDataSource2.SelectParameters.Add("UserSessionId", userSessionId);
                        string reportPath = DataExtractionClass.GetReportPath("ReadingBill");
                        ReportViewer1.LocalReport.ReportPath = reportPath;
                    }
                    else if (reportType == "CR")
                    {
                        // Returns the lines of one receipt in a fiscal year, ordered by
                        // particulars, then meter-reading rank, then month. CRC runs the same
                        // query with a copy layout, and ACR and ACRC do the same against
                        // AdditionalCashReceiptView.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM CustomerLedgerView 
                                                                    WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber
                                                                    ORDER BY ParticularsId, MeterReadingFiscalYearRank, MonthId;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("ReceiptNumber", receiptNumber);
                        string reportPath;
                        if (showHeader)
                        {
                            reportPath = DataExtractionClass.GetReportPath("CashReceipt");
                        }
                        else
                        {
                            reportPath = DataExtractionClass.GetReportPath("CashReceiptWithoutHeader");
                        }
                        ReportViewer1.LocalReport.ReportPath = reportPath;

                    }
                    else if (reportType == "ACR")
                    {
                        SqlDataSource2.SelectCommand = @"SELECT * FROM AdditionalCashReceiptView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("ReceiptNumber", receiptNumber);
                        string reportPath;
                        if (showHeader)
                        {
                            reportPath = DataExtractionClass.GetReportPath("AdditionalCashReceipt");
                        }
                        else
                        {
                            reportPath = DataExtractionClass.GetReportPath("AdditionalCashReceiptWithoutHeader");
                        }
                        ReportViewer1.LocalReport.ReportPath = reportPath;

                    }
                    else if (reportType == "CRC")
                    {
                        SqlDataSource2.SelectCommand = @"SELECT * FROM CustomerLedgerView 
                                                                    WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber
                                                                    ORDER BY ParticularsId, MeterReadingFiscalYearRank, MonthId;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("ReceiptNumber", receiptNumber);
                        string reportPath;
                        if (showHeader)
                        {
                            reportPath = DataExtractionClass.GetReportPath("CashReceiptCopy");
                        }
                        else
                        {
                            reportPath = DataExtractionClass.GetReportPath("CashReceiptCopyWithoutHeader");
                        }
                        ReportViewer1.LocalReport.ReportPath = reportPath;
                    }
                    else if (reportType == "ACRC")
                    {
                        SqlDataSource2.SelectCommand = @"SELECT * FROM AdditionalCashReceiptView  
                                                                    WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("ReceiptNumber", receiptNumber);
                        string reportPath;
                        if (showHeader)
                        {
                            reportPath = DataExtractionClass.GetReportPath("AdditionalCashReceiptCopy");
                        }
                        else
                        {
                            reportPath = DataExtractionClass.GetReportPath("AdditionalCashReceiptCopyWithoutHeader");
                        }
                        ReportViewer1.LocalReport.ReportPath = reportPath;
                    }
                    else if (reportType == "CTIF")
                    {
                        string customerId = Request["CID"];
                        // The installation form uses four data sets for one customer. One is the
                        // form view, and three fingerprint queries differ only in their Type value
                        // (1, 6 and 0), each bound to its own data source.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM CustomerTapInstallationFormView   
                                                                    WHERE CustomerId=@CustomerId;";
                        SqlDataSource2.SelectParameters.Add("CustomerId", customerId);
                        SqlDataSource3.SelectCommand = @"SELECT * FROM CustomersFingerPrints    
                                                                    WHERE CustomerId=@CustomerId AND Type=1;";
                        SqlDataSource3.SelectParameters.Add("CustomerId", customerId);
                        SqlDataSource4.SelectCommand = @"SELECT * FROM CustomersFingerPrints    
                                                                    WHERE CustomerId=@CustomerId AND Type=6;";
                        SqlDataSource4.SelectParameters.Add("CustomerId", customerId);
                        SqlDataSource5.SelectCommand = @"SELECT * FROM CustomersFingerPrints    
                                                                    WHERE CustomerId=@CustomerId AND Type=0;";
                        SqlDataSource5.SelectParameters.Add("CustomerId", customerId);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapInstallationForm.rdlc";
                    }
                    else if (reportType == "CTITF")
                    {
                        string customerId = Request["CID"];
                        SqlDataSource2.SelectCommand = @"SELECT * FROM CustomerTapInstallationFormView   
                                                                    WHERE CustomerId=@CustomerId;";
                        SqlDataSource2.SelectParameters.Add("CustomerId", customerId);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapInstallationTechnicianForm.rdlc";

                        // ReportDate is set after ReportPath because SetParameters checks
                        // parameter names against the loaded report definition. Refresh then
                        // renders the report with the new value.
                        ReportParameter[] paras = new ReportParameter[1];
                        paras[0] = new ReportParameter("ReportDate", nepaliDate);
                        ReportViewer1.LocalReport.SetParameters(paras);
                        ReportViewer1.LocalReport.Refresh();
                    }
                    else if (reportType == "CL")
                    {
                        // This flag marks a ledger-style report, which switches the toolbar
                        // handling after the branches.
                        isLedgerReport = true;

                        if (Request["USID"] != userSessionId)
                        {
                            MessageBoxClass.ShowErrorMessage("तपाईले प्रिन्ट गर्न खोज्नुभएको रिपोर्ट भेटिएन ।", false, "NP");
                            return;
                        }
                        string customerId = Request["CID"];

                        // Ledger rows come from TempLedgerPrintWithCumulative under the user's id.
                        // The customer's details come from CustomerInfoView by CID as a second
                        // data set.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM TempLedgerPrintWithCumulative WHERE UserSessionId=@UserSessionId;";
                        SqlDataSource2.SelectParameters.Add("UserSessionId", userSessionId);
                        SqlDataSource3.SelectCommand = @"SELECT * FROM CustomerInfoView WHERE CustomerId=@CustomerId;";
                        SqlDataSource3.SelectParameters.Add("CustomerId", customerId);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/CustomerLedgerReport.rdlc";
                        ReportViewer1.LocalReport.Refresh();
                    }
                    else if (reportType == "DF")
                    {
                        string formNumber = Request["FN"];
                        isLedgerReport = false;
                        // Demand and estimate forms are keyed by fiscal year and the FN form
                        // number.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM DemandFormView WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("FormNumber", formNumber);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/DemandForm.rdlc";
                    }
                    else if (reportType == "EF")
                    {
                        string formNumber = Request["FN"];
                        isLedgerReport = false;
                        SqlDataSource2.SelectCommand = @"SELECT * FROM EstimateFormView WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("FormNumber", formNumber);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/EstimateForm.rdlc";
                    }
                    else if (reportType == "PO")
                    {
                        string orderNumber = Request["PON"];
                        isLedgerReport = false;
                        // Purchase orders take their number from PON instead of FN.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PurchaseOrderView WHERE FiscalYearId=@FiscalYearId AND OrderNumber=@OrderNumber;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("OrderNumber", orderNumber);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/PurchaseOrderForm.rdlc";
                    }
                    else if (reportType == "PE")
                    {
                        // For this type, the FN value is used as the purchase record id.
                        string purchaseRecordId = Request["FN"];
                        isLedgerReport = false;
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PurchaseRecordsView WHERE PurchaseRecordId=@PurchaseRecordId;";
                        SqlDataSource2.SelectParameters.Add("PurchaseRecordId", purchaseRecordId);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/PurchaseRecordForm.rdlc";
                    }
                    else if (reportType == "MDF")
                    {
                        string formNumber = Request["FN"];
                        isLedgerReport = false;
                        // Both the demand form and its maintenance records skip rows marked
                        // IsDeleted, so deleted entries do not print.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM MaintenanceDemandFormFullView WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber AND IsDeleted=0;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("FormNumber", formNumber);

                        SqlDataSource3.SelectCommand = @"SELECT * FROM MaintenanceRecordView WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber AND IsDeleted=0;";
                        SqlDataSource3.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource3.SelectParameters.Add("FormNumber", formNumber);

                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/MaintenanceDemandForm.rdlc";
                    }
                    else if (reportType == "TR")
                    {
                        string tapRepairId = Request["TRID"];
                        // Prints the tap repair form for the single record named by TRID.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM TapRepairView WHERE TapRepairId=@TapRepairId;";
                        SqlDataSource2.SelectParameters.Add("TapRepairId", tapRepairId);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapRepairForm.rdlc";
                    }
                    else if (reportType == "PKF")
                    {
                        // This reads the same FYID key again, so the value matches the one read
                        // above.
                        fiscalYearId = Request["FYID"];
                        string pujikaranNumber = Request["FN"];
                        SqlDataSource2.SelectCommand = @"SELECT * FROM PujikaranRecordView WHERE FiscalYearId=@FiscalYearId AND PujikaranNumber=@PujikaranNumber;";
                        SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                        SqlDataSource2.SelectParameters.Add("PujikaranNumber", pujikaranNumber);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/PujikaranForm.rdlc";
                    }
                    else if (reportType == "OSL")
                    {
                        if (Request["USID"] != userSessionId)
                        {
                            MessageBoxClass.ShowErrorMessage("तपाईले प्रिन्ट गर्न खोज्नुभएको रिपोर्ट भेटिएन ।", false, "NP");
                            return;
                        }
                        string lapsedDays = Request["LD"];
                        string amountFrom = Request["AF"];
                        string amountTo = Request["AT"];
                        isLedgerReport = true;

                        // Outstanding letters come from TempOutstanding under the user's id,
                        // filtered by minimum lapsed days and an inclusive due-amount range. For
                        // example, LD=30, AF=100 and AT=500 keep rows with at least 30 lapsed days
                        // and a due amount from 100 to 500, ordered by MeterReadingHouseSN.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM TempOutstanding 
                                                                    WHERE UserSessionId=@UserSessionId AND LapsedDays >= @LapsedDays AND 
                                                                        DueAmount BETWEEN @AmountFrom AND @AmountTo 
                                                                    ORDER BY MeterReadingHouseSN;";
                        SqlDataSource2.SelectParameters.Add("UserSessionId", userSessionId);
                        SqlDataSource2.SelectParameters.Add("LapsedDays", lapsedDays);
                        SqlDataSource2.SelectParameters.Add("AmountFrom", amountFrom);
                        SqlDataSource2.SelectParameters.Add("AmountTo", amountTo);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/OutstandingLetter.rdlc";
                    }
                    else if (reportType == "LabReport")
                    {
                        string Id=Request["ID"];
                        // Prints the lab report for one sample, chosen by the ID value.
                        SqlDataSource2.SelectCommand = @"SELECT * FROM LabTestSampleWithReportView 
                                                                    WHERE LabTestSampleId=@LabTestSampleId;";
                        SqlDataSource2.SelectParameters.Add("LabTestSampleId", Id);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/WaterLab/LabTestReport.rdlc";
                    }
                    else
                    {
                        // An unknown FT code shows the not-found error and returns before the
                        // viewer is shown or OrganizationInfo is bound.
                        MessageBoxClass.ShowErrorMessage("तपाईले प्रिन्ट गर्न खोज्नुभएको रिपोर्ट भेटिएन ।", false, "NP");
                        return;
                    }

                    // Every report that reaches this point gets the organisation details through
                    // SqlDataSource1.
                    SqlDataSource1.SelectCommand = @"SELECT * FROM OrganizationInfo;";
                    ReportViewer1.Visible = true;

                    // Ledger reports (CL and OSL) always show the ReportViewer toolbar and hide
                    // PrintButton and its separator. Other reports show the viewer toolbar only
                    // when IsBrowserIE returns true, and hide it otherwise.
                    if (isLedgerReport)
                    {
                        ReportViewer1.ShowToolBar = true;
                        PrintButton.Hidden = true;
                        ToolbarSeparator.Hidden = true;
                    }
                    else
                    {
                        if (IsBrowserIE())
                        {
                            ReportViewer1.ShowToolBar = true;
                        }
                        else
                        {
                            ReportViewer1.ShowToolBar = false;
                        }
                    }

                    PrintButton.Focus();
                }
            }
        }

        protected bool IsBrowserIE()
        {
            // Returns true only when Request.Browser.Browser is exactly "IE". string.Equals is
            // ordinal and case-sensitive, so any other name or casing gives false.
            var browser = Request.Browser;
            var browserType = browser.Browser;

            if (browserType.Equals("IE"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
