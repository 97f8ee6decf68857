/*
 * Records one PujikaranRecords row for an asset, which is either picked by group and asset or
 * taken from a maintenance demand form. On first load the page fills the BS date fields from the
 * server date. It also keeps the user id and the current fiscal year id in hidden fields that
 * later queries use. The type combo switches between the two ways of choosing the asset, and
 * blurring the form number field looks the form up and fills both combos. ConfirmBox validates and
 * asks for confirmation, and its yes button calls SaveButton_Click, which validates again, inserts
 * the row, marks the form done, resets the panel and opens a print preview.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Imaging;
using Ext.Net;

using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class AssetsPujikaran : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so later direct events do not overwrite the date
            // fields or the hidden fields.
            if (!IsPostBack)
            {
                DateTime englishDateTime = DataExtractionClass.GetServerDate();

                // The server date, not the client clock, sets the default BS date.
                LoadCurrentNepaliDate(englishDateTime.Date);

                // Session["UserId"] must be set when the page opens; the id is copied into a
                // hidden field for the client side.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // This fiscal year id scopes the form lookup, the date range check, the insert,
                // the form update and the print preview.
                CurrentFiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

            }
        }
        #region ClickEvents
        protected void MaintenanceDemandFromNumberField_Blur(object sender, DirectEventArgs e)
        {
            // An empty or blank form number skips the lookup and leaves the combos as they are.
            if (string.IsNullOrWhiteSpace(MaintenanceDemandFromNumberField.Text.Trim()))
            {
                return;
            }
            else
            {
                bool isMaintenanceDone;
                string assetsGroupId, assetId;

                // Looks the form up within the current fiscal year and ignores deleted forms; only
                // the first matching row is used.
                string selectQuery = @"SELECT ParentStockItemId, StockItemId, IsMaintenanceDone FROM MaintenanceDemandFormFullView 
                            WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber AND IsDeleted=0;";
                using (SqlCommand selectCmd = new SqlCommand(selectQuery))
                {

                    selectCmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());

                    selectCmd.Parameters.AddWithValue("@FormNumber", MaintenanceDemandFromNumberField.Text.Trim());

                    using (DataTable dtbl = DatabaseOperationClass.GetDataTable(selectCmd))
                    {
                        if (dtbl.Rows.Count > 0)
                        {
                            assetsGroupId = dtbl.Rows[0]["ParentStockItemId"].ToString();

                            assetId = dtbl.Rows[0]["StockItemId"].ToString();

                            isMaintenanceDone = Convert.ToBoolean(dtbl.Rows[0]["IsMaintenanceDone"]);

                            // A form that has already led to a maintenance entry stops here,
                            // before any combo is changed.
                            if (isMaintenanceDone)
                            { MessageBoxClass.ShowWarningMessage("यस मर्मत माग फारम बाट मर्मत प्रविष्टि भईसकेको छ ।", false, ""); return; }


                            // The group is set first, then the asset store is rebound for that
                            // group, so that the asset id set at the end matches a loaded item.
                            AssetsGroupComboBox.SelectedItem.Value = assetsGroupId;

                            AmountField.Clear();

                            AssetsComboBox.Text = "";

                            // Same query as AssetsGroupComboBox_Select: active items with ItemType
                            // 2 under the group. CodeNumber shows as "(n)", or as an empty string
                            // when it is 0 or NULL; for example, CodeNumber 12 becomes "(12)".
                            AssetsSqlDataSource.SelectCommand = @"SELECT
                                                            CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                            ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                            END AS CodeNumber, StockItemId, StockItemName
                                                        FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND 
                                                             ParentStockItemId=@ParentStockItemId;";
                            // Parameters are cleared before the add, so repeated lookups do not
                            // stack a second ParentStockItemId.
                            AssetsSqlDataSource.SelectParameters.Clear();
                            AssetsSqlDataSource.SelectParameters.Add("ParentStockItemId", assetsGroupId);
                            AssetsStore.DataBind();

                            AssetsComboBox.SelectedItem.Value = assetId;
                        }
                        else
                        {
                            // No undeleted form has this number in the current fiscal year.
                            MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला तपाईले हाल्नुभएको मर्मत माग फारम भेटिएन ।", false, "");
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picking a group clears the amount and the asset, then reloads the asset store with only
        /// that group's items, so an asset from the old group cannot stay selected.
        /// </summary>
        protected void AssetsGroupComboBox_Select(object sender, DirectEventArgs e)
        {
            AmountField.Clear();

            AssetsComboBox.Text = "";

            AssetsSqlDataSource.SelectCommand = @"SELECT
                                                            CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                            ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                            END AS CodeNumber, StockItemId, StockItemName
                                                        FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND 
                                                             ParentStockItemId=@ParentStockItemId;";
            AssetsSqlDataSource.SelectParameters.Clear();
            AssetsSqlDataSource.SelectParameters.Add("ParentStockItemId", AssetsGroupComboBox.SelectedItem.Value);
            AssetsStore.DataBind();

        }
        [DirectMethod]
        public void SaveButton_Click()
        {
            string englishDate;
            string nepaliDate;

            // The number is generated from the current fiscal year before any validation, then
            // reused for both the insert and the print preview.
            string pujikaranNumber = DataExtractionClass.GeneratePujikaranNumber(CurrentFiscalYearIdHiddenField.Value.ToString());

            // Any empty BS date part stops the save before date conversion.
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                // An empty result from ConvertToEnglishDate means the BS parts did not form a
                // valid date; a non-empty result must also fall within the current fiscal year's
                // range.
                if (englishDate == "")
                { MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate"); }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDate), CurrentFiscalYearIdHiddenField.Value.ToString()))
                { MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth"); }
                else if (AssetsComboBox.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सम्पत्तिको नाम छान्नुहोस् ।", false, "AssetsComboBox");
                }

                else if (SuppliersComboBox.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया आपुर्तिकर्ताको नाम छान्नुहोस् ।", false, "SuppliersComboBox");
                }

                else if (AmountField.Text.Trim() == "")
                {
                    // Only an empty amount is rejected here.
                    MessageBoxClass.ShowWarningMessage("पुँजीकरण हुने सम्पत्तिको रकम शुन्य हुनु हुँदैन ।", false, "");
                }

                else
                {

                    // An INSERT ... SELECT built only from parameters inserts exactly one row.
                    string insertQuery = @"INSERT INTO PujikaranRecords(FiscalYearId, DateBS, DateAD, StockItemId, PujikaranAmount, EntryByUserId, 
                        PujikaranType, PujikaranNumber, BillNumber, SupplierId, Remarks)
                    SELECT @FiscalYearId, @DateBS, @DateAD, @StockItemId, @PujikaranAmount, @EntryByUserId, 
                        @PujikaranType, @PujikaranNumber, @BillNumber, @SupplierId, @Remarks;";
                    using (SqlCommand insertCmd = new SqlCommand(insertQuery))
                    {
                        insertCmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());

                        insertCmd.Parameters.AddWithValue("@DateBS", nepaliDate);

                        insertCmd.Parameters.AddWithValue("@DateAD", englishDate);

                        // The stored asset is the combo's selected value, not the display text
                        // checked above.
                        insertCmd.Parameters.AddWithValue("@StockItemId", AssetsComboBox.SelectedItem.Value);

                        insertCmd.Parameters.AddWithValue("@PujikaranAmount", AmountField.Text);

                        // EntryByUserId is read from session again rather than from the hidden
                        // field set on load.
                        insertCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                        insertCmd.Parameters.AddWithValue("@PujikaranType", PujikaranTypeComboBox.SelectedItem.Value);

                        insertCmd.Parameters.AddWithValue("@PujikaranNumber", pujikaranNumber);

                        insertCmd.Parameters.AddWithValue("@BillNumber", BillField.Text.Trim());

                        // The supplier text was checked above, but the selected value can still be
                        // empty; SupplierId is then stored as NULL.
                        if (SuppliersComboBox.SelectedItem.Value == "")
                        {
                            insertCmd.Parameters.AddWithValue("@SupplierId", DBNull.Value);
                        }
                        else
                        {
                            insertCmd.Parameters.AddWithValue("@SupplierId", SuppliersComboBox.SelectedItem.Value);
                        }


                        insertCmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());

                        // The record is inserted first and the form flag updated second. A
                        // SqlException in either step shows the error number and message, then
                        // returns before the success message and reset. If only the update fails,
                        // the inserted row remains.
                        try
                        {
                            DatabaseOperationClass.ExecuteNonQuery(insertCmd);

                            // Only a save tied to a maintenance demand form marks that form done;
                            // a later blur on the same number then refuses it.
                            if (!string.IsNullOrWhiteSpace(MaintenanceDemandFromNumberField.Text.Trim()))
                            {
                                string updateQuery = @"UPDATE MaintenanceDemandForms SET IsMaintenanceDone=1 
                                WHERE FiscalYearId=@FiscalYearId AND FormNumber=@FormNumber;";

                                using (SqlCommand updateCmd = new SqlCommand(updateQuery))
                                {
                                    updateCmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                                    updateCmd.Parameters.AddWithValue("@FormNumber", MaintenanceDemandFromNumberField.Text.Trim());
                                    try
                                    {
                                        DatabaseOperationClass.ExecuteNonQuery(updateCmd);
                                    }
                                    catch (SqlException ex)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "AssetsComboBox"); return;
                                    }
                                }
                            }
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "AssetsComboBox"); return;
                        }

                    }

                    // Reached only when the insert, and any form update, succeeded.
                    MessageBoxClass.ShowInformationMessage("सम्पत्तिको पुँजीकरण गरिएको छ ।", true, "");

                    AddModifyFormPanel.Reset();

                    // Loads the print page for this number and fiscal year with form type PKF.
                    // Both values are JavaScript-encoded because they are placed inside a quoted
                    // object literal.
                    PreviewWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + HttpUtility.JavaScriptStringEncode(pujikaranNumber) + "', FYID: '" + HttpUtility.JavaScriptStringEncode(CurrentFiscalYearIdHiddenField.Value.ToString()) + "', FT: 'PKF'}, nocache: true}") });
                    PreviewWindow.SetTitle("पुँजीकरण फारम");
                    PreviewWindow.Reload();
                    PreviewWindow.Show();
                }
            }

        }

        /// <summary>
        /// Type value "0" is the maintenance demand form path: the number field is shown, and the
        /// asset fields are disabled and cleared, so the asset comes only from the form lookup. Any
        /// other value hides the number field and re-enables manual choice.
        /// </summary>
        protected void PujikaranTypeComboBox_Select(object sender, DirectEventArgs e)
        {

            if (PujikaranTypeComboBox.SelectedItem.Value == "0")
            {
                MaintenanceDemandFromNumberField.Hidden = false;
                AssetsCompositeField.Disabled = true;
                AssetsGroupComboBox.Text = "";
                AssetsComboBox.Text = "";
            }
            else
            {
                MaintenanceDemandFromNumberField.Hidden = true;
                AssetsCompositeField.Disabled = false;
            }

        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the same checks as SaveButton_Click except the supplier check, then shows a confirm
        /// dialog; nothing is saved here.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                if (englishDate == "")
                { MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate"); return; }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDate), CurrentFiscalYearIdHiddenField.Value.ToString()))
                { MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth"); }
                else if (AssetsComboBox.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सम्पत्तिको नाम छान्नुहोस् ।", false, "AssetsComboBox");
                }

                else if (AmountField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("पुँजीकरण हुने सम्पत्तिको रकम शुन्य हुनु हुँदैन ।", false, "");
                }

                else
                    Ext.Net.X.Msg.Confirm("IXVOTIA", "के तपाई यो सम्पत्तिको पुँजीकरण गर्न चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.SaveButton_Click() } 
                                {  }").Show();
            }
        }
        /// <summary>
        /// ConvertToNepaliDate is expected to return year, month and day separated by '/'. The
        /// split keeps at most three parts, so index 0 fills the year, index 1 the month and index
        /// 2 the day.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] dateArray = new string[3];

            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            dateArray = nepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = dateArray[2];

            NepaliDateBSMonth.Text = dateArray[1];

            NepaliDateBSYear.Text = dateArray[0];
        }
        #endregion
    }
}
