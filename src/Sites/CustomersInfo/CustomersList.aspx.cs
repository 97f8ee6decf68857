/*
 * Code-behind for the customer list page. It searches customers into a grid and opens child pages
 * in shared popup windows to add, edit or transfer a customer, view a ledger or print forms. It
 * also deletes a customer, along with related meter reading and photo data, in one database
 * transaction, and exports the grid's submitted data to Excel or PDF. The value in
 * SelectedDataIdHiddenField is the state that most handlers share: the client sets it when a grid
 * row is chosen, and the DirectMethod wrappers check that it is non-empty before calling the
 * matching button handler. Searches work by replacing CustomerSqlDataSource's SelectCommand and
 * its single SearchValue parameter, then rebinding CustomerStore.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using Ext.Net;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomersList : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Focus is set only on the first request, so later postbacks and direct events do not
            // move the cursor back to the code field.
            if (!IsPostBack)
            {
                CustomerCodeTextField.Focus();
            }
        }

        protected void AddNewButton_Click()
        {
          
            // JRawValue passes the config object to the client window's load call as literal
            // JavaScript, not as a quoted string. nocache forces the child page to be fetched
            // again each time.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/CustomerAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ ग्राहक दर्ता गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // JavaScriptStringEncode escapes the id so it stays inside the single-quoted JS string
            // literal in this raw config. The child page takes formType to decide which form to
            // build and selectedId to find the record.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/CustomerAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("ग्राहक विवरण सम्पादन गर्नुहोस");
            AddModifyWindow.Icon = Icon.PageSave;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void TapTransferButton_Click()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // Same child page as the edit window, with a different formType value.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/CustomerAddModify.aspx', params: { formType: 'TapTransfer', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("धारा नामसारी गर्नुहोस");
            AddModifyWindow.Icon = Icon.ArrowRefresh;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void LocationTransferButton_Click()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // Loads a different child page, but into the same AddModifyWindow with its own
            // formType.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/CustomerLocationTransfer.aspx', params: { formType: 'LocationTransfer', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("धारा ठाउँसारी गर्नुहोस");
            AddModifyWindow.Icon = Icon.ArrowSwitch;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Exposed to the client as Ext.net.DirectMethods.DeleteButton_Click. ConfirmBox's script
        /// calls it once the user answers yes.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string strSql;
            string Message = string.Empty;
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            string strConnString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            if (selectedDataId == null)
                return;
         
            //get MeterReadingSN
            long maxMeterReadingSN = DataExtractionClass.GetMaxMeterReadingSN();

            // Looked up before any delete runs, while the customer row still exists. The photo row
            // is then deleted by this id inside the same transaction.
            string photoStorageId = DataExtractionClass.GetCustomerPhotoStorageId(selectedDataId);

            using (SqlConnection sqlConn = new SqlConnection(strConnString))
            {
                sqlConn.Open();
                // All three statements share this transaction. A failure at any step rolls back
                // the earlier steps, so the customer, the meter reading list and the photo never
                // end up half removed.
                using (SqlTransaction sqlTran = sqlConn.BeginTransaction())
                {
                    //transferred meter reading list deletion
                    strSql = "EXECUTE ReorderMeterReadingList @CustomerId, @MeterReadingSN;";
                    using (SqlCommand sqlCmd = new SqlCommand(strSql, sqlConn, sqlTran))
                    {
                        sqlCmd.Parameters.AddWithValue("@CustomerId", selectedDataId);
                        sqlCmd.Parameters.AddWithValue("@MeterReadingSN", maxMeterReadingSN);
                        try
                        {
                            sqlCmd.ExecuteNonQuery();

                            strSql = "DELETE FROM CustomersInfo WHERE CustomerId=@CustomerId;";
                            using (SqlCommand sqlCmd2 = new SqlCommand(strSql, sqlConn, sqlTran))
                            {
                                sqlCmd2.Parameters.AddWithValue("@CustomerId", selectedDataId);
                                try
                                {
                                    sqlCmd2.ExecuteNonQuery();

                                    strSql = "DELETE FROM PhotoStorages WHERE PhotoStorageId=@PhotoStorageId;";
                                    using (SqlCommand sqlCmd3 = new SqlCommand(strSql, sqlConn, sqlTran))
                                    {
                                        sqlCmd3.Parameters.AddWithValue("@PhotoStorageId", photoStorageId);
                                        try
                                        {
                                            sqlCmd3.ExecuteNonQuery();
                                        }
                                        catch (SqlException sqlEx)
                                        {
                                            // Each catch builds the text as number, tilde and
                                            // message, so error number N with text T shows as "N ~
                                            // T". It then rolls back and returns before the
                                            // success steps below run.
                                            Message = (string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(Message);
                                            sqlTran.Rollback();
                                            return;
                                        }
                                    }
                                    // commit transaction if no errors
                                    sqlTran.Commit();
                                    sqlConn.Close();
                                    sqlConn.Dispose();
                                    MessageBoxClass.ShowInformationMessage("ग्राहक विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ ।");
                                    // Reloads the grid and disables the buttons that need a
                                    // selected customer, because the deleted row can no longer be
                                    // selected.
                                    ExtNet.AddScript("CustomerStore.reload(); EditButton.disable(); DeleteButton.disable(); ViewCustomerLedgerButton.disable(); ShowFormButton.disable();");
                                    // Clearing the id makes the DirectMethod guards ignore later
                                    // edit, transfer or ledger calls until a new row is chosen.
                                    SelectedDataIdHiddenField.SetValue(null);

                                }
                                catch (SqlException sqlEx)
                                {
                                    Message = (string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(Message);
                                    sqlTran.Rollback();
                                    return;
                                }
                            }
                        }
                        catch (SqlException sqlEx)
                        {
                            Message = (string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                            MessageBoxClass.ShowUserFriendlyErrorMessage(Message);
                            sqlTran.Rollback();
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// One field is used per search, checked in this order: name, then old code, then customer
        /// code. If the name is filled, the other two fields are ignored.
        /// </summary>
        protected void SearchButton_Click()
        {
            //if no search criteria is entered:-
            if ((CustomerCodeTextField.Text.Trim() == "") && (CustomerNameTextField.Text.Trim() == "") &&
                (CustomerOldCodeTextField.Text.Trim() == ""))
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहक कोड वा ग्राहकको नाम हाल्नुहोस् ।");
                return;
            }

            //if search criteria is entered:-
            //search by name based on 'contains' search query
            if (CustomerNameTextField.Text.Trim() != "")
            {
                // The count is taken with a separate helper query using the same contains pattern;
                // for "Ram" the pattern is "%Ram%". It comes back as a string, so the no-match
                // test below compares it with "0".
                string rowCounts = DatabaseOperationClass.CountTotalItemsInTableWithSearchQuery("CustomerId", "CustomerInfoView", "CustomerName", $"%{CustomerNameTextField.Text.Trim()}%");
                SetSearchParameter(CustomerNameTextField.Text.Trim());
                // The value is bound as a parameter and wrapped in wildcards inside SQL, so "Ram"
                // matches any name containing it. The N prefix keeps the literals Unicode for
                // names in Devanagari.
                CustomerSqlDataSource.SelectCommand = "SELECT * FROM CustomerInfoView WHERE CustomerName LIKE N'%' + @SearchValue + N'%' ORDER BY CustomerCode;";
                CustomerStore.DataBind();
                if (rowCounts == "0")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("कुनै विवरण भेटिएन ।");
                    return;
                }
                else
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage($"{rowCounts} विवरण भेटियो ।");
                    ListAllButton.Focus();
                    // Selecting the first row lets the client's selection handling fill
                    // SelectedDataIdHiddenField, so the edit and other buttons work at once.
                    RowSelectionModel sm = this.GridPanel1.SelectionModel.Primary as RowSelectionModel;
                    sm.SelectFirstRow();
                }
            }
            //search by old code based on 'contains' search query
            else if (CustomerOldCodeTextField.Text.Trim() != "")
            {
                // Old codes are uppercased for both the count and the bound search value, so both
                // use the same text.
                string rowCounts = DatabaseOperationClass.CountTotalItemsInTableWithSearchQuery("CustomerId", "CustomerInfoView", 
                    "OldCustomerCode", $"%{CustomerOldCodeTextField.Text.Trim().ToUpper()}%");
                // Column index 2 of the grid's column model shows the old code, so the matched
                // values are visible.
                this.GridPanel1.ColumnModel.SetHidden(2, false); //show old customer code column in our store
                SetSearchParameter(CustomerOldCodeTextField.Text.Trim().ToUpper());
                CustomerSqlDataSource.SelectCommand = "SELECT * FROM CustomerInfoView WHERE OldCustomerCode LIKE N'%' + @SearchValue + N'%' ORDER BY CustomerCode;";
                CustomerStore.DataBind();
                if (rowCounts == "0")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("कुनै विवरण भेटिएन ।");
                    return;
                }
                else
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage($"{rowCounts} विवरण भेटियो ।");
                    ListAllButton.Focus();
                    RowSelectionModel sm = this.GridPanel1.SelectionModel.Primary as RowSelectionModel;
                    sm.SelectFirstRow();
                }
            }
            else
            {
                //search by code based on 'equal to' search query
                string rowCounts = DatabaseOperationClass.CountTotalItemsInTableWithValue("CustomerId", "CustomerInfoView", "CustomerCode", $"{CustomerCodeTextField.Text.Trim().ToUpper()}");
                // Hides column index 2 again, since an exact code search has no use for the old
                // code.
                this.GridPanel1.ColumnModel.SetHidden(2, true); //hide old customer code column in our store
                SetSearchParameter(CustomerCodeTextField.Text.Trim().ToUpper());
                CustomerSqlDataSource.SelectCommand = "SELECT * FROM CustomerInfoView WHERE CustomerCode =@SearchValue ORDER BY CustomerCode;";
                CustomerStore.DataBind();
                if (rowCounts == "0")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("कुनै विवरण भेटिएन ।");
                    return;
                }
                else
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage($"{rowCounts} विवरण भेटियो ।");
                    ListAllButton.Focus();
                    RowSelectionModel sm = this.GridPanel1.SelectionModel.Primary as RowSelectionModel;
                    sm.SelectFirstRow();
                }
            }
        }

        /// <summary>
        /// Clears the parameter collection first, so repeated searches never build up duplicate
        /// SearchValue entries. ConvertEmptyStringToNull is false, so empty text binds as '' and
        /// not NULL; an empty advanced search becomes LIKE '%%' and matches every non-null value.
        /// </summary>
        private void SetSearchParameter(string searchValue)
        {
            CustomerSqlDataSource.SelectParameters.Clear();
            CustomerSqlDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("SearchValue", TypeCode.String, searchValue) { ConvertEmptyStringToNull = false });
        }

        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            // Lists every customer with an explicit column list and no filter, so it needs no
            // SearchValue parameter.
            CustomerSqlDataSource.SelectCommand = @"SELECT CustomerId, CustomerCode, OldCustomerCode, CustomerName, Address,
                                                        WardNumber, AreaNumber, MobileNumber, TapStatusName, MeterReadingSN,
                                                        GrandFatherName, FatherName, SpouseName, FamilyNumber, NomineeName  
                                                    FROM CustomerInfoView 
                                                    ORDER BY CustomerCode;";
            CustomerStore.DataBind();
        }

        protected void ViewCustomerLedgerButton_Click()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // The ledger page takes the id under the name CustomerId, not selectedId as the edit
            // pages do.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/CustomerProfileView.aspx', params: { formType: 'Profile', CustomerId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("ग्राहक लेजर");
            AddModifyWindow.Icon = Icon.PageText;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void AdvanceSearchButton_Click(object sender, DirectEventArgs e)
        {
            // The combo's display text is checked, not its value, to detect that no search type
            // was chosen. The warning then points the user back to AdvanceSearchComboBox.
            if (AdvanceSearchComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया विस्तारित खोजको प्रकार छान्नुहोस् ।", false, "AdvanceSearchComboBox");
                return;
            }
            else
            {
                // The column name is taken from the combo item's value and placed inside square
                // brackets. Any ']' is doubled so the name stays one bracketed identifier; "A]B"
                // becomes "[A]]B]".
                string searchColumn = Convert.ToString(AdvanceSearchComboBox.SelectedItem.Value).Replace("]", "]]");
                SetSearchParameter(AdvanceSearchTextField.Text.Trim());
                // Only the column name is built into the text. The search text itself is bound
                // through @SearchValue with the same contains pattern as the other searches.
                CustomerSqlDataSource.SelectCommand = $@"SELECT * FROM CustomerInfoView WHERE 
                                                                    [{searchColumn}] LIKE N'%' + @SearchValue + N'%';";
                CustomerStore.DataBind();
            }
        }

        protected void TapInstallationFormMenuItem_Click(object sender, DirectEventArgs e)
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // Both print menu items load the same report page into PreviewWindow. They differ only
            // in the FT code and the window title. CID carries the escaped customer id.
            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { CID: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "', FT: 'CTIF'}, nocache: true}"));
            PreviewWindow.SetTitle("धारा आवेदन फारम");
            PreviewWindow.Icon = Icon.TableGear;
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        protected void TapInstallationTechnicianFormMenuItem_Click(object sender, DirectEventArgs e)
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // Same as the item above, with the FT code 'CTITF'.
            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { CID: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "', FT: 'CTITF'}, nocache: true}"));
            PreviewWindow.SetTitle("धारा जडान फारम");
            PreviewWindow.Icon = Icon.TableGear;
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        /*---------------------------Ext.Net Direct Methods --------------------*/
        [DirectMethod]
        public void AddNew()
        {
            // Direct method wrapper so client script can open the add form. Unlike the wrappers
            // below, it needs no selection.
            AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            // Each wrapper below returns silently when no row is selected, so the child window
            // never opens with an empty id.
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(selectedDataId))
                return;
            else
                EditButton_Click();
            return;
        }

        [DirectMethod]
        public void TapTransfer()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(selectedDataId))
                return;
            else
                TapTransferButton_Click();
            return;
        }

        [DirectMethod]
        public void TapLocationTransfer()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(selectedDataId))
                return;
            else
                LocationTransferButton_Click();
            return;
        }

        [DirectMethod]
        public void ShowLedger()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(selectedDataId))
                return;
            else
                ViewCustomerLedgerButton_Click();
            return;
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(selectedDataId))
                return;
            else
                ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो ग्राहकलाई मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        [DirectMethod]
        public void SearchRecord()
        {
            // Lets client script, such as a key handler, run the same search as the button.
            SearchButton_Click();
        }

        /* ---------------------------Exporting to Excel/PDF ----------  */
        protected void ToExcel(object sender, EventArgs e)
        {
            string fileName = String.Empty;
            fileName = "Customers List";

            // FormatTypeHiddenField carries the grid data submitted by the client.
            // StoreSubmitDataEventArgs parses it into an XmlNode of records.
            string format = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(format, null);
            XmlNode xml = eSubmit.Xml;

            // Clears any output already buffered, so the file holds only the transformed workbook.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");


            System.Xml.Xsl.XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();

            //Load the XSL file
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));


            xtExcel.Transform(xml, null, Response.OutputStream);

            // Ends the response at once, so no page markup is appended after the transformed
            // output.
            Response.End();
        }

        protected void ToPdf(object sender, EventArgs e)
        {
            // NOTE: don't forget to reference iTextSharp.dll

            string fileName = String.Empty;
            fileName = "Customers List";

            MemoryStream msReport = new MemoryStream();
            // A4 turned to landscape, with 10-point margins on all four sides, to fit the wide
            // customer columns.
            iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 10, 10);
            // Binds the document to the memory stream. Everything added between Open and Close is
            // written there, not to the response.
            PdfWriter.GetInstance(doc, msReport);

            DataSet ds = null;

            string format = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(format, null);
            XmlNode xml = eSubmit.Xml;

            // When no submitted data could be parsed, nothing is written and the response carries
            // no file.
            if (xml != null)
            {
                //for sorting by datasets
                XmlTextReader xtr = new XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                ds = new DataSet();
                // The schema is inferred from the XML, so each element name becomes a column. The
                // column count and header text follow whatever fields the client sent.
                ds.ReadXml(xtr, XmlReadMode.InferSchema);
                // Returns without output when the XML yields no table.
                if (ds.Tables.Count == 0) return;

                int colCount = ds.Tables[0].Columns.Count;
                // The table has one column per data column and wraps after that many cells. With
                // 15 columns, the first 15 cells form the header and each record adds 15 more as
                // one row.
                PdfPTable pTable = new PdfPTable(colCount);
                pTable.DefaultCell.Padding = 4;
                pTable.WidthPercentage = 100f;
                pTable.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                pTable.DefaultCell.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;
                // Marks the first row as a header, so iTextSharp repeats it at the top of each PDF
                // page.
                pTable.HeaderRows = 1;
                pTable.DefaultCell.BorderWidth = 1f;
                pTable.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                pTable.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);

                int columnCount = 0;
                while (columnCount <= colCount - 1)
                {
                    // Writes each column name as bold header text in blue.
                    pTable.AddCell(new Phrase(ds.Tables[0].Columns[columnCount].ColumnName, FontFactory.GetFont("Tahoma", 10, Font.BOLD, new BaseColor(21, 66, 157))));
                    columnCount++;
                }

                foreach (DataRow dataRow in ds.Tables[0].Rows)
                {
                    int rowCount = 0;

                    // rowCount indexes the columns of the current record, from 0 to colCount - 1.
                    // Each record therefore fills exactly one table row.
                    while (rowCount <= colCount - 1)
                    {
                        pTable.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                        pTable.AddCell(new Phrase(dataRow[rowCount].ToString(), FontFactory.GetFont("Tahoma", 09, Font.NORMAL, new BaseColor(80, 80, 80))));
                        rowCount++;
                    }
                }

                // The table is built before the document is opened. Only the calls between Open
                // and Close add content to the PDF.
                doc.Open();
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase(Environment.NewLine));
                // Uses the grid panel's title as the heading above the table.
                doc.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, Font.BOLD, new BaseColor(21, 66, 157))));
                doc.Add(pTable);
                doc.Add(new Phrase(Environment.NewLine));
                // Stamps the server's current local time below the table.
                doc.Add(new Phrase("Printed On: " + DateTime.Now, FontFactory.GetFont("Tahoma", 09, Font.NORMAL, new BaseColor(80, 80, 80))));
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase("Powered By: IXVOTIA(R) | All Rights Reserved", FontFactory.GetFont("Tahoma", 09, Font.NORMAL, new BaseColor(80, 80, 80))));
                // Close finishes the PDF in msReport. The bytes are read only after this, so the
                // file is complete.
                doc.Close();

                Response.ContentType = "application/pdf";
                // Set as public, so the response may be cached like a normal downloadable file.
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf"); // fixes pdf prob for ie
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                // ToArray copies the whole buffer, which works even if closing the document also
                // closed the memory stream.
                byte[] pdfBytes = msReport.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                // Flushing then closing the output stream ends the download after the PDF bytes,
                // so no page markup follows them.
                Response.OutputStream.Close();

            }
        }


    }
}
