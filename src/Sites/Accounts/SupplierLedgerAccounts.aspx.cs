/*
 * Builds a supplier ledger report for a chosen fiscal year and Nepali date range. It reads journal
 * vouchers, works out bill, VAT, deposited VAT, net and TDS amounts for each row, and writes them
 * into a temp table keyed by the user's session id. The grid store is then bound to that table.
 * The first load and every search clear this user's temp rows, and the date fields are filled from
 * the fiscal year's range. The export handlers turn grid data posted in a hidden field into an
 * Excel or PDF download, and voucher detail opens in a window built from hidden-field values.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Data.OleDb;
using System.Xml;
using System.Xml.Xsl;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Accounts
{
    public partial class SupplierLedgerAccounts : BasePageClass
    {
        /// <summary>
        /// Runs its setup only on the first GET, not on DirectEvent postbacks. Session["UserId"]
        /// must be set, or ToString throws before anything else runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Removes rows left from an earlier report by this user, so the grid does not show
                // stale data before the first search.
                DatabaseOperationClass.ClearTempTable("TempSuppliersReport", LoggedUserIdHiddenField.Value.ToString());

                // Passes an empty id rather than a selected one, so the starting date range is
                // whatever GetFiscalYearDateBSRange returns for "".
                LoadFiscalYearDateRange("");
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Overwrites any dates the user typed with the newly selected fiscal year's range.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        protected void ShowVoucherDetailButton_Click(object sender, DirectEventArgs e)
        {
            // Relies on SelectedDataIdHiddenField already holding the chosen voucher number. This
            // handler reads nothing from the event arguments.
            ShowVoucher();
        }

        protected void GridPanel1_RowDblClick(object sender, DirectEventArgs e)
        {
            // Same path as the toolbar button, so a double click and the button open the same
            // detail window.
            ShowVoucher();
        }

        protected void PrintPreviewButton_Click(object sender, DirectEventArgs e)
        {
            // The preview page gets report type FSLA when all suppliers are shown and SLA when
            // only one supplier is shown.
            if (ShowAllSuppliersCheckBox.Checked == true)
            {
                Response.Redirect("~/Sites/Accounts/LedgerAccountsPreview.aspx?RT=FSLA");
            }
            else
            {
                Response.Redirect("~/Sites/Accounts/LedgerAccountsPreview.aspx?RT=SLA");
            }
        }

        protected void ShowAllSuppliersCheckBox_Check(object sender, DirectEventArgs e)
        {
            // The all-suppliers query ignores SupplierId, so the combo is disabled and its text
            // cleared. Unchecking re-enables it but leaves it empty, which forces a fresh choice
            // before the next search.
            if (ShowAllSuppliersCheckBox.Checked == true)
            {
                SuppliersComboBox.Disabled = true;
                SuppliersComboBox.Text = "";
            }
            else
            {
                SuppliersComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Validates in a fixed order and stops at the first failure: fiscal year, from date
        /// (valid, then within the year), to date (same checks), then supplier. Only when every
        /// check passes does it query, compute and insert inside one transaction and rebind the
        /// grid.
        /// </summary>
        protected void SearchButton_Click(object sender, DirectEventArgs e)
        {
            string userSessionId = Session["UserId"].ToString();

            // Clears this user's rows before validating, so a search that fails validation leaves
            // the grid's table empty for this user rather than holding the previous result.
            DatabaseOperationClass.ClearTempTable("TempSuppliersReport", userSessionId);

            // Disabled so no detail window is opened while the result is being replaced.
            ShowVoucherDetailButton.Disabled = true;

            bool IsVATTransactions, IsTDSCalculated, IsDepositHalfVATAmount;
            string VoucherTypeCode, SupplierName, SupplierAddress, PanNumber, VoucherDateAd, VoucherDateBs, VoucherNumber, DebitAccountName, Narration, strSql = string.Empty;
            double DebitAmount, VatAmount, DepositedVat, BillAmount, NetAmount, TDSAmount;
            int FiscalYearId =Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);

            // The name is fetched once and stored on every inserted row.
            string FiscalYearName = DataExtractionClass.GetFiscalYearName(FiscalYearId.ToString());
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // ToPdf later uses this title as the PDF heading.
            GridPanel1.Title = SuppliersComboBox.SelectedItem.Text;

            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !", false, "");
            }
            else
            {
                // Takes month, day and year in that order. An empty string result is treated as an
                // invalid Nepali date.
                string FromDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                if (FromDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                }
                else if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(FromDate), FiscalYearComboBox.SelectedItem.Value) == false)
                {
                    // The date converted, but it falls outside the selected fiscal year.
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                }
                else
                {
                    string ToDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                    if (ToDate == "")
                    {
                        MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    }
                    else if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(ToDate), FiscalYearComboBox.SelectedItem.Value) == false)
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    }
                    else
                    {
                        // Only the single-supplier path needs a chosen supplier. Returning here
                        // skips the query, so the grid keeps the cleared table.
                        if (ShowAllSuppliersCheckBox.Checked == false)
                        {
                            if (SuppliersComboBox.SelectedItem.Text == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया आपूर्तिकर्ताको नाम छान्नुहोस् !", false, "");
                                return;
                            }
                            else
                            {
                                // BETWEEN includes both end dates, and CONVERT(date, …) drops any
                                // time part. Rows come back sorted by voucher number.
                                strSql = @"SELECT * FROM JournalVoucherView 
                                            WHERE FiscalYearId=@FiscalYearId AND SupplierId=@SupplierId AND 
                                                ValueDateAD BETWEEN CONVERT(date, @FromDate) AND CONVERT(date, @ToDate)
                                            ORDER BY VoucherNumber;";
                            }
                        }
                        else
                        {
                            // Any voucher row linked to a supplier counts in all-suppliers mode.
                            strSql = @"SELECT * FROM JournalVoucherView 
                                            WHERE FiscalYearId=@FiscalYearId AND SupplierId IS NOT NULL AND 
                                                ValueDateAD BETWEEN CONVERT(date, @FromDate) AND CONVERT(date, @ToDate)
                                            ORDER BY VoucherNumber;";
                        }

                        // The query and every insert share one connection and one transaction, so
                        // a failed insert can undo all rows inserted before it.
                        using (SqlConnection myConnection = new SqlConnection(connectionString))
                        {
                            myConnection.Open();
                            using (SqlTransaction myTransaction = myConnection.BeginTransaction())
                            {
                                using (SqlCommand myCommand = new SqlCommand(strSql, myConnection, myTransaction))
                                {
                                    myCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearId);
                                    myCommand.Parameters.AddWithValue("@FromDate", Convert.ToDateTime(FromDate));
                                    myCommand.Parameters.AddWithValue("@ToDate", Convert.ToDateTime(ToDate));
                                    // @SupplierId is added only when the SQL uses it; the
                                    // all-suppliers statement has no such parameter.
                                    if (ShowAllSuppliersCheckBox.Checked == false)
                                    {
                                        myCommand.Parameters.AddWithValue("@SupplierId", SuppliersComboBox.SelectedItem.Value);
                                    }

                                    using (SqlDataAdapter da = new SqlDataAdapter(myCommand))
                                    {
                                        using (DataTable dtbl = new DataTable())
                                        {
                                            // Fill reads the whole result into memory and closes
                                            // its reader before the loop. That lets the inserts
                                            // run on the same connection and transaction while no
                                            // reader is open.
                                            da.Fill(dtbl);
                                            if (dtbl.Rows.Count > 0)
                                            {
                                                for (int i = 0; i < dtbl.Rows.Count; i++)
                                                {
                                                    // Columns are read by name from JournalVoucherView,
                                                    // so renaming a view column breaks this loop at run
                                                    // time.
                                                    SupplierName = dtbl.Rows[i]["SupplierName"].ToString();
                                                    SupplierAddress = dtbl.Rows[i]["SupplierAddress1"].ToString();
                                                    PanNumber = dtbl.Rows[i]["PanVATNumber"].ToString();
                                                    VoucherDateAd = dtbl.Rows[i]["ValueDateAD"].ToString();
                                                    VoucherDateBs = dtbl.Rows[i]["ValueDateBS"].ToString();
                                                    VoucherNumber = dtbl.Rows[i]["VoucherNumber"].ToString();
                                                    DebitAccountName = dtbl.Rows[i]["AccountHeadName"].ToString();
                                                    Narration = dtbl.Rows[i]["Narration"].ToString();
                                                    DebitAmount = Convert.ToDouble(dtbl.Rows[i]["DebitAmount"]);

                                                    IsVATTransactions = Convert.ToBoolean(dtbl.Rows[i]["IsVATTransactions"]);
                                                    IsTDSCalculated = Convert.ToBoolean(dtbl.Rows[i]["IsTDSCalculated"]);
                                                    IsDepositHalfVATAmount = Convert.ToBoolean(dtbl.Rows[i]["IsDepositHalfVATAmount"]);

                                                    // Set on every row, so after the loop the field
                                                    // holds the voucher type of the last row read.
                                                    // ShowVoucher sends that value as voucherType.
                                                    VoucherTypeHiddenField.Value = dtbl.Rows[i]["VoucherType"].ToString();

                                                    // For VAT rows, the debit is treated as an amount
                                                    // that already includes VAT, and it is split into
                                                    // bill and VAT parts.
                                                    if (IsVATTransactions == true)
                                                    {
                                                        if (DebitAmount > 0)
                                                        {
                                                            // Treats the debit as bill plus 13% VAT. For
                                                            // example, a debit of 1130 gives bill 1130*100/113 =
                                                            // 1000 and VAT 130; with half-VAT deposit,
                                                            // DepositedVat is 65.
                                                            BillAmount = DebitAmount * 100 / 113;
                                                            VatAmount = DebitAmount-BillAmount;

                                                            if (IsDepositHalfVATAmount == true)
                                                            {
                                                                DepositedVat = VatAmount / 2;
                                                            }
                                                            else
                                                            {
                                                                DepositedVat = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A zero or negative debit is not split: the whole
                                                            // amount is the bill and there is no VAT.
                                                            BillAmount = DebitAmount;
                                                            VatAmount = 0;
                                                            DepositedVat = 0;
                                                        }
                                                        // Continuing the example, net = 1130 - 65 = 1065.
                                                        // Without half deposit, net equals the full debit.
                                                        NetAmount = DebitAmount - DepositedVat;
                                                    }
                                                    else
                                                    {
                                                        // For non-VAT rows, bill and net both equal the
                                                        // debit, and both VAT columns are zero.
                                                        VatAmount = 0;
                                                        DepositedVat = 0;
                                                        BillAmount = DebitAmount-VatAmount;
                                                        NetAmount = DebitAmount - DepositedVat;
                                                    }

                                                    if (IsTDSCalculated == true)
                                                    {
                                                        // TDS is 1.5% of the bill, not of the debit. A bill
                                                        // of 1000 gives 15, and a non-VAT debit of 2000
                                                        // gives 30.
                                                        TDSAmount = BillAmount * 1.5 / 100;
                                                    }
                                                    else
                                                    {
                                                        TDSAmount = 0;
                                                    }

                                                    // Each row is tagged with the session user id, so
                                                    // the per-user clear and the store's select touch
                                                    // only this user's rows.
                                                    strSql = @"INSERT INTO TempSuppliersReport(UserSessionId, FiscalYearName, SupplierName,
                                                    SupplierAddress, PanVATNumber, VoucherDateAD, VoucherDateBS, VoucherNumber, 
                                                    AccountHeadName, Particulars, BillAmount, VatAmount, DepositedVatAmount, NetAmount, TDSAmount) 
                                                SELECT @UserSessionId, @FiscalYearName, @SupplierName,
                                                    @SupplierAddress, @PanVATNumber, @VoucherDateAD, @VoucherDateBS, @VoucherNumber, 
                                                    @AccountHeadName, @Particulars, @BillAmount, @VatAmount, @DepositedVatAmount, @NetAmount, @TDSAmount;";

                                                    // The insert is enlisted in the open transaction. A
                                                    // command on a connection with a pending transaction
                                                    // must carry that transaction, or it fails.
                                                    using (SqlCommand InsertCommand = new SqlCommand(strSql, myConnection, myTransaction))
                                                    {
                                                        InsertCommand.Parameters.AddWithValue("@UserSessionId", userSessionId);
                                                        InsertCommand.Parameters.AddWithValue("@FiscalYearName", FiscalYearName);
                                                        InsertCommand.Parameters.AddWithValue("@SupplierName", SupplierName);
                                                        InsertCommand.Parameters.AddWithValue("@SupplierAddress", SupplierAddress);
                                                        InsertCommand.Parameters.AddWithValue("@PanVATNumber", PanNumber);
                                                        InsertCommand.Parameters.AddWithValue("@VoucherDateAD", VoucherDateAd);
                                                        InsertCommand.Parameters.AddWithValue("@VoucherDateBS", VoucherDateBs);
                                                        InsertCommand.Parameters.AddWithValue("@VoucherNumber", VoucherNumber);
                                                        InsertCommand.Parameters.AddWithValue("@AccountHeadName", DebitAccountName);
                                                        InsertCommand.Parameters.AddWithValue("@Particulars", Narration);
                                                        // Rounding to two decimals happens only when
                                                        // storing. All derived values above are computed
                                                        // from unrounded figures.
                                                        InsertCommand.Parameters.AddWithValue("@BillAmount", Math.Round(BillAmount, 2));
                                                        InsertCommand.Parameters.AddWithValue("@VatAmount", Math.Round(VatAmount, 2));
                                                        InsertCommand.Parameters.AddWithValue("@DepositedVatAmount", Math.Round(DepositedVat, 2));
                                                        InsertCommand.Parameters.AddWithValue("@NetAmount", Math.Round(NetAmount, 2));
                                                        InsertCommand.Parameters.AddWithValue("@TDSAmount", Math.Round(TDSAmount,2));

                                                        try
                                                        {
                                                            // Inserts run one row at a time, so a large result
                                                            // means one round trip per voucher row.
                                                            InsertCommand.ExecuteNonQuery();
                                                        }
                                                        catch (SqlException Sqlex)
                                                        {
                                                            // Shows the SQL error number and message, rolls back
                                                            // every row inserted in this search, and returns
                                                            // before the store is rebound. The using blocks
                                                            // still dispose the command and connection.
                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", Sqlex.Number.ToString(), Sqlex.Message), false, "");
                                                            myTransaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Reached only if every insert succeeded, including when no rows
                                // matched. In that case nothing is committed and the grid binds to
                                // an empty set.
                                myTransaction.Commit();
                                myConnection.Close();
                                myConnection.Dispose();

                                ////Load Data in Store
                                SqlDataSource1.SelectParameters.Clear();
                                // The store reads back from the temp table rather than from dtbl,
                                // so the grid and the later exports see only the rounded stored
                                // values.
                                SqlDataSource1.SelectParameters.Add("UserSessionId", userSessionId);
                                SqlDataSource1.SelectCommand = "SELECT * FROM TempSuppliersReport WHERE UserSessionId=@UserSessionId;";
                                // Rebinding sends the new data to the client-side store during
                                // this DirectEvent.
                                Store1.DataBind();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects two BS date strings in year/month/day form, index 0 for the start and index 1
        /// for the end. Each part goes into its own number field. An empty string leaves that
        /// side's fields unchanged.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] n;
            string[] fromDate = new string[3];
            string[] toDate = new string[3];
            string[] fiscalYearDateRange = new string[2];
            fiscalYearDateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);
            if (fiscalYearDateRange[0] != "")
            {
                // Splitting with a limit of 3 keeps any further slashes inside the day part. A
                // string with fewer than three parts makes n[1] or n[2] throw
                // IndexOutOfRangeException.
                n = fiscalYearDateRange[0].Split(new[] { '/' }, 3);
                fromDate[0] = n[0];
                fromDate[1] = n[1];
                fromDate[2] = n[2];

                NepaliDateBSYearFrom.Text = fromDate[0];
                NepaliDateBSMonthFrom.Text = fromDate[1];
                NepaliDateBSDateFrom.Text = fromDate[2];
            }

            if (fiscalYearDateRange[1] != "")
            {
                n = fiscalYearDateRange[1].Split(new[] { '/' }, 3);
                toDate[0] = n[0];
                toDate[1] = n[1];
                toDate[2] = n[2];

                NepaliDateBSYearTo.Text = toDate[0];
                NepaliDateBSMonthTo.Text = toDate[1];
                NepaliDateBSDateTo.Text = toDate[2];
            }
        }

        /// <summary>
        /// Builds the load config for the detail window by joining strings. The voucher number
        /// comes from the selected-row field, the voucher type from VoucherTypeHiddenField, and the
        /// fiscal year from the combo's current value. nocache makes the window fetch the page
        /// again each time.
        /// </summary>
        protected void ShowVoucher()
        {
            string voucherNumber = SelectedDataIdHiddenField.Value.ToString();
            ShowVoucherDetailWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/ShowVoucherDetail.aspx', params: { voucherType:'" + VoucherTypeHiddenField.Text + "', voucherNumber: '" + voucherNumber + "', fiscalYearId: '" + FiscalYearComboBox.SelectedItem.Value + "'}, nocache: true}"));
            ShowVoucherDetailWindow.SetTitle("भौचर विवरण");
            // Load sets the new URL and params, and Reload re-requests the content before the
            // window is shown. The detail button is then disabled again.
            ShowVoucherDetailWindow.Reload();
            ShowVoucherDetailWindow.Show();
            ShowVoucherDetailButton.Disabled = true;
        }

        protected void ToExcel(object sender, EventArgs e)
        {
            string FileName = string.Empty;
                
            // The download name is the supplier combo text. In all-suppliers mode that text was
            // cleared, so the file is named just ".xls".
            FileName = SuppliersComboBox.SelectedItem.Text;

            string data = this.FormatTypeHiddenField.Value.ToString();
            // FormatTypeHiddenField must hold the grid data submitted from the client.
            // StoreSubmitDataEventArgs turns it into XML for the transform.
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(data, null);
            XmlNode xml = eSubmit.Xml;

            //Set up the Response
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            // Clearing first drops any page output already buffered, so only the spreadsheet is
            // sent.
            Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName + ".xls");

            ////Transform the Xml with an Xsl to produce the xml format that Excel expects
            XslCompiledTransform xtExcel = new XslCompiledTransform();
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            // The XSL output is written straight to the response stream. Response.End then stops
            // the page so no page markup follows the file.
            xtExcel.Transform(xml, null, Response.OutputStream);
            Response.End();
        }

        /// <summary>
        /// Renders the submitted grid data as a landscape A4 PDF table with 10-point margins. It
        /// writes nothing when the posted XML is null or holds no tables.
        /// </summary>
        protected void ToPdf(object sender, EventArgs e)
        {
            string FileName = string.Empty;

            // Like the Excel export, this name is empty when all suppliers are shown.
            FileName = SuppliersComboBox.SelectedItem.Text;

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            Document doc = new Document(PageSize.A4.Rotate(), 10.0f, 10.0f, 10.0f, 10.0f);
            PdfWriter writer = PdfWriter.GetInstance(doc, stream);
            DataSet ds = null;

            string data = this.FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(data, null);
            XmlNode xml = eSubmit.Xml;

            if (xml != null)
            {
                XmlTextReader xtr = new XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                ds = new DataSet();
                // InferSchema builds columns from the XML elements. Only the first inferred table
                // is exported, and cells are taken by column position.
                ds.ReadXml(xtr, XmlReadMode.InferSchema);
                if (ds.Tables.Count == 0) return;
                int colCount = ds.Tables[0].Columns.Count;
                // One PDF column per inferred DataTable column, in the same order as the header
                // cells added below.
                PdfPTable dt = new PdfPTable(colCount);
                dt.DefaultCell.Padding = 4;
                dt.WidthPercentage = 100;
                dt.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                dt.DefaultCell.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;
                // Marks the first row as the header, so iTextSharp repeats the column names at the
                // top of each page the table spans.
                dt.HeaderRows = 1;
                dt.DefaultCell.BorderWidth = 1;
                dt.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                dt.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);
                int i = 0;
                for (i = 0; i <= colCount - 1; i++)
                {
                    dt.AddCell(new Phrase(ds.Tables[0].Columns[i].ColumnName, FontFactory.GetFont("Tahoma", 10, iTextSharp.text.Font.BOLD, new BaseColor(21, 66, 157))));
                }
                // Each data row adds exactly colCount cells, which keeps the table filled row by
                // row in step with the header.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    i = 0;
                    while (i <= colCount - 1)
                    {
                        dt.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                        dt.AddCell(new Phrase(row[i].ToString(), FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new BaseColor(80, 80, 80))));
                        i++;
                    }
                }

                // The document must be opened before content is added. Everything goes into the
                // in-memory stream until Close.
                doc.Open();
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase(Environment.NewLine));
                // Uses the title set during the last search. Before any search it is whatever
                // GridPanel1's markup title is.
                doc.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, iTextSharp.text.Font.BOLD, new BaseColor(21, 66, 157))));
                doc.Add(dt);
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new BaseColor(80, 80, 80))));
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase("Powered By: IxtaBex (R) - Account Management System | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new BaseColor(80, 80, 80))));
                // Closing finishes the PDF in the memory stream. The bytes are read only after
                // this, so the file is complete.
                doc.Close();

                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + FileName + ".pdf");
                // The finished PDF is copied from memory and written in one call. Closing the
                // output stream ends the response without page markup.
                byte[] pdfBytes = stream.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();
            }
        }
    }
}
