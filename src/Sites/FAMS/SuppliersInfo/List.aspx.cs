/*
 * Lists suppliers and drives their maintenance and export. The add and edit toolbar handlers load
 * AddModify.aspx into a shared window with a formType parameter, and edit also passes the id held
 * in SelectedDataIdHiddenField. Deleting takes two steps: the ConfirmBox direct method shows a
 * dialog whose "yes" branch calls the DeleteButton_Click direct method from the browser, which
 * deletes the row with that same hidden-field id, reloads the grid and clears the selection.
 * ToExcel and ToPdf both read the grid data the client placed in FormatTypeHiddenField and turn it
 * into XML, then write either an XSLT-transformed spreadsheet or an iTextSharp table to the
 * response.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using Ext.Net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.FAMS.SuppliersInfo
{
    public partial class List : BasePageClass
    {
        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region ToolbarButton Click Events
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // The JRawValue text is passed as a literal JavaScript object, and nocache makes the
            // window fetch the page fresh each time. The formType parameter puts AddModify into
            // add mode.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/SuppliersInfo/AddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ आपूर्तिकर्ता बनाउनुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        } // Add Click close...

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();

            // JavaScriptStringEncode escapes quotes and backslashes in the id so it cannot end the
            // quoted string inside this JavaScript literal. AddModify receives it as its
            // selectedId request parameter.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/SuppliersInfo/AddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("आपूर्तिकर्ता सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /* Add DirectMethod to Handle the RowDelete..
        * Add confirmation dialog to confirm the RowDelete Event..*/
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string Message = string.Empty;
            string SelectedDataId = SelectedDataIdHiddenField.Value.ToString(); // Selected Record Id Hidden Field to delete the record..

            if (SelectedDataId == null) { return; } // Don't do anything if the record is not Selected...

            string QueryString = @"DELETE FROM SuppliersInfo WHERE SupplierId=@SupplierId;";

            using (SqlCommand cmd = new SqlCommand(QueryString))
            {
                // The id is bound as the string read from the hidden field.
                cmd.Parameters.AddWithValue("@SupplierId", SelectedDataId);

                try
                {
                    Message = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (Message == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("आपूर्तिकर्ताको विवरण हटाईएको छ!", false);
                        // Once the row is gone the grid is reloaded, and the edit and delete
                        // buttons are disabled because no row is selected any more.
                        X.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();"); // Refresh DataView after deleting the supplier....
                        // Clearing the stored id means a later edit or delete click cannot act on
                        // the row that was just removed.
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Message, false);
                        return;
                    }
                }//End of Try..
                catch (SqlException se)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false);
                }// End of Catch
            } //Using Close..
        }// Delete Button Close..

        //Confirm Box Asking Deletion
        [DirectMethod]
        public void ConfirmBox()
        {
            // The third argument is JavaScript run when the dialog closes. Only the "yes" button
            // calls the DeleteButton_Click direct method, so closing the dialog any other way
            // deletes nothing.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो आपूर्तिकर्ता हटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }

        protected void ToExcel(object sender, EventArgs e)
        {
            string Data = FormatTypeHiddenField.Value.ToString();
            // StoreSubmitDataEventArgs parses the grid data submitted by the client and exposes it
            // as XML.
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(Data, null);
            XmlNode xml = eSubmit.Xml;
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=submittedData.xls");

            XslCompiledTransform xtExcel = new XslCompiledTransform();
            // The stylesheet shapes the grid XML into the spreadsheet. The transform writes
            // straight into the response stream, and Response.End stops any further page output.
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));

            xtExcel.Transform((IXPathNavigable)xml, null, Response.OutputStream);
            Response.End();
        } // ToExcel Close

        protected void ToPdf(object sender, EventArgs e)
        {
            MemoryStream memoryStream = new MemoryStream();
            // A4 rotated to landscape with 10-point margins on every side.
            Document document = new Document(PageSize.A4.Rotate(), 10, 10, 10, 10); // Landscape Format
            PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);

            DataSet ds = null;

            string Data = FormatTypeHiddenField.Value.ToString();

            StoreSubmitDataEventArgs eSubmi = new StoreSubmitDataEventArgs(Data, null);
            XmlNode xml = eSubmi.Xml; // Store All the Exported Data in XmlNode..

            if (xml != null)
            {
                // Reads the grid XML as an element fragment. A null XmlResolver stops the reader
                // from fetching any external resource the XML refers to.
                XmlTextReader xtr = new XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                xtr.XmlResolver = null;

                ds = new DataSet();
                // InferSchema builds tables from the element structure, and only the first table
                // is exported. With no table the method returns before anything is written to the
                // response.
                ds.ReadXml(xtr, XmlReadMode.InferSchema);

                if (ds.Tables.Count == 0) { return; }
                int columnCount = ds.Tables[0].Columns.Count; // Count the Number of Columns in DataSet
                // The table is as wide as the inferred column count, and cells fill row by row.
                // With five columns, for example, the five header cells form row one and each data
                // row adds five more cells.
                PdfPTable table = new PdfPTable(columnCount);

                table.DefaultCell.Padding = 4;
                table.WidthPercentage = 100;
                // 0 is left alignment in iTextSharp.
                table.DefaultCell.HorizontalAlignment = 0;
                table.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                // Marks the first row as the header, so the column names repeat at the top of each
                // PDF page.
                table.HeaderRows = 1;

                //Assigning Cell BorderWidth and BorderColor of DefaultCell
                table.DefaultCell.BorderWidth = 1;
                table.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                table.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);

                //TableHeader
                for (int i = 0; i <= columnCount - 1; i++)
                {
                    table.AddCell(new Phrase(ds.Tables[0].Columns[i].ColumnName, FontFactory.GetFont("Tahoma", 10, Font.BOLD, new BaseColor(21, 66, 157))));
                }

                //TableData
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    for (int i = 0; i <= columnCount - 1; i++)
                    {
                        table.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                        table.AddCell(new Phrase(dr[i].ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                    }
                }

                // The document is opened only after the table is built. Content is then added in
                // order: two blank lines, the grid title, the table, the print time and the footer
                // line.
                document.Open();
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, Font.BOLD, new BaseColor(21, 66, 157))));
                document.Add(table);
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase("Powered By: IXVOTIA | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                // Closing the document finishes writing the PDF into memoryStream, which must
                // happen before ToArray so the bytes are complete.
                document.Close();

                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                // The download file name is the grid panel's title with ".pdf" appended.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + GridPanel1.Title + ".pdf");
                byte[] pdfBytes = memoryStream.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();
            }// IF closed..
        } // ToPdf Close..

        #endregion

        #endregion
    }

}
