/*
 * Code-behind for a page that keeps one meter reading date row per ward or per area. Clicking the
 * list button reads the distinct ward or area numbers from customer records and, inside one
 * transaction, adds a MeterReadingDate row with reading date "0" for each number that has none. It
 * then commits, enables saving and rebinds the grid. A TypeComboBox value of "1" selects wards
 * (IsArea=0) and any other value selects areas (IsArea=1), and this value is read again at every
 * step. Save commits grid edits through the store, and RemoveMeterReadingDate deletes one row by
 * id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingDateSettings : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
            }
        }

        protected void ListButton_Click(object sender, DirectEventArgs e)
        {
            string number, query, readingDate;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // The reads and inserts share this one transaction, so an insert that fails rolls
                // back every row already added during this click.
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    // Only the exact value "1" means wards; any other selection, including an
                    // empty one, is treated as areas.
                    if (TypeComboBox.SelectedItem.Value == "1")
                    {
                        query = "SELECT DISTINCT WardNumber AS WardAreaNumber FROM CustomersInfo ORDER BY WardNumber;";
                    }
                    else
                    {
                        query = "SELECT DISTINCT AreaNumber AS WardAreaNumber FROM CustomersInfo ORDER BY AreaNumber;";
                    }
                    using (SqlCommand command = new SqlCommand(query, connection, transaction))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        {
                            using (DataTable table = new DataTable())
                            {
                                adapter.Fill(table);
                                // If there are no customer numbers, nothing is inserted, but the
                                // commit, button enabling and grid refresh below still run.
                                if (table.Rows.Count > 0)
                                {
                                    for (int i = 0; i < table.Rows.Count; i++)
                                    {
                                        // Each distinct number is checked on its own. For example,
                                        // if wards 1, 2 and 3 exist and only ward 2 already has a
                                        // row, rows are added for wards 1 and 3.
                                        number = table.Rows[i]["WardAreaNumber"].ToString();
                                        if (TypeComboBox.SelectedItem.Value == "1")
                                        {
                                            // The IsArea flag keeps ward and area rows apart,
                                            // because a ward and an area can share the same
                                            // number.
                                            query = "SELECT ReadingDate FROM MeterReadingDate WHERE Number=@Number AND IsArea=0;";
                                        }
                                        else
                                        {
                                            query = "SELECT ReadingDate FROM MeterReadingDate WHERE Number=@Number AND IsArea=1;";
                                        }
                                        using (SqlCommand command2 = new SqlCommand(query, connection, transaction))
                                        {
                                            command2.Parameters.AddWithValue("@Number", number);
                                            try
                                            {
                                                // Convert.ToString turns both a missing row (null)
                                                // and a NULL ReadingDate (DBNull) into an empty
                                                // string, so either case leads to the insert below.
                                                readingDate = Convert.ToString(command2.ExecuteScalar());
                                                if (readingDate == "")
                                                {
                                                    // A new number starts with a reading date of "0",
                                                    // and that row then appears in the grid.
                                                    readingDate = "0";
                                                    query = @"INSERT INTO MeterReadingDate(Number, ReadingDate, IsArea)
                                                            SELECT @Number, @ReadingDate, @IsArea;";
                                                    using (SqlCommand command1 = new SqlCommand(query, connection, transaction))
                                                    {
                                                        command1.Parameters.AddWithValue("@Number", number);
                                                        command1.Parameters.AddWithValue("@ReadingDate", readingDate);
                                                        if (TypeComboBox.SelectedItem.Value == "1")
                                                        {
                                                            command1.Parameters.AddWithValue("@IsArea", 0);
                                                        }
                                                        else
                                                        {
                                                            command1.Parameters.AddWithValue("@IsArea", 1);
                                                        }
                                                        try
                                                        {
                                                            command1.ExecuteNonQuery();
                                                        }
                                                        catch (SqlException ex1)
                                                        {
                                                            // On failure the error is shown and the whole
                                                            // transaction is undone. The method returns before
                                                            // the commit, so the grid is not refreshed and
                                                            // SaveButton keeps its earlier state.
                                                            MessageBoxClass.ShowErrorMessage(ex1.Message, true, "NP");
                                                            transaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (SqlException ex1)
                                            {
                                                MessageBoxClass.ShowErrorMessage(ex1.Message, true, "NP");
                                                transaction.Rollback();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The commit is reached only after every number has been checked without
                        // an SqlException.
                        transaction.Commit();
                        connection.Close();
                        connection.Dispose();
                        // Saving is enabled only after a successful list, so grid rows exist
                        // before Save can be used.
                        SaveButton.Disabled = false;
                        RefreshGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Called from client script through Ext.Net, so it runs on a postback-like request without
        /// a full page reload.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            // Only the client store's pending changes are marked as committed here; this method
            // runs no SQL of its own.
            GridPanel1.Store.Primary.CommitChanges();
            MessageBoxClass.ShowInformationMessage("मिटर रिडिङ्ग मिति सेटिङ्ग सदर गरीएको छ ।", false, "");
        }

        [DirectMethod]
        public void RemoveMeterReadingDate(string selectedId)
        {
            // The row is deleted straight away through the shared helper, outside any transaction,
            // and the id arrives as a string from the client.
            string query = @"DELETE FROM MeterReadingDate WHERE Id=@Id;";
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@Id", selectedId);
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(command);
                    // The grid is rebound only when the delete succeeds. On failure the error
                    // message is shown instead.
                    RefreshGrid();
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// The grid query is rebuilt from the current TypeComboBox value on every call, using the
        /// same ward/area split as ListButton_Click.
        /// </summary>
        private void RefreshGrid()
        {
            string query;
            if (TypeComboBox.SelectedItem.Value == "1")
            {
                query = "SELECT * FROM MeterReadingDate WHERE IsArea=0 ORDER BY Id;";
            }
            else
            {
                query = "SELECT * FROM MeterReadingDate WHERE IsArea=1 ORDER BY Id;";
            }
            // Changing SelectCommand before DataBind makes the store reload from the data source
            // with the new IsArea filter, ordered by Id.
            SqlDataSource1.SelectCommand = query;
            ReadingDateStore.DataBind();
        }
    }
}
