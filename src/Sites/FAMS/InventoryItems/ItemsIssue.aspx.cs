/*
 * Records the issue of stock items from inventory to a registered user for the current fiscal
 * year. On first load the page fixes the fiscal year and the logged-in issuer. ItemComboBox_Change
 * then fills the item details and stock quantity into labels and hidden fields, and
 * CodeTextField_Change looks up the recipient by user name and fills in their profile.
 * IssueButton_Click reads those hidden fields, so both lookups must succeed before it inserts a
 * StockItemsIssue row and lowers StockItemsOB in one transaction. The two Clear methods reset the
 * hidden fields that carry this shared state between events.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Xml.Xsl;
using System.Xml.XPath;

using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;


namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class ItemsIssue : BasePageClass
    {
        //------------------- Page Load -------------------
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request; the hidden fields set here are read by the later
            // event handlers.
            if (!IsPostBack)
            {
                // The fiscal year id is kept in a hidden field because the item lookup, the issue
                // insert and the stock update all filter on it.
                FiscalYearHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                // Defaults the issue date to the server's date rather than the browser's clock.
                IssueDateField.SelectedDate = DataExtractionClass.GetServerDate();


                // Without a fiscal year the whole panel is disabled, so no item can be looked up
                // or issued.
                if (FiscalYearHiddenField.Value.ToString() == "")
                {
                    MessageBoxClass.ShowWarningMessage("Please first setup the fiscal year!");
                    Panel1.Disabled = true;
                }
                else
                {
                    // Session["UserId"] must be set when this page first loads. IssueButton_Click
                    // reads the session again for the issuer column rather than this hidden field.
                    LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                    IssueByLabel.Text = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());
                }
            }
        }
        //------------------- Page Load -------------------

        //------------------- Item Select -------------------
        protected void ItemComboBox_Change(object sender, DirectEventArgs e)
        {
            // A blank selection stops here before any query runs.
            if (ItemComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("Please select the item name!");
            }
            else
            {
                // Stock is looked up per item and per fiscal year, so the same item has a separate
                // stock row in each year; only the first matching row is used.
                string SqlScripts = "SELECT * FROM StockItemsOBView WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId;";

                using (SqlCommand cmd = new SqlCommand(SqlScripts))
                {
                    cmd.Parameters.AddWithValue("@StockItemId", ItemComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearHiddenField.Value.ToString());

                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // ItemIdHiddenField and StockQuantityHiddenField are what
                            // IssueButton_Click validates; the labels are for display only.
                            ItemIdHiddenField.Text = dt.Rows[0]["StockItemId"].ToString();
                            ItemNameLabel.Text = dt.Rows[0]["StockItemName"].ToString();
                            ParentItemNameLabel.Text = dt.Rows[0]["ParentStockItemName"].ToString();
                            UnitTypeLabel.Text = dt.Rows[0]["UnitSettingName"].ToString();
                            StockQuantityLabel.Text = dt.Rows[0]["StockQuantity"].ToString();
                            // The quantity is kept as text. For example, a stock of 10 is later
                            // parsed to 10.0 and compared with the requested quantity.
                            StockQuantityHiddenField.Text = dt.Rows[0]["StockQuantity"].ToString();
                            UnitField.Text = dt.Rows[0]["CompareUnitName"].ToString();
                        }
                        else
                        {
                            MessageBoxClass.ShowInformationMessage("Item not found!");
                            // Clearing on a miss empties ItemIdHiddenField, so an item from an
                            // earlier selection cannot be issued.
                            ClearInventoryItemsInfoFields();
                            return;
                        }
                    }
                }
            }
        }
        //------------------- Item Select -------------------

        //------------------- Check Out -------------------
        protected void CodeTextField_Change(object sender, DirectEventArgs e)
        {
            // Whitespace-only input counts as empty, and the trimmed text is also what is matched
            // against UserName.
            if (CodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("Please enter the code!");

                CodeTextField.Clear();
            }
            else
            {
                // The photo is shown before the lookup; ClearProfileInfoFields hides it again when
                // the lookup fails.
                PhotoImage.Show();

                string SqlScripts = "SELECT * FROM UsersView WHERE UserName=@UserName;";

                using (SqlCommand cmd = new SqlCommand(SqlScripts))
                {
                    cmd.Parameters.AddWithValue("@UserName", CodeTextField.Text.Trim());

                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // UserIdHiddenField becomes IssuedToUserId in the insert.
                            // CodeNumberHiddenField is the field IssueButton_Click checks to
                            // decide whether a recipient was chosen.
                            UserIdHiddenField.Text = dt.Rows[0]["UserId"].ToString();
                          
                            CodeLabel.Text = dt.Rows[0]["UserName"].ToString();
                            CodeNumberHiddenField.Text = dt.Rows[0]["UserName"].ToString(); ;
                            NameLabel.Text = dt.Rows[0]["FullName"].ToString();
                            PostLabel.Text = dt.Rows[0]["RoleName"].ToString();

                            // The Status column must convert to a boolean; false blocks the issue.
                            bool wstatus = Convert.ToBoolean(dt.Rows[0]["Status"]);
                            string photostorageid = dt.Rows[0]["PhotoStorageId"].ToString();

                            // The photo is served by ImageLoad.aspx, keyed on PhotoStorageId.
                            PhotoImage.ImageUrl = string.Format("~/ApplicationLogic/Utility/ImageLoad.aspx?PhotoStorageId={0}", photostorageid);

                            if (wstatus == true)
                            {
                                StatusLabel.Text = "Working";
                                StatusLabel.StyleSpec = "color:Green;";
                            }
                            else
                            {
                                StatusLabel.Text = "Inactive";
                                MessageBoxClass.ShowInformationMessage("This person status is [Inactive]. <br /> You can not check out.");
                                // Clearing the profile empties both hidden fields, so an inactive
                                // person cannot reach the insert even though their details were
                                // looked up.
                                ClearProfileInfoFields();
                                return;
                            }
                        }
                        else
                        {
                            // The message echoes the untrimmed code text. Clearing afterwards
                            // leaves no recipient selected.
                            MessageBoxClass.ShowInformationMessage(string.Format("Code number [{0}] was not found. <br /> It is not registered or have been deleted!",CodeTextField.Text));
                            ClearProfileInfoFields();
                            return;
                        }
                    }
                }
            }
        }
        //------------------- Check Out -------------------


        //------------------- Item Issue -------------------
        protected void IssueButton_Click(object sender, DirectEventArgs e)
        {
            string SqlQueryString = string.Empty;
            double outputQuantity, stockQuantity, stockQuantityRemaining;

            // The issue uses its own connection rather than DatabaseOperationClass so that the
            // insert and the stock update can share one transaction.
            string ConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // Checks run in order: item, recipient, zero stock, then location. The first failure
            // shows its message, and the first three failures also clear both panels so the user
            // starts over.
            if (ItemIdHiddenField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("Please select the item which you want to issue!");

                ClearInventoryItemsInfoFields();
                ClearProfileInfoFields();
            }
            else if (CodeNumberHiddenField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("Please enter the code of the person to whom you want to issue!");

                ClearInventoryItemsInfoFields();
                ClearProfileInfoFields();
            }
            else if (StockQuantityHiddenField.Text == "0")
            {
                MessageBoxClass.ShowWarningMessage("Inventory quantity is [0]!");

                ClearInventoryItemsInfoFields();
                ClearProfileInfoFields();
            }
            else if (LocationComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("Please select the location!");
            }
            else
            {
                // The converted date string is stored next to the plain date in the insert.
                string dateBS = FormProcessingClass.ConvertToNepaliDate(IssueDateField.SelectedDate.Date);

                // Quantity is parsed from the form text. With a stock of 10 and a request of 4 the
                // check passes and 6 would remain; a request of 12 is refused and the panels are
                // cleared.
                outputQuantity = Convert.ToDouble(Quantity.Text);
                stockQuantity = Convert.ToDouble(StockQuantityHiddenField.Text);

                if (outputQuantity > stockQuantity)
                {
                    MessageBoxClass.ShowWarningMessage("Inventory quantity you want to issue is more than stock quantity!");

                    ClearInventoryItemsInfoFields();
                    ClearProfileInfoFields();
                }
                else
                {
                    stockQuantityRemaining = stockQuantity - outputQuantity;

                    using (SqlConnection SqlConn = new SqlConnection(ConnectionString))
                    {
                        SqlConn.Open();

                        // The insert and the stock decrement share one transaction, so an issue
                        // record never stays without its matching stock reduction.
                        using (SqlTransaction Tran = SqlConn.BeginTransaction())
                        {
                            // The issuer is taken from the session at click time, not from
                            // LoggedUserIdHiddenField.
                            SqlQueryString = "INSERT INTO StockItemsIssue(FiscalYearId, StockItemId, LocationId, IssueDateAD, IssueDateBS, Quantity, IssuedToUserId, IssuedByUserId) SELECT @FiscalYearId, @StockItemId, @LocationId, @IssueDateAD, @IssueDateBS, @Quantity, @IssuedToUserId, @IssuedByUserId;";

                            using (SqlCommand SqlComm = new SqlCommand(SqlQueryString, SqlConn, Tran))
                            {
                                SqlComm.Parameters.AddWithValue("@FiscalYearId", FiscalYearHiddenField.Value.ToString());
                                SqlComm.Parameters.AddWithValue("@StockItemId", ItemIdHiddenField.Value.ToString());
                                SqlComm.Parameters.AddWithValue("@LocationId", LocationComboBox.SelectedItem.Value);
                                SqlComm.Parameters.AddWithValue("@IssueDateAD", IssueDateField.SelectedDate.Date);
                                SqlComm.Parameters.AddWithValue("@IssueDateBS", dateBS);
                                SqlComm.Parameters.AddWithValue("@Quantity", outputQuantity);
                                SqlComm.Parameters.AddWithValue("@IssuedToUserId", UserIdHiddenField.Value.ToString());
                                SqlComm.Parameters.AddWithValue("@IssuedByUserId", Session["UserId"].ToString());

                                try
                                {
                                    SqlComm.ExecuteNonQuery();

                                    //Stock Update 
                                    SqlQueryString = "UPDATE StockItemsOB SET StockQuantity=StockQuantity-@Quantity WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND StockQuantity>=@Quantity;";

                                    // The UPDATE subtracts only while StockQuantity is still at
                                    // least the requested amount, which rechecks stock inside the
                                    // transaction. If another issue has lowered stock from 10 to 3
                                    // since the item was loaded, a request of 4 updates zero rows.
                                    using (SqlCommand SqlComm2 = new SqlCommand(SqlQueryString, SqlConn, Tran))
                                    {
                                        SqlComm2.Parameters.AddWithValue("@Quantity", outputQuantity);
                                        SqlComm2.Parameters.AddWithValue("@FiscalYearId", FiscalYearHiddenField.Value.ToString());
                                        SqlComm2.Parameters.AddWithValue("@StockItemId", ItemIdHiddenField.Value.ToString());

                                        try
                                        {
                                            // Zero affected rows means there is no stock row or
                                            // not enough stock. Rolling back removes the issue row
                                            // that was already inserted.
                                            if (SqlComm2.ExecuteNonQuery() == 0)
                                            {
                                                MessageBoxClass.ShowWarningMessage("Inventory quantity you want to issue is more than stock quantity!");

                                                Tran.Rollback();

                                                return;
                                            }
                                        }
                                        catch (SqlException Ex)
                                        {
                                            // A database error during the update shows its error
                                            // number and message, and rolls back the insert too.
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", Ex.Number.ToString(), Ex.Message));

                                            Tran.Rollback();

                                            return;
                                        }
                                    }


                                    // The commit happens only after both statements have
                                    // succeeded.
                                    Tran.Commit();

                                    SqlConn.Close();
                                    SqlConn.Dispose();

                                    // After success both panels are cleared, so the next issue
                                    // needs fresh item and recipient lookups. Quantity, location
                                    // and date are not reset.
                                    MessageBoxClass.ShowInformationMessage("Item issued successfully!");

                                    ClearInventoryItemsInfoFields();
                                    ClearProfileInfoFields();
                                }
                                catch (SqlException Ex)
                                {
                                    // A SqlException from the insert is shown with its number and
                                    // rolls back the transaction, leaving stock unchanged.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", Ex.Number.ToString(), Ex.Message));

                                    Tran.Rollback();

                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        //------------------- Item Issue -------------------

        //------------------- Clear Fields -------------------
        protected void ClearInventoryItemsInfoFields()
        {
            // Emptying ItemIdHiddenField and StockQuantityHiddenField is what forces a new item
            // selection before the next issue.
            ItemIdHiddenField.Clear();
            ItemNameLabel.Text = "";
            ParentItemNameLabel.Text = "";
            UnitTypeLabel.Text = "";
            StockQuantityLabel.Text = "";
            UnitField.Clear();
            StockQuantityHiddenField.Clear();

            // Both the selected item's text and the combo's own text are blanked, so the box shows
            // no item.
            ItemComboBox.SelectedItem.Text = "";
            ItemComboBox.Text = "";
        }

        protected void ClearProfileInfoFields()
        {
            CodeLabel.Text = "";
            NameLabel.Text = "";
            PostLabel.Text = "";
            StatusLabel.Text = "";
            // Emptying UserIdHiddenField and CodeNumberHiddenField forces a new recipient lookup
            // before the next issue.
            UserIdHiddenField.Text = "";
            CodeNumberHiddenField.Text = "";

            PhotoImage.Hide();

            // The code input is cleared too, so re-entering the same code raises a fresh change
            // event.
            CodeTextField.Clear();
        }
        //------------------- Clear Fields -------------------
    }
}
