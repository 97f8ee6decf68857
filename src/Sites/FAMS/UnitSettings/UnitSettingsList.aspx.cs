/*
 * Drives the unit settings list page: toolbar handlers open the add/modify page in
 * AddModifyWindow, delete the selected row after a confirmation, and export grid data to Excel or
 * PDF. The selected record id travels through SelectedDataIdHiddenField, which the edit and delete
 * handlers read and the delete handler clears. Deletion runs in two steps: ConfirmBox shows a
 * yes/no prompt, and its client script calls the DeleteButton_Click direct method only when the
 * user answers yes. Both exports read the grid data submitted in FormatTypeHiddenField, get it as
 * XML through StoreSubmitDataEventArgs, and write a file download straight into the response.
 */
using System;
using System.Data.SqlClient;
using Ext.Net;
using System.IO;
using System.Data;
using System.Web;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace IxtaBex.Sites.FAMS.UnitSettings
{
    public partial class UnitSettingsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        //Add new unit setting
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // The window loads the add/modify page with formType 'AddForm'. Any formType other
            // than 'EditForm' puts that page in add mode, and nocache asks for a fresh copy.
            this.AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/FAMS/UnitSettings/UnitSettingAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ ईकाइ सेटिङ्ग बनाउनुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        //Edit existing information
        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            var selectedId = this.SelectedDataIdHiddenField.Value.ToString();
            // The id is JavaScript-string-encoded because it sits inside a single-quoted literal
            // in raw script. The add/modify page converts it with Convert.ToInt32, so only a
            // numeric id loads a record.
            this.AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/FAMS/UnitSettings/UnitSettingAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("ईकाइ सेटिङ्गलाई सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        //Delete unit settings record from database
        [DirectMethod]
        public void DeleteButton_Click()
        {
            var resultString = string.Empty;
            var deleteId = this.SelectedDataIdHiddenField.Value.ToString();
            if (deleteId == null)
            {
                return;
            }
            var sqlCommand = "DELETE FROM UnitSettings WHERE UnitSettingId=@UnitSettingId;";
            using (var cmd = new SqlCommand(sqlCommand))
            {
                // The id is passed as the string read from the hidden field, so AddWithValue sends
                // a string parameter that SQL Server compares with UnitSettingId.
                cmd.Parameters.AddWithValue("@UnitSettingId", deleteId);
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ईकाइ सेटिङ्ग हटाईएको छ!");
                        // On success the grid store is reloaded and the Edit and Delete buttons
                        // are disabled. The hidden id is then cleared so a later click cannot act
                        // on the removed row.
                        X.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        this.SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        //validation error
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    // SQL errors raised by the delete are shown as the error number and message
                    // joined by " ~ ".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                }
            }
        }

        //confirm box message
        [DirectMethod]
        public void ConfirmBox()
        {
            // The third argument is client script that runs when the prompt closes. It calls
            // DeleteButton_Click through Ext.net.DirectMethods only when buttonId is 'yes', so any
            // other button leaves the record in place.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो ईकाइ सेटिङ्ग हटाउन चाहनुहुन्छ??", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }
        //Export format to excel
        protected void ToExcel(Object sender, EventArgs e)
        {
            // The hidden field holds the grid data submitted from the client, and
            // StoreSubmitDataEventArgs exposes it as an XmlNode.
            var requestData = this.FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs e2 = new StoreSubmitDataEventArgs(requestData, null);
            System.Xml.XmlNode xml = e2.Xml;

            // Response.Clear drops any output buffered so far, so the download holds only the
            // transformed data.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=submittedData.xls");
            System.Xml.Xsl.XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();

            // The stylesheet is loaded from the site root on each export, and the transform writes
            // its output directly into the response stream.
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            xtExcel.Transform(xml, null, Response.OutputStream);

            // Response.End stops the rest of the page lifecycle by throwing ThreadAbortException,
            // so no page markup is appended after the file.
            Response.End();
        }

        //Export to PDF
        protected void ToPdf(Object sender, EventArgs e)
        {
            //Create a memory stream
            MemoryStream memoryStream = new MemoryStream();
            //Create pdf object
            Document pdfDoc = new Document(PageSize.A4.Rotate(), 10, 10, 10, 10);
            // Binding the writer to memoryStream collects the PDF in memory. Its bytes are copied
            // to the response only after pdfDoc.Close has finished the document.
            PdfWriter pdfWriter = PdfWriter.GetInstance(pdfDoc, memoryStream);

            //Dataset for holding xml read
            DataSet ds = null;

            var requestData = this.FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs e2 = new StoreSubmitDataEventArgs(requestData, null);
            System.Xml.XmlNode xml = e2.Xml;

            // When no XML was submitted, nothing is written to the response.
            if (xml != null)
            {
                System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(xml.OuterXml, System.Xml.XmlNodeType.Element, null);
                // With XmlResolver set to null, the reader does not resolve external resources
                // named in the submitted XML.
                xtr.XmlResolver = null;
                ds = new DataSet();
                //read xml into dataset
                ds.ReadXml(xtr, XmlReadMode.InferSchema);
                // If schema inference yields no table, the method returns without writing a PDF.
                if (ds.Tables.Count == 0)
                {
                    return;
                }

                //Create table with required columns
                int totalCols = ds.Tables[0].Columns.Count;
                // The PDF table gets one column per DataTable column, and only the first inferred
                // table is exported.
                PdfPTable tableLayout = new PdfPTable(totalCols);

                // Set the default cell padding to 4f
                tableLayout.DefaultCell.Padding = 4f;
                // Set the default table width to 100%
                tableLayout.WidthPercentage = 100f;// making the table, the full width of the page

                // Left align the cell content horizontally
                tableLayout.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                // Align the cell content vertically to the middle
                tableLayout.DefaultCell.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;

                //first row is the table header
                tableLayout.HeaderRows = 1;
                //Set table cell border color and background color
                tableLayout.DefaultCell.BorderWidth = 1;
                tableLayout.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                tableLayout.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);

                // Cells fill the table left to right and wrap every totalCols cells. For example,
                // with 3 columns and 2 data rows, the 3 header cells and 6 data cells form 3 table
                // rows.
                for (int i = 0; i <= totalCols - 1; i++)
                {
                    //Insert PDF Table Header
                    tableLayout.AddCell(new Phrase(ds.Tables[0].Columns[i].ColumnName, FontFactory.GetFont("Tahoma", 10, Font.BOLD, new BaseColor(21, 66, 157))));
                }

                // Each value is written as its ToString text, so a null cell becomes an empty
                // string.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    for (int i = 0; i <= totalCols - 1; i++)
                    {
                        tableLayout.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                        //Insert data into cell
                        tableLayout.AddCell(new Phrase(dr[i].ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                    }
                }

                //Open the document for writing
                pdfDoc.Open();
                // The document is opened only after the table is built. It then receives two blank
                // lines, the grid title, the table, a timestamp and a footer, in that order.
                pdfDoc.Add(new Phrase(System.Environment.NewLine));
                pdfDoc.Add(new Phrase(System.Environment.NewLine));
                pdfDoc.Add(new Phrase(this.GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, Font.BOLD, new BaseColor(21, 66, 157))));//used title from the panel itself as the name of the list
                pdfDoc.Add(tableLayout);
                pdfDoc.Add(new Phrase(System.Environment.NewLine));
                // The timestamp uses the server's local clock and the current culture's date
                // format.
                pdfDoc.Add(new Phrase("Printed On: " + System.DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                pdfDoc.Add(new Phrase(System.Environment.NewLine));
                pdfDoc.Add(new Phrase("Powered By: IXVOTIA | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                // Close finishes the PDF inside memoryStream, and MemoryStream.ToArray still
                // returns the bytes after the stream is closed.
                pdfDoc.Close();

                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                // The download file name is the grid's title with ".pdf" appended.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + this.GridPanel1.Title + ".pdf");
                byte[] pdfBytes = memoryStream.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                // Closing the output stream ends the response body after the PDF bytes.
                Response.OutputStream.Close();
            }
        }
    }
}
