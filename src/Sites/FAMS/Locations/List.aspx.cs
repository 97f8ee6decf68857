/*
 * Code-behind for a locations list page: toolbar handlers open an add or edit window loaded from a
 * separate page, delete the selected location after a confirmation, and export grid records to
 * Excel or PDF. Edit and Delete both read the selected location id from SelectedDataIdHiddenField,
 * and a successful delete clears it. Both exports take grid records from FormatTypeHiddenField,
 * turn them into XML through StoreSubmitDataEventArgs, and write a file straight into the
 * response. ConfirmBox's client script calls DeleteButton_Click only when the user answers yes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Drawing;
using System.IO;
using System.Xml;
using Ext.Net;
//iTextSharp 
using iTextSharp.text;
using iTextSharp.text.pdf;
using Font = iTextSharp.text.Font;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.Locations
{
    public partial class List : ApplicationLogic.BasePageClass
    {
        #region "PageEvents"
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion

        #region "Direct Methods"

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // Loads AddModify.aspx into the window with formType set to AddForm, and nocache
            // requests a fresh copy; the title, reload and show steps that follow depend on this
            // load configuration.
            AddModifyWindow.Call("load", new
            {
                url = "/Sites/FAMS/Locations/AddModify.aspx",
                @params = new { formType = "AddForm" },
                nocache = true
            });
            AddModifyWindow.SetTitle("नयाँ स्थान बनाउनुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();

        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {

            // The id comes from the hidden field that Delete also reads, and it is passed as
            // selectedId so the edit form can load that location.
            String SelectedLocationId = SelectedDataIdHiddenField.Value.ToString();
            AddModifyWindow.Call("load", new
            {
                url = "/Sites/FAMS/Locations/AddModify.aspx",
                @params = new { formType = "EditForm", selectedId = SelectedLocationId },
                nocache = true
            });
            AddModifyWindow.SetTitle("स्थानलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Exposed as a direct method so the client script built in ConfirmBox can call it after a
        /// yes answer.
        /// </summary>
        [DirectMethod()]
        public void DeleteButton_Click()
        {
            String Result = String.Empty;

            //Get the Selected Location Id
            String SelectedLocationId = SelectedDataIdHiddenField.Value.ToString();
            if (SelectedLocationId == null) return;

            //SQL Statement
            String SQL = "DELETE FROM Locations WHERE LocationId=@LocationId;";
            // The id is sent as a parameter rather than joined into the SQL text.
            using (SqlCommand Command = new SqlCommand(SQL))
            {
                //Setup parameters
                Command.Parameters.AddWithValue("@LocationId", SelectedLocationId);

                try
                {
                    //Execute the delete statement
                    Result = DatabaseOperationClass.ExecuteNonQuery(Command);
                    // Only a result of exactly "1" counts as success; any other string is shown to
                    // the user as an error message, and nothing is refreshed.
                    if (Result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("स्थान हटाईएको छ!!");
                        // Reloads the grid and disables Edit and Delete, because the deleted row
                        // can no longer be selected.
                        ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        // Clearing the id keeps a later Edit or Delete from acting on the removed
                        // location.
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Result);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // The error text has the form "number ~ message", for example "547 ~ The
                    // DELETE statement conflicted...".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                    return;
                }

            }
        }
        [DirectMethod()]
        public void ConfirmBox()
        {
            // Nothing is deleted here; the script string runs in the browser and calls
            // DeleteButton_Click only when the yes button is pressed.
            Ext.Net.ExtNet.Msg.Confirm(
                "IXVOTIA",
                "के तपाई यो स्थान हटाउन चाहनुहुन्छ??",
                "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }

        #endregion

        #region "Export Button Handler"

        protected void ToExcel(object sender, EventArgs e)
        {
            // Despite its name, the field's value is passed to StoreSubmitDataEventArgs as the
            // submitted grid data, and its Xml property gives those records as XML.
            String Format = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eventArgs = new StoreSubmitDataEventArgs(Format, null);

            XmlNode xml = eventArgs.Xml;

            // Clearing the response first leaves only the spreadsheet in the download.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=submittedData.xls");


            System.Xml.Xsl.XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            // Excel.xsl transforms the record XML and writes the result straight to the output
            // stream.
            xtExcel.Transform(xml, null, Response.OutputStream);

            // Response.End stops the page so its markup is not appended to the file.
            Response.End();
        }

        protected void ToPdf(object sender, EventArgs e)
        {
            MemoryStream PDFData = new MemoryStream();
            // A4 rotated gives a landscape page with 10-point margins on every side.
            iTextSharp.text.Document document = new
            iTextSharp.text.Document(PageSize.A4.Rotate(), 10f, 10f, 10f, 10f);
            // The writer must be bound to the document before Open is called, and it collects the
            // PDF bytes in memory.
            PdfWriter writer = PdfWriter.GetInstance(document, PDFData);
            DataSet ds = null;

            String Format = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eventArgs = new StoreSubmitDataEventArgs(Format, null);

            XmlNode xml = eventArgs.Xml;
            // With no XML submitted, no file is produced and the page renders as usual.
            if (xml != null)
            {
                System.Xml.XmlTextReader xmlreader = new System.Xml.XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                // DTDs are refused and no resolver is set, so the reader does not fetch any
                // external entities.
                xmlreader.DtdProcessing = DtdProcessing.Prohibit;
                xmlreader.XmlResolver = null;
                ds = new DataSet();
                ds.ReadXml(xmlreader, XmlReadMode.InferSchema);
                // With no submitted records there is no table to print, so the page renders as usual.
                if (ds.Tables.Count == 0) return;

                // Step 2:  Create the PDF Table with Correct Number of Columns in the Data
                int totalcolumn = ds.Tables[0].Columns.Count;
                // One PDF column is created per inferred data column, so header and data loops
                // fill whole rows.
                PdfPTable tablepdf = new PdfPTable(totalcolumn);
                // #############################################################################################

                #region Table Definition

                // Step 3:  Set the Default Properties of the PDF Table
                // Default Padding in all the cells
                tablepdf.DefaultCell.Padding = 4f;
                // Table with 100% Width
                tablepdf.WidthPercentage = 100f;
                // Default Horizontal Alignment
                tablepdf.DefaultCell.HorizontalAlignment = 0;
                // Default Vertical Alignment (Middle)
                tablepdf.DefaultCell.VerticalAlignment = 5;
                // The first row, which holds the column names, repeats at the top of each page.
                tablepdf.HeaderRows = 1;
                tablepdf.DefaultCell.BorderWidth = 1f;
                tablepdf.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236); //193, 211, 236
                tablepdf.DefaultCell.BackgroundColor = new iTextSharp.text.BaseColor(255, 255, 255);
                // #############################################################################################




                // Step 6: Add the Table Header Cells 
                int k = 0;
                while (true)
                {
                    // Equivalent to a loop over k from 0 to totalcolumn - 1; with 3 columns, k
                    // takes 0, 1 and 2, and the loop stops at 3.
                    if (k > totalcolumn - 1) break;
                    // Style 1 is bold, and each header cell shows the inferred column name.
                    tablepdf.AddCell(new Phrase(ds.Tables[0].Columns[k].ColumnName, FontFactory.GetFont("Tahoma", 10f, 1, new iTextSharp.text.BaseColor(21, 66, 157))));
                    k++;
                }
                // Table Header Cells have Bold Font
                // #############################################################################################





                // Step 7: Add the DataRows to the PDF Table
                foreach (DataRow dtRow in ds.Tables[0].Rows)
                {
                    k = 0;
                    while (true)
                    {
                        if (k > totalcolumn - 1) break;
                        tablepdf.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                        // Cells are added row by row; with 3 columns, the 4th cell added starts
                        // the second row.
                        tablepdf.AddCell(new Phrase(dtRow[k].ToString(), FontFactory.GetFont("Tahoma", 9f, Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                        k++;
                    }
                }

                #endregion

                #region STEP 8: Render the PDF Document
                // Step 8: Render the PDF Document

                document.Open();

                //Add a new line
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase(Environment.NewLine));

                // The grid panel's title becomes the document heading and also the download file
                // name.
                document.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18f, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));

                document.Add(tablepdf);
                //new line
                document.Add(new Phrase(Environment.NewLine));


                // The timestamp uses the server's clock and current culture.
                document.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9f, 0, new iTextSharp.text.BaseColor(80, 80, 80))));
                document.Add(new Phrase(Environment.NewLine));
                document.Add(new Phrase("Powered By: IXVOTIA | All Rights Reserved", FontFactory.GetFont("Tahoma", 9f, 0, new iTextSharp.text.BaseColor(80, 80, 80))));
                document.Close();

                Response.ContentType = "application/pdf";
                // Public cacheability lets browsers and proxies cache the generated file.
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + GridPanel1.Title + ".pdf");
                byte[] PDFBytes = PDFData.ToArray();
                // The bytes are taken from the memory stream only after document.Close, which
                // finishes writing the PDF.
                Response.OutputStream.Write(PDFBytes, 0, PDFBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();
                #endregion
            }
        }
        #endregion
    }
}
