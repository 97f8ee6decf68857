/*
 * Lists purchase records for a chosen fiscal year and purchase type in a grid. It also opens
 * windows to add or edit an item and to preview a report for the selected row. ListButton_Click
 * rebuilds the data source's query and parameters and rebinds the grid store. The Edit and Show
 * buttons read the selected id from SelectedDataIdHiddenField and pass it to a page loaded into a
 * window. ToExcel and ToPdf both take grid data submitted into FormatTypeHiddenField and return it
 * as a downloadable Excel file or a landscape A4 PDF table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;

using Ext.Net;

using iTextSharp.text;
using iTextSharp.text.pdf;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;


namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class ItemsList : BasePageClass
    {
        //------------------- Page Load -------------------------
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The fiscal year id is an int here, and 0 means no fiscal year exists.
                int NowFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

                if (NowFiscalYearId == 0)
                {
                    MessageBoxClass.ShowWarningMessage("कृपया पहिले आर्थिक वर्ष बनाउनुहोस ।");

                    // Disabling the panel blocks listing, editing and exports until a fiscal year
                    // is set up.
                    Panel1.Disabled = true;
                }
            }
        }
        //------------------- Page Load -------------------------


        //------------------- Add, Edit, Detail -------------------------
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // The window loads ItemAddModify.aspx with formType AddForm. nocache makes it fetch a
            // fresh form on each open before Reload and Show.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/InventoryItems/ItemAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ सामाग्री थप्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string selectedid = SelectedDataIdHiddenField.Value.ToString();

            // The selected id is JavaScript-string-encoded before it goes inside the quoted
            // literal of the raw script, so quotes or backslashes in it cannot end the string
            // early.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/InventoryItems/ItemAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedid) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("सामाग्री सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }
        //------------------- Add, Edit, Detail -------------------------

        //------------------- List Button Click -------------------------
        protected void ListButton_Click(object sender, DirectEventArgs e)
        {
            string ScriptsCondition;

            // Parameters are cleared first because which ones are needed depends on the type.
            // Otherwise a PurchaseType left from an earlier click would remain.
            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);

            // A type value of "0" lists every purchase type; any other value adds a PurchaseType
            // filter. Both queries group the lines of each purchase record and sum Quantity*Rate,
            // so lines of 2×50 and 3×10 give a TotalAmount of 130.
            if (TypeComboBox.SelectedItem.Value == "0")
            {
                ScriptsCondition = @"SELECT 
                                        PurchaseRecordId, DateAD, DateBS, PurchaseType, PurchaseNumber, BillNumber, SupplierName, Remarks, ItemType, 
                                        SUM(Quantity * Rate) AS TotalAmount, PurchaseRecordNumber 
                                    FROM PurchaseRecordsView 
                                        WHERE FiscalYearId=@FiscalYearId 
                                    GROUP BY PurchaseRecordId, DateAD, DateBS, PurchaseType, ItemType, PurchaseNumber, BillNumber, 
                                        SupplierName, Remarks, PurchaseRecordNumber
                                    ORDER BY DateAD, PurchaseRecordNumber;";
            }
            else
            {
                ScriptsCondition = @"SELECT 
                                        PurchaseRecordId, DateAD, DateBS, PurchaseType, PurchaseNumber, BillNumber, SupplierName, Remarks, ItemType, 
                                        SUM(Quantity * Rate) AS TotalAmount, PurchaseRecordNumber 
                                    FROM PurchaseRecordsView                
                                        WHERE FiscalYearId=@FiscalYearId AND PurchaseType=@PurchaseType 
                                    GROUP BY PurchaseRecordId, DateAD, DateBS, PurchaseType, ItemType, PurchaseNumber, BillNumber, 
                                        SupplierName, Remarks, PurchaseRecordNumber
                                    ORDER BY DateAD, PurchaseRecordNumber;";

                SqlDataSource1.SelectParameters.Add("PurchaseType", TypeComboBox.SelectedItem.Value);
            }


            // The query is assigned before binding, so the store reads the newly built statement
            // and parameters.
            SqlDataSource1.SelectCommand = ScriptsCondition;
            Store1.DataBind();
        }
        //------------------- List Button Click -------------------------

        //------------------- Show in Print -------------------------
        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            string selecteditemid = SelectedDataIdHiddenField.Value.ToString();

            // Passes the selected id, JavaScript-encoded, and a fixed type code to the shared
            // print window page.
            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + HttpUtility.JavaScriptStringEncode(selecteditemid) + "', FT: 'PE'}, nocache: true}"));
            PreviewWindow.SetTitle("दाखिला रिपोर्ट");
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }
        //------------------- Show in Print -------------------------


        //------------------- Exports -------------------------

        protected void ToExcel(object sender, EventArgs e)
        {
            // Holds the grid data that the client submitted for export.
            string data = FormatTypeHiddenField.Value.ToString();

            // Turns the submitted store data into an XML node for the transforms below.
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(data, null);
            XmlNode xml = eSubmit.Xml;

            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=submittedData.xls");

            // The XML is transformed with Excel.xsl straight into the response stream.
            // Response.End then stops the rest of the page from being written.
            XslCompiledTransform xtExcel = new XslCompiledTransform();
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            xtExcel.Transform(xml, null, Response.OutputStream);
            Response.End();
        }

        protected void ToPdf(object sender, EventArgs e)
        {
            // The PDF is written into memory first, then copied to the response as one byte array.
            MemoryStream msReport = new MemoryStream();

            // A4 turned to landscape, with a 10-point margin on each side.
            Document document = new Document(PageSize.A4.Rotate(), 10, 10, 10, 10);
            PdfWriter writer = PdfWriter.GetInstance(document, msReport);

            DataSet ds = null;

            string data = FormatTypeHiddenField.Value.ToString();

            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(data, null);
            XmlNode xml = eSubmit.Xml;

            // When no XML was submitted, nothing is written to the response.
            if (xml != null)
            {
                XmlTextReader reader = new XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                // With no resolver, no external resources referenced by the submitted XML are
                // loaded while reading.
                reader.XmlResolver = null;
                ds = new DataSet();
                // The schema is inferred from the elements, so the first table's columns follow
                // whatever fields the grid submitted.
                ds.ReadXml(reader, XmlReadMode.InferSchema);

                int colCount = ds.Tables[0].Columns.Count;

                PdfPTable pdfTable = new PdfPTable(colCount);

                pdfTable.DefaultCell.Padding = 4;
                pdfTable.WidthPercentage = 100;
                pdfTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                pdfTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                // HeaderRows = 1 repeats the column-name row at the top of each PDF page.
                pdfTable.HeaderRows = 1;

                pdfTable.DefaultCell.BorderWidth = 1;
                pdfTable.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                pdfTable.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);

                // The first row holds the column names in bold blue.
                for (int a = 0; a <= colCount - 1; a++)
                {
                    pdfTable.AddCell(new Phrase(ds.Tables[0].Columns[a].ColumnName, FontFactory.GetFont("Tahoma", 10, iTextSharp.text.Font.BOLD, new BaseColor(21, 66, 157))));
                }

                // Cells are added row by row, one per column. The table starts a new row after
                // every colCount cells, so the data stays aligned with the headers.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    for (int a = 0; a <= colCount - 1; a++)
                    {
                        pdfTable.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                        pdfTable.AddCell(new Phrase(dr[a].ToString(), FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new BaseColor(80, 80, 80))));
                    }
                }

                // The document is opened only after the table is built, and all content is added
                // after opening.
                document.Open();

                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase(Environment.NewLine));

                // The grid's title serves as the heading and, below, as the download file name.
                document.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, iTextSharp.text.Font.BOLD, new BaseColor(21, 66, 157))));
                document.Add(pdfTable);

                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new BaseColor(80, 80, 80))));

                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase("Powered By: IXVOTIA | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new BaseColor(80, 80, 80))));

                // Closing finishes writing the PDF into msReport; the bytes are read only after
                // this.
                document.Close();

                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                // The file name is taken from the grid title as it stands, with .pdf appended.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + GridPanel1.Title + ".pdf");

                byte[] pdfBytes = msReport.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();
            }
        }
        //------------------- Exports -------------------------        
    }
}
