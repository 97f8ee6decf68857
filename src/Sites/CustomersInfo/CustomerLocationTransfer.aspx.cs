/*
 * Records a change of a customer's address. On first load it reads the customer id from the
 * request, fills the address fields from that customer's CustomersInfo row and sets the date
 * fields to today's Nepali date. When the client calls Save, TapLocationTransfer converts the
 * entered Nepali date, copies the customer's current address into TapLocationTransfers as a
 * history row, and then overwrites CustomersInfo with the edited fields. Both writes run in one
 * transaction, so either both land or neither does. SelectedId, set in Page_Load, is the key that
 * loading and saving share.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;

using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerLocationTransfer : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration runs only on full page requests, not on Ext.Net ajax calls such as
            // the Save direct method.
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.Cog);
            }

            if (!IsPostBack)
            {
                // The session must hold UserId; if it is missing, ToString throws a
                // NullReferenceException before anything else loads.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                this.SaveButton.Text = "धारा ठाउँसारी गर्नुहोस्";

                // Only the date part of the value from GetServerDate is converted, so the time of
                // day plays no part in the default date.
                DateTime localDate = DataExtractionClass.GetServerDate();
                this.LoadCurrentNepaliDate(localDate.Date);

                this.ResetButton.Hidden = true;

                // A missing selectedId converts to 0 and a non-numeric one throws FormatException;
                // LoadDetails then looks up whatever id results.
                this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                this.LoadDetails();
            }
        }

        /// <summary>
        /// Validates the date first, then runs the history insert and the address update on one
        /// connection and transaction, committing only when both succeed.
        /// </summary>
        private void TapLocationTransfer()
        {
            string sqlCmdText = string.Empty;
            string englishDate = string.Empty;
            string formatedDate = string.Empty;

            string connString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // The converter takes month, day and year in that order and returns an empty string
            // for an invalid date, which stops the save before any connection is opened.
            englishDate = ApplicationLogic.Utility.FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            if (englishDate == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            formatedDate = ApplicationLogic.Utility.FormProcessingClass.FormatedDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            

            using (var connection = new SqlConnection(connString))
            {
                connection.Open();
                // Both commands are given sqlTran because a command on a connection with an open
                // transaction must be enlisted in it.
                using (SqlTransaction sqlTran = connection.BeginTransaction())
                {
                    // The INSERT ... SELECT copies the address as it stands before the UPDATE
                    // below, so the history row keeps the old address; swapping the two statements
                    // would record the new one. If no row matches CustomerId, both statements
                    // affect zero rows and the method still commits and reports success.
                    sqlCmdText = @"INSERT INTO TapLocationTransfers(LocationTransferDateAD, CustomerCode, HouseNumber, AreaNumber, WardNumber, ToleName, StreetName, 
                                VDC_MunicipalityName, DistrictId, EntryByUserId) 
                            SELECT @LocationTransferDateAD, CustomerCode, HouseNumber, AreaNumber, WardNumber, ToleName, StreetName, 
                                VDC_MunicipalityName, DistrictId, @EntryByUserId
                            FROM CustomersInfo 
                            WHERE CustomerId=@CustomerId;";
                    using (SqlCommand cmd = new SqlCommand(sqlCmdText, connection, sqlTran))
                    {
                        // The AD date string from the conversion above is sent as the transfer
                        // date, and the logged-in user from the session is stored as the person
                        // who made the entry.
                        cmd.Parameters.AddWithValue("@LocationTransferDateAD", englishDate);
                        cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        cmd.Parameters.AddWithValue("@CustomerId", this.SelectedId.Value.ToString());
                        try
                        {
                            cmd.ExecuteNonQuery();

                            // The update is built only after the insert has run without error, and
                            // it reuses the same connection and transaction.
                            sqlCmdText = @"UPDATE CustomersInfo SET HouseNumber=@HouseNumber, AreaNumber=@AreaNumber, WardNumber=@WardNumber, 
                                            ToleName=@ToleName, StreetName=@StreetName, VDC_MunicipalityName=@VDC_MunicipalityName, 
                                            DistrictId=@DistrictId
                                    WHERE CustomerId=@CustomerId;";
                            using (SqlCommand cmd1 = new SqlCommand(sqlCmdText, connection, sqlTran))
                            {
                                cmd1.Parameters.AddWithValue("@HouseNumber", this.HouseNumberTextField.Text.Trim());
                                cmd1.Parameters.AddWithValue("@AreaNumber", this.AreaNumberField.Text.Trim());
                                cmd1.Parameters.AddWithValue("@WardNumber", this.WardNumberField.Text.Trim());
                                cmd1.Parameters.AddWithValue("@ToleName", this.ToleNameTextField.Text.Trim());
                                cmd1.Parameters.AddWithValue("@StreetName", this.StreetNameTextField.Text.Trim());
                                cmd1.Parameters.AddWithValue("@VDC_MunicipalityName", this.VDCMunicipalityNameTextField.Text.Trim());
                                // The district is taken from the combo's selected value, which
                                // LoadDetails set from the stored DistrictId unless the user
                                // picked another.
                                cmd1.Parameters.AddWithValue("@DistrictId", this.DistrictNameComboBox.SelectedItem.Value);
                                cmd1.Parameters.AddWithValue("@CustomerId", this.SelectedId.Value.ToString());
                                try
                                {
                                    cmd1.ExecuteNonQuery();
                                }
                                catch (SqlException sqlEx)
                                {
                                    // A failed update is shown with its SQL error number and
                                    // message, rolled back together with the insert, and the
                                    // return skips the commit.
                                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                    sqlTran.Rollback();
                                    return;
                                }
                            }
                        }
                        catch (SqlException sqlEx)
                        {
                            // This catch handles a failed insert; a failed update is already
                            // handled by the inner catch and never reaches here.
                            ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                            sqlTran.Rollback();
                            return;
                        }


                    }

                    // Commit is reached only when neither catch returned, that is, when both
                    // statements ran.
                    sqlTran.Commit();
                    connection.Close();
                    connection.Dispose();

                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("धारा ठाउँसारी गरीएको छ ।", true, "");
                }
            }
        }

        /// <summary>
        /// Exposed to client script through Ext.Net, so the save button can run the transfer
        /// without a full postback.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            this.TapLocationTransfer();
        }

        /// <summary>
        /// Fills the form from the CustomersInfo row for SelectedId and shows any stored notes for
        /// that customer.
        /// </summary>
        private void LoadDetails()
        {
            // Check if the customer profile exits
            string sqlCmdText = "SELECT * FROM CustomersInfo WHERE CustomerId=@CustomerId;";

            // The command has no connection of its own; it is handed to
            // DatabaseOperationClass.GetDataTable to run.
            using (SqlCommand cmd = new SqlCommand(sqlCmdText))
            {
                cmd.Parameters.AddWithValue("@CustomerId", Convert.ToInt32(this.SelectedId.Value));

                using (DataTable dt = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.GetDataTable(cmd))
                {
                    // Only the first row is read; if no row is found, the fields keep their empty
                    // defaults and an error message is shown.
                    if (dt.Rows.Count > 0)
                    {
                        this.CustomerCodeTextField.Disabled = true;
                        this.CustomerCodeTextField.Disabled = true;
                        this.CustomerNameCF.Disabled = true;

                        this.CustomerCodeTextField.Text = dt.Rows[0]["CustomerCode"].ToString();
                        this.CustomerNameNepaliTextField.Text = dt.Rows[0]["CustomerName"].ToString();
                        this.CustomerNameEnglishTextField.Text = dt.Rows[0]["CustomerEnglishName"].ToString();

                        this.HouseNumberTextField.Text = dt.Rows[0]["HouseNumber"].ToString();
                        this.AreaNumberField.Text = dt.Rows[0]["AreaNumber"].ToString();
                        this.WardNumberField.Text = dt.Rows[0]["WardNumber"].ToString();

                        this.ToleNameTextField.Text = dt.Rows[0]["ToleName"].ToString();
                        this.StreetNameTextField.Text = dt.Rows[0]["StreetName"].ToString();

                        this.VDCMunicipalityNameTextField.Text = dt.Rows[0]["VDC_MunicipalityName"].ToString();
                        // DistrictId is written as text so that the combo selects the matching
                        // item.
                        this.DistrictNameComboBox.SelectedItem.Value = dt.Rows[0]["DistrictId"].ToString();

                        // Notes are shown as an information popup only when the stored text is not
                        // empty.
                        string notes = DataExtractionClass.GetNotes(this.SelectedId.Value.ToString());
                        if (notes != "")
                        {
                            ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage(notes, false, "");
                        }
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage("यस ग्राहकको विवरण भेटिएन !", false, "NP");
                    } 
                }
            }
        }

        /// <summary>
        /// ConvertToNepaliDate returns year/month/day separated by slashes, and the split keeps at
        /// most three parts; for example "2075/03/15" puts 2075 in the year field, 03 in the month
        /// field and 15 in the day field. A result with fewer than three parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] splittedNepaliDate = new string[3];
            string nepaliDate = string.Empty;
            nepaliDate = ApplicationLogic.Utility.FormProcessingClass.ConvertToNepaliDate(englishDate);
            splittedNepaliDate = nepaliDate.Split(new char[] { '/' }, 3);

            this.NepaliDateBSDate.Text = splittedNepaliDate[2];
            this.NepaliDateBSMonth.Text = splittedNepaliDate[1];
            this.NepaliDateBSYear.Text = splittedNepaliDate[0];
        }
    }
}
