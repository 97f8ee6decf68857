/*
 * Converts stored BS date strings into AD dates, one row at a time, for two tables. Each method
 * reads every key and BS date in one SELECT and splits each date on '/'. It passes the parts to
 * FormProcessingClass.ConvertToEnglishDate and writes the result back with a separate
 * parameterised UPDATE per row. A SqlException on any update shows its message and ends the run,
 * so earlier rows stay updated and the "Done!" message is skipped.
 */
using System;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data;
using System.Data.SqlClient;

namespace IxtaBex.Sites
{
    public partial class MigrationTest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e) { }

        protected void MigrateButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
        }

        /// <summary>
        /// Fills CustomersInfo.TapInstallationDateAD from TapInstallationDateBS for every customer
        /// row; each UPDATE runs on its own, so a run that stops part way keeps what it already
        /// wrote.
        /// </summary>
        private void TapInstallationDateADUpdate()
        {
            string query = "SELECT CustomerId, TapInstallationDateBS FROM CustomersInfo;";

            using (SqlCommand command = new SqlCommand(query))
            {
                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(command))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            string customerId = dataTable.Rows[i]["CustomerId"].ToString();
                            string tapInstallationDateBS = dataTable.Rows[i]["TapInstallationDateBS"].ToString();

                            // The limit of 3 keeps any further '/' inside the last part; a value
                            // with fewer than two slashes leaves dateList short, and the indexing
                            // below then throws IndexOutOfRangeException, which the SqlException
                            // handler does not catch.
                            string[] dateList = tapInstallationDateBS.Split(new char[] { '/' }, 3);

                            // The parts are reordered: for "2075/04/15" the call is
                            // ConvertToEnglishDate("04", "15", "2075"), so the first stored part
                            // is passed last.
                            string tapInstallationDateAD = FormProcessingClass.ConvertToEnglishDate(dateList[1], dateList[2], dateList[0]);

                            // Reusing query is harmless here because the SELECT has already run
                            // and its rows are held in dataTable.
                            query = "UPDATE CustomersInfo SET TapInstallationDateAD=@TapInstallationDateAD WHERE CustomerId=@CustomerId;";
                            using (SqlCommand updateCommand = new SqlCommand(query))
                            {
                                updateCommand.Parameters.AddWithValue("@TapInstallationDateAD", tapInstallationDateAD);
                                updateCommand.Parameters.AddWithValue("@CustomerId", customerId);

                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(updateCommand);
                                }
                                catch (SqlException ex)
                                {
                                    // Returning here stops the loop, so later rows keep their old
                                    // AD value and the completion message never appears.
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            MessageBoxClass.ShowInformationMessage("Done!", false);
        }

        /// <summary>
        /// Same conversion as TapInstallationDateADUpdate, applied to TempReadingMigrationTable:
        /// ReadingDateBS is converted and stored in ReadingDateAD, matched by TempId.
        /// </summary>
        private void TempReadingMigrationTableReadingDateADUpdate()
        {
            string query = "SELECT TempId, ReadingDateBS FROM TempReadingMigrationTable;";

            using (SqlCommand command = new SqlCommand(query))
            {
                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(command))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            string custId = dataTable.Rows[i]["TempId"].ToString();
                            string readingDateBS = dataTable.Rows[i]["ReadingDateBS"].ToString();

                            // Same split and part order as above: "2075/04/15" becomes the call
                            // ConvertToEnglishDate("04", "15", "2075").
                            string[] dateList = readingDateBS.Split(new char[] { '/' }, 3);

                            string readingDateAD = FormProcessingClass.ConvertToEnglishDate(dateList[1], dateList[2], dateList[0]);

                            query = "UPDATE TempReadingMigrationTable SET ReadingDateAD=@ReadingDateAD WHERE TempId=@TempId;";
                            using (SqlCommand updateCommand = new SqlCommand(query))
                            {
                                updateCommand.Parameters.AddWithValue("@ReadingDateAD", readingDateAD);
                                // custId holds the TempId of the current row, not a customer id.
                                updateCommand.Parameters.AddWithValue("@TempId", custId);

                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(updateCommand);
                                }
                                catch(SqlException ex)
                                {
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            MessageBoxClass.ShowInformationMessage("Done!", false);
        }
    }
}
