/*
 * Fills a temporary payroll table with one row per active staff member for a chosen particular,
 * then lets the user view and remove those rows. ShowReportButton_Click either rebinds rows that
 * already exist for the selected particular or, when none exist, copies every active staff member
 * into TempPayrollParticularsValue with the entered value inside one transaction. In both cases
 * the grid's Store is then bound through SqlDataSource1. Deletion goes through ConfirmBox, whose
 * browser-side callback calls the DeleteButton_Click direct method only when the user answers yes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using System.Configuration;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data;
using System.Web.UI.HtmlControls;

namespace IxtaBex.Sites.Payroll
{
    public partial class PayrollParticularsValueEntry : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          
        }
   
        /// <summary>
        /// Runs as an Ext.Net direct event. The selected item's Value, not its display text, keys
        /// every query and insert.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            string StrQuery;
            string StaffId;
            string RoleName;
            string StaffName;

            string strCnn = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // An empty selection stops here with a warning and touches no data.
            if (ParticularsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया विवरण छान्नुहोस ।", false, "ParticularsComboBox");
            }
            else
            {
                // The count comes back as a string, so the test below compares text. Any result
                // other than "0" takes the existing-rows branch.
                string TotalItems = DatabaseOperationClass.CountTotalItemsInTableWithValue("TempId", "TempPayrollParticularsValue", string.Format("ParticularsId='{0}'", ParticularsComboBox.SelectedItem.Value.ToString().Replace("'", "''")));

                if (TotalItems != "0")
                {
                    // When rows already exist, the grid is only rebound, so clicking again never
                    // duplicates rows and ValueField is ignored for this particular.
                    SqlDataSource1.SelectCommand = string.Format(@"SELECT * FROM TempPayrollParticularsValue WHERE ParticularsId='{0}';", ParticularsComboBox.SelectedItem.Value.ToString().Replace("'", "''"));
                    Store.DataBind();

                    SaveButton.Disabled = false;
                    DeleteButton.Disabled = false;
                }
                else
                {
                    string ParticularsValue;

                    // A blank entry becomes "0", so every inserted row gets a value: "" gives "0",
                    // and " 150 " gives "150".
                    if (ValueField.Text.Trim() == "")
                    {
                        ParticularsValue = "0";
                    }
                    else
                    {
                        ParticularsValue = ValueField.Text.Trim();
                    }

                    using (SqlConnection sqlCnn = new SqlConnection(strCnn))
                    {
                        sqlCnn.Open();

                        // One transaction covers the staff read and every insert, so a failing
                        // insert can undo the rows already added for this particular.
                        SqlTransaction transaction = sqlCnn.BeginTransaction();

                        // Only staff with StatusId=1 are copied, in RankOrder, which sets the
                        // order in which the rows are inserted.
                        StrQuery = @"SELECT StaffId, RoleName, StaffName
                                FROM StaffsInfoView
                            WHERE StatusId=1
                            ORDER BY RankOrder;";

                        using (SqlCommand sqlCmd = new SqlCommand(StrQuery, sqlCnn, transaction))
                        using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCmd))
                        using (DataTable dataTable = new DataTable())
                        {

                            sqlDataAdapter.Fill(dataTable);
                            if (dataTable.Rows.Count > 0)
                            {
                                for (int rowIndex = 0; rowIndex < dataTable.Rows.Count; rowIndex++)
                                {
                                    StaffId = dataTable.Rows[rowIndex]["StaffId"].ToString();
                                    RoleName = dataTable.Rows[rowIndex]["RoleName"].ToString();
                                    StaffName = dataTable.Rows[rowIndex]["StaffName"].ToString();

                                    // One insert per staff row. For example, three active staff
                                    // produce three rows that share ParticularsId and Value and
                                    // differ in staff columns.
                                    StrQuery = @"INSERT INTO TempPayrollParticularsValue(ParticularsId, StaffId, 
                                                        RoleName, StaffName, Value)
                                                SELECT @ParticularsId, @StaffId,
                                                        @RoleName, @StaffName, @Value;";

                                    using (SqlCommand sqlCmd2 = new SqlCommand(StrQuery, sqlCnn, transaction))
                                    {
                                        sqlCmd2.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value.ToString());
                                        sqlCmd2.Parameters.AddWithValue("@StaffId", StaffId);
                                        sqlCmd2.Parameters.AddWithValue("@RoleName", RoleName);
                                        sqlCmd2.Parameters.AddWithValue("@StaffName", StaffName);
                                        sqlCmd2.Parameters.AddWithValue("@Value", ParticularsValue);

                                        try
                                        {
                                            sqlCmd2.ExecuteNonQuery();

                                            // The buttons are enabled only after an insert
                                            // succeeds, so they stay as they were if the first
                                            // insert fails.
                                            SaveButton.Disabled = false;
                                            DeleteButton.Disabled = false;
                                        }
                                        catch (SqlException ex)
                                        {
                                            // A failed insert rolls back the whole batch and
                                            // returns before the grid is rebound, then shows the
                                            // server message.
                                            transaction.Rollback();
                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");

                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no active staff, the method warns and returns before any
                                // insert or commit.
                                MessageBoxClass.ShowWarningMessage("कर्मचारीको विवरण भेटिएन, कृपया पहिले कर्मचारीको विवरण भर्नुहोस् ।", false, "");
                                return;
                            }
                        }

                        // Commit is reached only after every staff row has been inserted.
                        transaction.Commit();
                        sqlCnn.Close();
                        sqlCnn.Dispose();

                        // Uses the same query as the existing-rows branch, so the grid now shows
                        // the rows just inserted.
                        SqlDataSource1.SelectCommand = string.Format(@"SELECT * FROM TempPayrollParticularsValue WHERE ParticularsId='{0}';", ParticularsComboBox.SelectedItem.Value.ToString().Replace("'", "''"));
                        Store.DataBind();
                    }
                }
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // No database write happens here. The handler confirms to the user, reloads the Store
            // in the browser, disables both buttons and clears ValueField for the next particular.
            MessageBoxClass.ShowInformationMessage("विवरण सुरक्षित राखिएको छ ।", false, "");
            ExtNet.AddScript("Store.reload(); DeleteButton.disable(); SaveButton.disable();");
            ValueField.Clear();
        }

        /// <summary>
        /// Exposed as a DirectMethod so the script built in ConfirmBox can call it from the
        /// browser.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string StrQuery;
            string ResultString = string.Empty;

            // Removes the rows for the selected particular across all staff members in one
            // statement.
            StrQuery = @"DELETE FROM TempPayrollParticularsValue WHERE ParticularsId=@ParticularsId;";

            using (SqlCommand sqlCmd = new SqlCommand(StrQuery))
            {
                sqlCmd.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value.ToString());

                try
                {
                    ResultString = DatabaseOperationClass.ExecuteNonQuery(sqlCmd);

                    // Only the result string "1" counts as success. Any other string is shown as
                    // the error text, and the buttons and grid are left unchanged.
                    if (ResultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");
                        ExtNet.AddScript("Store.reload(); DeleteButton.disable(); SaveButton.disable();");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(ResultString, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // A SqlException is shown as "number ~ message", for example "547 ~ …".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }
            }
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            // The callback script runs in the browser. Any button other than 'yes' closes the
            // dialog without calling the server.
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो विवरण मेटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } ").Show();
        }
    }
}
