/*
 * Serves a list page for stock items: a grid bound to Store1, toolbar actions that open an
 * add/edit form, a confirmed delete, an item-type filter and Excel/PDF export. Add and Edit load
 * InventoryTypeAddModify.aspx into AddModifyWindow, and Edit passes the id from
 * SelectedDataIdHiddenField. Delete is two steps: ConfirmBox shows a client dialog whose Yes
 * button calls the DeleteButton_Click direct method. That method removes the item inside one SQL
 * transaction and rebinds Store1. ListButton_Click swaps the data source query before rebinding,
 * and both exports read the grid data that the client submits in FormatTypeHiddenField.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Configuration;

using Ext.Net;

using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.InventoryTypes
{
    public class InventoryTypesList : ApplicationLogic.BasePageClass
    {
        #region Controls

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ResourceManager ResourceManger1;
        /// <summary>
        /// ListButton_Click replaces its SelectCommand before each Store1.DataBind, so the rows
        /// shown depend on the last item type listed.
        /// </summary>
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected Viewport Viewport1;
        protected Panel Panel1;
        protected Toolbar Toolbar1;
        protected Button AddNewButton;
        protected Button EditButton;
        protected Button DeleteButton;
        protected ToolbarSeparator ToolbarSeparator1;
        protected Button ExportButton;
        protected Menu ExportMenu;
        protected MenuItem ExcelExport;
        protected MenuItem PdfExport;
        protected ToolbarSeparator ToolbarSeparator2;
        protected Button CloseButton;
        protected ToolbarFill ToolbarFill1;
        /// <summary>
        /// Holds the id of the chosen grid row; EditButton_Click and DeleteButton_Click both read
        /// it as the target StockItemId.
        /// </summary>
        protected Hidden SelectedDataIdHiddenField;
        protected Hidden StatusHiddenField;
        /// <summary>
        /// Carries the grid data submitted from the client; ToExcel and ToPdf parse it through
        /// StoreSubmitDataEventArgs rather than querying the database again.
        /// </summary>
        protected Hidden FormatTypeHiddenField;
        protected ComboBox SearchComboBox;
        protected Button HelpButton;
        protected GridPanel GridPanel1;
        protected Toolbar TopBar;
        protected ComboBox ItemTypeComboBox;
        protected Button ListButton;
        protected Store Store1;
        protected RowSelectionModel RowSelectionModel1;
        protected PagingToolbar PagingBar;
        /// <summary>
        /// Hosts the add/modify page; Add and Edit only differ in the formType and selectedId
        /// params they pass to it.
        /// </summary>
        protected Window AddModifyWindow;

        #endregion

        #region DirectEvents

        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // The load config is raw JavaScript, so formType reaches the loaded page as a request
            // parameter; nocache forces a fresh fetch each time the window opens.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/InventoryTypes/InventoryTypeAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ सामाग्री थप्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();

        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {

            string selectedID = this.SelectedDataIdHiddenField.Value.ToString();

            // The id is passed through JavaScriptStringEncode before being placed inside the
            // quoted literal, so quotes or backslashes in it cannot end the string early.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/InventoryTypes/InventoryTypeAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedID) + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("सामाग्रीको विवरण सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }


        /// <summary>
        /// Exposed as a direct method so the Yes handler in ConfirmBox's client script can call it;
        /// it has no event arguments and reads the target id from the hidden field.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string selectQuery = string.Empty;

            string selectedID = this.SelectedDataIdHiddenField.Value.ToString();

            // DELETE PROCEDURE
            if (selectedID != null)
            {
                string query1 = string.Empty;
                string strConnStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

                using (SqlConnection sqlConnection = new SqlConnection(strConnStr))
                {
                    sqlConnection.Open();

                    // Both deletes share this transaction: if the second fails, the rollback also
                    // undoes the first, so an item never loses its opening-balance rows while its
                    // StockItems row remains.
                    using (SqlTransaction sTransaction = sqlConnection.BeginTransaction())
                    {

                        // Delete StockItemOB
                        query1 = "DELETE FROM StockItemsOB WHERE StockItemId=@StockItemId;";
                        // Rows in StockItemsOB are removed before the StockItems row; the
                        // parameter is bound to the same selectedID in both commands.
                        using (SqlCommand sqlCommand1 = new SqlCommand(query1, sqlConnection, sTransaction))
                        {
                            sqlCommand1.Parameters.AddWithValue("@StockItemId", selectedID);

                            try
                            {
                                sqlCommand1.ExecuteNonQuery();

                                // Delete StockItems
                                query1 = "DELETE FROM StockItems WHERE StockItemId=@StockItemId;";
                                using (SqlCommand sqlCommand2 = new SqlCommand(query1, sqlConnection, sTransaction))
                                {
                                    sqlCommand2.Parameters.AddWithValue("@StockItemId", selectedID);

                                    try
                                    {
                                        sqlCommand2.ExecuteNonQuery();

                                    }
                                    catch (SqlException se)
                                    {
                                        // The inner catch rolls back and returns itself, so an
                                        // error in the second delete never reaches the outer
                                        // catch; the user sees the SQL error number and message
                                        // joined by a tilde.
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");

                                        sTransaction.Rollback();

                                        return;
                                    }
                                }

                                // Commit happens only after both deletes have succeeded; any
                                // exception other than SqlException leaves the transaction
                                // uncommitted when the using block disposes it.
                                sTransaction.Commit();

                                sqlConnection.Close();
                                sqlConnection.Dispose();

                                MessageBoxClass.ShowInformationMessage("सामाग्री हटाईएको छ ।", false, "");
                                // Rebinding refreshes the grid so the removed item disappears; it
                                // uses whatever SelectCommand the data source currently holds.
                                this.Store1.DataBind();
                            }
                            catch (SqlException se)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");

                                sTransaction.Rollback();

                                return;
                            }
                        }

                    }
                }
            }


        }


        // List Button Click Event
        protected void ListButton_Click(object sender, DirectEventArgs e)
        {
            // Item Type = Product
            if (this.ItemTypeComboBox.SelectedItem.Value == "1")
            {
                // Any ItemType value other than "1" falls to the else branch and lists type '2'.
                // Both queries keep only rows from the highest FiscalYearId in StockItemsOB and
                // drop rows whose name is a single dash.
                this.SqlDataSource1.SelectCommand = @"SELECT StockItemId, CodeNumber, StockItemName, ParentStockItemName, StockQuantity, IsActive, Status, UnitFullName 
                                                    FROM [StockItemsOBView] 
                                                    WHERE ItemType='1' AND StockItemName<>'-'
                                                    AND FiscalYearId = (SELECT MAX(FiscalYearId) FROM StockItemsOB) 
                                                    ORDER BY ParentStockItemName, StockItemName;";
                this.Store1.DataBind();
                // For type 1, grid columns 1 and 6 are hidden; the else branch shows them again,
                // so switching types back and forth keeps the layout consistent.
                this.GridPanel1.ColumnModel.SetHidden(1, true);
                this.GridPanel1.ColumnModel.SetHidden(6, true);
            }
            else
            {
                // Type 2 rows are ordered by CodeNumber inside each parent instead of by name.
                this.SqlDataSource1.SelectCommand = @"SELECT StockItemId, CodeNumber, StockItemName, ParentStockItemName, StockQuantity, IsActive, Status, UnitFullName 
                                                    FROM [StockItemsOBView] 
                                                    WHERE ItemType='2' AND StockItemName<>'-' 
                                                    AND FiscalYearId = (SELECT MAX(FiscalYearId) FROM StockItemsOB) 
                                                    ORDER BY ParentStockItemName, CodeNumber;";
                this.Store1.DataBind();
                this.GridPanel1.ColumnModel.SetHidden(1, false);
                this.GridPanel1.ColumnModel.SetHidden(6, false);
            }
        }

        #region Confirmation Method
        [DirectMethod]
        public void ConfirmBox()
        {
            // The third argument is client script run when the dialog closes; only the 'yes'
            // button triggers the server-side delete.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो सामाग्री हटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }
        #endregion

        #endregion

        #region Exporting Methods

        protected void ToExcel(object sender, EventArgs e)
        {
            string data = this.FormatTypeHiddenField.Value.ToString();

            // StoreSubmitDataEventArgs turns the submitted grid data into an XmlNode, which both
            // exports consume.
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(data, null);
            System.Xml.XmlNode xml = eSubmit.Xml;

            // Clearing first discards any buffered page output, so the response body holds only
            // the spreadsheet.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=submittedData.xls");

            System.Xml.Xsl.XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();
            // Excel.xsl turns the store XML into the spreadsheet markup written straight to the
            // output stream; Response.End then stops further page processing.
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            xtExcel.Transform(xml, null, Response.OutputStream);
            Response.End();
        }

        protected void ToPdf(object sender, EventArgs e)
        {
            MemoryStream PDFData = new MemoryStream();
            // A4 rotated gives a landscape page with 10-point margins on each side.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 10, 10);
            iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, PDFData);

            System.Data.DataSet dsData = null;

            string data = this.FormatTypeHiddenField.Value.ToString();

            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(data, null);
            System.Xml.XmlNode xml = eSubmit.Xml;

            if (xml != null)
            {

                System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(xml.OuterXml, System.Xml.XmlNodeType.Element, null);
                // A null resolver stops the reader from resolving external resources while parsing
                // the submitted XML.
                xtr.XmlResolver = null;
                dsData = new System.Data.DataSet();
                // The schema is inferred from the XML, so column names and count come from the
                // submitted data. With no tables, the method returns without writing any response.
                dsData.ReadXml(xtr, XmlReadMode.InferSchema);
                if (dsData.Tables.Count == 0) return;

                int intColumns = dsData.Tables[0].Columns.Count;

                // The column count fixes the table width; cells then fill row by row. For example,
                // 8 columns and 3 data rows give 8 header cells plus 24 data cells, which is 4
                // table rows.
                iTextSharp.text.pdf.PdfPTable datatable = new iTextSharp.text.pdf.PdfPTable(intColumns);
                datatable.DefaultCell.Padding = 4;
                datatable.WidthPercentage = 100; // percentage
                datatable.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                datatable.DefaultCell.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;
                // Marks the first row as a header, so iTextSharp repeats it at the top of each
                // page the table spans.
                datatable.HeaderRows = 1;
                datatable.DefaultCell.BorderWidth = 1;
                datatable.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                datatable.DefaultCell.BackgroundColor = new iTextSharp.text.BaseColor(255, 255, 255);


                for (int i = 0; i <= intColumns - 1; i++)
                {
                    datatable.AddCell(new iTextSharp.text.Phrase(dsData.Tables[0].Columns[i].ColumnName, iTextSharp.text.FontFactory.GetFont("Tahoma", 10, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));
                }

                // add all the rows && columns of dsData (the filled Dataset) to the table
                foreach (DataRow row in dsData.Tables[0].Rows)
                {
                    for (int i = 0; i <= intColumns - 1; i++)
                    {
                        datatable.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                        datatable.AddCell(new iTextSharp.text.Phrase(row[i].ToString(), iTextSharp.text.FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                    }
                }

                // The document must be opened before any Add call, and closed before PDFData is
                // read; otherwise the writer has not finished the PDF bytes.
                document.Open();

                document.Add(new iTextSharp.text.Phrase(System.Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase(System.Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase(this.GridPanel1.Title, iTextSharp.text.FontFactory.GetFont("Trebuchet MS", 18, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));
                document.Add(datatable);
                document.Add(new iTextSharp.text.Phrase(System.Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase("Printed On: " + System.DateTime.Now.ToString(), iTextSharp.text.FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                document.Add(new iTextSharp.text.Phrase(System.Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase("Powered By: IXVOTIA | All Rights Reserved", iTextSharp.text.FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                document.Close();

                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                // The download file name comes from the grid title, with .pdf appended.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + this.GridPanel1.Title + ".pdf");

                // ToArray copies the whole finished PDF from the memory stream, and it is then
                // written to the response in one call.
                byte[] pdfBytes = PDFData.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();
            }
        }

        #endregion
    }
}
