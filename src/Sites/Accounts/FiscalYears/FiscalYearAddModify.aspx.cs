/*
 * Lets a user add a fiscal year or edit an existing one on an Ext.Net page. Page_Load reads the
 * formType request value to choose the mode. In edit mode it stores the row id in SelectedId and
 * fills the form from the database. In add mode it hides the save button. SaveButton_Click updates
 * the row whose id is in SelectedId. AddNewButton_Click runs one SQL transaction that creates the
 * new year and carries customer advances and dues into it as opening COAR rows.
 */
namespace IxtaBex.Sites.Accounts.FiscalYears
{
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Ext.Net;

    public partial class FiscalYearAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on a full page request, not on the DirectEvent callbacks
            // raised by the buttons.
            if (!ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.Date);
            }

            // Setup runs only on the first load, so button callbacks do not overwrite what the
            // user has typed.
            if (!IsPostBack)
            {   
                // Session["UserId"] must be set here, because calling ToString on a missing
                // session value throws a NullReferenceException.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string formType = Request["formType"];
                // Any other value, including a missing formType, falls through to the add-form
                // branch.
                if (formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws on non-numeric
                    // text. The hidden field carries the id to LoadFiscalYearDetails and to
                    // SaveButton_Click.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // The checkbox is hidden in edit mode, but SaveButton_Click still writes its
                    // value to IsActive.
                    IsActiveCheckBox.Hidden = true;

                    // This must run after SelectedId is assigned, since the lookup reads that
                    // field.
                    LoadFiscalYearDetails();
                }
                else //Add Form
                {
                    SaveButton.Hidden = true;
                    FiscalYearNameTextField.Focus();
                }
            }
        }
        /// <summary>
        /// This handler is reachable only in edit mode, because Page_Load hides the save button on
        /// the add form.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // The converted value is used only as a validity check. An empty result means the BS
            // day, month and year do not form a valid date, so the save stops. The variable is
            // then reused for the end-date check.
            string strEndDate = FormProcessingClass.ConvertToEnglishDate(StartDateBSMonth.Text, StartDateBSDate.Text, StartDateBSYear.Text);
            if (strEndDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("StartDateBSDate");
                return;
            }

            // What gets stored is the FormatedDate output of the BS fields, not the converted
            // date. LoadFiscalYearDetails later splits this text on '/' into year, month and day.
            string strStartDate = FormProcessingClass.FormatedDate(StartDateBSMonth.Text, StartDateBSDate.Text, StartDateBSYear.Text);

            strEndDate = FormProcessingClass.ConvertToEnglishDate(EndDateBSMonth.Text, EndDateBSDate.Text, EndDateBSYear.Text);
            if (strEndDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("EndDateBSDate");
                return;
            }

            // As with the start date, this holds the FormatedDate output of the end-date fields.
            string strEndDateEng = FormProcessingClass.FormatedDate(EndDateBSMonth.Text, EndDateBSDate.Text, EndDateBSYear.Text);

            string strMessage = string.Empty;
            // The name is passed through UpperCaseWords before it is saved.
            string strFiscalYearName = FormProcessingClass.UpperCaseWords(FiscalYearNameTextField.Text);
            string strQuery = string.Empty;

            // Each edit resets EntryDate to the database server's GETDATE() and records the
            // current session user as EntryByUserId.
            strQuery = "UPDATE FiscalYears SET FiscalYearName=@FiscalYearName, StartDateNep=@StartDateNep, "
                     + " EndDateNep=@EndDateNep, IsActive=@IsActive, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId "
                     + " WHERE FiscalYearId=@FiscalYearId;";

            // The command is built without a connection and handed to DatabaseOperationClass to
            // run.
            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@FiscalYearName", strFiscalYearName);
                cmd.Parameters.AddWithValue("@StartDateNep", strStartDate);
                cmd.Parameters.AddWithValue("@EndDateNep", strEndDateEng);
                cmd.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                cmd.Parameters.AddWithValue("@FiscalYearId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    // Success is recognised only when the returned string is exactly "1". Any
                    // other text is shown to the user as the error message.
                    strMessage = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (strMessage == "1")
                        MessageBoxClass.ShowInformationMessage("आर्थिक वर्षको विवरण सम्पादन गरिएको छ!", true, "");
                    else
                        MessageBoxClass.ShowUserFriendlyErrorMessage(strMessage, false, "");
                }
                catch (SqlException sqlEx)
                {
                    // The SQL error number and message are joined as "number ~ message" for
                    // display.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                    return;
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // Creation is blocked when more than one fiscal year is still unclosed. For example,
            // two open years block it, while one open year lets it proceed.
            if (IsMultipleUnClosedFYAvailable())
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला नयाँ आ.व. बनाउन सकिदैन!</b> <br/> \r\n"
                                                 + "                                                        २ भन्दा बढी आ.व. को हिसाब खाता बन्द गरीएको छैन । <br/> कृपया पुरानो आ.व. को हिसाब खाता बन्द गरेर मात्र नयाँ आ.व. बनाउनुहोस् ।", false, "");
                return;
            }


            // The dates are validated exactly as in SaveButton_Click before anything is written.
            string strEndDate = FormProcessingClass.ConvertToEnglishDate(StartDateBSMonth.Text, StartDateBSDate.Text, StartDateBSYear.Text);
            if (strEndDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("StartDateBSDate");
                return;
            }

            string strStartDate = FormProcessingClass.FormatedDate(StartDateBSMonth.Text, StartDateBSDate.Text, StartDateBSYear.Text);

            strEndDate = FormProcessingClass.ConvertToEnglishDate(EndDateBSMonth.Text, EndDateBSDate.Text, EndDateBSYear.Text);
            if (strEndDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("EndDateBSDate");
                return;
            }

            string strEndDateEng = FormProcessingClass.FormatedDate(EndDateBSMonth.Text, EndDateBSDate.Text, EndDateBSYear.Text);

            string strCustomerCode, strCustomerId, strOutstandingAmount;
            string strMessage = string.Empty;
            string strFiscalYearName = FormProcessingClass.UpperCaseWords(FiscalYearNameTextField.Text);
            // The new rank is the current maximum plus one, so a maximum of 5 gives 6. The maximum
            // is read before the transaction begins.
            Int32 intMaxFYRank = Convert.ToInt32(DataExtractionClass.GetMaxFiscalYearRank());
            Int32 newFYRank = intMaxFYRank + 1;
            string strQuery = string.Empty;
            // This initial array is replaced on each loop pass by whatever GetDues returns.
            string[] arrBalance = new string[13];
            string strConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // The server date is read once and passed to GetDues for every customer.
            DateTime CurrentDate = DataExtractionClass.GetServerDate();

            using (SqlConnection conn = new SqlConnection(strConnectionString))
            {
                conn.Open();
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    // The batch first clears IsActive on every existing year and then inserts the
                    // new row. Only the final SELECT produces a result set, so ExecuteScalar
                    // returns the new identity value.
                    strQuery = "UPDATE FiscalYears SET IsActive=0;" +
                            @"INSERT INTO FiscalYears(FiscalYearName, StartDateNep, EndDateNep, IsActive, FiscalYearRank, IsClosed, EntryByUserId) 
                                SELECT @FiscalYearName, @StartDateNep, @EndDateNep, @IsActive, @FiscalYearRank, @IsClosed, @EntryByUserId;" +
                                    "SELECT SCOPE_IDENTITY();";

                    using (SqlCommand cmd = new SqlCommand(strQuery, conn, transaction))
                    {
                        cmd.Parameters.AddWithValue("@FiscalYearName", strFiscalYearName);
                        cmd.Parameters.AddWithValue("@StartDateNep", strStartDate);
                        cmd.Parameters.AddWithValue("@EndDateNep", strEndDateEng);
                        cmd.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                        cmd.Parameters.AddWithValue("@FiscalYearRank", newFYRank);
                        cmd.Parameters.AddWithValue("@IsClosed", 0);
                        cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                        try
                        {
                            // strMessage now holds the new FiscalYearId as text, and each later
                            // insert uses it as @FiscalYearId.
                            strMessage = System.Convert.ToString(cmd.ExecuteScalar());

                            // There is no WHERE clause, so every UnitTariffSettings row is
                            // repointed to the new year.
                            strQuery = "UPDATE UnitTariffSettings SET FiscalYearId=@FiscalYearId;";

                            using (SqlCommand cmd1 = new SqlCommand(strQuery, conn, transaction))
                            {
                                cmd1.Parameters.AddWithValue("@FiscalYearId", strMessage);

                                try
                                {
                                    cmd1.ExecuteNonQuery();
                                }
                                catch (SqlException sqlEx)
                                {
                                    // Rolling back also undoes the IsActive reset and the new
                                    // fiscal year row.
                                    transaction.Rollback();
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                    return;
                                }
                            }

                            #region "Migrating Opening Advances"
                            // Every COAR row with IsClear=0 and AdvanceAmount above zero is copied
                            // into the new year as an opening row. The copy keeps AdvanceAmount
                            // but sets EntryByUserId 1, OutstandingAmount 0, IsClear 1,
                            // ReceiptNumber 0 and IsOpening 1. The source rows are not filtered by
                            // fiscal year.
                            strQuery = @"INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, 
                                        IsClear, ReceiptNumber, IsOpening)
                                    SELECT @FiscalYearId, CustomerId, 1, 0, AdvanceAmount, 1, 0, 1 FROM COAR 
                                    WHERE IsClear=0 AND AdvanceAmount > 0;";

                            using (SqlCommand cmd2 = new SqlCommand(strQuery, conn, transaction))
                            {
                                cmd2.Parameters.AddWithValue("@FiscalYearId", strMessage);


                                try
                                {
                                    cmd2.ExecuteNonQuery();
                                }
                                catch (SqlException sqlEx)
                                {
                                    transaction.Rollback();
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                    return;
                                }
                            }

                            #endregion

                            #region "Migrating Opening Balances for all Customers"

                            // Every customer gets one opening-balance insert. An empty customer
                            // table skips the loop and still commits.
                            strQuery = "SELECT CustomerId, CustomerCode FROM CustomersInfo;";

                            using (SqlCommand CustomerListCmd = new SqlCommand(strQuery, conn, transaction))
                            {
                                using (SqlDataAdapter da = new SqlDataAdapter(CustomerListCmd))
                                {
                                    using (DataTable dt = new DataTable())
                                    {
                                        da.Fill(dt);
                                        if (dt.Rows.Count > 0)
                                        {
                                            for (int c = 0; c < dt.Rows.Count; c++)
                                            {
                                                strCustomerId = dt.Rows[c]["CustomerId"].ToString();
                                                strCustomerCode = dt.Rows[c]["CustomerCode"].ToString();

                                                // GetDues receives the open connection and
                                                // transaction, plus the new year's id and rank, so
                                                // its reads happen inside the same pending
                                                // transaction.
                                                arrBalance = DataExtractionClass.GetDues(conn, transaction, strCustomerCode, "0", CurrentDate, Convert.ToInt32(strMessage), newFYRank);

                                                // Element 12 of the returned array becomes the
                                                // opening OutstandingAmount.
                                                strOutstandingAmount = arrBalance[12];

                                                // Outstanding-balance rows carry AdvanceAmount 0,
                                                // because advances were copied separately above.
                                                strQuery = @"INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, 
                                                            AdvanceAmount, IsClear, ReceiptNumber, IsOpening)
                                                        SELECT @FiscalYearId, @CustomerId, 1, @OutstandingAmount, 0, 1, 0, 1;";

                                                using (SqlCommand cmd1 = new SqlCommand(strQuery, conn, transaction))
                                                {
                                                    cmd1.Parameters.AddWithValue("@FiscalYearId", strMessage);
                                                    cmd1.Parameters.AddWithValue("@CustomerId", strCustomerId);
                                                    cmd1.Parameters.AddWithValue("@OutstandingAmount", strOutstandingAmount);

                                                    try
                                                    {
                                                        cmd1.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException sqlEx)
                                                    {
                                                        // A failure for any single customer rolls back the
                                                        // whole creation, including the rows already
                                                        // inserted for earlier customers.
                                                        transaction.Rollback();
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            #endregion

                            // The commit happens only after the tariff update, the advance copy
                            // and every customer insert have all succeeded.
                            transaction.Commit();
                            conn.Close();
                            conn.Dispose();

                            MessageBoxClass.ShowInformationMessage("नयाँ आर्थिक वर्ष बनाईएको छ !", true, "");
                        }
                        catch (SqlException sqlEx)
                        {
                            // This catch handles a SqlException from the first batch, the customer
                            // query or GetDues. Exceptions of other types are not caught here.
                            transaction.Rollback();
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the form for edit mode from the FiscalYears row whose id is in SelectedId. If no
        /// row matches, the fields are left empty.
        /// </summary>
        private void LoadFiscalYearDetails()
        {
            string strStartDate, strEndDate;
            string[] strSplittedDate = new string[3];
            string[] strSplittedEndDate = new string[3];

            if (SelectedId.Value != null)
            {
                string strQuery = "SELECT * FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";

                using (SqlCommand cmd = new SqlCommand(strQuery))
                {
                    cmd.Parameters.AddWithValue("@FiscalYearId", Convert.ToInt32(SelectedId.Value));
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            FiscalYearNameTextField.Text = dt.Rows[0]["FiscalYearName"].ToString();
                            // A NULL IsActive value would make Convert.ToBoolean throw.
                            IsActiveCheckBox.Checked = Convert.ToBoolean(dt.Rows[0]["IsActive"]);
                            strStartDate = dt.Rows[0]["StartDateNep"].ToString();
                            strEndDate = dt.Rows[0]["EndDateNep"].ToString();

                            // Each date is split into at most three parts, so "2075/04/01" gives
                            // year 2075, month 04 and day 01. A value with fewer than two slashes
                            // makes the index reads below throw.
                            strSplittedDate = strStartDate.Split(new Char[] { '/' }, 3);
                            strSplittedEndDate = strEndDate.Split(new Char[] { '/' }, 3);

                            StartDateBSYear.Text = strSplittedDate[0];
                            StartDateBSMonth.Text = strSplittedDate[1];
                            StartDateBSDate.Text = strSplittedDate[2];

                            EndDateBSYear.Text = strSplittedEndDate[0];
                            EndDateBSMonth.Text = strSplittedEndDate[1];
                            EndDateBSDate.Text = strSplittedEndDate[2];
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns true only when more than one FiscalYears row has IsClosed=0. For example, a
        /// count of 2 returns true and a count of 1 returns false.
        /// </summary>
        private bool IsMultipleUnClosedFYAvailable()
        {
            Int32 _fyCount;

            string strQuery = "SELECT COUNT(FiscalYearId) AS FYCount FROM FiscalYears WHERE IsClosed=0;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // An empty result table is treated the same as a count within the limit, so
                    // creation is allowed.
                    if (dt.Rows.Count > 0)
                    {
                        _fyCount = Convert.ToInt32(dt.Rows[0]["FYCount"]);

                        if (_fyCount > 1)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
    }
}
