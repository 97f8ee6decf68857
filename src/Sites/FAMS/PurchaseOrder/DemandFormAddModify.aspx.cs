/*
 * Builds a new purchase order from an existing demand form, or edits the header of a saved order.
 * On first load, Page_Load fills the fiscal-year store and defaults the Nepali date fields to
 * today's server date. It then either loads the selected order for editing or clears this user's
 * staging rows. When the demand form number field loses focus, the form's item lines are looked up
 * for the chosen fiscal year and copied into TempPurchaseOrders, keyed by Session["UserId"], and
 * the grid is rebound from there. SaveButton_Click sends new forms to AddNew, which writes the
 * header and detail rows from the staging table in one transaction. Edit forms go to Edit, which
 * updates only the header.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;

namespace IxtaBex.Sites.FAMS.PurchaseOrder
{
    public partial class PurchaseOrderAddModify : IxtaBex.ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Runs on every request, but all setup is guarded so direct-event postbacks (blur, select,
        /// save) do not reset what the user has entered.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Limits the list to years that are active or whose store is not closed; ordering
                // by IsActive descending puts the active year first in the combo.
                FiscalYearSqlDataSource.SelectCommand = @"SELECT * FROM FiscalYears 
                                                            WHERE IsActive = 1 OR IsStoreClosed = 0
                                                        ORDER BY IsActive DESC;";
                FiscalYearStore.DataBind();

                //Server date and time to use as current date
                DateTime currentDate = DataExtractionClass.GetServerDate();
                // The default date comes from the database server's clock rather than the web
                // server's or browser's, then is converted to Bikram Sambat for the three date
                // fields.
                LoadCurrentNepaliDate(currentDate.Date);

                // Requires a logged-in session; if Session["UserId"] is null, ToString throws here
                // before anything else runs.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string formType = Request["formType"];
                // Only the exact string "EditForm" opens edit mode; a missing or different
                // formType value is treated as a new order.
                if (formType == "EditForm")
                {
                    // Convert.ToInt32 returns 0 for a missing selectedId and throws
                    // FormatException for non-numeric text.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

                    // The mode is kept in a hidden field because later direct events are
                    // postbacks, where Request["formType"] is not read again.
                    FormTypeHiddenField.SetValue(formType);
                    LoadDetails();
                }
                else
                {
                    DemandFormNumberField.Focus();
                    // A new form starts with an empty staging grid, so rows left from an earlier
                    // unfinished session of this user are removed.
                    DatabaseOperationClass.ClearTempTable("TempPurchaseOrders", LoggedUserIdHiddenField.Value.ToString());
                }
            }
        }
        //======================================================SAVE BUTTON===========================================================//
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // Demand form numbers and order numbers are per fiscal year, so nothing proceeds until
            // a year is chosen.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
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
        protected void DemandFormNumberField_Blur(object sender, DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            
 
            // Staging rows are dropped before every lookup so items from a previously entered form
            // number never mix with the new one.
            DatabaseOperationClass.ClearTempTable("TempPurchaseOrders", LoggedUserId());

            // A blank number stops after the clear; the grid is not rebound on this path.
            if (DemandFormNumberField.Text.Trim() == "")
                return;

            string itemId, itemName, quantityRequired, unitId, unitName, sqlText;

            sqlText = @"SELECT * FROM DemandFormView 
                            WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber;";
            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@FormNumber", DemandFormNumberField.Text.Trim());
                using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // Each row of DemandFormView is one item line of the form; the staff and usage
                    // columns repeat on every row, so the first row supplies them.
                    if (dtbl.Rows.Count > 0)
                    {
                        
                        string itemUsageId = dtbl.Rows[0]["ItemUsageId"].ToString();
                        // Only a usage id of "3" is accepted. Any other value clears the staff and
                        // usage fields and the staging rows, and shows the empty grid.
                        if (itemUsageId != "3")
                        {
                            MessageBoxClass.ShowWarningMessage("खरिद प्रयोजनका लागी भरेको माग फारम बाट मात्र खरिद आदेश भर्न मिल्छ ।", false, "");
                            StaffNameTextField.Clear();
                            ItemUsageTextField.Clear();
                            DatabaseOperationClass.ClearTempTable("TempPurchaseOrders", LoggedUserId());
                            LoadPurchaseOrderItems();
                            return;
                        }
 
                        StaffNameTextField.Text = dtbl.Rows[0]["StaffName"].ToString();
                        ItemUsageTextField.Text = dtbl.Rows[0]["UsageName"].ToString();

                        // Each item is inserted with its own command outside any transaction, so
                        // every row is committed as soon as it is written.
                        for (int i = 0; i < dtbl.Rows.Count; i++)
                        {
                            itemId = dtbl.Rows[i]["StockItemId"].ToString();
                            itemName = dtbl.Rows[i]["StockItemName"].ToString();
                            quantityRequired = dtbl.Rows[i]["Quantity"].ToString();
                            unitId = dtbl.Rows[i]["UnitId"].ToString();
                            unitName = dtbl.Rows[i]["UnitShortName"].ToString();

                            sqlText = @"INSERT INTO TempPurchaseOrders(UserSessionId, ItemId, ItemName, Quantity, UnitId, UnitName)
                                    SELECT @UserSessionId, @ItemId, @ItemName, @Quantity, @UnitId, @UnitName;";
                            using (SqlCommand cmd1 = new SqlCommand(sqlText))
                            {
                                cmd1.Parameters.AddWithValue("@UserSessionId", LoggedUserId());
                                cmd1.Parameters.AddWithValue("@ItemId", itemId);
                                cmd1.Parameters.AddWithValue("@ItemName", itemName);
                                cmd1.Parameters.AddWithValue("@Quantity", quantityRequired);
                                cmd1.Parameters.AddWithValue("@UnitId", unitId);
                                cmd1.Parameters.AddWithValue("@UnitName", unitName);

                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(cmd1);
                                }
                                catch (SqlException ex)
                                {
                                    // On a failed insert the handler returns before rebinding the
                                    // grid, and rows already inserted stay in the staging table.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                    return;
                                }
                            }
                        }
                        LoadPurchaseOrderItems();
                    }
                    else
                    {
                        // A number not found for this fiscal year clears the staging rows, the
                        // grid, the number and both read-only fields before warning.
                        DatabaseOperationClass.ClearTempTable("TempPurchaseOrders", LoggedUserId());
                        LoadPurchaseOrderItems();
                        DemandFormNumberField.Clear();
                        StaffNameTextField.Clear();
                        ItemUsageTextField.Clear();
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले हालेको माग फारम नं. भेटिएन ।", false, "DemandFormNumberField");
                        return;
                    }
                }
            }

        }
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Loaded items belong to a demand form of the previous year, so switching years
            // discards them and shows an empty grid.
            DatabaseOperationClass.ClearTempTable("TempPurchaseOrders", LoggedUserId());
            LoadPurchaseOrderItems();
        }
        protected void AddNew()
        {
            string sqlText = string.Empty;
     
            // The order number is generated before any validation, so it is computed even when a
            // check below rejects the save.
            string purchaseOrderNumber = DataExtractionClass.GeneratePurchaseOrderNumber(FiscalYearComboBox.SelectedItem.Value);
         
            //Database Connection string
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            //Checking emptyness of nepali date
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            // FormatedDate gives the string stored as DateBS; ConvertToEnglishDate returns an
            // empty string for a date that does not exist, which the next check relies on.
            string nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            //Date Validation
            if (englishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            // The converted Gregorian date must fall inside the selected fiscal year's range.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDate), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            if (SuppliersComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आपूर्तिकर्ताको नाम छान्नुहोस् ।", false, "SuppliersComboBox");
                return;
            }

            // The count comes back as a string, so an empty grid is detected by comparing with
            // "0".
            string totalItems = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempPurchaseOrders", LoggedUserId());
            if (totalItems == "0")
            {
                MessageBoxClass.ShowGridEmptyMessage();
                return;
            }


            // Header and details share one connection and transaction, so an order is never left
            // saved without its items.
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();

                //Beginning Transaction
                using (var transaction = con.BeginTransaction())
                {
                    // SCOPE_IDENTITY in the same batch returns the new PurchaseOrderId from this
                    // insert only, not from inserts made by triggers or other sessions.
                    sqlText = @"INSERT INTO PurchaseOrders(OrderNumber, DemandFormNumber, DateBS, DateAD, FiscalYearId, SupplierId, Remarks, EntryByUserId) 
                                SELECT @OrderNumber, @DemandFormNumber, @DateBS, @DateAD, @FiscalYearId, @SupplierId, @Remarks, @EntryByUserId;
                            SELECT SCOPE_IDENTITY();";
                    using (SqlCommand cmd = new SqlCommand(sqlText, con, transaction))
                    {
                    cmd.Parameters.AddWithValue("@OrderNumber", purchaseOrderNumber);
                    cmd.Parameters.AddWithValue("@DemandFormNumber", DemandFormNumberField.Text.Trim());
                    cmd.Parameters.AddWithValue("@DateBS", nepaliDate);
                    cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(englishDate));
                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@SupplierId ", SuppliersComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                    cmd.Parameters.AddWithValue("@EntryByUserId", LoggedUserId());
                    

                    try
                   
                    {
                        // ExecuteScalar returns the first column of the first result set that has
                        // rows, which here is the identity selected after the insert.
                        string purchaseOrderId = Convert.ToString(cmd.ExecuteScalar());

                        sqlText = "SELECT * FROM TempPurchaseOrders WHERE UserSessionId=@UserSessionId";
                        // The staging read is given the transaction as well; ADO.NET rejects a
                        // command on a connection with a pending local transaction unless it is
                        // enlisted.
                        using (SqlCommand cmd1 = new SqlCommand(sqlText, con, transaction))
                        {
                            cmd1.Parameters.AddWithValue("@UserSessionId", LoggedUserId());
                            using (SqlDataAdapter da = new SqlDataAdapter(cmd1))
                            {
                                using (DataTable dtbl = new DataTable())
                                {
                                
                                    da.Fill(dtbl);
                                    if (dtbl.Rows.Count > 0)
                                    {
                                        string itemId, unitId;
                                        double quantity;
                                        for (int i = 0; i < dtbl.Rows.Count; i++)
                                        {
                                            itemId = Convert.ToString(dtbl.Rows[i]["ItemId"]);
                                            quantity = Convert.ToDouble(dtbl.Rows[i]["Quantity"]);
                                            unitId = Convert.ToString(dtbl.Rows[i]["UnitId"]);

                                            sqlText = @"INSERT INTO PurchaseOrderDetails(PurchaseOrderId, StockItemId, Quantity, UnitId)
                                                        SELECT @PurchaseOrderId, @StockItemId, @Quantity, @UnitId;";

                                            using (SqlCommand cmd2 = new SqlCommand(sqlText, con, transaction))
                                            {
                                                cmd2.Parameters.AddWithValue("@PurchaseOrderId", purchaseOrderId);
                                                cmd2.Parameters.AddWithValue("@StockItemId", itemId);
                                                // Quantities are stored rounded to two decimals; for
                                                // example, a staged 1.006 is saved as 1.01.
                                                cmd2.Parameters.AddWithValue("@Quantity", Math.Round(quantity,2));
                                                cmd2.Parameters.AddWithValue("@UnitId", unitId);
                                                try
                                                {
                                                    cmd2.ExecuteNonQuery();
                                                }
                                                catch (SqlException ex)
                                                {
                                                    //ROLLBACK TRANSACTION
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                                    // Rolling back removes the header and every detail
                                                    // row inserted before the failing one, so the
                                                    // staging rows can be saved again.
                                                    transaction.Rollback();
                                                    return;
                                                }
                                            }
                                        }
                                    }

                                    // Commit happens only after every staging row has been
                                    // inserted; if the staging table was emptied after the count
                                    // check, a header with no details is committed.
                                    transaction.Commit();
                                    con.Close();
                                    con.Dispose();
                                    // Staging rows are cleared only after the commit, so a failed
                                    // save keeps the user's items in the grid.
                                    DatabaseOperationClass.ClearTempTable("TempPurchaseOrders", LoggedUserId());
                                    LoadPurchaseOrderItems();
                                    AddModifyFormPanel.Reset();

                                    MessageBoxClass.ShowInformationMessage("खरीद आदेश भरिएको छ ।", true, "");

                                    // Opens the print page for the order just saved, passing the
                                    // generated order number, the fiscal year id and a form type
                                    // of PO as query parameters.
                                    this.PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { PON: '" + purchaseOrderNumber + "', FYID: '" + FiscalYearComboBox.SelectedItem.Value + "', FT: 'PO'}, nocache: true}"));
                                    this.PreviewWindow.SetTitle("खरीद आदेश");
                                    this.PreviewWindow.Reload();
                                    this.PreviewWindow.Show();

                                }
                            }
                        }

                    }
                    catch (SqlException ex)
                    {
                        //ROLLBACK TRANSACTION
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        // Catches failures from the header insert or the staging read; the
                        // transaction is rolled back before it is disposed.
                        transaction.Rollback();
                        return;
                    }
                    }
                }
            }
        }
        /// <summary>
        /// Repeats AddNew's date and supplier checks but updates only the header; the items and
        /// demand form are not touched, and EntryDate is reset to the database's current time.
        /// </summary>
        protected void Edit()
        {
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }
            string nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (englishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDate), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            if (SuppliersComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आपूर्तिकर्ताको नाम छान्नुहोस् ।", false, "SuppliersComboBox");
                return;
            }

            string sqlText = @"UPDATE PurchaseOrders SET DateBS=@DateBS, DateAD=@DateAD, SupplierId=@SupplierId, 
                                Remarks=@Remarks, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                            WHERE PurchaseOrderId=@PurchaseOrderId;";
            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@DateBS", nepaliDate);
                // Unlike AddNew, the Gregorian date is passed as the converted string, so SQL
                // Server converts it to the column's type.
                cmd.Parameters.AddWithValue("@DateAD", englishDate);
                cmd.Parameters.AddWithValue("@SupplierId", SuppliersComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                cmd.Parameters.AddWithValue("@EntryByUserId", LoggedUserId());
                cmd.Parameters.AddWithValue("@PurchaseOrderId", SelectedId.Value.ToString());

                try
                {
                    // The UPDATE is run through GetDataTable; no rows are returned, and the
                    // success message shows whenever no SqlException is raised, even if no row
                    // matched the id.
                    DatabaseOperationClass.GetDataTable(cmd);
                    MessageBoxClass.ShowInformationMessage("खरीद आदेश सम्पादन गरीएको छ ।", true, "");
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return;
                }
            }

        }
        protected void LoadPurchaseOrderItems()
        {
            // The grid always shows the staging table, never the saved order details, filtered to
            // the current session user.
            PurchaseOrderSqlDataSource.SelectCommand = @"SELECT * FROM TempPurchaseOrders 
                                                                        WHERE UserSessionId=@UserSessionId;";
            // Parameters are cleared first because this method runs on many events, and adding
            // UserSessionId again would duplicate it.
            PurchaseOrderSqlDataSource.SelectParameters.Clear();
            PurchaseOrderSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserId());
            PurchaseOrderStore.DataBind();
        }
        protected void LoadDetails()
        {
            // Fills only the header fields; the staging table is not loaded, so the grid stays
            // empty in edit mode.
            if (SelectedId.Value != null)
            {
                string sqlText = @"SELECT * FROM PurchaseOrders 
                                    WHERE PurchaseOrderId=@PurchaseOrderId;";
                using (SqlCommand cmd = new SqlCommand(sqlText))
                {
                    cmd.Parameters.AddWithValue("@PurchaseOrderId", SelectedId.Value);
                    using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dtbl.Rows.Count > 0)
                        {
                            string nepaliDate = dtbl.Rows[0]["DateBS"].ToString();

                            // The supplier is preselected by value, so the combo's store must
                            // contain that SupplierId for a name to show.
                            SuppliersComboBox.SelectedItem.Value = dtbl.Rows[0]["SupplierId"].ToString();
                            RemarksTextArea.Text = dtbl.Rows[0]["Remarks"].ToString();
                            string[] date = new string[3];
                            // DateBS is expected as year/month/day with slashes; a stored value
                            // with fewer than three parts makes the indexing below throw.
                            date = nepaliDate.Split(new char[] { '/' }, 3);
                            NepaliDateBSYear.Text = date[0];
                            NepaliDateBSMonth.Text = date[1];
                            NepaliDateBSDate.Text = date[2];

                            // Disabling the demand form fields and the grid leaves only the date,
                            // supplier and remarks editable, which matches what Edit writes back.
                            DemandFormCF.Disabled = true;

                            GridPanel1.Disabled = true;
                        }
                    }
                }
            }
        }
        //NEPALI DATE=======================================
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] split = new string[3];

            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // The converted date is read as year/month/day, the same order that LoadDetails uses
            // when splitting a stored DateBS.
            split = nepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = split[2];
            NepaliDateBSMonth.Text = split[1];
            NepaliDateBSYear.Text = split[0];
        }
        private string LoggedUserId()
        {
            // Reads the session on every call, so each staging-table key and EntryByUserId follow
            // the current session value.
            return Session["UserId"].ToString();
        }
    }
}
