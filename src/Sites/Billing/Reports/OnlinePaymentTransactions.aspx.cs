/*
 * Lists online-payment transactions for one payment gateway over a date range entered as BS or AD
 * day, month and year boxes. The list is shown in a grid or sent as an Excel or PDF download.
 * GetData is the shared step: it checks the dates and the gateway, shows a warning and returns an
 * empty string on any failure, and otherwise returns the finished SELECT text. The show, Excel and
 * PDF handlers each call it and stop on the empty string. LoadCurrentDate fills both range ends
 * with today's server date in the chosen calendar, on first load and whenever the date type
 * changes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using ClosedXML.Excel;
using System.Data.SqlClient;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Data;

namespace IxtaBex.Sites.Billing.Reports
{
    public partial class OnlinePaymentTransactions : ApplicationLogic.BasePageClass
    {
        #region =======PAEG LOAD EVENT HANDLER=======
        protected void Page_Load(object sender, EventArgs e)
        {
            // On first load both range ends are set to today's server date in BS, as the true flag
            // selects.
            if (!IsPostBack)
            {
                DateTime ServerDateTime = DataExtractionClass.GetServerDate();

                LoadCurrentDate(ServerDateTime.Date, true);
            }
        }
        #endregion

        #region =======EVENTS=======

        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // The gateway name becomes the grid title, just as it becomes the file name in the
            // exports.
            GridPanel1.Title = PaymentGatewayNameComboBox.SelectedItem.Text;
            String LocalString = GetData();
            // An empty string means GetData already showed a warning, so the grid is left
            // unchanged.
            if (LocalString == "")
            {

            }
            else
            {
                SqlDataSource1.SelectCommand = LocalString;
                Store1.DataBind();
            }
        }


        #region =======EXPORTS=======

        protected void ExcelExport_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            String ReportName = String.Empty;
            ReportName = PaymentGatewayNameComboBox.SelectedItem.Text;
            String LocalString = GetData();
            if (LocalString == "")
            {
                return;
            }
            else
            {
                // The SQL text from GetData runs as a command with no parameters, since the values
                // are already inside the text.
                using (SqlCommand cmd = new SqlCommand(LocalString))
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            using (XLWorkbook wb = new XLWorkbook())
                            {
                                //Add DataTable in worksheet  
                                wb.Worksheets.Add(dt, "Logs");
                                // The response is cleared and buffered so only the workbook bytes,
                                // saved to memory first, are written as an .xlsx attachment named
                                // after the gateway. Response.End then ends the request after the
                                // flush.
                                Response.Clear();
                                Response.Buffer = true;
                                Response.Charset = "";
                                Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                                Response.AddHeader("content-disposition", String.Format("attachment;filename={0}.xlsx", ReportName));
                                using (MemoryStream MyMemoryStream = new MemoryStream())
                                {
                                    wb.SaveAs(MyMemoryStream);
                                    MyMemoryStream.WriteTo(Response.OutputStream);
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                        }
                        else
                        {
                            // An empty result shows a message instead of sending an empty file.
                            MessageBoxClass.ShowEmptyExportMessage();
                            return;
                        }
                    }
                }
            }
        }
        protected void PDFExport_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            String ReportName = String.Empty;
            ReportName = PaymentGatewayNameComboBox.SelectedItem.Text;
            String LocalString = GetData();
            if (LocalString == "")
            {
                return;
            }
            else
            {
                using (SqlCommand cmd = new SqlCommand(LocalString))
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // A4 is turned to landscape with 10-point margins on each side. The
                            // ARIAL font is used for data cells, and the font named Identity-H for
                            // the title and headers.
                            Document document = new Document(PageSize.A4.Rotate(), 10f, 10f, 10f, 10f);
                            iTextSharp.text.Font NepaliFont = FontFactory.GetFont("ARIAL", 13);
                            iTextSharp.text.Font NepaliReportTitle = FontFactory.GetFont("Identity-H", 18);
                            try
                            {
                                PdfWriter writer = PdfWriter.GetInstance(document, System.Web.HttpContext.Current.Response.OutputStream);
                                document.Open();



                                // The title is a single borderless cell in a table locked to 200
                                // points wide, holding the gateway name.
                                PdfPTable ReportNameTable = new PdfPTable(1);
                                ReportNameTable.TotalWidth = 200f;
                                ReportNameTable.LockedWidth = true;
                                PdfPCell cell = new PdfPCell(new Phrase(new Chunk(ReportName, NepaliReportTitle)));
                                cell.Border = 0;
                                ReportNameTable.AddCell(cell);

                                // Draws a red line across the page 30 points below the top margin,
                                // inset 25 points from each edge; on landscape A4, 842 points
                                // wide, it runs from x 25 to x 817.
                                DrawLine(writer, 25f, document.Top - 30f, document.PageSize.Width - 25f, document.Top - 30f, new BaseColor(System.Drawing.Color.Red));
                                document.Add(ReportNameTable);

                                // There is one PDF column per DataTable column. PdfPTable fills
                                // cells left to right and starts a new row after that many cells,
                                // so the header names and then each row's values, in column order,
                                // line up.
                                PdfPTable table = new PdfPTable(dt.Columns.Count);
                                table.SpacingBefore = 20;

                                //Adding Header row.
                                for (int i = 0; i <= dt.Columns.Count - 1; i++)
                                {
                                    cell = new PdfPCell(new Phrase(new Chunk(dt.Columns[i].ColumnName, NepaliReportTitle)));
                                    table.AddCell(cell);
                                }


                                //Adding DataRow.
                                for (int j = 0; j <= dt.Rows.Count - 1; j++)
                                {
                                    for (int k = 0; k <= dt.Columns.Count - 1; k++)
                                    {
                                        cell = new PdfPCell(new Phrase(new Chunk(dt.Rows[j][k].ToString(), NepaliFont)));
                                        table.AddCell(cell);
                                    }
                                }

                                document.Add(table);
                                document.Close();
                                Response.ContentType = "application/pdf";
                                Response.AddHeader("content-disposition", "attachment; filename=" + ReportName + ".pdf");
                                System.Web.HttpContext.Current.Response.Write(document);
                                Response.Flush();
                                Response.End();
                            }
                            catch (Exception)
                            {
                                throw;
                            }

                        }
                        else
                        {
                            MessageBoxClass.ShowEmptyExportMessage();
                            return;
                        }
                    }
                }
            }
        }
        #endregion
        #region =======FORMAT DATE=======
        /// <summary>
        /// Reloads both range ends with today's server date, in AD when AD is chosen and in BS
        /// otherwise, so the boxes match the selected calendar.
        /// </summary>
        protected void DateTypeComboBox_Change(object sender, Ext.Net.DirectEventArgs e)
        {
            DateTime ServerDateTime = DataExtractionClass.GetServerDate();

            if (DateTypeComboBox.SelectedItem.Value == "AD")
            {
                LoadCurrentDate(ServerDateTime.Date, false);
            }
            else
            {
                LoadCurrentDate(ServerDateTime.Date, true);
            }
        }

        #endregion
        #endregion



        #region ======DATA======
        /// <summary>
        /// Returns the finished query or an empty string, and each failure path shows a warning
        /// first, so callers only need to stop on the empty string. Both branches end with
        /// NepaliDateFrom and NepaliDateTo holding AD dates as text for the DateAD filter.
        /// </summary>
        private String GetData()
        {
            DateTime EnglishDateFrom, EnglishDateTo;
            String NepaliDateFrom, NepaliDateTo;
            // In AD mode the boxes hold AD parts: FormatedDate joins month, day and year, and
            // DateTime.TryParse must be able to read the result.
            if (DateTypeComboBox.SelectedItem.Value == "AD")
            {
                if (!DateTime.TryParse(FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text), out EnglishDateFrom))
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateFrom.ID);
                    return "";
                }
                // The BS conversion serves only as a check that the date has a BS equivalent. On
                // success the value is replaced by the AD date in the current culture's short date
                // format.
                NepaliDateFrom = FormProcessingClass.ConvertToNepaliDate(EnglishDateFrom);

                if (NepaliDateFrom == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateFrom.ID);
                    return "";
                }
                else
                {
                    NepaliDateFrom = EnglishDateFrom.ToShortDateString();
                }

                if (!DateTime.TryParse(FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text), out EnglishDateTo))
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateTo.ID);
                    return "";
                }
                NepaliDateTo = FormProcessingClass.ConvertToNepaliDate(EnglishDateTo);

                if (NepaliDateTo == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateTo.ID);
                    return "";
                }
                else
                {
                    NepaliDateTo = EnglishDateTo.ToShortDateString();
                }
            }
            else
            {
                // In BS mode ConvertToEnglishDate turns the BS parts into AD text directly, and an
                // empty result is treated as an invalid date.
                NepaliDateFrom = FormProcessingClass.ConvertToEnglishDate
                    (NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                if (NepaliDateFrom == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateFrom.ID);
                    return "";
                }


                NepaliDateTo = FormProcessingClass.ConvertToEnglishDate
                    (NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                if (NepaliDateTo == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage(NepaliDateBSDateTo.ID);
                    return "";
                }

            }

            // The gateway is checked only after both dates, so a bad-date warning comes first.
            if (PaymentGatewayNameComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया अनलाईन भुक्तानी कम्पनी छान्नुहोस् !", false, "");
                return "";
            }
            else
            {
                // A null value falls back to an empty string before Replace is called on it.
                String PaymentGatewayId = PaymentGatewayNameComboBox.SelectedItem.Value ?? String.Empty;

                // Values go into the SQL text through String.Format after each single quote is
                // doubled, which is how T-SQL writes a quote inside a quoted literal. BETWEEN
                // includes both ends, IsCancelled='0' drops cancelled rows, and the highest ledger
                // ids come first. The aliases become the column names in the grid, the worksheet
                // and the PDF header.
                String LocalString = String.Format(@"SELECT CustomerLedgerId AS IXVOTIATranId, DateAD, DateBS, CustomerCode, CustomerName, 
                                                            ReceiptNumber, ReceivedAmount AS Amount, OnlinePaymentTranId AS PaymentGatewayTranId, 
                                                            PaymentGatewayId AS PaymentGateway 
                                                        FROM OnlinePaymentTransactionView 
                                                        WHERE PaymentGatewayId=N'{0}' AND DateAD BETWEEN '{1}' AND '{2}' AND IsCancelled='0' 
                                                        ORDER BY CustomerLedgerId DESC;",
                    PaymentGatewayId.Replace("'", "''"),
                    NepaliDateFrom.Replace("'", "''"),
                    NepaliDateTo.Replace("'", "''"));

                return LocalString;
            }
        }

        #endregion

        #region =======PDF FORMATING=======
        /// <summary>
        /// Strokes a straight line from (x1, y1) to (x2, y2) in the given colour on the writer's
        /// direct content, which is drawn over the page's regular content and outside the document
        /// flow.
        /// </summary>
        private static void DrawLine(PdfWriter writer, Single x1, Single y1, Single x2, Single y2, BaseColor color)
        {
            PdfContentByte cb = writer.DirectContent;
            cb.SetColorStroke(color);
            cb.MoveTo(x1, y1);
            cb.LineTo(x2, y2);
            cb.Stroke();
        }
        #endregion

        #region ======CURRENT DATE TEXTS LOADER=======
        /// <summary>
        /// Fills both range ends with the same date. The BS conversion result is split at '/' into
        /// at most three parts, read as year, month and day. When isNepaliDate is false, those
        /// parts are converted back to AD, passing month, day and year, and that result is split
        /// the same way, so the same boxes then hold AD parts.
        /// </summary>
        protected void LoadCurrentDate(DateTime englishDate, Boolean isNepaliDate)
        {
            String[] NepaliDate = new String[3];
            String result = FormProcessingClass.ConvertToNepaliDate(englishDate);
            NepaliDate = result.Split(new char[] { '/' }, 3);

            if (isNepaliDate == true)
            {
                NepaliDateBSDateFrom.Text = NepaliDate[2];
                NepaliDateBSMonthFrom.Text = NepaliDate[1];
                NepaliDateBSYearFrom.Text = NepaliDate[0];

                NepaliDateBSDateTo.Text = NepaliDate[2];
                NepaliDateBSMonthTo.Text = NepaliDate[1];
                NepaliDateBSYearTo.Text = NepaliDate[0];
            }
            else
            {
                String result1 = FormProcessingClass.ConvertToEnglishDate(NepaliDate[1], NepaliDate[2], NepaliDate[0]);
                NepaliDate = result1.Split(new char[] { '/' }, 3);

                NepaliDateBSDateFrom.Text = NepaliDate[2];
                NepaliDateBSMonthFrom.Text = NepaliDate[1];
                NepaliDateBSYearFrom.Text = NepaliDate[0];


                NepaliDateBSDateTo.Text = NepaliDate[2];
                NepaliDateBSMonthTo.Text = NepaliDate[1];
                NepaliDateBSYearTo.Text = NepaliDate[0];
            }
        }
        #endregion
    }
}
