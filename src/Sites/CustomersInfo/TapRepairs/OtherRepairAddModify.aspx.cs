/*
 * Adds or edits a repair record in TapRepairs from a web form. On the first, non-postback load,
 * the page stores the form mode, the session user id and the current fiscal year in hidden fields.
 * It then clears the user's rows in TempTapRepairs and either loads the selected record or
 * defaults the complaint date to today's Nepali date. A later save, reached through the Save
 * direct method, checks the completion remark and then calls AddNew or Edit according to the
 * stored mode. Both paths validate dates and write the repair row inside one transaction. They
 * then read the user's TempTapRepairs rows, subtract each row's quantity from DemandFormDetails
 * stock and, for flagged rows, add CreditSales rows, committing and opening a print preview only
 * when every statement succeeds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;


namespace IxtaBex.Sites.CustomersInfo.TapRepairs
{
    public partial class OtherRepairAddModify : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Runs on every request. The icon is registered only on full page requests, not Ext.NET
        /// AJAX calls, and the setup block runs only on the first load. Later saves therefore read
        /// their context back from the hidden fields set here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.Note);
            }

            // The mode, user id and fiscal year go into hidden fields because SaveButton_Click
            // runs in a later request. It needs them to choose add or edit and to find this user's
            // pending temp rows.
            if (!IsPostBack)
            {
                string formType = Request["formType"];
                FormTypeHiddenField.Value = formType;
                // Requires Session["UserId"] to be set; a missing session value makes ToString
                // throw a NullReferenceException here.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                // Starts from an empty item list for this user, so rows left in TempTapRepairs
                // from an earlier visit are not applied to this record when it is saved.
                DatabaseOperationClass.ClearTempTable("TempTapRepairs", LoggedUserIdHiddenField.Value.ToString());

                // Only the exact text "EditForm" selects edit mode; any other formType, including
                // a missing one, opens the form for adding a new record.
                if (formType == "EditForm")
                {
                    SaveButton.Text = "सदर गर्नुहोस्";
                    // A missing selectedId converts to 0 and LoadDetails then queries for id 0; a
                    // non-numeric value makes Convert.ToInt32 throw a FormatException.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadDetails();

                }
                else
                {
                    // The default complaint date comes from the database server's date, converted
                    // to Nepali form, so it does not depend on the client clock.
                    DateTime serverDate = DataExtractionClass.GetServerDate();
                    LoadCurrentNepaliDate(serverDate.Date);
                }
            }
        }


        /// <summary>
        /// Applies the one rule shared by both modes. A completed repair needs a non-blank
        /// description, and whitespace-only text counts as blank because of Trim. The mode is read
        /// from the hidden field set on first load, not from the query string.
        /// </summary>
        protected void SaveButton_Click()
        {
            // Refreshes the user id from the session because the temp-row lookup and the user
            // columns written below are keyed by it.
            LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

            if (IsCompletedCheckBox.Checked)
            {
                if (RemarksTextArea.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया मर्मत विवरण हाल्नुहोस् ।", false, "RemarksTextArea");
                    return;
                }
            }
            if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                Edit();
            }
            else
            {
                AddNew();
            }
        }


        /// <summary>
        /// Inserts one TapRepairs row and applies the user's pending items. All date checks run
        /// before a connection is opened, so an invalid date only shows a warning and writes
        /// nothing.
        /// </summary>
        private void AddNew()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string complainDateAD, repairDateAD, complainDateBS, repairDateBS, sqlText;
            double quantity, rate;
            bool isCheckCollection;

            // ConvertToEnglishDate signals a Nepali date it cannot convert by returning an empty
            // string, and that is the only invalid-date case tested here.
            complainDateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (complainDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            complainDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // The complaint date must fall inside the fiscal year chosen in the combo box, which
            // is not necessarily the current fiscal year held in FiscalYearIdHiddenField.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(complainDateAD), FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }

            // Only a completed repair has its own repair date. Otherwise the AD repair date reuses
            // the complaint date and the BS repair date is stored empty. LoadDetails relies on
            // that empty BS value to leave the repair date fields blank.
            if (IsCompletedCheckBox.Checked)
            {
                repairDateAD = FormProcessingClass.ConvertToEnglishDate(RepairMonth.Text, RepairDay.Text, RepairYear.Text);
                if (repairDateAD == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("RepairDay");
                    return;
                }

                repairDateBS = FormProcessingClass.FormatedDate(RepairMonth.Text, RepairDay.Text, RepairYear.Text);
            }
            else
            {
                repairDateAD = complainDateAD;
                repairDateBS = "";
            }

            // Every write shares this connection and transaction. The repair row, stock decrements
            // and credit-sales rows are committed together, or rolled back at the first
            // SqlException.
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction())
                {
                    // SCOPE_IDENTITY returns the identity of the row inserted by this batch;
                    // ExecuteScalar reads it back as the new repair id used for the print preview.
                    sqlText = @"INSERT INTO TapRepairs(ComplainDateAD, ComplainDateBS, FiscalYearId, CustomerId, ComplainTypeId,
                            RepairDateAD, RepairDateBS, RepairDescription, RepairByUserId, RepairByStaffId, IsCompleted) 
                    SELECT @ComplainDateAD, @ComplainDateBS, @FiscalYearId, @CustomerId, @ComplainTypeId, 
                            @RepairDateAD, @RepairDateBS, @RepairDescription, @RepairByUserId, @RepairByStaffId, @IsCompleted;
                    SELECT SCOPE_IDENTITY();";

                    using (SqlCommand objSqlCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                    {
                        objSqlCommand.Parameters.AddWithValue("@ComplainDateAD", complainDateAD);
                        objSqlCommand.Parameters.AddWithValue("@ComplainDateBS", complainDateBS);
                        objSqlCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                        objSqlCommand.Parameters.AddWithValue("@RepairDateAD", repairDateAD);
                        objSqlCommand.Parameters.AddWithValue("@RepairDateBS", repairDateBS);
                        objSqlCommand.Parameters.AddWithValue("@RepairDescription", RemarksTextArea.Text.Trim());
                        objSqlCommand.Parameters.AddWithValue("@RepairByUserId", LoggedUserIdHiddenField.Value.ToString());
                        objSqlCommand.Parameters.AddWithValue("@IsCompleted", IsCompletedCheckBox.Value);
                        // Customer, complaint type and staff are written as NULL from this form.
                        objSqlCommand.Parameters.AddWithValue("@CustomerId", DBNull.Value);
                        objSqlCommand.Parameters.AddWithValue("@ComplainTypeId", DBNull.Value);
                        objSqlCommand.Parameters.AddWithValue("@RepairByStaffId", DBNull.Value);

                        string thirdPartyRepairId;
                        try
                        {
                            // SCOPE_IDENTITY yields a numeric value, which Convert.ToString turns
                            // into the text placed into the preview URL.
                            thirdPartyRepairId = Convert.ToString(objSqlCommand.ExecuteScalar());
                            // The items are read inside the same transaction. UserSessionId is
                            // matched against the logged user id, not an ASP.NET session id.
                            sqlText = "SELECT * FROM TempTapRepairs WHERE UserSessionId=@UserSessionId;";

                            using (SqlCommand selectDetailsCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                            {
                                selectDetailsCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());


                                using (SqlDataAdapter selectDetailsAdapter = new SqlDataAdapter(selectDetailsCommand))
                                {
                                    using (DataTable allItemsTable = new DataTable())
                                    {
                                        selectDetailsAdapter.Fill(allItemsTable);

                                        // With no pending items the loop is skipped and only the
                                        // repair row is committed.
                                        if (allItemsTable.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < allItemsTable.Rows.Count; i++)
                                            {

                                                string demandFormDetailId = Convert.ToString(allItemsTable.Rows[i]["DemandFormDetailId"]);
                                                string particularsId = Convert.ToString(allItemsTable.Rows[i]["TariffSettingsId"]);
                                                // Quantity both reduces staff stock and sets how
                                                // many CreditSales rows are written for the item.
                                                quantity = Convert.ToDouble(allItemsTable.Rows[i]["Quantity"]);
                                                rate = Convert.ToDouble(allItemsTable.Rows[i]["Rate"]);
                                                isCheckCollection = Convert.ToBoolean(allItemsTable.Rows[i]["AddToCreditSales"]);


                                                // Stock is reduced relative to its current value in
                                                // the database, not by writing back a value computed
                                                // on the page.
                                                sqlText = @"UPDATE DemandFormDetails SET StockOfStaff=StockOfStaff-@StockOfStaff 
                                                            WHERE DemandFormDetailId=@DemandFormDetailId;";
                                                using (SqlCommand updateCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                                                {
                                                    updateCommand.Parameters.AddWithValue("@StockOfStaff", quantity);
                                                    updateCommand.Parameters.AddWithValue("@DemandFormDetailId", demandFormDetailId);

                                                    try
                                                    {
                                                        updateCommand.ExecuteNonQuery();

                                                        // A flagged item produces one CreditSales row per
                                                        // unit, each with Amount set to the unit rate. For
                                                        // example, quantity 3 at rate 150 gives three rows
                                                        // of 150, not one row of 450.
                                                        if (isCheckCollection)
                                                        {
                                                            // The int counter is compared with a double, so a
                                                            // fractional quantity rounds up. Quantity 2.5 runs
                                                            // for k = 0, 1 and 2, giving three rows, while
                                                            // quantity 0 or less inserts none.
                                                            for (int k = 0; k < quantity; k++)
                                                            {
                                                                sqlText = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, 
                                                                            FiscalYearId, CustomerId, ParticularsId, Amount, 
                                                                            EntryByUserId, MonthSN, MonthId) 
                                                                    SELECT @CreditSalesDateAD, @CreditSalesDateBS, 
                                                                            @FiscalYearId, @CustomerId, @ParticularsId, @Amount, 
                                                                            @EntryByUserId, @MonthSN, @MonthId;";
                                                                using (SqlCommand insertCreditSalesCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                                                                {
                                                                    // Sales are dated by the repair date, which for an
                                                                    // unfinished repair equals the complaint date, with
                                                                    // an empty BS date.
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(repairDateAD));
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@CreditSalesDateBS", repairDateBS);
                                                                    // The fiscal year here is the current one captured
                                                                    // on first load, which can differ from the combo-box
                                                                    // fiscal year stored on the repair row.
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value);
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@ParticularsId", particularsId);
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@Amount", rate);
                                                                    // The month id and month number come from the
                                                                    // complaint date's month field, even when a separate
                                                                    // repair date was entered.
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@MonthId", DataExtractionClass.GetNepaliMonthId(NepaliDateBSMonth.Text.Trim()));
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@MonthSN", NepaliDateBSMonth.Text.Trim());
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@CustomerId", DBNull.Value);

                                                                    try
                                                                    {
                                                                        insertCreditSalesCommand.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException ex)
                                                                    {
                                                                        // Shows the SQL error number and message, rolls back
                                                                        // everything written in this save and returns
                                                                        // without committing. Leaving the using blocks
                                                                        // disposes the command, transaction and connection.
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                                                                        sqlTransaction.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (SqlException ex)
                                                    {
                                                        // Handles a failed stock update. An insert failure
                                                        // inside has already rolled back and returned above,
                                                        // so it never reaches this handler.
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                                                        sqlTransaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // All Operation Successfull
                            sqlTransaction.Commit();
                            // Commit has already run. SqlConnection tolerates repeated Dispose
                            // calls, so the enclosing using block disposing it again does not
                            // throw.
                            sqlConnection.Close();
                            sqlConnection.Dispose();



                            // After the commit, the form is reset and the user's temp items are
                            // cleared, so they cannot be applied again to the next record.
                            MessageBoxClass.ShowInformationMessage("मर्मत विवरण थपीएको छ ।", false);
                            AddModifyFormPanel.Reset();
                            DatabaseOperationClass.ClearTempTable("TempTapRepairs", LoggedUserIdHiddenField.Value.ToString());
                            // Loads the print page for the new record into the preview window,
                            // passing the id returned by SCOPE_IDENTITY as TRID together with FT.
                            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { TRID: '" + thirdPartyRepairId + "', FT: 'TR'}, nocache: true}"));
                            PreviewWindow.SetTitle("धारा मर्मत फारम");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();

                        }
                        catch (SqlException ex)
                        {
                            // A failure of the repair insert or the item query rolls back the
                            // whole save before returning.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                            sqlTransaction.Rollback();
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs the same validation and item processing as AddNew, but updates the row identified
        /// by SelectedId instead of inserting one. The items applied are whatever TempTapRepairs
        /// holds for this user now. Page_Load cleared it on first load, so only items added during
        /// this edit session reduce stock and create credit sales.
        /// </summary>
        private void Edit()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string complainDateAD, repairDateAD, complainDateBS, repairDateBS, sqlText;
            double quantity, rate;
            bool isCheckCollection;

            complainDateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (complainDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            complainDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(complainDateAD), FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }

            if (IsCompletedCheckBox.Checked)
            {
                repairDateAD = FormProcessingClass.ConvertToEnglishDate(RepairMonth.Text, RepairDay.Text, RepairYear.Text);
                if (repairDateAD == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("RepairDay");
                    return;
                }

                repairDateBS = FormProcessingClass.FormatedDate(RepairMonth.Text, RepairDay.Text, RepairYear.Text);

            }
            else
            {
                repairDateAD = complainDateAD;
                repairDateBS = "";
            }

            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction())
                {
                    // RepairByUserId is not in the SET list, so the user recorded when the row was
                    // inserted is kept.
                    sqlText = @"UPDATE TapRepairs SET ComplainDateAD=@ComplainDateAD, ComplainDateBS=@ComplainDateBS, FiscalYearId=@FiscalYearId, 
                            ComplainTypeId=@ComplainTypeId, CustomerId=@CustomerId, RepairDateAD=@RepairDateAD, RepairDateBS=@RepairDateBS, 
                            RepairDescription=@RepairDescription, RepairByStaffId=@RepairByStaffId, IsCompleted=@IsCompleted
                    WHERE TapRepairId=@TapRepairId;";

                    using (SqlCommand objSqlCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                    {
                        objSqlCommand.Parameters.AddWithValue("@ComplainDateAD", complainDateAD);
                        objSqlCommand.Parameters.AddWithValue("@ComplainDateBS", complainDateBS);
                        objSqlCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                        objSqlCommand.Parameters.AddWithValue("@RepairDateAD", repairDateAD);
                        objSqlCommand.Parameters.AddWithValue("@RepairDateBS", repairDateBS);
                        objSqlCommand.Parameters.AddWithValue("@RepairDescription", RemarksTextArea.Text.Trim());
                        objSqlCommand.Parameters.AddWithValue("@IsCompleted", IsCompletedCheckBox.Value);
                        // The repair id is bound as text taken from the hidden field set when the
                        // page first loaded.
                        objSqlCommand.Parameters.AddWithValue("@TapRepairId", SelectedId.Value.ToString());
                        objSqlCommand.Parameters.AddWithValue("@CustomerId", DBNull.Value);
                        objSqlCommand.Parameters.AddWithValue("@ComplainTypeId", DBNull.Value);
                        objSqlCommand.Parameters.AddWithValue("@RepairByStaffId", DBNull.Value);

                        try
                        {
                            // The affected row count is ignored, so item processing continues even
                            // when no row matches the id.
                            objSqlCommand.ExecuteNonQuery();


                            sqlText = "SELECT * FROM TempTapRepairs WHERE UserSessionId=@UserSessionId;";

                            using (SqlCommand selectDetailsCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                            {
                                selectDetailsCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());


                                using (SqlDataAdapter selectDetailsAdapter = new SqlDataAdapter(selectDetailsCommand))
                                {
                                    using (DataTable allItemsTable = new DataTable())
                                    {
                                        // Reads the pending items within the same transaction as
                                        // the update, keyed by the logged user id.
                                        selectDetailsAdapter.Fill(allItemsTable);

                                        if (allItemsTable.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < allItemsTable.Rows.Count; i++)
                                            {

                                                string demandFormDetailId = Convert.ToString(allItemsTable.Rows[i]["DemandFormDetailId"]);
                                                string particularsId = Convert.ToString(allItemsTable.Rows[i]["TariffSettingsId"]);
                                                quantity = Convert.ToDouble(allItemsTable.Rows[i]["Quantity"]);
                                                rate = Convert.ToDouble(allItemsTable.Rows[i]["Rate"]);
                                                isCheckCollection = Convert.ToBoolean(allItemsTable.Rows[i]["AddToCreditSales"]);


                                                sqlText = @"UPDATE DemandFormDetails SET StockOfStaff=StockOfStaff-@StockOfStaff 
                                                            WHERE DemandFormDetailId=@DemandFormDetailId;";
                                                using (SqlCommand updateCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                                                {
                                                    updateCommand.Parameters.AddWithValue("@StockOfStaff", quantity);
                                                    updateCommand.Parameters.AddWithValue("@DemandFormDetailId", demandFormDetailId);

                                                    try
                                                    {
                                                        updateCommand.ExecuteNonQuery();

                                                        if (isCheckCollection)
                                                        {
                                                            // As in AddNew, one CreditSales row is written per
                                                            // unit at the unit rate, and a fractional quantity
                                                            // rounds up.
                                                            for (int k = 0; k < quantity; k++)
                                                            {
                                                                sqlText = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, 
                                                                            FiscalYearId, CustomerId, ParticularsId, Amount, 
                                                                            EntryByUserId, MonthSN, MonthId) 
                                                                    SELECT @CreditSalesDateAD, @CreditSalesDateBS, 
                                                                            @FiscalYearId, @CustomerId, @ParticularsId, @Amount, 
                                                                            @EntryByUserId, @MonthSN, @MonthId;";
                                                                using (SqlCommand insertCreditSalesCommand = new SqlCommand(sqlText, sqlConnection, sqlTransaction))
                                                                {
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(repairDateAD));
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@CreditSalesDateBS", repairDateBS);
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value);
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@ParticularsId", particularsId);
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@Amount", rate);
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@MonthId", DataExtractionClass.GetNepaliMonthId(NepaliDateBSMonth.Text.Trim()));
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@MonthSN", NepaliDateBSMonth.Text.Trim());
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                                    insertCreditSalesCommand.Parameters.AddWithValue("@CustomerId", DBNull.Value);

                                                                    try
                                                                    {
                                                                        insertCreditSalesCommand.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException ex)
                                                                    {
                                                                        // Rolls back the update, stock changes and earlier
                                                                        // inserts of this save, then returns without
                                                                        // committing.
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                                                                        sqlTransaction.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (SqlException ex)
                                                    {
                                                        // Handles a failed stock update; an insert failure
                                                        // inside has already been handled and returned from
                                                        // above.
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                                                        sqlTransaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // All Operation Successfull
                            sqlTransaction.Commit();
                            sqlConnection.Close();
                            sqlConnection.Dispose();

                            // Reached only after a successful commit; the form and the user's temp
                            // items are cleared as in AddNew.
                            MessageBoxClass.ShowInformationMessage("मर्मत विवरण थपीएको छ ।", false);
                            AddModifyFormPanel.Reset();
                            DatabaseOperationClass.ClearTempTable("TempTapRepairs", LoggedUserIdHiddenField.Value.ToString());
                            // An update creates no new identity, so the preview is loaded with the
                            // existing id held in SelectedId.
                            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { TRID: '" + SelectedId.Value.ToString() + "', FT: 'TR'}, nocache: true}"));
                            PreviewWindow.SetTitle("धारा मर्मत फारम");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();

                        }
                        catch (SqlException ex)
                        {
                            // Returns without an explicit rollback. Leaving the using block
                            // disposes the uncommitted SqlTransaction, and disposing an
                            // uncommitted SqlTransaction rolls it back.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Ext.NET direct method that client script can call through an AJAX request, giving the
        /// browser a way into the same save path as the button.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        /// <summary>
        /// Fills the complaint date fields with the Nepali form of the given date. The converted
        /// text is read as year, month and day separated by '/', in that order. A result with fewer
        /// than three parts makes the index access throw IndexOutOfRangeException.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            String[] dateWords = new String[3];
            string currentNepaliDate;

            currentNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // The limit of 3 keeps any further '/' inside the third part instead of producing more
            // parts.
            dateWords = currentNepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = dateWords[2];
            NepaliDateBSMonth.Text = dateWords[1];
            NepaliDateBSYear.Text = dateWords[0];

        }

        /// <summary>
        /// Fills the form from the TapRepairView row for SelectedId. If no row matches, an error
        /// message is shown and the date fields stay empty, because edit mode does not prefill
        /// today's date.
        /// </summary>
        protected void LoadDetails()
        {
            string sqlText, complainDateBS, repairDateBS;
            String[] complainDateWords = new String[3];
            String[] repairDateWords = new String[3];

            sqlText = @"SELECT * FROM TapRepairView WHERE TapRepairId=@TapRepairId;";

            // The command carries no connection of its own; it is passed to
            // DatabaseOperationClass.GetDataTable, which returns the result as a DataTable.
            using (SqlCommand objSqlCommand = new SqlCommand(sqlText))
            {
                objSqlCommand.Parameters.AddWithValue("@TapRepairId", Convert.ToInt32(SelectedId.Value));
                using (DataTable objDataTable = DatabaseOperationClass.GetDataTable(objSqlCommand))
                {
                    if (objDataTable.Rows.Count > 0)
                    {
                        complainDateBS = objDataTable.Rows[0]["ComplainDateBS"].ToString();
                        // Selects the fiscal year stored on the record, which the fiscal-range
                        // check on save then uses.
                        FiscalYearsComboBox.SelectedItem.Value = objDataTable.Rows[0]["FiscalYearId"].ToString();
                        repairDateBS = objDataTable.Rows[0]["RepairDateBS"].ToString();
                        RemarksTextArea.Text = objDataTable.Rows[0]["RepairDescription"].ToString();
                        // IsCompleted is parsed from its string form. A NULL column gives an empty
                        // string, on which Convert.ToBoolean throws a FormatException.
                        IsCompletedCheckBox.Value = Convert.ToBoolean(objDataTable.Rows[0]["IsCompleted"].ToString());

                        // The stored complaint BS date is split on '/' into year, month and day;
                        // fewer than three parts throws when indexed.
                        complainDateWords = complainDateBS.Split(new char[] { '/' }, 3);

                        NepaliDateBSYear.Text = complainDateWords[0];
                        NepaliDateBSMonth.Text = complainDateWords[1];
                        NepaliDateBSDate.Text = complainDateWords[2];

                        // An unfinished repair stores an empty BS repair date, so in that case the
                        // repair date fields are left blank.
                        if (repairDateBS != "")
                        {
                            repairDateWords = repairDateBS.Split(new char[] { '/' }, 3);

                            RepairYear.Text = repairDateWords[0];
                            RepairMonth.Text = repairDateWords[1];
                            RepairDay.Text = repairDateWords[2];

                        }

                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस धारा मर्मतको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }



    }
}
