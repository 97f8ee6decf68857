/* Purpose: To Entry Meter Reading Range having Initial SN and Last SN. So, it is not necessary to enter each meter SN  */

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using System;
using System.Data.SqlClient;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingRangeList : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// On first load, puts focus on the reader combo, fills the start SN with the next free
        /// number and binds the grid of saved ranges.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                UsersComboBox.Focus();

                GetMaxSN();
                RefreshGrid();
            }
        }

        /// <summary>
        /// Reached through the Save direct method. It requires a chosen reader and an end SN, and
        /// the start SN must not exceed the end SN.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (UsersComboBox.SelectedItem.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowMeterReaderEmptyMessage("UsersComboBox");
                return;
            }

            if (SNToField.Text.Trim() == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया अन्त्य क्र.सं. हाल्नुहोस्!", false, "SNToField");
                return;
            }
            // Both fields must hold whole numbers for this comparison. Equal values pass, giving a
            // range of a single SN.
            if (Convert.ToInt32(SNFromField.Text) > Convert.ToInt32(SNToField.Text))
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया अन्त्य क्र.सं. शुरु क्र.सं. भन्दा बढी हाल्नुहोस्!", false, "SNToField");
                return;
            }

            string errMessage = string.Empty;
            // Clears IsLastRecord on every existing row, then inserts the new range in the same
            // batch.
            string sqlText = @"UPDATE MeterReadingRangeList SET IsLastRecord=0;
                            INSERT INTO MeterReadingRangeList(MeterReaderUserId, SNFrom, SNTo) 
                            SELECT @MeterReaderUserId, @SNFrom, @SNTo;";
            
            using (SqlCommand insCmd = new SqlCommand(sqlText))
            {
                insCmd.Parameters.AddWithValue("@MeterReaderUserId", UsersComboBox.SelectedItem.Value);
                insCmd.Parameters.AddWithValue("@SNFrom", SNFromField.Text);
                insCmd.Parameters.AddWithValue("@SNTo", SNToField.Text);

                try
                {
                    errMessage = DatabaseOperationClass.ExecuteNonQuery(insCmd);

                    // ExecuteNonQuery returns a string here. "1" counts as success; any other
                    // value is shown as the error text.
                    if (errMessage == "1")
                    {
                        // Recomputing the start SN makes the next range begin right after this
                        // one; for example, saving 1 to 500 sets the start to 501.
                        GetMaxSN();        
                        SNToField.Clear();
                        UsersComboBox.Focus();

                        RefreshGrid();
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(errMessage, false, "");
                        return;
                    }
                }
                catch (SqlException eX)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage($"{eX.Number.ToString()} ~ {eX.Message}", false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Called from client script with the grid row's id. After the delete, IsLastRecord is set
        /// on the row with the highest id. For example, deleting range 3 out of ranges 1, 2 and 3
        /// flags range 2.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void RemoveMeterReadingRangeList(string selectedId)
        {
            string sqlText = @"DELETE FROM MeterReadingRangeList WHERE MeterReadingRangeListId=@MeterReadingRangeListId;
                            UPDATE MeterReadingRangeList SET IsLastRecord=1 
                            WHERE MeterReadingRangeListId = (SELECT MAX(MeterReadingRangeListId) FROM MeterReadingRangeList);";

            using (SqlCommand delCmd = new SqlCommand(sqlText))
            {
                delCmd.Parameters.AddWithValue("@MeterReadingRangeListId", selectedId);

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(delCmd);

                    // The start SN is taken from MAX(SNTo) of the rows that remain. If the highest
                    // range is deleted, the next entry reuses its numbers.
                    GetMaxSN();
                    SNToField.Focus();

                    RefreshGrid();
                }
                catch (SqlException eX)
                {                   
                    ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage(eX.Message, true, "NP");
                    return;
                }
            }
        }

        private void RefreshGrid()
        {
            ReadingRangeSqlDataSource.SelectCommand = "SELECT * FROM MeterReadingRangeListView ORDER BY MeterReadingRangeListId;";

            ReadingRangeStore.DataBind();
        }

        /// <summary>
        /// MAX over an empty table returns NULL, which Convert.ToString turns into "", so the start
        /// becomes 1. Otherwise it is the highest end SN plus one; for example, 1200 gives 1201.
        /// </summary>
        protected void GetMaxSN()
        {
            string sqlText =  $@"SELECT MAX(SNTo) FROM MeterReadingRangeList;";
            string maxSN;

            using (SqlCommand selCmd = new SqlCommand(sqlText))
            {
                try
                {
                    maxSN = Convert.ToString(DatabaseOperationClass.GetScalarValue(selCmd));
                    if (maxSN == "")
                    {
                        maxSN = "1";
                    }
                    else
                    {
                        maxSN = (Convert.ToDecimal(maxSN) + 1).ToString();
                    }
                }
                catch (SqlException eX)
                {
                    // When the query fails, the method returns early and SNFromField keeps its old
                    // value.
                    ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage(eX.Message, true, "NP");
                    return;
                }
            }
            SNFromField.Text = maxSN.ToString();
        }

        /// <summary>
        /// Lets client script start the same save path as the button.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }
    }
}
