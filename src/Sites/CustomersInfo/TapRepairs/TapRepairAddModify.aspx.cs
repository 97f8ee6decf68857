/*
 * Code-behind for an Ext.Net page that records a new tap repair complaint for a customer, or
 * updates an existing one, together with the stock items a staff member used for it. Items are
 * first staged per user in the TempTapRepairs table through the staff and item selectors and
 * AddToTable_Click. LoadGridItems shows the staged rows, and RemoveItem deletes them. On save,
 * AddNew inserts or Edit updates the TapRepairs row; in the same SQL transaction it lowers each
 * staged item's staff stock in DemandFormDetails and, when flagged, writes CreditSales rows for
 * it. Hidden fields set at first load (form type, user, fiscal year, selected id) and by the
 * selection handlers (customer id, demand detail, rate, stock) carry state between Ext.Net direct
 * events, so a staff member and an item must be selected before an item can be added.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo.TapRepairs
{
    public partial class TapRepairAddModify : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Sets up the form on first load only; later direct events reuse the hidden field values
        /// stored here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the cog icon only on full page requests; Ext.Net direct events arrive as
            // AJAX requests and skip this step.
            if (!X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Ext.Net.Icon.Cog);
            }

            // Initial setup runs only when the page is not a postback, so the hidden fields are
            // not overwritten by later events.
            if (!IsPostBack)
            {
                // Only the exact value "EditForm" switches to edit mode; any other value,
                // including a missing one, gives the add form.
                String formType = Request["formType"];
                this.FormTypeHiddenField.Value = formType;
                // Requires Session["UserId"] to be set; a missing entry makes ToString throw
                // before the rest of the setup runs.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                this.FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                // Removes rows this user staged on an earlier visit, so the grid and a later save
                // start from an empty item list.
                DatabaseOperationClass.ClearTempTable("TempTapRepairs", LoggedUserIdHiddenField.Value.ToString());
                if (formType == "EditForm")
                {
                    this.SaveButton.Text = "सदर गर्नुहोस्";
                    // Convert.ToInt32 gives 0 for a missing selectedId and throws on non-numeric
                    // text; LoadDetails reads SelectedId, so it has to be set first.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.LoadDetails();
                }
                else
                {
                    // A new form defaults the complaint date to the server's date rather than the
                    // client's clock.
                    var serverDate = DataExtractionClass.GetServerDate();
                    this.LoadCurrentNepaliDate(serverDate.Date);
                }
                this.CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Checks the required fields, then sends the save to Edit or AddNew according to the form
        /// type stored at first load; client script reaches it through the Save direct method.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (this.CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
                return;
            }
            // A repair marked completed must have a description; an incomplete one may leave it
            // empty.
            if (this.IsCompletedCheckBox.Checked)
            {
                if (this.RemarksTextArea.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया मर्मत विवरण हाल्नुहोस् ।", false, "RemarksTextArea");
                    return;
                }
            }
            if (this.FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                Edit();
            }
            else
            {
                AddNew();
            }
        }

        /// <summary>
        /// Looks up and fills the customer details as soon as the code field loses focus.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            this.CustomerCodeBlurEvent();
        }

        /// <summary>
        /// Changing the staff member discards every staged item, because each staged row points to
        /// a demand detail in that staff member's stock. It also resets the item entry fields and
        /// rebinds the item list.
        /// </summary>
        protected void StaffNameComboBox_Select(object sender, DirectEventArgs e)
        {
            DatabaseOperationClass.ClearTempTable("TempTapRepairs", this.LoggedUserId());
            this.LoadGridItems();
            this.StockItemsComboBox.Text = "";
            this.QuantityField.Clear();
            this.UnitTextField.Clear();
            this.AddToCreditSalesCheckBox.Checked = false;

            // The parameters are cleared first so that repeated selections do not add duplicate
            // StaffId parameters. The list then holds only tariffs that the chosen staff member
            // still has in positive stock with ItemUsageId=2.
            this.StockItemsSqlDataSource.SelectParameters.Clear();
            this.StockItemsSqlDataSource.SelectParameters.Add("StaffId", this.StaffNameComboBox.SelectedItem.Value);
            this.StockItemsSqlDataSource.SelectCommand = "SELECT TariffSettingsId, TariffName FROM DemandFormView " +
                                                        "WHERE ItemUsageId=2 AND StaffId=@StaffId AND StockOfStaff > 0;";
            this.StockItemsStore.DataBind();
        }

        /// <summary>
        /// Loads the unit, rate and available stock of the chosen item into fields that
        /// AddToTable_Click reads later.
        /// </summary>
        protected void StockItemsComboBox_Select(object sender, DirectEventArgs e)
        {
            String queryString = "SELECT DemandFormDetailId, UnitShortName, Rate FROM DemandFormView " +
                            "WHERE ItemUsageId=2 AND StaffId=@StaffId AND TariffSettingsId=@TariffSettingsId AND StockOfStaff > 0;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                cmd.Parameters.AddWithValue("@StaffId", this.StaffNameComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@TariffSettingsId", this.StockItemsComboBox.SelectedItem.Value);

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // When several demand detail rows match, only the first row's
                    // DemandFormDetailId, unit and rate are used. When no row matches, the fields
                    // keep the values from the previous selection.
                    if (dt.Rows.Count > 0)
                    {
                        this.DemandFormDetailIdHiddenField.Value = dt.Rows[0]["DemandFormDetailId"].ToString();
                        this.UnitTextField.Text = dt.Rows[0]["UnitShortName"].ToString();
                        this.RateHiddenField.Text = dt.Rows[0]["Rate"].ToString();

                        // The stock total covers only the single DemandFormDetailId picked above.
                        // For example, if two matching detail rows hold 3 and 4 units and the one
                        // holding 3 comes first, the stored limit is 3, not 7.
                        queryString = "SELECT SUM(StockOfStaff) AS StockOfStaff FROM DemandFormView " +
                                    "WHERE ItemUsageId=2 AND StaffId=@StaffId AND TariffSettingsId=@TariffSettingsId AND DemandFormDetailId=@DemandFormDetailId;";
                        using (SqlCommand query = new SqlCommand(queryString))
                        {
                            query.Parameters.AddWithValue("@StaffId", this.StaffNameComboBox.SelectedItem.Value);
                            query.Parameters.AddWithValue("@TariffSettingsId", this.StockItemsComboBox.SelectedItem.Value);
                            query.Parameters.AddWithValue("@DemandFormDetailId", dt.Rows[0]["DemandFormDetailId"].ToString());
                            try
                            {
                                // Convert.ToString turns a null or DBNull sum into an empty
                                // string, and that string is what is stored.
                                this.StockOfStaffHiddenField.Value = Convert.ToString(
                                    DatabaseOperationClass.GetScalarValue(query));
                            }
                            catch (SqlException ex)
                            {
                                // After a query error the method returns early, so the quantity
                                // field does not get focus.
                                MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                return;
                            }
                        }
                    }
                }
            }
            this.QuantityField.Focus();
        }

        /// <summary>
        /// Checks the entered quantity against the staff stock loaded by StockItemsComboBox_Select,
        /// then stages one row in TempTapRepairs under the current user's id.
        /// </summary>
        protected void AddToTable_Click()
        {
            if (this.QuantityField.Text.Trim() == "")
            {
                MessageBoxClass.ShowQuantityEmptyMessage();
                return;
            }

            // Only the literal text "0" is rejected here; a value written as "0.0" passes this
            // check.
            if (this.QuantityField.Text.Trim() == "0")
            {
                MessageBoxClass.ShowQuantityZeroMessage();
                return;
            }

            // Checks that an item has been chosen before the stock comparison below reads the
            // stock stored for it.
            if (this.StockItemsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowStockItemsEmptyMessage();
                return;
            }

            // Both values are parsed as doubles, so fractional quantities are accepted. With 5 in
            // stock, a quantity of 6 is rejected and 5 is accepted.
            Double stockOfStaff = Convert.ToDouble(this.StockOfStaffHiddenField.Value);
            Double quantity = Convert.ToDouble(this.QuantityField.Text.Trim());
            if (quantity > stockOfStaff)
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले हाल्नु भएको परिमाणको संख्या मौज्दातमा भएको भन्दा बढी छ ।", false, "QuantityField");
                return;
            }

            // The staged row stores the tariff name, unit and rate as they are when the item is
            // added, so the grid and the save step do not look them up again.
            String queryString = "INSERT INTO TempTapRepairs(UserSessionId, DemandFormDetailId, TariffSettingsId, TariffName, Quantity, Rate, UnitShortName, AddToCreditSales) " +
                        "SELECT @UserSessionId, @DemandFormDetailId, @TariffSettingsId, @TariffName, @Quantity, @Rate, @UnitShortName, @AddToCreditSales;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", this.LoggedUserId());
                cmd.Parameters.AddWithValue("@DemandFormDetailId", this.DemandFormDetailIdHiddenField.Value.ToString());
                cmd.Parameters.AddWithValue("@TariffSettingsId", this.StockItemsComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@TariffName", this.StockItemsComboBox.SelectedItem.Text);
                cmd.Parameters.AddWithValue("@Quantity", this.QuantityField.Text.Trim());
                cmd.Parameters.AddWithValue("@Rate", this.RateHiddenField.Value.ToString());
                cmd.Parameters.AddWithValue("@UnitShortName", this.UnitTextField.Text.Trim());
                // The checkbox value stored here is what later decides whether AddNew or Edit
                // writes CreditSales rows for this item.
                cmd.Parameters.AddWithValue("@AddToCreditSales", this.AddToCreditSalesCheckBox.Value);
                try
                {
                    // This ExecuteNonQuery returns a string. Any result other than "1" is treated
                    // as error text and shown to the user, and the form is left as it was.
                    String result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (result != "1")
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                        return;
                    }
                    // After a successful insert the grid is refreshed and the quantity, unit and
                    // credit flag are reset. The staff and item choices stay in place for the next
                    // entry.
                    this.LoadGridItems();
                    this.QuantityField.Clear();
                    this.StockItemsComboBox.Focus();
                    this.UnitTextField.Clear();
                    this.AddToCreditSalesCheckBox.Checked = false;
                }
                catch (SqlException se)
                {
                    // Database errors are shown as the SQL error number and message joined by a
                    // tilde.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Checks the complaint and repair dates, then inserts the repair and applies all staged
        /// items on one connection and transaction. It commits only if every statement succeeds.
        /// </summary>
        private void AddNew()
        {

            // Opens its own connection instead of going through DatabaseOperationClass, because
            // every command below has to share one SqlTransaction.
            String connectionstring = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // ConvertToEnglishDate returns an empty string for an invalid BS date, which stops the
            // save. The variable nepaliDate holds the converted AD date text.
            String nepaliDate = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            if (nepaliDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            // formatedDate is the BS date text, stored next to the AD complaint date.
            String formatedDate = FormProcessingClass.FormatedDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            // The complaint date must fall inside the fiscal year chosen in FiscalYearsComboBox.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(nepaliDate), this.FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            String repairEngDate, repairNepDate;
            // For an incomplete repair, the AD repair date falls back to the complaint date and
            // the BS repair date is left empty. These are also the dates used for any credit sales
            // rows below.
            if (this.IsCompletedCheckBox.Checked)
            {
                repairEngDate = FormProcessingClass.ConvertToEnglishDate(this.RepairMonth.Text, this.RepairDay.Text, this.RepairYear.Text);
                if (repairEngDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("RepairDay");
                    return;
                }
                repairNepDate = FormProcessingClass.FormatedDate(this.RepairMonth.Text, this.RepairDay.Text, this.RepairYear.Text);
            }
            else
            {
                repairEngDate = nepaliDate;
                repairNepDate = "";
            }

            using (SqlConnection connection = new SqlConnection(connectionstring))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    // The SELECT SCOPE_IDENTITY() at the end returns the new TapRepairId in the
                    // same batch, and ExecuteScalar reads that value.
                    String queryString =
                    @"INSERT INTO TapRepairs(ComplainDateAD, ComplainDateBS, FiscalYearId, CustomerId, ComplainTypeId,
                            RepairDateAD, RepairDateBS, RepairDescription, RepairByUserId, RepairByStaffId, IsCompleted, EntryByUserId) 
                        SELECT @ComplainDateAD, @ComplainDateBS, @FiscalYearId, @CustomerId, @ComplainTypeId, 
                            @RepairDateAD, @RepairDateBS, @RepairDescription, @RepairByUserId, @RepairByStaffId, @IsCompleted, @EntryByUserId;
                        SELECT SCOPE_IDENTITY();";

                    using (SqlCommand command = new SqlCommand(queryString, connection, transaction))
                    {
                        command.Parameters.AddWithValue("@ComplainDateAD", nepaliDate);
                        command.Parameters.AddWithValue("@ComplainDateBS", formatedDate);
                        command.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearsComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                        command.Parameters.AddWithValue("@ComplainTypeId", this.ComplainTypeComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@RepairDateAD", repairEngDate);
                        command.Parameters.AddWithValue("@RepairDateBS", repairNepDate);
                        command.Parameters.AddWithValue("@RepairDescription", this.RemarksTextArea.Text.Trim());
                        command.Parameters.AddWithValue("@RepairByUserId", this.LoggedUserId());
                        command.Parameters.AddWithValue("@EntryByUserId", this.LoggedUserId());
                        // An empty staff name stores NULL as the repairing staff.
                        if (this.StaffNameComboBox.Text == "")
                        {
                            command.Parameters.AddWithValue("@RepairByStaffId", DBNull.Value);
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@RepairByStaffId", this.StaffNameComboBox.SelectedItem.Value);
                        }
                        command.Parameters.AddWithValue("@IsCompleted", this.IsCompletedCheckBox.Value);
                        try
                        {
                            // The new identity is kept as a string for the print preview
                            // parameters at the end.
                            String tapRepairId = Convert.ToString(command.ExecuteScalar());

                            // Reads this user's staged rows on the same connection and
                            // transaction, so they are applied as part of the new repair.
                            queryString = "SELECT * FROM TempTapRepairs WHERE UserSessionId=@UserSessionId;";
                            using (SqlCommand queryCommand = new SqlCommand(queryString, connection, transaction))
                            {
                                queryCommand.Parameters.AddWithValue("@UserSessionId", this.LoggedUserId());

                                using (SqlDataAdapter dataAdapter = new SqlDataAdapter(queryCommand))
                                {
                                    using (DataTable dataTable = new DataTable())
                                    {
                                        dataAdapter.Fill(dataTable);
                                        if (dataTable.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dataTable.Rows.Count; i++)
                                            {
                                                String demandFormDetailId = Convert.ToString(dataTable.Rows[i]["DemandFormDetailId"]);
                                                String tariffSettingsId = Convert.ToString(dataTable.Rows[i]["TariffSettingsId"]);
                                                Double quantity = Convert.ToDouble(dataTable.Rows[i]["Quantity"]);
                                                Double rate = Convert.ToDouble(dataTable.Rows[i]["Rate"]);
                                                Boolean addToCreditSales = Convert.ToBoolean(dataTable.Rows[i]["AddToCreditSales"]);

                                                // Each staged row lowers the staff stock on its
                                                // demand detail by the staged quantity; for example,
                                                // a stock of 5 less a quantity of 2 leaves 3.
                                                queryString = "UPDATE DemandFormDetails SET StockOfStaff=StockOfStaff-@StockOfStaff " +
                                                            "WHERE DemandFormDetailId=@DemandFormDetailId;";
                                                using (SqlCommand updateCommand = new SqlCommand(queryString, connection, transaction))
                                                {
                                                    updateCommand.Parameters.AddWithValue("@StockOfStaff", quantity);
                                                    updateCommand.Parameters.AddWithValue("@DemandFormDetailId", demandFormDetailId);
                                                    try
                                                    {
                                                        updateCommand.ExecuteNonQuery();

                                                        if (addToCreditSales == true)
                                                        {
                                                            // Inserts one CreditSales row at the unit rate for
                                                            // each pass while j < quantity. A quantity of 3
                                                            // gives three rows, and a fractional 2.5 also gives
                                                            // three (j = 0, 1, 2).
                                                            for (int j = 0; j < quantity; j++)
                                                            {
                                                                queryString = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, 
                                                                            FiscalYearId, CustomerId, ParticularsId, Amount, 
                                                                            EntryByUserId, MonthSN, MonthId) 
                                                                    SELECT @CreditSalesDateAD, @CreditSalesDateBS, 
                                                                            @FiscalYearId, @CustomerId, @ParticularsId, @Amount, 
                                                                            @EntryByUserId, @MonthSN, @MonthId;";
                                                                using (SqlCommand command1 = new SqlCommand(queryString, connection, transaction))
                                                                {
                                                                    command1.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(repairEngDate));
                                                                    command1.Parameters.AddWithValue("@CreditSalesDateBS", repairNepDate);
                                                                    // Credit sales use the current fiscal year stored at
                                                                    // first load, not the year chosen in the combo box.
                                                                    command1.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearIdHiddenField.Value);
                                                                    command1.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                                                                    command1.Parameters.AddWithValue("@ParticularsId", tariffSettingsId);
                                                                    command1.Parameters.AddWithValue("@Amount", rate);
                                                                    // The month id and serial number come from the BS
                                                                    // month of the complaint date, while the credit
                                                                    // sales dates come from the repair date.
                                                                    command1.Parameters.AddWithValue("@MonthId", DataExtractionClass.GetNepaliMonthId(this.NepaliDateBSMonth.Text.Trim()));
                                                                    command1.Parameters.AddWithValue("@MonthSN", this.NepaliDateBSMonth.Text.Trim());
                                                                    command1.Parameters.AddWithValue("@EntryByUserId", this.LoggedUserId());
                                                                    try
                                                                    {
                                                                        command1.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException se)
                                                                    {
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                                                                        // A failure rolls back the repair insert, the
                                                                        // earlier stock updates and the credit rows
                                                                        // together. The staged rows stay in place, so the
                                                                        // user can try again.
                                                                        transaction.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (SqlException se)
                                                    {
                                                        // A failed stock update also rolls back the whole
                                                        // save, including rows applied earlier in this loop.
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The commit happens only after every staged row has been applied.
                            transaction.Commit();
                            connection.Close();
                            connection.Dispose();
                            MessageBoxClass.ShowInformationMessage("मर्मत विवरण थपिएको छ ।", false, "");
                            // Resets the form fields after a save that succeeded.
                            this.AddModifyFormPanel.Reset();
                            // Staged rows are cleared only after the commit, outside the
                            // transaction, so a failed save keeps them for another attempt.
                            DatabaseOperationClass.ClearTempTable("TempTapRepairs", this.LoggedUserId());
                            this.LoadGridItems();
                            this.CustomerCodeTextField.Focus();

                            // Opens the print preview for the new repair, passing its identity as
                            // TRID and FT as 'TR' in the load parameters.
                            this.PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { TRID: '" + tapRepairId + "', FT: 'TR'}, nocache: true}"));
                            this.PreviewWindow.SetTitle("धारा मर्मत फारम");
                            this.PreviewWindow.Reload();
                            this.PreviewWindow.Show();
                        }
                        catch (SqlException se)
                        {
                            // An error on the repair insert or on reading the staged rows lands
                            // here and rolls back whatever was written.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                            transaction.Rollback();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as AddNew, but updates the existing TapRepairs row given by
        /// SelectedId and then applies the staged items in the same transaction.
        /// </summary>
        private void Edit()
        {
            string swtp = "";
            String connectionstring = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // swtp receives the AD complaint date text; an empty result means the BS date fields
            // were invalid.
            swtp = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            if (swtp == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            String nepaliDate = FormProcessingClass.FormatedDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(swtp), this.FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            // The repair date follows the same rule as in AddNew: parsed only when the repair is
            // marked completed, otherwise taken from the complaint date with an empty BS value.
            String repairEngDate, repairNepDate;
            if (this.IsCompletedCheckBox.Checked)
            {
                repairEngDate = FormProcessingClass.ConvertToEnglishDate(this.RepairMonth.Text, this.RepairDay.Text, this.RepairYear.Text);
                if (repairEngDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("RepairDay");
                    return;
                }
                repairNepDate = FormProcessingClass.FormatedDate(this.RepairMonth.Text, this.RepairDay.Text, this.RepairYear.Text);
            }
            else
            {
                repairEngDate = swtp;
                repairNepDate = "";
            }

            using (SqlConnection connection = new SqlConnection(connectionstring))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    // COALESCE keeps the stored staff when the parameter is NULL, so leaving the
                    // staff empty does not clear it. EntryDate is set to the server time on every
                    // edit.
                    String queryString =
                    @"UPDATE TapRepairs SET ComplainDateAD=@ComplainDateAD, ComplainDateBS=@ComplainDateBS, FiscalYearId=@FiscalYearId, 
                            ComplainTypeId=@ComplainTypeId, CustomerId=@CustomerId, RepairDateAD=@RepairDateAD, RepairDateBS=@RepairDateBS, 
                            RepairDescription=@RepairDescription, RepairByStaffId=COALESCE(@RepairByStaffId, RepairByStaffId), IsCompleted=@IsCompleted,
                            EntryDate=GETDATE(), EntryByUserId=@EntryByUserId         
                        WHERE TapRepairId=@TapRepairId;";

                    using (SqlCommand command = new SqlCommand(queryString, connection, transaction))
                    {
                        command.Parameters.AddWithValue("@ComplainDateAD", swtp);
                        command.Parameters.AddWithValue("@ComplainDateBS", nepaliDate);
                        command.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearsComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                        command.Parameters.AddWithValue("@ComplainTypeId", this.ComplainTypeComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@RepairDateAD", repairEngDate);
                        command.Parameters.AddWithValue("@RepairDateBS", repairNepDate);
                        command.Parameters.AddWithValue("@RepairDescription", this.RemarksTextArea.Text.Trim());
                        // This check looks at the selected item's text, while AddNew checks the
                        // combo box text.
                        if (this.StaffNameComboBox.SelectedItem.Text == "")
                        {
                            command.Parameters.AddWithValue("@RepairByStaffId", DBNull.Value);
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@RepairByStaffId", this.StaffNameComboBox.SelectedItem.Value);
                        }
                        command.Parameters.AddWithValue("@IsCompleted", this.IsCompletedCheckBox.Value);
                        command.Parameters.AddWithValue("@EntryByUserId", this.LoggedUserId());
                        command.Parameters.AddWithValue("@TapRepairId", this.SelectedId.Value.ToString());
                        try
                        {
                            command.ExecuteNonQuery();

                            // Only items staged during this edit are applied. LoadDetails does not
                            // stage the items recorded earlier, and Page_Load clears the table at
                            // first load, so stock and credit sales entries from earlier saves
                            // stay as they are.
                            queryString = "SELECT * FROM TempTapRepairs WHERE UserSessionId=@UserSessionId;";
                            using (SqlCommand queryCommand = new SqlCommand(queryString, connection, transaction))
                            {
                                queryCommand.Parameters.AddWithValue("@UserSessionId", this.LoggedUserId());

                                using (SqlDataAdapter dataAdapter = new SqlDataAdapter(queryCommand))
                                {
                                    using (DataTable dataTable = new DataTable())
                                    {
                                        dataAdapter.Fill(dataTable);
                                        if (dataTable.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dataTable.Rows.Count; i++)
                                            {
                                                String demandFormDetailId = Convert.ToString(dataTable.Rows[i]["DemandFormDetailId"]);
                                                String tariffSettingsId = Convert.ToString(dataTable.Rows[i]["TariffSettingsId"]);
                                                Double quantity = Convert.ToDouble(dataTable.Rows[i]["Quantity"]);
                                                Double rate = Convert.ToDouble(dataTable.Rows[i]["Rate"]);
                                                Boolean addToCreditSales = Convert.ToBoolean(dataTable.Rows[i]["AddToCreditSales"]);

                                                // As in AddNew, each staged quantity is subtracted
                                                // from the staff stock on its demand detail.
                                                queryString = "UPDATE DemandFormDetails SET StockOfStaff=StockOfStaff-@StockOfStaff " +
                                                            "WHERE DemandFormDetailId=@DemandFormDetailId;";
                                                using (SqlCommand updateCommand = new SqlCommand(queryString, connection, transaction))
                                                {
                                                    updateCommand.Parameters.AddWithValue("@StockOfStaff", quantity);
                                                    updateCommand.Parameters.AddWithValue("@DemandFormDetailId", demandFormDetailId);
                                                    try
                                                    {
                                                        updateCommand.ExecuteNonQuery();

                                                        if (addToCreditSales == true)
                                                        {
                                                            // Writes one credit sales row per pass while j <
                                                            // quantity, so a quantity of 2 writes two rows at
                                                            // the staged rate.
                                                            for (int j = 0; j < quantity; j++)
                                                            {
                                                                queryString = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, 
                                                                            FiscalYearId, CustomerId, ParticularsId, Amount, 
                                                                            EntryByUserId, MonthSN, MonthId) 
                                                                    SELECT @CreditSalesDateAD, @CreditSalesDateBS, 
                                                                            @FiscalYearId, @CustomerId, @ParticularsId, @Amount, 
                                                                            @EntryByUserId, @MonthSN, @MonthId;";
                                                                using (SqlCommand command1 = new SqlCommand(queryString, connection, transaction))
                                                                {
                                                                    command1.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(repairEngDate));
                                                                    command1.Parameters.AddWithValue("@CreditSalesDateBS", repairNepDate);
                                                                    command1.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearIdHiddenField.Value);
                                                                    command1.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                                                                    command1.Parameters.AddWithValue("@ParticularsId", tariffSettingsId);
                                                                    command1.Parameters.AddWithValue("@Amount", rate);
                                                                    command1.Parameters.AddWithValue("@MonthId", DataExtractionClass.GetNepaliMonthId(this.NepaliDateBSMonth.Text.Trim()));
                                                                    command1.Parameters.AddWithValue("@MonthSN", this.NepaliDateBSMonth.Text.Trim());
                                                                    command1.Parameters.AddWithValue("@EntryByUserId", this.LoggedUserId());
                                                                    try
                                                                    {
                                                                        command1.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException se)
                                                                    {
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                                                                        transaction.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (SqlException se)
                                                    {
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Commits the header update, the stock changes and the credit rows
                            // together.
                            transaction.Commit();
                            connection.Close();
                            connection.Dispose();
                            MessageBoxClass.ShowInformationMessage("मर्मत विवरण थपिएको छ ।", true, "");
                            this.AddModifyFormPanel.Reset();
                            // The staged rows are removed only once the edit has been committed.
                            DatabaseOperationClass.ClearTempTable("TempTapRepairs", this.LoggedUserId());
                            this.LoadGridItems();
                            this.CustomerCodeTextField.Focus();

                            // The preview uses the edited repair's SelectedId as TRID.
                            this.PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { TRID: '" + this.SelectedId.Value.ToString() + "', FT: 'TR'}, nocache: true}"));
                            this.PreviewWindow.SetTitle("धारा मर्मत फारम");
                            this.PreviewWindow.Reload();
                            this.PreviewWindow.Show();
                        }
                        catch (SqlException se)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false, "");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets client script run the save handler as an Ext.Net direct method.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            this.SaveButton_Click();
        }

        /// <summary>
        /// Lets client script run the add-item handler as an Ext.Net direct method.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            this.AddToTable_Click();
        }

        /// <summary>
        /// Deletes one staged row. The UserSessionId filter limits the delete to the current user's
        /// rows, so an id from another user's staging removes nothing.
        /// </summary>
        [DirectMethod]
        public void RemoveItem(String selectedId)
        {
            String queryString = "DELETE FROM TempTapRepairs WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                cmd.Parameters.AddWithValue("@TempId", selectedId);
                cmd.Parameters.AddWithValue("@UserSessionId", this.LoggedUserId());
                try
                {
                    // The returned result is not checked; the grid is reloaded either way, so it
                    // always shows the rows that remain.
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    this.LoadGridItems();
                }
                catch (SqlException sqlex)
                {
                    MessageBoxClass.ShowErrorMessage(sqlex.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Rebinds the grid store to the current user's staged rows; it runs after each change this
        /// page makes to TempTapRepairs.
        /// </summary>
        protected void LoadGridItems()
        {
            this.TapRepairsSqlDataSource.SelectParameters.Clear();
            this.TapRepairsSqlDataSource.SelectParameters.Add("UserSessionId", this.LoggedUserId());
            this.TapRepairsSqlDataSource.SelectCommand = "SELECT * FROM TempTapRepairs " +
                                                        "WHERE UserSessionId=@UserSessionId;";
            this.TapRepairsStore.DataBind();
        }

        /// <summary>
        /// Looks up the customer name and writes it into CustomerNameTextField. The lookup uses the
        /// text field's trimmed value; customerCode only decides whether a lookup happens at all.
        /// </summary>
        private Boolean IsCustomerAvailable(String customerCode)
        {
            if (customerCode != "")
            {
                this.CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(this.CustomerCodeTextField.Text.Trim());
                // An empty name from the lookup counts as an unknown customer.
                if (this.CustomerNameTextField.Text.Trim() == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Converts the given AD date to BS text, splits it on '/' and expects the parts in year,
        /// month, day order. A result with fewer than three parts fails when indexed.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDate = new string[3];
            String nepDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            nepaliDate = nepDate.Split(new char[] { '/' }, 3);
            this.NepaliDateBSDate.Text = nepaliDate[2];
            this.NepaliDateBSMonth.Text = nepaliDate[1];
            this.NepaliDateBSYear.Text = nepaliDate[0];
        }

        /// <summary>
        /// For a known code, fills the customer id and address and shows any stored notes in a
        /// message box. An empty or unknown code clears the customer fields, so an old CustomerId
        /// is not saved with the repair.
        /// </summary>
        private void CustomerCodeBlurEvent()
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                if (IsCustomerAvailable(this.CustomerCodeTextField.Text.Trim()))
                {
                    this.CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(this.CustomerCodeTextField.Text.Trim());
                    this.CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(this.CustomerCodeTextField.Text.Trim());
                    // The notes lookup uses the CustomerId set just above, so the order of these
                    // two calls matters.
                    String notes = DataExtractionClass.GetNotes(this.CustomerIdHiddenField.Value.ToString());
                    if (notes != "")
                    {
                        MessageBoxClass.ShowInformationMessage(notes, false, "");
                    }
                }
                else
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    ClearCustomerDetailFields();
                }
            }
            else
            {
                ClearCustomerDetailFields();
            }
        }

        private void ClearCustomerDetailFields()
        {
            this.CustomerIdHiddenField.Clear();
            this.CustomerNameTextField.Clear();
            this.CustomerAddressTextField.Clear();
        }

        /// <summary>
        /// Reads the user id from the session on every call; the same value is used as
        /// UserSessionId in the staging table.
        /// </summary>
        private String LoggedUserId()
        {
            return Session["UserId"].ToString();
        }

        /// <summary>
        /// Fills the form from TapRepairView for the repair in SelectedId; only the first returned
        /// row is used.
        /// </summary>
        protected void LoadDetails()
        {
            Int32 tapRepairId = Convert.ToInt32(this.SelectedId.Value);
            String queryString = "SELECT * FROM TapRepairView WHERE TapRepairId=@TapRepairId;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                cmd.Parameters.AddWithValue("@TapRepairId", tapRepairId);
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Despite its name, complainEngDate holds the BS date text from
                        // ComplainDateBS, split below into year, month and day.
                        String complainEngDate = dt.Rows[0]["ComplainDateBS"].ToString();
                        this.FiscalYearsComboBox.SelectedItem.Value = dt.Rows[0]["FiscalYearId"].ToString();
                        this.CustomerIdHiddenField.Value = dt.Rows[0]["CustomerId"].ToString();
                        this.CustomerCodeTextField.Value = dt.Rows[0]["CustomerCode"].ToString();
                        this.CustomerNameTextField.Value = dt.Rows[0]["CustomerName"].ToString();
                        this.CustomerAddressTextField.Value = dt.Rows[0]["Address"].ToString();

                        this.ComplainTypeComboBox.SelectedItem.Value = dt.Rows[0]["ComplainTypeId"].ToString();

                        // An empty BS repair date, which is what incomplete repairs store, leaves
                        // the repair date fields blank.
                        String repairEngDate = dt.Rows[0]["RepairDateBS"].ToString();
                        this.RemarksTextArea.Text = dt.Rows[0]["RepairDescription"].ToString();
                        // IsCompleted is parsed from its text form, so the column must read as
                        // True or False.
                        this.IsCompletedCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsCompleted"].ToString());
                        string[] completeEnDate = complainEngDate.Split(new char[] { '/' }, 3);
                        this.NepaliDateBSYear.Text = completeEnDate[0];
                        this.NepaliDateBSMonth.Text = completeEnDate[1];
                        this.NepaliDateBSDate.Text = completeEnDate[2];
                        if (repairEngDate != "")
                        {
                            string[] repEnDate = repairEngDate.Split(new char[] { '/' }, 3);
                            this.RepairYear.Text = repEnDate[0];
                            this.RepairMonth.Text = repEnDate[1];
                            this.RepairDay.Text = repEnDate[2];
                        }
                    }
                    else
                    {
                        // An unknown id shows an error message and leaves the form empty.
                        MessageBoxClass.ShowErrorMessage("यस धारा मर्मतको विवरण भेटिएन !", false, "NP");
                        return;
                    }
                }
            }
        }
    }
}
