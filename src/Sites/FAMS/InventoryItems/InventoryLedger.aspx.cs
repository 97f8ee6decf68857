/*
 * Builds a stock ledger for one inventory item over a date range inside a fiscal year, and exports
 * the grid's rows to Excel or PDF. On a search, the user's rows in two temporary tables are
 * cleared. An opening row is written that holds the year's opening balance plus every movement
 * before the from date, followed by one row per purchase, demand and estimate in the range, all
 * through InsertIntoTempTable inside one SQL transaction. A single INSERT...SELECT then copies
 * those rows, with running quantity and amount balances, into the cumulative table, which the
 * grid's data source reads filtered by the session's user id. The export handlers work from grid
 * data posted as JSON in a hidden field, not from the database.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using System.Xml.Xsl;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class InventoryLedger : BasePageClass
    {
        #region "Form Events"
        //*************************************************************************
        //This is the Page Load Event
        //*************************************************************************
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request for the page; later postbacks and direct events keep
            // the hidden field and the date boxes as the user left them.
            if (!IsPostBack)
            {
                // The user id from the session is kept in a hidden field so the page has it on the
                // client; the server-side queries below still read Session["UserId"] directly.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                //...clear the temporary data of the user if user leaves the form without log out...
                DatabaseOperationClass.ClearTempTable("TempStockLedgers", LoggedUserIdHiddenField.Value.ToString());
                // Both temporary tables are keyed by the user id, so clearing here removes rows
                // left from an earlier visit and lets a new search start empty.
                DatabaseOperationClass.ClearTempTable("TempStockLedgerWithCumulative", LoggedUserIdHiddenField.Value.ToString());

                // An empty id is passed because no fiscal year is chosen yet; the date boxes are
                // filled only for the parts of the returned range that are not empty strings.
                LoadFiscalYearDateRange("");
            }
        }
        //*************************************************************************

        //*************************************************************************
        //This is the FiscalYearComboBox Select event
        //*************************************************************************
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // The selected item's Value is the fiscal year id, so choosing a year resets the from
            // and to date boxes to that year's first and last dates.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }
        //*************************************************************************

        //*************************************************************************
        //This is the PrintPreviewButton Click Event
        //*************************************************************************
        protected void PrintPreviewButton_Click(object sender, DirectEventArgs e)
        {
            // The preview page gets the fiscal year and stock item as their display texts, not
            // their ids.
            Response.Redirect(string.Format("~/Sites/Accounts/LedgerAccountsPreview.aspx?RT=IL&FY={0}&RN={1}", FiscalYearComboBox.SelectedItem.Text, StockItemsComboBox.SelectedItem.Text));
        }
        //*************************************************************************

        //*************************************************************************
        //This is the Export To Excel File button click event
        //*************************************************************************
        protected void ToExcel(object sender, EventArgs e)
        {
            // The download is named after the selected stock item's text, so a blank selection
            // gives a file named just ".xls".
            string strFileName = String.Empty;

            strFileName = StockItemsComboBox.SelectedItem.Text;

            // The hidden field holds the grid's rows as JSON, posted from the client; the export
            // uses what the grid shows, not a fresh query.
            string strJson = FormatTypeHiddenField.Value.ToString();

            // StoreSubmitDataEventArgs turns the posted JSON into an XML node, which is what the
            // XSL transform below needs as input.
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(strJson, null);
            XmlNode xml = eSubmit.Xml;

            // Clearing first drops any page output already buffered, so the response body holds
            // only the transformed spreadsheet.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            // The attachment disposition makes the browser save the response as a file rather than
            // show it.
            Response.AddHeader("Content-Disposition", "attachment; filename=" + strFileName + ".xls");

            XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();
            // The stylesheet path is mapped from the site root, so the file must sit at that path
            // under the application's web root.
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            // The transform writes straight into the response stream; nothing is buffered in
            // memory first.
            xtExcel.Transform(xml, null, Response.OutputStream);

            // Ending the response stops further page processing, so no page markup is appended
            // after the spreadsheet data.
            Response.End();
        }
        //*************************************************************************

        //*************************************************************************
        //This is the Export To PDF File button click event
        //*************************************************************************
        protected void ToPdf(object sender, EventArgs e)
        {
            string strFileName = String.Empty;

            strFileName = StockItemsComboBox.SelectedItem.Text;

            // The PDF is built in memory and copied to the response only after the document is
            // closed, so a failure part way leaves the response untouched.
            MemoryStream m = new MemoryStream();
            // A4 rotated gives a landscape page, which leaves room for the ledger's many columns;
            // each margin is 10 points.
            Document document = new Document(PageSize.A4.Rotate(), 10, 10, 10, 10);
            PdfWriter writer = PdfWriter.GetInstance(document, m);

            DataSet objData = null;

            string strJson = FormatTypeHiddenField.Value.ToString();

            //...convert the Json into Xml...
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(strJson, null);
            XmlNode xml = eSubmit.Xml;

            // When the posted JSON yields no XML, nothing is written to the response and the
            // method simply returns.
            if (xml != null)
            {
                // The node's outer XML is read back as an element fragment so DataSet.ReadXml can
                // infer tables and columns from the row elements.
                XmlTextReader reader = new XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);

                objData = new DataSet();
                // InferSchema makes every inferred column a string-typed column named after its
                // XML element, so cell text is taken as posted.
                objData.ReadXml(reader, XmlReadMode.InferSchema);
                // No inferred table means no rows were posted; the method returns before opening
                // the document, so no file is sent.
                if (objData.Tables.Count == 0) return;
                // Only the first inferred table is used; its column count fixes the PDF table
                // width, e.g. 8 columns give an 8-cell row.
                int iColumns = objData.Tables[0].Columns.Count;
                PdfPTable table = new PdfPTable(iColumns);
                table.DefaultCell.Padding = 4;
                table.WidthPercentage = 100;
                table.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                table.DefaultCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                // Marking the first row as a header row makes iTextSharp repeat the column names
                // at the top of each page the table spans.
                table.HeaderRows = 1;

                table.DefaultCell.BorderWidth = 1;
                table.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                table.DefaultCell.BackgroundColor = new iTextSharp.text.BaseColor(255, 255, 255);

                //...write heading...
                for (int col = 0; col <= iColumns - 1; col++)
                {
                    // Column names come from the inferred XML element names, so the heading shows
                    // the grid's field names, not display captions.
                    table.AddCell(new iTextSharp.text.Phrase(objData.Tables[0].Columns[col].ColumnName, FontFactory.GetFont("Tahoma", 10, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));
                }

                //...write data...
                foreach (DataRow aRow in objData.Tables[0].Rows)
                {
                    //...write content...
                    for (int col = 0; col <= iColumns - 1; col++)
                    {
                        // A cell copies DefaultCell's style when AddCell is called, so each data
                        // cell gets this border colour.
                        table.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                        table.AddCell(new iTextSharp.text.Phrase(aRow[col].ToString(), FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                    }
                }

                // The document is opened only after the table is fully built; content can be added
                // only between Open and Close.
                document.Open();

                //...phrase to give line gap in pdfm...
                document.Add(new Phrase(Environment.NewLine));

                //...phrase to give line gap in pdfm...
                document.Add(new Phrase(Environment.NewLine));

                //...REPORT TITLE
                document.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));

                //...the report detail...
                document.Add(table);

                //...line gap...
                document.Add(new Phrase(Environment.NewLine));

                //...footer...
                document.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase("Powered By: IxtaBex (R) - Account Management System | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));

                //...close the document...
                document.Close();

                //...export to the browser...
                Response.ContentType = "application/pdf";
                // These headers tell the browser to save the bytes as a PDF named after the stock
                // item.
                Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + strFileName + ".pdf");
                // MemoryStream.ToArray returns the whole contents even after the stream has been
                // closed, so reading it after document.Close is valid.
                byte[] pdfBytes = m.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                // The stream is flushed and closed so the client gets the complete file in this
                // response.
                Response.OutputStream.Close();
            }
        }
        //*************************************************************************

        //*************************************************************************
        //This is the SearchButton Click Event
        //*************************************************************************
        protected void SearchButton_Click(object sender, DirectEventArgs e)
        {
            //...clear the temporary data of the user...
            DatabaseOperationClass.ClearTempTable("TempStockLedgers", Session["UserId"].ToString());
            // Clearing both tables first means the rows written below are the only ones this user
            // has, since every later query filters by the user id.
            DatabaseOperationClass.ClearTempTable("TempStockLedgerWithCumulative", Session["UserId"].ToString());

            DateTime dtFiscalYearStartDateAD;
            DateTime dtTempEntryDate;

            string strCommand;
            string strStockItemID;
            string strStockItemName;
            string strParentStockItemName;
            string strUnitName;
            string strTempDateAD;
            string strTempDateBS;
            string strTempEntryDate;
            string strTempParticulars;
            string strDescription;

            string strDateFrom;
            string strDateTo;
            string strTempVoucherNumber;

            double dblOpeningQuantity;
            double dblOpeningAmount;
            double dblTempQuantity;
            double dblTempRate;
            double dblTempAmount;

            Int32 intFiscalYearId;

            string strFiscalYearName = string.Empty;
            // The connection string is read by name from the application configuration; a missing
            // entry makes this line throw before any check runs.
            string strConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            SqlTransaction objSQLTransaction;

            //...change the title of the panel to the selected stock item name...
            GridPanel1.Title = StockItemsComboBox.SelectedItem.Text;

            // An empty fiscal year text stops the search with a warning; the grid title set just
            // above has already changed by then.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !");
            }
            else
            {
                //...get the fiscal year id...
                intFiscalYearId = System.Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);

                //...get the fiscal year - string format eg 2069/2070...
                strFiscalYearName = DataExtractionClass.GetFiscalYearName(intFiscalYearId.ToString());

                // The year's start date in AD becomes both the date and the sort date of the
                // opening row, placing it ahead of the year's movements.
                dtFiscalYearStartDateAD = DataExtractionClass.GetFiscalYearStartDateAD(FiscalYearComboBox.SelectedItem.Value);
                // The year's start date in BS is passed as the opening row's BS date, so that row
                // shows the year's first day.
                strDescription = DataExtractionClass.GetFiscalYearStartDateBS(FiscalYearComboBox.SelectedItem.Value);

                //...check date from...
                strDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                // ConvertToEnglishDate returns an empty string for a BS day, month and year that
                // do not form a valid date; that case stops the search here.
                if (strDateFrom == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                }
                else if (!DataExtractionClass.IsinValidDateRange(System.Convert.ToDateTime(strDateFrom), FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                }
                else
                {
                    //...check date to...
                    strDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                    // The to date goes through the same two checks as the from date: it must
                    // convert, and it must lie within the selected fiscal year.
                    if (strDateTo == "")
                    {
                        MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    }
                    else if (!DataExtractionClass.IsinValidDateRange(System.Convert.ToDateTime(strDateTo), FiscalYearComboBox.SelectedItem.Value))
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    }
                    else if (StockItemsComboBox.SelectedItem.Text == "")
                    {
                        // A stock item must be chosen, since every query below is filtered by its
                        // id.
                        MessageBoxClass.ShowStockItemsEmptyMessage();
                    }
                    else
                    {
                        // Each check passed only when control reaches here; the failing branches
                        // above show a message and write nothing.
                        using (SqlConnection con = new SqlConnection(strConnectionString))
                        {
                            // All commands below share this connection and the transaction begun
                            // next, so the later cumulative insert can read the temporary rows
                            // before they are committed.
                            con.Open();

                            //...transaction starts here...
                            objSQLTransaction = con.BeginTransaction();

                            //************ 
                            //OPENING QUANTITY
                            //... the data to be pulled out:
                            //. stock item id
                            //. unit full name
                            //. opening quantity
                            //. open amount
                            //. opening date							
                            //************
                            strCommand = "SELECT StockItemId, StockItemName, ParentStockItemName, UnitFullName, " +
                                        "OpeningQuantity, TotalAmount, EntryDate " +
                                    "FROM StockItemsOBView " +
                                        "WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND " +
                                            "ItemType=1 AND IsActive=1;";

                            // The opening query reads the item's balance as recorded for the year,
                            // limited to rows with ItemType 1 and IsActive 1.
                            using (SqlCommand myCommand = new SqlCommand(strCommand, con, objSQLTransaction))
                            {
                                //...passing the parameter in the query...
                                //..this will prevent the sql injection attack & handle the single code in the sql statement...
                                myCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                // The stock item id comes from the combo's Value and the fiscal
                                // year id from the fiscal year combo's Value, both sent as
                                // parameters.
                                myCommand.Parameters.AddWithValue("@StockItemId", StockItemsComboBox.SelectedItem.Value);

                                using (SqlDataAdapter adapter = new SqlDataAdapter(myCommand))
                                using (DataTable dtOpeningQuantity = new DataTable())
                                {
                                    // When several opening rows match, only the first one is used
                                    // below.
                                    adapter.Fill(dtOpeningQuantity);
                                    // With no opening row the whole ledger build is skipped: no
                                    // opening, purchase, demand or estimate rows are written for
                                    // this item.
                                    if (dtOpeningQuantity.Rows.Count > 0)
                                    {
                                        //...get the stock item id...
                                        strStockItemID = dtOpeningQuantity.Rows[0]["StockItemId"].ToString();

                                        //...get the stock name...
                                        strStockItemName = dtOpeningQuantity.Rows[0]["StockItemName"].ToString();

                                        //...get the parent stock item name...
                                        strParentStockItemName = dtOpeningQuantity.Rows[0]["ParentStockItemName"].ToString();

                                        //...get the full unit name...
                                        strUnitName = dtOpeningQuantity.Rows[0]["UnitFullName"].ToString();

                                        //...get the opening quantity...
                                        dblOpeningQuantity = System.Convert.ToDouble(dtOpeningQuantity.Rows[0]["OpeningQuantity"]);

                                        //...get the opening amount...
                                        dblOpeningAmount = System.Convert.ToDouble(dtOpeningQuantity.Rows[0]["TotalAmount"]);

                                        //...get the entry date...
                                        strTempEntryDate = System.Convert.ToString(dtOpeningQuantity.Rows[0]["EntryDate"]);

                                        // Movements from the year's start up to the day before the
                                        // from date are carried into the opening row, so the running
                                        // balances start from the stock held on the from date.
                                        strCommand = "SELECT " +
                                                "(SELECT ISNULL(SUM(Quantity), 0) FROM PurchaseRecordsView WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND DateAD < @DateFrom) - " +
                                                "(SELECT ISNULL(SUM(Quantity), 0) FROM DemandFormView WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND ItemUsageId<>3 AND DateAD < @DateFrom) - " +
                                                "(SELECT ISNULL(SUM(Quantity), 0) FROM EstimateFormView WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND DateAD < @DateFrom) AS Quantity, " +
                                                "(SELECT ISNULL(SUM(Quantity * Rate), 0) FROM PurchaseRecordsView WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND DateAD < @DateFrom) - " +
                                                "(SELECT ISNULL(SUM(Amount), 0) FROM DemandFormView WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND ItemUsageId<>3 AND DateAD < @DateFrom) - " +
                                                "(SELECT ISNULL(SUM(Amount), 0) FROM EstimateFormView WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND DateAD < @DateFrom) AS Amount;";
                                        // The carry-forward uses the same three sources and
                                        // filters as the listing below, but with DateAD <
                                        // @DateFrom. Purchases add and demands and estimates
                                        // subtract, e.g. opening 100, purchases 20 and demands 5
                                        // before the from date give an opening of 115.
                                        using (SqlCommand myEarlierCommand = new SqlCommand(strCommand, con, objSQLTransaction))
                                        {
                                            myEarlierCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                            // The id read from the opening row is used from here
                                            // on; it equals the combo's value that row was
                                            // filtered by.
                                            myEarlierCommand.Parameters.AddWithValue("@StockItemId", strStockItemID);
                                            myEarlierCommand.Parameters.AddWithValue("@DateFrom", strDateFrom);

                                            using (SqlDataAdapter earlierAdapter = new SqlDataAdapter(myEarlierCommand))
                                            using (DataTable dtEarlier = new DataTable())
                                            {
                                                earlierAdapter.Fill(dtEarlier);
                                                // A SELECT without FROM always returns exactly one
                                                // row, and ISNULL turns an empty sum into 0, so
                                                // Rows[0] is always present here.
                                                dblOpeningQuantity += System.Convert.ToDouble(dtEarlier.Rows[0]["Quantity"]);
                                                dblOpeningAmount += System.Convert.ToDouble(dtEarlier.Rows[0]["Amount"]);
                                            }
                                        }

                                        // This fixed text labels the opening row in the
                                        // Particulars column.
                                        strTempParticulars = "अल्या";

                                        //...write the opening balance to the temporary table...
                                        if (!InsertIntoTempTable(con, objSQLTransaction, dtFiscalYearStartDateAD.ToShortDateString(), strDescription, 
                                            strParentStockItemName, strStockItemName, strTempParticulars, strUnitName, 
                                            dblOpeningQuantity, dblOpeningAmount, 0, 0, 
                                            0, 0, dtFiscalYearStartDateAD))
                                        {
                                            // A failed insert has already shown the SQL error;
                                            // rolling back discards any rows this search wrote,
                                            // and returning leaves the grid unbound.
                                            objSQLTransaction.Rollback();
                                            return;
                                        }

                                        //************
                                        //TRANSACTION DETAILS
                                        //************
                                        //...first get the PURCHASE...
                                        strCommand = "SELECT DateBS, " +
                                                    "DateAD, PurchaseType, PurchaseNumber, BillNumber, " +
                                                    "SupplierName, Quantity, Rate, EntryDate " +
                                                "FROM PurchaseRecordsView " +
                                                    "WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND " +
                                                        "DateAD BETWEEN @DateFrom AND @DateTo;";

                                        // BETWEEN includes both ends, so movements on the from
                                        // date and on the to date are listed, while the
                                        // carry-forward above stopped just before the from date.
                                        using (SqlCommand myPurchaseCommand = new SqlCommand(strCommand, con, objSQLTransaction))
                                        {
                                            //...passing the parameter in the query...
                                            //..this will prevent the sql injection attack & handle the single code in the sql statement...
                                            myPurchaseCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                            myPurchaseCommand.Parameters.AddWithValue("@StockItemId", strStockItemID);
                                            myPurchaseCommand.Parameters.AddWithValue("@DateFrom", strDateFrom);
                                            myPurchaseCommand.Parameters.AddWithValue("@DateTo", strDateTo);

                                            using (SqlDataAdapter purchaseAdapter = new SqlDataAdapter(myPurchaseCommand))
                                            using (DataTable dtSearch = new DataTable())
                                            {
                                                // Purchase rows fill the purchased columns and pass
                                                // zeros for opening and expenses, so each row adds
                                                // only to its own side of the balance.
                                                purchaseAdapter.Fill(dtSearch);
                                                if (dtSearch.Rows.Count > 0)
                                                {
                                                    for (int intIndex = 0; intIndex < dtSearch.Rows.Count; intIndex++)
                                                    {
                                                        strTempDateBS = System.Convert.ToString(dtSearch.Rows[intIndex]["DateBS"]);
                                                        strTempDateAD = System.Convert.ToString(dtSearch.Rows[intIndex]["DateAD"]);
                                                        strTempVoucherNumber = System.Convert.ToString(dtSearch.Rows[intIndex]["PurchaseNumber"]);
                                                        strTempParticulars = "खरिद";
                                                        dblTempQuantity = System.Convert.ToDouble(dtSearch.Rows[intIndex]["Quantity"]);
                                                        dblTempRate = System.Convert.ToDouble(dtSearch.Rows[intIndex]["Rate"]);
                                                        // The entry date is passed as the sort key
                                                        // EntryDateSort, which orders movements that share
                                                        // the same DateAD.
                                                        dtTempEntryDate = System.Convert.ToDateTime(dtSearch.Rows[intIndex]["EntryDate"]);

                                                        //...get amoun by computing qty * rate...
                                                        dblTempAmount = dblTempQuantity * dblTempRate;

                                                        //...write the purchase to the temporary table...
                                                        if (!InsertIntoTempTable(con, objSQLTransaction, strTempDateAD, strTempDateBS, 
                                                            strParentStockItemName, strStockItemName, strTempParticulars, strUnitName, 
                                                            0, 0, dblTempQuantity, dblTempAmount, 
                                                            0, 0, dtTempEntryDate))
                                                        {
                                                            objSQLTransaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        //...get the stock expenses...
                                        strCommand = "SELECT DateBS, DateAD, UsageName, FormNumber, StaffName, Quantity, Amount, EntryDate " +
                                                    "FROM DemandFormView " +
                                                        "WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND " +
                                                            "ItemUsageId<>3 AND " +
                                                            "DateAD BETWEEN @DateFrom AND @DateTo;";
                                        using (SqlCommand myDemandCommand = new SqlCommand(strCommand, con, objSQLTransaction))
                                        {
                                            //...passing the parameter in the query...
                                            //..this will prevent the sql injection attack & handle the single code in the sql statement...
                                            myDemandCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                            myDemandCommand.Parameters.AddWithValue("@StockItemId", strStockItemID);
                                            myDemandCommand.Parameters.AddWithValue("@DateFrom", strDateFrom);
                                            myDemandCommand.Parameters.AddWithValue("@DateTo", strDateTo);

                                            using (SqlDataAdapter demandAdapter = new SqlDataAdapter(myDemandCommand))
                                            using (DataTable dtSearch = new DataTable())
                                            {
                                                // Demand rows with ItemUsageId 3 are left out here,
                                                // just as they are in the carry-forward, so the
                                                // listing and the opening agree.
                                                demandAdapter.Fill(dtSearch);
                                                if (dtSearch.Rows.Count > 0)
                                                {
                                                    for (int intIndex = 0; intIndex < dtSearch.Rows.Count; intIndex++)
                                                    {
                                                        strTempDateBS = System.Convert.ToString(dtSearch.Rows[intIndex]["DateBS"]);
                                                        strTempDateAD = System.Convert.ToString(dtSearch.Rows[intIndex]["DateAD"]);
                                                        strTempVoucherNumber = System.Convert.ToString(dtSearch.Rows[intIndex]["FormNumber"]);
                                                        strTempParticulars = System.Convert.ToString(dtSearch.Rows[intIndex]["UsageName"]);

                                                        //...display the form number also...
                                                        strTempParticulars = String.Format("{0} | मा.फा.नं. {1}", strTempParticulars, strTempVoucherNumber);

                                                        // Unlike purchases, a demand's amount is read as
                                                        // stored rather than worked out from quantity times
                                                        // rate, matching the SUM(Amount) in the
                                                        // carry-forward.
                                                        dblTempQuantity = System.Convert.ToDouble(dtSearch.Rows[intIndex]["Quantity"]);
                                                        dblTempAmount = System.Convert.ToDouble(dtSearch.Rows[intIndex]["Amount"]);
                                                        dtTempEntryDate = System.Convert.ToDateTime(dtSearch.Rows[intIndex]["EntryDate"]);

                                                        //...write the expense to the temporary table...
                                                        if (!InsertIntoTempTable(con, objSQLTransaction, strTempDateAD, strTempDateBS, 
                                                            strParentStockItemName, strStockItemName, strTempParticulars, strUnitName, 
                                                            0, 0, 0, 0, 
                                                            dblTempQuantity, dblTempAmount, dtTempEntryDate))
                                                        {
                                                            objSQLTransaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        //...get the estimate...
                                        strCommand = "SELECT DateBS, DateAD, FormNumber, CustomerCode, CustomerName, Quantity, Amount, EntryDate " +
                                            "FROM EstimateFormView " +
                                                "WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND " +
                                                    "DateAD BETWEEN @DateFrom AND @DateTo;";
                                        using (SqlCommand myEstimateCommand = new SqlCommand(strCommand, con, objSQLTransaction))
                                        {
                                            //...passing the parameter in the query...
                                            //..this will prevent the sql injection attack & handle the single code in the sql statement...
                                            myEstimateCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                            myEstimateCommand.Parameters.AddWithValue("@StockItemId", strStockItemID);
                                            myEstimateCommand.Parameters.AddWithValue("@DateFrom", strDateFrom);
                                            myEstimateCommand.Parameters.AddWithValue("@DateTo", strDateTo);

                                            using (SqlDataAdapter estimateAdapter = new SqlDataAdapter(myEstimateCommand))
                                            using (DataTable dtSearch = new DataTable())
                                            {
                                                // Estimates are written as expenses in the same way
                                                // as demands, with their particulars built from the
                                                // customer code, customer name and form number.
                                                estimateAdapter.Fill(dtSearch);
                                                if (dtSearch.Rows.Count > 0)
                                                {
                                                    for (int intIndex = 0; intIndex < dtSearch.Rows.Count; intIndex++)
                                                    {
                                                        strTempDateBS = System.Convert.ToString(dtSearch.Rows[intIndex]["DateBS"]);
                                                        strTempDateAD = System.Convert.ToString(dtSearch.Rows[intIndex]["DateAD"]);
                                                        strTempVoucherNumber = System.Convert.ToString(dtSearch.Rows[intIndex]["FormNumber"]);

                                                        //..code the customer code and name with the ईष्टिमेट फारम: prefix
                                                        strTempParticulars = "ईष्टिमेट फारम: " + "(" + System.Convert.ToString(dtSearch.Rows[intIndex]["CustomerCode"]) + ") " +
                                                            System.Convert.ToString(dtSearch.Rows[intIndex]["CustomerName"]);

                                                        //...display the form number also...
                                                        strTempParticulars = String.Format("{0} | ई.फा.नं. {1}", strTempParticulars, strTempVoucherNumber);

                                                        // For form number 12 and a customer with code C1 and
                                                        // name X, the particulars read the estimate prefix,
                                                        // "(C1) X", then the separator and 12.
                                                        dblTempQuantity = System.Convert.ToDouble(dtSearch.Rows[intIndex]["Quantity"]);
                                                        dblTempAmount = System.Convert.ToDouble(dtSearch.Rows[intIndex]["Amount"]);
                                                        dtTempEntryDate = System.Convert.ToDateTime(dtSearch.Rows[intIndex]["EntryDate"]);

                                                        //...write the estimate to the temporary table...
                                                        if (!InsertIntoTempTable(con, objSQLTransaction, strTempDateAD, strTempDateBS, 
                                                            strParentStockItemName, strStockItemName, strTempParticulars, strUnitName, 
                                                            0, 0, 0, 0, 
                                                            dblTempQuantity, dblTempAmount, dtTempEntryDate))
                                                        {
                                                            objSQLTransaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //...there are no opening data for the stock item...
                                        dblOpeningQuantity = 0;
                                        // These zeros are set on the path where nothing was
                                        // written to the temporary table for this item.
                                        dblOpeningAmount = 0;
                                    }
                                }
                            }

                            //************
                            //CALCULATE THE CUMULATIVE BALANCE
                            //************ 
                            strCommand = "INSERT INTO TempStockLedgerWithCumulative(UserSessionId, SN, DateBS, " +
                                                    "Particulars, UnitName, PurchasedQuantity, PurchasedAmount, " +
                                                    "ExpensesQuantity, ExpensesAmount, " +
                                                    "CumulativeBalanceQuantity, CumulativeBalanceAmount) " +
                                            "SELECT @UserSessionId, SN, DateBS, Particulars, UnitName, " +
                                                "PurchasedQuantity, ROUND(PurchasedAmount,2) AS PurchasedAmount, " +
                                                "ExpensesQuantity, ROUND(ExpensesAmount,2) AS ExpensesAmount, " +
                                                "(SELECT SUM(ROUND(OpeningQuantity,2) + ROUND(PurchasedQuantity,2) - ROUND(ExpensesQuantity,2)) " +
	                                                "FROM TempStockLedgerView T2 " +
	                                                    "WHERE T2.SN <= T1.SN AND UserSessionId=@UserSessionId) AS CumulativeBalanceQuantity, " +
                                                "(SELECT (SUM(ROUND(OpeningAmount,2) + ROUND(PurchasedAmount,2) - ROUND(ExpensesAmount,2))) " +
	                                                "FROM TempStockLedgerView T2 " +
	                                                    "WHERE T2.SN <= T1.SN AND UserSessionId=@UserSessionId) AS CumulativeBalanceAmount " +
                                                "FROM TempStockLedgerView T1 " +
                                            "WHERE UserSessionId=@UserSessionId " +
                                            "ORDER BY DateAD, EntryDateSort;";
                            // The running balance for each row sums rounded opening plus purchased
                            // minus expensed values over all of this user's rows whose SN is not
                            // greater. Opening 10, purchase 5, then demand 3 give 10, 15 and 12.
                            using (SqlCommand myCommand = new SqlCommand(strCommand, con, objSQLTransaction))
                            {
                                // The same user id scopes the inserted rows and both correlated
                                // subqueries, so other users' rows never enter a balance.
                                myCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                try
                                {
                                    // Runs inside the open transaction, so it sees the uncommitted
                                    // rows written by InsertIntoTempTable above.
                                    myCommand.ExecuteNonQuery();
                                }
                                catch (SqlException SQLException)
                                {
                                    MessageBoxClass.ShowErrorMessage(SQLException.Message, false, "NP");
                                    // A failure here rolls back the opening and movement rows too,
                                    // so neither temporary table keeps a partial ledger from this
                                    // search.
                                    objSQLTransaction.Rollback();
                                    return;
                                }                                
                            }

                            // Committing makes the rows visible to the data source below, which
                            // reads over its own connection.
                            objSQLTransaction.Commit();

                            con.Close();
                            con.Dispose();

                            //...bind the ledger data of the user to the grid...
                            SqlDataSource1.SelectCommand = "SELECT * FROM TempStockLedgerWithCumulative\r\n                                                                        WHERE UserSessionId=@UserSessionId\r\n                                                                    ORDER BY SN;";
                            // Parameters are cleared before adding, so a repeated search does not
                            // add a second UserSessionId parameter.
                            SqlDataSource1.SelectParameters.Clear();
                            SqlDataSource1.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());

                            // Binding the store makes the grid requery the data source, which
                            // returns this user's cumulative rows in SN order.
                            Store1.DataBind();
                        }
                    }
                }
            }
        }
        //*************************************************************************

        //********************************************************
        //This function will write the subject ledger details into the
        //temp table for creating the report for the ledger accounts
        //********************************************************
        protected Boolean InsertIntoTempTable(SqlConnection con, SqlTransaction tran, string dateAD, string dateBS, 
            string parentStockItemName, string itemName, string particulars, string unitName, 
            double openingQuantity, double openingAmount, double purchasedQuantity, double purchasedAmount, 
            double expensesQuantity, double expensesAmount, 
            DateTime entryDate)
        {
            // Writes one ledger row for the current user, tagged with the fiscal year's display
            // name; the caller decides which quantity and amount pair carries the values and
            // passes zeros for the rest.
            string strCommand = "INSERT INTO TempStockLedgers(UserSessionId, FiscalYearName, DateAD, DateBS, \r\n                            ParentStockItemName, StockItemName, Particulars, UnitName, \r\n                            OpeningQuantity, OpeningAmount, PurchasedQuantity, PurchasedAmount, \r\n                            ExpensesQuantity, ExpensesAmount, EntryDateSort)\r\n                    SELECT @UserSessionId, @FiscalYearName, @DateAD, @DateBS, \r\n                            @ParentStockItemName, @StockItemName, @Particulars, @UnitName, \r\n                            @OpeningQuantity, @OpeningAmount, @PurchasedQuantity, @PurchasedAmount, \r\n                            @ExpensesQuantity, @ExpensesAmount, @EntryDateSort;";

            // The command joins the caller's transaction, so a later rollback removes this row as
            // well.
            using (SqlCommand myCommand = new SqlCommand(strCommand, con, tran))
            {
                //...passing the parameter in the query...
                //..this will prevent the sql injection attack & handle the single code in the sql statement...
                myCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                // The fiscal year name comes from the combo's current text, not from a parameter,
                // so this method depends on the page's selection.
                myCommand.Parameters.AddWithValue("@FiscalYearName", FiscalYearComboBox.SelectedItem.Text);
                myCommand.Parameters.AddWithValue("@DateAD", dateAD);
                myCommand.Parameters.AddWithValue("@DateBS", dateBS);
                myCommand.Parameters.AddWithValue("@ParentStockItemName", parentStockItemName);
                myCommand.Parameters.AddWithValue("@StockItemName", itemName);
                myCommand.Parameters.AddWithValue("@Particulars", particulars);
                myCommand.Parameters.AddWithValue("@UnitName", unitName);
                myCommand.Parameters.AddWithValue("@OpeningQuantity", openingQuantity);
                myCommand.Parameters.AddWithValue("@OpeningAmount", openingAmount);
                myCommand.Parameters.AddWithValue("@PurchasedQuantity", purchasedQuantity);
                myCommand.Parameters.AddWithValue("@PurchasedAmount", purchasedAmount);
                myCommand.Parameters.AddWithValue("@ExpensesQuantity", expensesQuantity);
                myCommand.Parameters.AddWithValue("@ExpensesAmount", expensesAmount);
                // The entry date is stored as EntryDateSort, which is used to order rows that
                // share the same DateAD.
                myCommand.Parameters.AddWithValue("@EntryDateSort", entryDate);
                try
                {
                    // True tells the caller the row was written, so it may go on to the next one.
                    myCommand.ExecuteNonQuery();
                    return true;
                }
                catch (SqlException objException)
                {
                    // Only SqlException is caught; the error is shown and false is returned,
                    // leaving the caller to roll back. Other exceptions reach the caller
                    // unhandled.
                    MessageBoxClass.ShowErrorMessage(objException.Message, false, "NP");
                    return false;
                }
            }
        }
        //********************************************************

        //*************************************************************************
        //This is the LoadFiscalYearDateRange method.This will load the date range
        //based on the selected fiscal year
        //*************************************************************************
        protected void LoadFiscalYearDateRange(String fiscalYearId)
        {
            // The helper returns the range as a pair of BS date strings, start first and end
            // second, each split on '/' into year, month and day.
            String[] strNepaliDate = new String[3];
            String[] strNepaliFiscalYearDate = new String[3];
            String[] strNepaliFiscalYear = new String[2];

            //...get the fiscal year - single string format eg 2069/01/06|2069/12/30...
            strNepaliFiscalYear = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // An empty start date leaves the from boxes as they were, so a missing year does not
            // blank what is already shown.
            if (strNepaliFiscalYear[0] != "")
            {
                //...split the date in double array "/" seperator - dd/mm/yyyy eg 2069/01/06...
                strNepaliFiscalYearDate = strNepaliFiscalYear[0].Split(new char[] { '/' }, 3);

                // Splitting "2070/04/01" with a limit of 3 gives "2070", "04" and "01", which go
                // to the year, month and day boxes in that order.
                NepaliDateBSYearFrom.Text = strNepaliFiscalYearDate[0];
                NepaliDateBSMonthFrom.Text = strNepaliFiscalYearDate[1];
                NepaliDateBSDateFrom.Text = strNepaliFiscalYearDate[2];

            }

            // The end date is handled the same way, independently of the start; either one can be
            // filled while the other is skipped.
            if (strNepaliFiscalYear[1] != "")
            {
                //...split the date in double array "/" seperator - dd/mm/yyyy eg 2069/12/30...
                strNepaliFiscalYearDate = strNepaliFiscalYear[1].Split(new char[] { '/' }, 3);

                // These boxes are what SearchButton_Click later converts with ConvertToEnglishDate
                // and checks against the fiscal year.
                NepaliDateBSYearTo.Text = strNepaliFiscalYearDate[0];
                NepaliDateBSMonthTo.Text = strNepaliFiscalYearDate[1];
                NepaliDateBSDateTo.Text = strNepaliFiscalYearDate[2];
            }
        }
        //*************************************************************************
        #endregion
    }
}
