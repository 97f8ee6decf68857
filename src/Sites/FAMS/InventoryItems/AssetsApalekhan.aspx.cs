/*
 * Writes off an asset's balance amount for the current fiscal year. On the first load the page
 * fills in today's Nepali date from the database server's date, along with the user id and the
 * current fiscal year id. Choosing an asset group reloads the asset list. Choosing an asset
 * rebuilds this user's rows in TempAssetsReport and reads that asset's BalanceAmount into
 * AmountField. ConfirmBox validates the form and shows a yes/no box. Yes calls SaveButton_Click,
 * which validates again, inserts one ApalekhanRecords row and resets the form.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Ext.Net;

namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class AssetsApalekhan : ApplicationLogic.BasePageClass
    {
        #region -- PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The date comes from the database server, not the web server's clock;
                // LoadCurrentNepaliDate splits it into the three date boxes.
                System.DateTime ServerDate = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(ServerDate.Date);
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // The fiscal year id read here is kept in a hidden field, and later handlers use
                // that value rather than reading it again.
                CurrentFiscalYearIdHiddenField.Value = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetCurrentFiscalYearId();
            }
        }

        protected void AssetsGroupComboBox_Select(object sender, DirectEventArgs e)
        {
            // Amount and asset text are cleared because the previously chosen asset may not belong
            // to the new group.
            AmountField.Clear();
            AssetsComboBox.Text = "";

            AssetsSqlDataSource.SelectParameters.Clear();
            AssetsSqlDataSource.SelectParameters.Add("ParentStockItemId", AssetsGroupComboBox.SelectedItem.Value);
            // The CASE gives '' for a zero or NULL code and wraps any other in parentheses, so 12
            // becomes '(12)'. Only active ItemType=2 children of the selected group are returned.
            AssetsSqlDataSource.SelectCommand = @"SELECT
                                                            CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                            ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                            END AS CodeNumber, StockItemId, StockItemName
                                                        FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND 
                                                             ParentStockItemId=@ParentStockItemId;";
            AssetsStore.DataBind();
        }

        protected void AssetsComboBox_Select(object sender, DirectEventArgs e)
        {
            string balanceAmount;
            // The report covers the whole current fiscal year, from its AD start date to its AD
            // end date.
            System.DateTime fyStrtDtAD = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetFiscalYearStartDateAD();
            System.DateTime fyEndDtAD = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetFiscalYearEndDateAD();

            string loggedUserId = Session["UserId"].ToString();

            // This user's temp rows are cleared first, so the scalar query below reads only rows
            // built by this call; the user id serves as UserSessionId.
            ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ClearTempTable("TempAssetsReport", loggedUserId);

            string returnValue = ApplicationLogic.DatabaseLayer.DataExtractionClass.PrepareAssetsReport(loggedUserId, CurrentFiscalYearIdHiddenField.Value.ToString(), "", 
                AssetsComboBox.SelectedItem.Value,
                fyStrtDtAD.ToString(), fyEndDtAD.ToString(), "", "", false, true);

            // PrepareAssetsReport returns an empty string on success; any other text is an error
            // message and is shown as a warning.
            if (returnValue != "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage(returnValue, false, "");
            }
            else
            {
                string sqlText = @"SELECT BalanceAmount FROM TempAssetsReport 
                            WHERE UserSessionId=@UserSessionId AND StockItemId=@StockItemId;";
                SqlCommand cmdScalar = new SqlCommand(sqlText);

                try
                {
                    cmdScalar.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                    cmdScalar.Parameters.AddWithValue("@StockItemId", AssetsComboBox.SelectedItem.Value);

                    try
                    {
                        // Convert.ToString turns a null or DBNull result into an empty string,
                        // which the next check shows as "0", as it does for a blank value.
                        balanceAmount = Convert.ToString(ApplicationLogic.DatabaseLayer.DatabaseOperationClass.GetScalarValue(cmdScalar));

                        if (string.IsNullOrWhiteSpace(balanceAmount))
                        {
                            AmountField.Text = "0";
                        }
                        else
                        {
                            AmountField.Text = balanceAmount;
                        }
                    }
                    catch (SqlException sqlExc)
                    {
                        // The return still runs the finally block, so the command is disposed on
                        // this path too.
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(sqlExc.Message, false, "");
                        return;
                    }
                }
                finally
                {
                    if (cmdScalar != null)
                    {
                        cmdScalar.Dispose();
                    }
                }
            }
        }
        #endregion

        #region -- EXTDIRECT METHODS

        /// <summary>
        /// Normally reached from the yes button of ConfirmBox's dialog. The same checks run again
        /// here because a direct method can also be called on its own.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void SaveButton_Click()
        {
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                // DateBS is the formatted Nepali date kept as entered; DateAD is its English-date
                // conversion, and an empty DateAD means the three boxes did not form a valid date.
                string DateBS = ApplicationLogic.Utility.FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                string DateAD = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                // The checks run in order: convertible date, date inside the current fiscal year,
                // asset chosen, non-zero amount; the first failure shows its message and nothing
                // is saved.
                if (DateAD == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                }
                else if (!ApplicationLogic.DatabaseLayer.DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(DateAD), CurrentFiscalYearIdHiddenField.Value.ToString()))
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else if (AssetsComboBox.Text == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया सम्पत्तिको नाम छान्नुहोस् ।", false, "AssetsComboBox");
                }
                else if (AmountField.Text.Trim() == "" || IsZeroAmount(AmountField.Text))
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("अपलेखन हुने सम्पत्तिको रकम शुन्य हुनु हुँदैन ।", false, "");
                }
                else
                {
                    // INSERT ... SELECT over the parameters adds exactly one row.
                    const string sqlText = @"INSERT INTO ApalekhanRecords(FiscalYearId, DateBS, DateAD, StockItemId, ApalekhanAmount, EntryByUserId)
                    SELECT @FiscalYearId, @DateBS, @DateAD, @StockItemId, @ApalekhanAmount, @EntryByUserId;";

                    using (SqlCommand cmdText = new SqlCommand(sqlText))
                    {
                        cmdText.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                        cmdText.Parameters.AddWithValue("@DateBS", DateBS);
                        cmdText.Parameters.AddWithValue("@DateAD", DateAD);
                        cmdText.Parameters.AddWithValue("@StockItemId", AssetsComboBox.SelectedItem.Value);
                        // The amount is sent as the field's text, so SQL Server converts it to the
                        // column's type.
                        cmdText.Parameters.AddWithValue("@ApalekhanAmount", AmountField.Text); 
                        cmdText.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                        try
                        {
                            ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(cmdText);
                        }
                        catch (SqlException sqlExc)
                        {
                            // The message takes the form "number ~ message"; the focus goes back
                            // to the asset box and nothing more runs.
                            ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "AssetsComboBox");
                            return;
                        }
                    }

                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("सम्पत्तिको अपलेखन गरिएको छ ।", false, "");

                    // The form is reset only after a successful insert, ready for the next entry.
                    AddModifyFormPanel.Reset();
                }
            }
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            // These checks mirror SaveButton_Click, so bad input is reported before the confirm
            // box ever appears.
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                string DateAD = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                if (DateAD == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                }
                else if (!ApplicationLogic.DatabaseLayer.DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(DateAD), CurrentFiscalYearIdHiddenField.Value.ToString()))
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else if (AssetsComboBox.Text == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया सम्पत्तिको नाम छान्नुहोस् ।", false, "AssetsComboBox");
                }
                else if (AmountField.Text.Trim() == "" || IsZeroAmount(AmountField.Text))
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("अपलेखन हुने सम्पत्तिको रकम शुन्य हुनु हुँदैन ।", false, "");
                }
                else
                {
                    // The handler runs in the browser: only the 'yes' button calls
                    // SaveButton_Click through DirectMethods, and any other button does nothing.
                    X.Msg.Confirm("IXVOTIA", "के तपाई यो सम्पत्तिको अपलेखन गर्न चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.SaveButton_Click() } 
                                {  }").Show();
                }
            }
        }

        #endregion

        #region -- OTHER FUNCTIONS

        protected void LoadCurrentNepaliDate(System.DateTime englishDate)
        {
            string[] splitedDate = new string[3];

            //2-Assign English date to Nepali date textbox
            string getNepDatestr = ApplicationLogic.Utility.FormProcessingClass.ConvertToNepaliDate(englishDate);
            // Indexes show the converted text is year/month/day, for example Y/M/D gives year [0],
            // month [1] and day [2]; a limit of 3 keeps any further slash inside the day part.
            splitedDate = getNepDatestr.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = splitedDate[2];
            NepaliDateBSMonth.Text = splitedDate[1];
            NepaliDateBSYear.Text = splitedDate[0];
        }

        private static bool IsZeroAmount(string amountText)
        {
            decimal amount;
            // The result is true only for text that parses to zero, such as "0", " 0.00 " after
            // trimming, or "-0"; unparseable text such as "abc" gives false and passes this check.
            // Parsing follows the current culture.
            return decimal.TryParse(amountText.Trim(), out amount) && amount == 0;
        }
        #endregion
    }
}
