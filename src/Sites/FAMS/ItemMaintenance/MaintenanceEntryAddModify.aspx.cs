/*
 * Backs a page for entering and editing maintenance records against a maintenance demand form.
 * Line items are first staged for the logged-in user in TempMaintenanceRecords. Page_Load clears
 * that staging on first load, AddToTable_Click and RemoveItem add and delete staged rows, and
 * LoadTempTable rebinds the grid after each change. Saving runs AddNew or Edit, chosen by
 * FormTypeHiddenField. Each validates the Nepali (BS) date, converts it to AD and checks the
 * fiscal year, then in one transaction copies every staged row into MaintenanceRecords and updates
 * the demand form's bill fields. In edit mode LoadDetails first fills the form and copies the
 * saved records into staging, so Edit can delete and rewrite them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using System.Configuration;

namespace IxtaBex.Sites.FAMS.ItemMaintenance
{
    public partial class MaintenanceEntryAddModify : ApplicationLogic.BasePageClass
    {
        #region [Page Load]
        /// <summary>
        /// Setup runs only on the first request; later postbacks and direct events rely on the
        /// values this step leaves in the hidden fields.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Fiscal year and user id are kept in hidden fields so every later direct event
                // reads the same values without looking them up again.
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                DateTime serverDate = DataExtractionClass.GetServerDate();

                // Uses the server's date rather than the client clock, so the default entry date
                // follows the database server.
                LoadCurrentNepaliDate(serverDate.Date);

                // Session["UserId"] must be set before this page loads; calling ToString on a
                // missing entry throws.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Staging rows are keyed by this user id, so clearing them here keeps rows left
                // from an earlier visit out of the next save.
                DatabaseOperationClass.ClearTempTable("TempMaintenanceRecords", LoggedUserIdHiddenField.Value.ToString());

                string formType = Request["formType"];
                // Any other value of formType, including none, opens the page for a new entry.
                if (formType == "EditForm")
                {
                    // SelectedId holds a MaintenanceDemandFormId, and both LoadDetails and Edit
                    // key their queries on it.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

                    // FormTypeHiddenField is set only here, so SaveButton_Click routes to Edit
                    // only on pages that were opened in edit mode.
                    FormTypeHiddenField.SetValue(formType);

                    LoadDetails();
                }
                else
                {
                    DemandFormNumberField.Focus();
                }
            }
        }
        #endregion

        #region [Button Click Events]
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // Reads the mode stored at first load; any value other than "EditForm" saves as a new
            // entry.
            if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                Edit();
            }
            else
            {
                AddNew();
            }
        }
        #endregion

        #region [Demand Form Number Blur Event]
        /// <summary>
        /// Looks up the demand form by its number within the current fiscal year. On a match it
        /// fills the read-only staff name and topic, and sets MaintenanceDemandFormIdHF, which
        /// AddNew writes into every record.
        /// </summary>
        protected void DemandFormNumberField_Blur(object sender, DirectEventArgs e)
        {
            // An empty field is left alone, so tabbing past it raises no warning.
            if (DemandFormNumberField.Text.Trim() == "")
            {
                return;
            }

            // Forms marked IsDeleted=1 and forms from other fiscal years are not found, and only
            // the first matching row is used.
            string query = @"SELECT * FROM MaintenanceDemandFormShortView  
                            WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber AND IsDeleted=0;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                cmd.Parameters.AddWithValue("@FormNumber", DemandFormNumberField.Text.Trim());
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        StaffNameTextField.Text= dt.Rows[0]["StaffName"].ToString();
                        MaintenanceTopicTextField.Text = dt.Rows[0]["MaintenanceTopicName"].ToString();
                        MaintenanceDemandFormIdHF.Text = dt.Rows[0]["MaintenanceDemandFormId"].ToString();
                    }
                    else
                    {
                        // On a miss all four fields are cleared together, so an id from an earlier
                        // match cannot be saved next to a different number.
                        DemandFormNumberField.Clear();
                        StaffNameTextField.Clear();
                        MaintenanceTopicTextField.Clear();
                        MaintenanceDemandFormIdHF.Clear();
                        // The warning returns focus to DemandFormNumberField so the user can type
                        // the number again.
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले हालेको मर्मत माग फारम नं. भेटिएन ।", false, "DemandFormNumberField");
                        return;
                    }
                }
            }
        }
        #endregion

        #region [AddToTableButton CLick Event]
        /// <summary>
        /// Checks the line-entry fields in a fixed order and stops at the first failure with its
        /// own message. Only then does it stage one row for this user and refresh the grid.
        /// </summary>
        protected void AddToTable_Click()
        {
            if (ParticularsTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया विवरण हाल्नुहोस् ।", false, "ParticularsTextField");
                return;
            }

            if (QuantityField.Text.Trim() == "")
            {
                MessageBoxClass.ShowQuantityEmptyMessage();
                return;
            }

            // Only the exact text "0" is caught here; a value written as "0.00" passes this check.
            if (QuantityField.Text.Trim() == "0")
            {
                MessageBoxClass.ShowQuantityZeroMessage();
                return;
            }

            if (UnitComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ईकाइ छान्नुहोस् ।", false, "UnitComboBox");
                return;
            }

            if (RateField.Text.Trim() == "")
            {
                MessageBoxClass.ShowRateEmptyMessage();
                return;
            }

            if (RateField.Text.Trim() == "0")
            {
                // A zero rate reuses the amount-zero message, with focus sent to RateField.
                MessageBoxClass.ShowAmountZeroMessage("RateField");
                return;
            }
                        
            // The rate field is stored in the Amount column. The unit's text is stored next to its
            // id so the grid can show it straight from the staging table.
            string query = @"INSERT INTO TempMaintenanceRecords(UserSessionId, Particulars, Quantity, UnitId, UnitName, Amount) 
                        SELECT @UserSessionId, @Particulars, @Quantity, @UnitId, @UnitName, @Amount;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                cmd.Parameters.AddWithValue("@Particulars", ParticularsTextField.Text);
                cmd.Parameters.AddWithValue("@Quantity", QuantityField.Text.Trim());
                cmd.Parameters.AddWithValue("@UnitId", UnitComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@UnitName", UnitComboBox.SelectedItem.Text);
                cmd.Parameters.AddWithValue("@Amount", RateField.Text.Trim());
                try
                {
                    // The helper returns a string: "1" is taken as success, and any other value is
                    // shown to the user as error text.
                    string result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (result == "1")
                    {
                        // The inputs are cleared only after a successful insert, so a failed entry
                        // keeps what the user typed.
                        LoadTempTable(); 
                        
                        ParticularsTextField.Clear();
                        QuantityField.Clear();
                        UnitComboBox.Text = "";
                        RateField.Clear();
                        ParticularsTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // A database error is shown as "number ~ message".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }
        #endregion

        #region [Remove Item]
        /// <summary>
        /// Called from client script with a grid row's TempId. The UserSessionId condition limits
        /// the delete to the current user's staged rows, so an id from someone else's rows deletes
        /// nothing.
        /// </summary>
        [DirectMethod]
        public void RemoveItem(string selectedId)
        {
            string query = "DELETE FROM TempMaintenanceRecords WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@TempId", selectedId);
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // The grid is reloaded only after the delete succeeds; on a SqlException it is
                    // left unchanged.
                    LoadTempTable();
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }
        #endregion

        #region [AddToTable]
        /// <summary>
        /// Exposes the same validation and insert to client script, so they can be triggered
        /// without a server-side button event.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            AddToTable_Click();
        }
        #endregion

        #region [AddNew Record]
        /// <summary>
        /// Saves a new entry. The checks run before any connection is opened, and each failure
        /// returns with a message. The staged rows are then written inside one transaction.
        /// </summary>
        protected void AddNew()
        {
            string query = string.Empty;
            double quantity; 
            double amount;
            string dateBS, dateAD, itemParticular, unitId;
            
            string purchaseOrderNumber = DataExtractionClass.GeneratePurchaseOrderNumber(FiscalYearIdHiddenField.Value.ToString());
            
            // Opens its own connection so that every command in the save shares one transaction.
            string connString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // All three BS date parts must be filled before the date is formatted or converted.
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            // dateBS keeps the BS form for the DateBS column, while dateAD is the converted date
            // used for the range check and the DateAD column.
            dateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // An empty result means the BS date could not be converted, and it is caught before
            // Convert.ToDateTime receives it.
            if (dateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            // The converted date must fall inside the fiscal year held in FiscalYearIdHiddenField.
            if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearIdHiddenField.Value.ToString()) == false)
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }

            // The count comes back as a string; "0" means nothing is staged, and the save stops
            // before a transaction opens.
            string totalRows = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempMaintenanceRecords", LoggedUserIdHiddenField.Value.ToString());
            if (totalRows == "0")
            {
                MessageBoxClass.ShowGridEmptyMessage();
                return;
            }

            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                // Every later command is created with this transaction, since SqlClient rejects a
                // command on this connection that lacks the pending transaction.
                SqlTransaction transaction = conn.BeginTransaction();

                query = "SELECT * FROM TempMaintenanceRecords WHERE UserSessionId=@UserSessionId";

                using (SqlCommand cmd = new SqlCommand(query, conn, transaction))
                {
                    cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        using (DataTable dt = new DataTable())
                        {
                            da.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                // Each staged row becomes one MaintenanceRecords row sharing the
                                // same header values: the demand form id from the blur lookup, the
                                // date, the fiscal year and the entering user.
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    itemParticular = Convert.ToString(dt.Rows[i]["Particulars"]);
                                    quantity = Convert.ToDouble(dt.Rows[i]["Quantity"]);
                                    unitId = Convert.ToString(dt.Rows[i]["UnitId"]);
                                    amount = Convert.ToDouble(dt.Rows[i]["Amount"]);

                                    query = @"INSERT INTO MaintenanceRecords(MaintenanceDemandFormId, DateBS, DateAD, 
                                                    FiscalYearId, Particulars, Quantity, UnitId, Amount, EntryByUserId) 
                                                SELECT @MaintenanceDemandFormId, @DateBS, @DateAD, 
                                                    @FiscalYearId, @Particulars, @Quantity, @UnitId, @Amount, @EntryByUserId;";

                                    using (SqlCommand cmd2 = new SqlCommand(query, conn, transaction))
                                    {
                                        cmd2.Parameters.AddWithValue("@MaintenanceDemandFormId", MaintenanceDemandFormIdHF.Value.ToString());
                                        cmd2.Parameters.AddWithValue("@DateBS", dateBS);
                                        cmd2.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(dateAD));
                                        cmd2.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                                        cmd2.Parameters.AddWithValue("@Particulars", itemParticular);
                                        // Quantity and amount are rounded to two decimals, for
                                        // example 3.14159 becomes 3.14.
                                        cmd2.Parameters.AddWithValue("@Quantity", Math.Round(quantity, 2));
                                        cmd2.Parameters.AddWithValue("@UnitId", unitId);
                                        cmd2.Parameters.AddWithValue("@Amount", Math.Round(amount, 2));
                                        cmd2.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                        try
                                        {
                                            cmd2.ExecuteNonQuery();

                                            // This update runs inside the loop, once per staged
                                            // row, each time with the same values. It sets the
                                            // bill fields and marks the form with
                                            // IsMaintenanceDone=1.
                                            query = @"UPDATE MaintenanceDemandForms SET BillNumber=@BillNumber, 
                                                            TotalBillVATAmount=@TotalBillVATAmount, TotalBillAmount=@TotalBillAmount,
                                                            IsMaintenanceDone=1  
                                                        WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";

                                            using (SqlCommand cmd3 = new SqlCommand(query, conn, transaction))
                                            {
                                                cmd3.Parameters.AddWithValue("@BillNumber", BillNumberField.Text.Trim());
                                                cmd3.Parameters.AddWithValue("@TotalBillVATAmount", TotalBillVATAmountField.Text.Trim());
                                                cmd3.Parameters.AddWithValue("@TotalBillAmount", TotalBillAmountField.Text.Trim());
                                                cmd3.Parameters.AddWithValue("@MaintenanceDemandFormId", MaintenanceDemandFormIdHF.Value.ToString());
                                                try
                                                {
                                                    cmd3.ExecuteNonQuery();
                                                }
                                                catch (SqlException ex)
                                                {
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                                    // Rolling back undoes every insert and update
                                                    // already made in this save, while the staged rows
                                                    // stay in place for another attempt.
                                                    transaction.Rollback();
                                                    return;
                                                }
                                            }
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                            transaction.Rollback();
                                            return;
                                        }
                                    }
                                }                                
                            }

                            // The commit is reached only when every insert and update succeeded.
                            transaction.Commit();
                            conn.Close();
                            conn.Dispose();

                            // Staging is cleared only after a successful commit, so a rolled-back
                            // save leaves the rows available for a retry.
                            DatabaseOperationClass.ClearTempTable("TempMaintenanceRecords", LoggedUserIdHiddenField.Value.ToString());
                            AddModifyFormPanel.Reset();
                            MessageBoxClass.ShowInformationMessage("मर्मत दाखीला गरीएको छ ।", true, "");

                            #region [Load Preview]
                            // The preview loads PrintWindow.aspx with FN, FYID and FT 'MDF' as
                            // parameters, and nocache asks for a fresh request.
                            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + DemandFormNumberField.Text.Trim() + "', FYID: '" + FiscalYearIdHiddenField.Value.ToString() + "', FT: 'MDF'}, nocache: true}"));
                            PreviewWindow.SetTitle("मर्मत दाखीला");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();
                            #endregion
                        }
                    }
                }
            }
        }
        #endregion

        #region [Edit]
        /// <summary>
        /// Edits an existing entry with the same checks as AddNew. In one transaction it deletes
        /// every MaintenanceRecords row of SelectedId and reinserts the staged rows, which
        /// LoadDetails seeded from the saved records plus any changes made since.
        /// </summary>
        protected void Edit()
        {
            string query = string.Empty;
            double quantity;
            double amount;
            string dateBS, dateAD, itemParticular, unitId; 

            string purchaseOrderNumber = DataExtractionClass.GeneratePurchaseOrderNumber(FiscalYearIdHiddenField.Value.ToString());

            string connString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            dateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (dateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            // LoadDetails set FiscalYearIdHiddenField to the record's own fiscal year, so the date
            // is checked against that year.
            if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearIdHiddenField.Value.ToString()) == false)
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }

            // An empty staging table stops the save before the delete, so an edit never leaves a
            // form with no records.
            string totalRows = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempMaintenanceRecords", LoggedUserIdHiddenField.Value.ToString());
            if (totalRows == "0")
            {
                MessageBoxClass.ShowGridEmptyMessage();
                return;
            }

            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                SqlTransaction transaction = conn.BeginTransaction();
                
                // The delete and the reinserts share one transaction, so a failed insert also
                // rolls back the delete and the old records stay.
                query = "DELETE FROM MaintenanceRecords WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";
                using (SqlCommand cmd = new SqlCommand(query, conn, transaction))
                {
                    cmd.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value);
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        transaction.Rollback();
                        return;
                    }
                }
                
                query = "SELECT * FROM TempMaintenanceRecords WHERE UserSessionId=@UserSessionId";

                using (SqlCommand cmd = new SqlCommand(query, conn, transaction))
                {
                    cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        using (DataTable dt = new DataTable())
                        {
                            da.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    itemParticular = Convert.ToString(dt.Rows[i]["Particulars"]);
                                    quantity = Convert.ToDouble(dt.Rows[i]["Quantity"]);
                                    unitId = Convert.ToString(dt.Rows[i]["UnitId"]);
                                    amount = Convert.ToDouble(dt.Rows[i]["Amount"]);

                                    query = @"INSERT INTO MaintenanceRecords(MaintenanceDemandFormId, DateBS, DateAD, 
                                                    FiscalYearId, Particulars, Quantity, UnitId, Amount, EntryByUserId) 
                                                SELECT @MaintenanceDemandFormId, @DateBS, @DateAD, 
                                                    @FiscalYearId, @Particulars, @Quantity, @UnitId, @Amount, @EntryByUserId;";

                                    using (SqlCommand cmd2 = new SqlCommand(query, conn, transaction))
                                    {
                                        // Every rewritten row uses SelectedId, the id the page was
                                        // opened with, as its demand form id.
                                        cmd2.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value);
                                        cmd2.Parameters.AddWithValue("@DateBS", dateBS);
                                        cmd2.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(dateAD));
                                        cmd2.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                                        cmd2.Parameters.AddWithValue("@Particulars", itemParticular);
                                        cmd2.Parameters.AddWithValue("@Quantity", Math.Round(quantity,2));
                                        cmd2.Parameters.AddWithValue("@UnitId", unitId);
                                        cmd2.Parameters.AddWithValue("@Amount", Math.Round(amount,2));
                                        cmd2.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                        try
                                        {
                                            cmd2.ExecuteNonQuery();

                                            // Unlike AddNew, this update leaves IsMaintenanceDone
                                            // untouched.
                                            query = @"UPDATE MaintenanceDemandForms SET BillNumber=@BillNumber, 
                                                            TotalBillVATAmount=@TotalBillVATAmount, TotalBillAmount=@TotalBillAmount 
                                                        WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";

                                            using (SqlCommand cmd3 = new SqlCommand(query, conn, transaction))
                                            {
                                                cmd3.Parameters.AddWithValue("@BillNumber", BillNumberField.Text.Trim());
                                                cmd3.Parameters.AddWithValue("@TotalBillVATAmount", TotalBillVATAmountField.Text.Trim());
                                                cmd3.Parameters.AddWithValue("@TotalBillAmount", TotalBillAmountField.Text.Trim());
                                                cmd3.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value);
                                                try
                                                {
                                                    cmd3.ExecuteNonQuery();
                                                }
                                                catch (SqlException ex)
                                                {
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                                    transaction.Rollback();
                                                    return;
                                                }
                                            }
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                            transaction.Rollback();
                                            return;
                                        }
                                    }
                                }
                            }

                            transaction.Commit();
                            conn.Close();
                            conn.Dispose();

                            DatabaseOperationClass.ClearTempTable("TempMaintenanceRecords", LoggedUserIdHiddenField.Value.ToString());
                            AddModifyFormPanel.Reset();
                            MessageBoxClass.ShowInformationMessage("मर्मत दाखीला सम्पादन गरीएको छ ।", true, "");

                            #region [Load Preview]
                            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + DemandFormNumberField.Text.Trim() + "', FYID: '" + FiscalYearIdHiddenField.Value.ToString() + "', FT: 'MDF'}, nocache: true}"));
                            PreviewWindow.SetTitle("मर्मत दाखीला");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();
                            #endregion
                        }
                    }
                }
            }
        }
        #endregion

        #region [Load Current Nepali Date]
        /// <summary>
        /// Fills the three BS date fields from an AD date. The converter's text is split on '/' and
        /// read as year, month and day; the split limit of 3 keeps any further '/' inside the day
        /// part.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepDate = new string[] { null, null, null };
            string nepalidate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            nepDate = nepalidate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = nepDate[2];
            NepaliDateBSMonth.Text = nepDate[1];
            NepaliDateBSYear.Text = nepDate[0];
        }
        #endregion

        #region [Load Temp Table]
        protected void LoadTempTable()
        {
            // The parameters are cleared first, so repeated calls keep a single UserSessionId
            // parameter.
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            DemandFormsSqlDataSource.SelectCommand = @"SELECT * FROM TempMaintenanceRecords 
                                                                        WHERE UserSessionId=@UserSessionId;";
            // Every change to staging ends with this rebind, which keeps the grid in step with the
            // table.
            DemandFormsStore.DataBind();
        }
        #endregion

        #region [Load Details]
        /// <summary>
        /// Runs in edit mode. It loads the demand form header into the fields, then copies each
        /// saved maintenance record into staging for this user, so that the grid and Edit both work
        /// from staging.
        /// </summary>
        protected void LoadDetails()
        {
            if (SelectedId.Value != null)
            {
                string dateBS, particulars, quantity, unitId, unitName, amount;
                string[] nepDate = new string[] { null, null, null };

                string query = @"SELECT * FROM MaintenanceDemandFormFullView    
                                    WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";
                using (SqlCommand cmd = new SqlCommand(query))
                {
                    cmd.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value);
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            dateBS = dt.Rows[0]["DateBS"].ToString();
                            DemandFormNumberField.Text = dt.Rows[0]["FormNumber"].ToString();
                            BillNumberField.Text = dt.Rows[0]["BillNumber"].ToString();
                            TotalBillVATAmountField.Text = dt.Rows[0]["TotalBillVATAmount"].ToString();
                            TotalBillAmountField.Text = dt.Rows[0]["TotalBillAmount"].ToString();
                            // Replaces the current fiscal year with the record's own, which Edit's
                            // checks and inserts then use.
                            FiscalYearIdHiddenField.Value = Convert.ToString(dt.Rows[0]["FiscalYearId"]);
                            // The demand form number is locked in edit mode, since Edit always
                            // writes against SelectedId.
                            DemandFormNumberField.Disabled = true;

                            query = @"SELECT * FROM MaintenanceRecordView    
                                    WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";
                            using (SqlCommand cmd2 = new SqlCommand(query))
                            {
                                cmd2.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value);
                                using (DataTable dt2 = DatabaseOperationClass.GetDataTable(cmd2))
                                {
                                    if (dt2.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dt2.Rows.Count; i++)
                                        {
                                            particulars = dt2.Rows[i]["Particulars"].ToString();
                                            quantity = dt2.Rows[i]["Quantity"].ToString();
                                            unitId = dt2.Rows[i]["UnitId"].ToString();
                                            // The unit's short name from the view is stored as
                                            // UnitName, which the grid shows.
                                            unitName = dt2.Rows[i]["UnitShortName"].ToString();
                                            amount = dt2.Rows[i]["Amount"].ToString();

                                            // The date fields are set inside the loop, so they
                                            // change only when at least one record exists.
                                            // Otherwise they keep today's date from Page_Load.
                                            nepDate = dateBS.Split(new char[] { '/' }, 3);
                                            NepaliDateBSYear.Text = nepDate[0];
                                            NepaliDateBSMonth.Text = nepDate[1];
                                            NepaliDateBSDate.Text = nepDate[2];
                                            query = @"INSERT INTO TempMaintenanceRecords(UserSessionId, Particulars, Quantity, UnitId, UnitName, Amount) 
                                                    SELECT @UserSessionId, @Particulars, @Quantity, @UnitId, @UnitName, @Amount;";
                                            using (SqlCommand cmd3 = new SqlCommand(query))
                                            {
                                                cmd3.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                                cmd3.Parameters.AddWithValue("@Particulars", particulars);
                                                cmd3.Parameters.AddWithValue("@Quantity", quantity);
                                                cmd3.Parameters.AddWithValue("@UnitId", unitId);
                                                cmd3.Parameters.AddWithValue("@UnitName", unitName);
                                                cmd3.Parameters.AddWithValue("@Amount", amount);
                                                try
                                                {
                                                    DatabaseOperationClass.ExecuteNonQuery(cmd3);
                                                }
                                                catch (SqlException)
                                                {
                                                    // A failed insert returns at once, leaving the rows
                                                    // already copied in staging and skipping the
                                                    // LoadTempTable call below.
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Binds the grid once, after all saved records have been copied into staging.
                LoadTempTable();
            }
        }
        #endregion
    }
}
