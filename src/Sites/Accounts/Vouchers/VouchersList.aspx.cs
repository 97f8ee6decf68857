/*
 * Runs a voucher list page where users find vouchers by number or by fiscal year, type and date
 * range, then open, add, copy, edit, delete, reprint a cheque for, or export them. Each search
 * rebuilds SqlDataSource1's query and parameters, then binds Store1 so the grid shows one row per
 * voucher with its summed debit amount. Actions on the selected row read the voucher number,
 * journal voucher id, voucher type and fiscal year from hidden fields and the fiscal year combo
 * box. Most actions open another page in AddModifyWindow or ShowVoucherDetailWindow. Deleting is a
 * two-step direct-method exchange: ConfirmBox asks the user first, and the client then calls
 * DeleteButton_Click.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VouchersList : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything below runs only on the first GET, so a postback does not reset the date
            // fields the user has edited.
            if (!Page.IsPostBack)
            {
                //Works only on the first visit to the page:
                CurrentFiscalYearIdHiddenField.Value = Convert.ToString(DataExtractionClass.GetCurrentFiscalYearId());

                // To check whether Deleting feature should be enabled or not:
                string currentUserId = Session["UserId"].ToString();
                // Only the user whose session id is exactly "1" sees the delete button.
                // DeleteButton_Click checks the same value again on the server.
                if (currentUserId == "1")
                {
                    DeleteButton.Hidden = false;
                }
                else
                {
                    DeleteButton.Hidden = true;
                }

                LoadFiscalYearDateRange(""); //Load current fiscal year date range 
            }
        }

        /// <summary>
        /// Refills both date ranges with the bounds of the chosen fiscal year, so a list request
        /// starts from dates that pass the fiscal-year range check in ListVouchersButton_Click.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Each of the three "new voucher" handlers opens VoucherAddModify.aspx with formType
        /// AddForm and differs only in VType (General, Payment or Receipt) and the window title.
        /// Call("load", …) sets the loader config, and Reload then fetches the page with it before
        /// the window is shown.
        /// </summary>
        protected void GeneralVoucherEntryMenuItem_Click(object sender, DirectEventArgs e)
        {
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'AddForm', VType: 'General'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ गोश्वारा भौचर दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void PaymentVoucherEntryMenuItem_Click(object sender, DirectEventArgs e)
        {
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'AddForm', VType: 'Payment'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ खर्च भौचर दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void ReceiptVoucherEntryMenuItem_Click(object sender, DirectEventArgs e)
        {
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'AddForm', VType: 'Receipt'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ आम्दानी भौचर दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Editing is refused when the fiscal year in FiscalYearIdHiddenField is closed. Otherwise
        /// VoucherModify.aspx opens with the grid's voucher type, the voucher number from
        /// SelectedDataIdHiddenField and the combo box's fiscal year.
        /// </summary>
        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string selectedVoucherId = SelectedDataIdHiddenField.Value.ToString();
            string selectedFiscalYearId = FiscalYearIdHiddenField.Value.ToString();

            if (DataExtractionClass.IsFiscalYearClosed(FiscalYearIdHiddenField.Value.ToString()))
            {
                MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यस आ.व.को भौचर सम्पादन गर्न मिल्दैन ।</b> <br/>
                                                        यस आ.व. को आर्थिक हिसाब बन्द भईसकेको छ ।");
            }
            else
            {
                AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/VoucherModify.aspx', params: { voucherType:'" + VoucherTypeHiddenField.Text + "', voucherNumber: '" + selectedVoucherId + "', fiscalYearId: '" + FiscalYearComboBox.SelectedItem.Value + "'}, nocache: true}"));
                AddModifyWindow.SetTitle("भौचर सम्पादन गर्नुहोस्");
                AddModifyWindow.Reload();
                AddModifyWindow.Show();
            }
        }

        /// <summary>
        /// Runs as a direct method because the confirm dialog's "yes" callback in ConfirmBox calls
        /// it from the client, not through a button event.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            // The user check is repeated here because a direct method can be called from the
            // client even when the button is hidden.
            if (Convert.ToString(Session["UserId"]) != "1")
            {
                return;
            }

            string sqlStatement;
            string serverDateTime = string.Empty;
            string selectedVoucherId = JournalVoucherIdHiddenField.Value.ToString();
            string selectedFiscalYearId = FiscalYearIdHiddenField.Value.ToString();

            if (selectedVoucherId == null)
            {
                return;
            }
            else
            {
                // Deleting uses the same closed-fiscal-year rule and message as editing.
                if (DataExtractionClass.IsFiscalYearClosed(FiscalYearIdHiddenField.Value.ToString()))
                {
                    MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यस आ.व.को भौचर सम्पादन गर्न मिल्दैन ।</b> <br/>
                                                        यस आ.व. को आर्थिक हिसाब बन्द भईसकेको छ ।");
                    return;
                }
                else
                {
                    string constr = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                    using (SqlConnection conn = new SqlConnection(constr))
                    {
                        conn.Open();
                        // Both delete commands run in this one transaction, so the detail rows,
                        // the header row and the renumbering are committed together or not at all.
                        SqlTransaction transaction = conn.BeginTransaction();

                        try
                        {
                            // Detail rows go first, before their parent JournalVouchers row is
                            // removed.
                            sqlStatement = "DELETE FROM JournalVoucherDetails WHERE JournalVoucherId=@JournalVoucherId;";

                            using (SqlCommand sqlCommand = new SqlCommand(sqlStatement, conn, transaction))
                            {
                                sqlCommand.Parameters.AddWithValue("@JournalVoucherId", selectedVoucherId);
                                try
                                {
                                    sqlCommand.ExecuteNonQuery();
                                    // After the header is deleted, every voucher in the same
                                    // fiscal year with a larger JournalVoucherId has its
                                    // VoucherNumber lowered by one, whatever its type. For
                                    // example, deleting id 10 numbered 5 turns later ids 11 and
                                    // 12, numbered 6 and 7, into 5 and 6.
                                    sqlStatement = @"DELETE FROM JournalVouchers WHERE JournalVoucherId=@JournalVoucherId;
                                    UPDATE JournalVouchers SET VoucherNumber = VoucherNumber - 1
                                        WHERE JournalVoucherId > @JournalVoucherId AND FiscalYearId=@FiscalYearId;";

                                    using (SqlCommand sqlCommand2 = new SqlCommand(sqlStatement, conn, transaction))
                                    {
                                        sqlCommand2.Parameters.AddWithValue("@JournalVoucherId", selectedVoucherId);
                                        sqlCommand2.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYearId);

                                        try
                                        {
                                            sqlCommand2.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            // Returning here skips Commit. The finally block then
                                            // disposes the uncommitted transaction, and disposing
                                            // an uncommitted SqlTransaction rolls it back, so the
                                            // detail delete is undone as well.
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message);
                                            return;
                                        }
                                    }

                                    // Commit is reached only when both commands have run without a
                                    // SqlException.
                                    transaction.Commit();
                                    conn.Close();
                                    conn.Dispose();
                                    MessageBoxClass.ShowInformationMessage("भौचर हटाईएको छ!");
                                    // Reloads the grid and disables the row actions, because the
                                    // deleted row's selection no longer exists. Clearing the
                                    // journal voucher id afterwards stops a later action from
                                    // reusing the removed id.
                                    ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); CopyVoucherButton.disable(); ShowVoucherDetailButton.disable();");
                                    JournalVoucherIdHiddenField.SetValue(null);
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message);
                                    return;
                                }
                            }
                        }
                        finally
                        {
                            if (transaction != null)
                            {
                                transaction.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The detail button and a row double-click both go through ShowVoucher, so both open the
        /// same view.
        /// </summary>
        protected void ShowVoucherDetailButton_Click(object sender, DirectEventArgs e)
        {
            ShowVoucher();
        }

        protected void GridPanel1_RowDblClick(object sender, DirectEventArgs e)
        {
            ShowVoucher();
        }

        /// <summary>
        /// Opens VoucherAddModify.aspx in CopyVoucher mode, passing the selected voucher's number
        /// and fiscal year so that page can prefill a new voucher from it.
        /// </summary>
        protected void CopyVoucherButton_Click(object sender, DirectEventArgs e)
        {
            string voucherNumber = SelectedDataIdHiddenField.Value.ToString();
            string selectedFiscalYearId = FiscalYearComboBox.SelectedItem.Value;
            string voucherType;

            // The grid holds the voucher type as a Nepali label, and the add page expects an
            // English VType. The first label maps to General and the second to Payment. Any other
            // value, including an empty one, falls through to Receipt.
            if (VoucherTypeHiddenField.Value.ToString() == "गोश्वारा")
            {
                voucherType = "General";
            }
            else if (VoucherTypeHiddenField.Value.ToString() == "खर्च")
            {
                voucherType = "Payment";
            }
            else
            {
                voucherType = "Receipt";
            }

            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'CopyVoucher', VType: '" + voucherType + "', voucherNumber: '" + voucherNumber + "', fiscalYearId: '" + selectedFiscalYearId + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("भौचरको प्रतिलिपि तयार गर्नुहोस्");            
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Looks up a voucher by its number within the chosen fiscal year. The detail button is
        /// disabled first because binding new results replaces the current selection.
        /// </summary>
        protected void SearchButton_Click(object sender, DirectEventArgs e)
        {
            ShowVoucherDetailButton.Disabled = true;

            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !");
            }
            else if(VoucherNumberField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया भौचर नं. हाल्नुहोस् !");
            }
            else
            {
                // Parameters are cleared before adding so that names left over from an earlier
                // list or search are not carried into this query.
                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add("VoucherNumber", VoucherNumberField.Text);
                SqlDataSource1.SelectParameters.Add("FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                // Grouping by every header column leaves one row per voucher, and SUM(DebitAmount)
                // gives its total. For example, a voucher with debit lines of 300 and 200 shows
                // Amount 500.
                SqlDataSource1.SelectCommand = @"SELECT DISTINCT JournalVoucherId, ValueDateBS, ValueDateAD, FiscalYearId, 
                                                                VoucherNumber, Narration, AmountInWords, 
                                                                SUM(DebitAmount) AS Amount, VoucherPreparedBy, FullName, 
                                                                VoucherType 
                                                            FROM JournalVoucherView 
                                                            WHERE VoucherNumber=@VoucherNumber AND FiscalYearId=@FiscalYearId
                                                            GROUP BY JournalVoucherId, ValueDateBS, ValueDateAD,
	                                                        FiscalYearId, VoucherNumber, Narration, AmountInWords,
	                                                        VoucherPreparedBy, FullName, VoucherType;";                
                Store1.DataBind();
            }            
        }

        /// <summary>
        /// Lists vouchers of one type, or all types, whose AD value date falls within the BS date
        /// range shown on screen for the chosen fiscal year. Each failed check shows its own
        /// message and returns before the query is touched.
        /// </summary>
        protected void ListVouchersButton_Click(object sender, DirectEventArgs e)
        {
            ShowVoucherDetailButton.Disabled = true;

            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !");
                return;
            }
            else if (VoucherTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया भौचरको प्रकार छान्नुहोस् !");
                return;
            }
            else
            {
                string adDateFrom, adDateTo;
                // ConvertToEnglishDate takes month, day and year in that order. An empty result is
                // treated as an invalid BS date, and the message names the field to focus.
                adDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                if (adDateFrom == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }

                // Each converted date must also lie inside the selected fiscal year. The From date
                // is fully checked before the To date is converted.
                if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(adDateFrom), FiscalYearComboBox.SelectedItem.Value) == false)
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                    return;
                }

                adDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                if (adDateTo == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    return;
                }

                if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(adDateTo), FiscalYearComboBox.SelectedItem.Value) == false)
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    return;
                }

                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add("FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                SqlDataSource1.SelectParameters.Add("DateFrom", adDateFrom);
                SqlDataSource1.SelectParameters.Add("DateTo", adDateTo);

                // The "All" value drops the type filter. BETWEEN includes both end dates, and
                // results are sorted by voucher number.
                if (VoucherTypeComboBox.SelectedItem.Value == "All")
                {
                    SqlDataSource1.SelectCommand = @"SELECT DISTINCT JournalVoucherId, ValueDateBS, ValueDateAD, 
                                                                FiscalYearId, VoucherNumber, Narration, AmountInWords, 
                                                                SUM(DebitAmount) AS Amount, VoucherPreparedBy, FullName, VoucherType 
                                                            FROM JournalVoucherView 
                                                            WHERE FiscalYearId=@FiscalYearId AND 
                                                                ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo) 
                                                            GROUP BY JournalVoucherId, ValueDateBS, ValueDateAD,
	                                                        FiscalYearId, VoucherNumber, Narration, AmountInWords,
	                                                        VoucherPreparedBy, FullName, VoucherType 
                                                            ORDER BY VoucherNumber;";
                }
                else
                {
                    // The type filter uses the combo box's display text, not its value, so it
                    // matches the VoucherType labels stored in the view.
                    SqlDataSource1.SelectParameters.Add("VoucherType", VoucherTypeComboBox.SelectedItem.Text);
                    SqlDataSource1.SelectCommand = @"SELECT DISTINCT JournalVoucherId, ValueDateBS, ValueDateAD, 
                                                                FiscalYearId, VoucherNumber, Narration, AmountInWords, 
                                                                SUM(DebitAmount) AS Amount, VoucherPreparedBy, FullName, VoucherType 
                                                            FROM JournalVoucherView 
                                                            WHERE VoucherType=@VoucherType AND FiscalYearId=@FiscalYearId AND 
                                                                ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo) 
                                                            GROUP BY JournalVoucherId, ValueDateBS, ValueDateAD,
	                                                        FiscalYearId, VoucherNumber, Narration, AmountInWords,
	                                                        VoucherPreparedBy, FullName, VoucherType 
                                                            ORDER BY VoucherNumber;";
                }
                Store1.DataBind();
            }
        }

        /// <summary>
        /// Reprints the cheque of the selected voucher. It copies the cheque fields into a per-user
        /// TempChequePrint row, then opens the print preview. A missing voucher row and a cheque
        /// amount of zero or less both end with the same warning.
        /// </summary>
        protected void ChequeReprintButton_Click(object sender, DirectEventArgs e)
        {
            bool isAcPayee;
            double chequeAmount;

            string selectedVoucherId = JournalVoucherIdHiddenField.Value.ToString();
            string receivedBy, valueDateBS, amountInWords;

            string sqlStatement = @"SELECT PaymentReceivedBy, ValueDateBS, ChequeAmount, IsAcPayee FROM JournalVouchers 
                                WHERE JournalVoucherId=@JournalVoucherId;";

            using (SqlCommand sqlCommand = new SqlCommand(sqlStatement))
            {
                sqlCommand.Parameters.AddWithValue("@JournalVoucherId", selectedVoucherId);

                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(sqlCommand))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        receivedBy = Convert.ToString(dataTable.Rows[0]["PaymentReceivedBy"]);
                        valueDateBS = Convert.ToString(dataTable.Rows[0]["ValueDateBS"]);
                        chequeAmount = Convert.ToDouble(dataTable.Rows[0]["ChequeAmount"]);
                        isAcPayee = Convert.ToBoolean(dataTable.Rows[0]["IsAcPayee"]);

                        if (chequeAmount > 0)
                        {
                            // The amount is passed to the number speller as text, and the result
                            // fills the amount-in-words line of the cheque.
                            amountInWords = NumberToWordsClass.SpellNumberToText(chequeAmount.ToString());

                            // Deleting before inserting means this path leaves at most one
                            // TempChequePrint row per user. The session's UserId is stored as
                            // UserSessionId, and the preview page receives the same value as UID.
                            sqlStatement = @"DELETE FROM TempChequePrint WHERE UserSessionId=@UserSessionId;
                                    INSERT INTO TempChequePrint(UserSessionId, ReceivedBy, ValueDateBS, ChequeAmount, AmountInWords, IsAcPayee)
                                        SELECT @UserSessionId, @ReceivedBy, @ValueDateBS, @ChequeAmount, @AmountInWords, @IsAcPayee;";

                            using (SqlCommand sqlCommand2 = new SqlCommand(sqlStatement))
                            {
                                sqlCommand2.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                sqlCommand2.Parameters.AddWithValue("@ReceivedBy", receivedBy);
                                sqlCommand2.Parameters.AddWithValue("@ValueDateBS", valueDateBS);
                                sqlCommand2.Parameters.AddWithValue("@ChequeAmount", chequeAmount);
                                sqlCommand2.Parameters.AddWithValue("@AmountInWords", amountInWords);
                                sqlCommand2.Parameters.AddWithValue("@IsAcPayee", isAcPayee);
                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(sqlCommand2);
                                    // The preview page gets CP and CID as the constant 1 together
                                    // with the user id it uses to find the temporary row.
                                    AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/VoucherPrintPreview.aspx', params: { CP:'" + 1 + "', UID: '" + Session["UserId"].ToString() + "', CID: '" + 1 + "'}, nocache: true}"));
                                    AddModifyWindow.SetTitle("चेक पुन प्रिन्ट");
                                    AddModifyWindow.Reload();
                                    AddModifyWindow.Show();                                    
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                        else
                        {
                            MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले छानेको भौचरमा चेक प्रिन्टको लागि विवरण भेटिएन ।");
                            return;
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले छानेको भौचरमा चेक प्रिन्टको लागि विवरण भेटिएन ।");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the delete flow. The confirm callback invokes DeleteButton_Click only when the
        /// user presses "yes", and any other button does nothing.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            ExtNet.Msg.Confirm("IXVOTIA", @"के तपाई यो भौचर हटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }

        /// <summary>
        /// Shared by the detail button and row double-click. It sends the voucher type, number,
        /// journal voucher id and fiscal year to the detail page, then disables the button until
        /// another row is selected.
        /// </summary>
        protected void ShowVoucher()
        {            
            string voucherNumber = SelectedDataIdHiddenField.Value.ToString();
            ShowVoucherDetailWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/ShowVoucherDetail.aspx', params: { voucherType:'" + VoucherTypeHiddenField.Text + "', voucherNumber: '" + voucherNumber + "', JVID: '" + JournalVoucherIdHiddenField.Value.ToString() + "', fiscalYearId: '" + FiscalYearComboBox.SelectedItem.Value + "'}, nocache: true}"));
            ShowVoucherDetailWindow.SetTitle("भौचर विवरण");
            ShowVoucherDetailWindow.Reload();
            ShowVoucherDetailWindow.Show();
            ShowVoucherDetailButton.Disabled = true;
        }

        /// <summary>
        /// FormatTypeHiddenField carries the grid's submitted data as XML. StoreSubmitDataEventArgs
        /// parses it, and the Excel.xsl stylesheet turns it into a spreadsheet written straight to
        /// the response.
        /// </summary>
        protected void ToExcel(object sender, System.EventArgs e)
        {
            string fileName = string.Empty;
            fileName = VoucherTypeComboBox.SelectedItem.Text;

            String xml = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(xml, null);
            XmlNode xmlNode = eSubmit.Xml;

            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            // The download is named after the selected voucher type's display text.
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
            XslCompiledTransform xtExcel = new XslCompiledTransform();
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));

            xtExcel.Transform(xmlNode, null, Response.OutputStream);
            // Response.End stops page processing here, so nothing else is appended to the file.
            Response.End();
        }

        /// <summary>
        /// Builds a landscape A4 PDF in memory from the same submitted grid XML and sends it as a
        /// download. When the XML is missing, or holds no table, nothing is written.
        /// </summary>
        protected void ToPdf(object sender, System.EventArgs e)
        {
            string fileName = string.Empty;
            fileName = VoucherTypeComboBox.SelectedItem.Text;

            MemoryStream PDFData = new MemoryStream();
            Document doc = new Document(PageSize.A4.Rotate(), 10f, 10f, 10f, 10f);
            PdfWriter pw = PdfWriter.GetInstance(doc, PDFData);
            DataSet ds = null;

            string xml = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(xml, null);
            XmlNode xmlNode = eSubmit.Xml;

            if (xmlNode != null)
            {
                XmlTextReader xmlReader = new XmlTextReader(xmlNode.OuterXml, XmlNodeType.Element, null);
                ds = new DataSet();
                // InferSchema derives the columns from the XML itself, so the PDF has as many
                // columns as the submitted records have fields.
                ds.ReadXml(xmlReader, XmlReadMode.InferSchema);
                if (ds.Tables.Count == 0) return;

                int colCount = ds.Tables[0].Columns.Count;
                PdfPTable pdfTable = new PdfPTable(colCount);

                pdfTable.DefaultCell.Padding = 4;
                pdfTable.WidthPercentage = 100;
                pdfTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                pdfTable.DefaultCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                // HeaderRows = 1 marks the first row of cells, the column names added next, as a
                // header that iText repeats on each page.
                pdfTable.HeaderRows = 1;
                pdfTable.DefaultCell.BorderWidth = 1;
                pdfTable.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                pdfTable.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);

                for (int x = 0; x <= colCount - 1; x++)
                {
                    pdfTable.AddCell(new Phrase(ds.Tables[0].Columns[x].ColumnName, FontFactory.GetFont("Tahoma", 10, Font.BOLD, new BaseColor(21, 66, 157))));
                }

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    for (int x = 0; x <= colCount - 1; x++)
                    {
                        pdfTable.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                        pdfTable.AddCell(new Phrase(row[x].ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                    }

                }
                // The table is complete before the document opens. Content is added in page order:
                // blank lines, the grid title, the table, then the print time and footer.
                doc.Open();
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, Font.BOLD, new BaseColor(21, 66, 157))));                
                doc.Add(pdfTable);
                doc.Add(new Phrase(Environment.NewLine));                
                doc.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                doc.Add(new Phrase(Environment.NewLine));                
                doc.Add(new Phrase("Powered By: IxtaBex (R) - Account Management System | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                // Close finishes the PDF, so the bytes taken from the memory stream after it form
                // a complete file.
                doc.Close();

                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                byte[] pdfBytes = PDFData.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();
            }
        }

        /// <summary>
        /// Fills the From and To date fields with the BS start and end dates of the given fiscal
        /// year.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] fromArray = new string[3];
            string[] toArray = new string[3];
            string[] fiscalYearDateBSRange = new string[2];

            fiscalYearDateBSRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            if (fiscalYearDateBSRange[0] != "")
            {
                // Each date is split on '/' into at most three parts, taken as year, month and
                // day, so a value shaped year/month/day fills the three number fields in that
                // order.
                fromArray = fiscalYearDateBSRange[0].Split(new Char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = fromArray[0];
                NepaliDateBSMonthFrom.Text = fromArray[1];
                NepaliDateBSDateFrom.Text = fromArray[2];
            }

            // An empty bound leaves the matching fields unchanged, and each bound is handled on
            // its own.
            if (fiscalYearDateBSRange[1] != "")
            {
                toArray = fiscalYearDateBSRange[1].Split(new Char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = toArray[0];
                NepaliDateBSMonthTo.Text = toArray[1];
                NepaliDateBSDateTo.Text = toArray[2];
            }
        }
    }
}
