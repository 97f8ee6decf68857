/*
 * Code-behind for an Ext.Net page that records the lab test report for one water sample. On first
 * load it fills the three Nepali (BS) date groups with today's date and clears the user's staged
 * rows. It then reads the sample id from the request and loads the sample together with any report
 * it already has. Test results are staged one row at a time in TempLabTestReportDetails, keyed by
 * the session user id, through the AddToTable and Remove direct methods. LoadGrid rebinds the grid
 * after each change. Saving validates the staged rows and dates, then writes the report header,
 * copies the staged rows into LabTestReportDetails and marks the sample as tested in one
 * transaction.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;


namespace IxtaBex.Sites.WaterLab.LabTest
{
    /// <summary>
    /// The protected fields below are the page's server controls, matched by name to control IDs in
    /// the markup.
    /// </summary>
    public class LabTestAddModify : ApplicationLogic.BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected SqlDataSource TempLabTestSqlDataSource;
        protected SqlDataSource ParametersSqlDataSource;
        protected SqlDataSource LabAnalyzeMethodsSqlDataSource;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        /// <summary>
        /// Holds the sample id read from the query string. LoadDetails, the report insert in AddNew
        /// and the IsTestDone update all use it as LabTestSampleId.
        /// </summary>
        protected Ext.Net.Hidden SelectedId;
        protected Ext.Net.Hidden FormTypeHiddenField;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        /// <summary>
        /// Filled by LoadDetails from the view's LabTestReportId. A non-blank value makes
        /// SaveButton_Click refuse to add a report.
        /// </summary>
        protected Ext.Net.Hidden LabTestReportIdHiddenField;
        /// <summary>
        /// Copy of the session user id, used here only to clear the staged rows at first load.
        /// </summary>
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.CompositeField SampleCodeCF;
        protected Ext.Net.TextField FiscalYearNameTextField;
        protected Ext.Net.TextField SampleCodeTextField;
        protected Ext.Net.CompositeField SampleDetailsCF;
        protected Ext.Net.TextField SampleCollectionDateTextField;
        protected Ext.Net.TextField SampleCollectedFromTextField;
        protected Ext.Net.CompositeField SampleSourceTypeCF;
        protected Ext.Net.TextField SampleSourceTextField;
        protected Ext.Net.TextField SampleTypeTextField;
        protected Ext.Net.CompositeField ReportDateCF;
        protected Ext.Net.NumberField ReportDateBSYear;
        protected Ext.Net.Label Label21;
        protected Ext.Net.NumberField ReportDateBSMonth;
        protected Ext.Net.Label Label3;
        protected Ext.Net.NumberField ReportDateBSDate;
        protected Ext.Net.CompositeField ReportAnalysisDateCF;
        protected Ext.Net.NumberField AnalysisDateBSYear;
        protected Ext.Net.Label Label1;
        protected Ext.Net.NumberField AnalysisDateBSMonth;
        protected Ext.Net.Label Label2;
        protected Ext.Net.NumberField AnalysisDateBSDate;
        protected Ext.Net.CompositeField ReportCompletionDateCF;
        protected Ext.Net.NumberField CompletionDateBSYear;
        protected Ext.Net.Label Label4;
        protected Ext.Net.NumberField CompletionDateBSMonth;
        protected Ext.Net.Label Label5;
        protected Ext.Net.NumberField CompletionDateBSDate;
        protected Ext.Net.CompositeField TestCompositeField;
        protected Ext.Net.ComboBox ParameterComboBox;
        protected Ext.Net.Store Store1;
        protected Ext.Net.ComboBox LabAnalyzeMethodComboBox;
        protected Ext.Net.Store Store2;
        protected Ext.Net.TextField ResultTextField;
        protected Ext.Net.Button AddToTableButton;
        protected Ext.Net.GridPanel GridPanel1;
        /// <summary>
        /// Shows the caller's staged rows once LoadGrid has set the data source query and called
        /// DataBind.
        /// </summary>
        protected Ext.Net.Store LabTestStore;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.TextField RemarksTextField;
        protected Ext.Net.KeyMap KeyMapId;

        /// <summary>
        /// Runs its setup only on the first request, in this order: store the user id, set default
        /// dates, clear staged rows, read the sample id, then load details. LoadDetails reads
        /// SelectedId, so the id must be set first. Running LoadDetails last lets dates from an
        /// existing report overwrite today's defaults.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Needs a logged-in session. If there is no UserId entry, ToString throws a
                // NullReferenceException.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                DateTime currentEnglishdate = DataExtractionClass.GetServerDate();
                // The .Date part drops the time, so only the server's calendar day is converted to
                // BS.
                LoadCurrentNepaliDate(Convert.ToDateTime(currentEnglishdate.Date));
                // Deletes this user's leftover staged rows from earlier visits, so the grid and
                // the save start empty.
                DatabaseOperationClass.ClearTempTable("TempLabTestReportDetails", LoggedUserIdHiddenField.Value.ToString());
                // A missing selectedId gives Convert.ToInt32(null), which is 0. A non-numeric
                // value throws a FormatException.
                SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                LoadDetails();
            }
        }

        /// <summary>
        /// A chain of checks: staged rows exist, no part of any date is blank, each date converts
        /// to AD, and no report is loaded yet. The first check that fails shows a warning, and
        /// nothing is saved.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string reportDateAD = string.Empty, reportDateBS = string.Empty, analysisDateAD = string.Empty, analysisDateBS = string.Empty, completionDateAD = string.Empty, completionDateBS = string.Empty;

            // The count comes back as a string, so zero staged rows is detected by comparing with
            // "0".
            string rowCountResult = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempLabTestReportDetails", Session["UserId"].ToString());
            if (rowCountResult == "0")
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला, तपाईको नमुना परिक्षण पुर्ण छैन । </b> <br/> कृपया कुनै एक प्यारामिटरको परिक्षण गर्नुहोस् ।", false);
            }
            else if (ReportDateBSMonth.Text == "" || ReportDateBSDate.Text == "" || ReportDateBSYear.Text == "")
            {
                // A blank year, month or day in the report date stops here. The analysis and
                // completion dates below get the same check.
                MessageBoxClass.ShowWarningMessage("कृपया सही रिपोर्ट मिति हाल्नुहोस् ।", false);
                return;
            }
            else if (AnalysisDateBSMonth.Text == "" || AnalysisDateBSDate.Text == "" || AnalysisDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही रिपोर्ट विश्लेषण मिति हाल्नुहोस् ।", false);
                return;
            }
            else if (CompletionDateBSMonth.Text == "" || CompletionDateBSDate.Text == "" || CompletionDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही रिपोर्ट समाप्त मिति हाल्नुहोस् ।", false);
                return;
            }
            else
            {
                // The BS text is formatted for storage and the AD equivalent is computed. An empty
                // AD string is treated as an invalid date.
                reportDateBS = FormProcessingClass.FormatedDate(ReportDateBSMonth.Text, ReportDateBSDate.Text, ReportDateBSYear.Text);
                reportDateAD = FormProcessingClass.ConvertToEnglishDate(ReportDateBSMonth.Text, ReportDateBSDate.Text, ReportDateBSYear.Text);
                if (reportDateAD == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सही रिपोर्ट मिति हाल्नुहोस् ।", false);
                    return;
                }

                // Same format and convert steps for the analysis date.
                analysisDateBS = FormProcessingClass.FormatedDate(AnalysisDateBSMonth.Text, AnalysisDateBSDate.Text, AnalysisDateBSYear.Text);
                analysisDateAD = FormProcessingClass.ConvertToEnglishDate(AnalysisDateBSMonth.Text, AnalysisDateBSDate.Text, AnalysisDateBSYear.Text);
                if (analysisDateAD == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सही रिपोर्ट विश्लेषण मिति हाल्नुहोस् ।", false);
                    return;
                }

                // Same steps for the completion date. Only after all three convert does the code
                // check whether a report already exists.
                completionDateBS = FormProcessingClass.FormatedDate(CompletionDateBSMonth.Text, CompletionDateBSDate.Text, CompletionDateBSYear.Text);
                completionDateAD = FormProcessingClass.ConvertToEnglishDate(CompletionDateBSMonth.Text, CompletionDateBSDate.Text, CompletionDateBSYear.Text);
                if (completionDateAD == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया सही रिपोर्ट समाप्त मिति हाल्नुहोस् ।", false);
                    return;
                }
                else if (string.IsNullOrWhiteSpace(LabTestReportIdHiddenField.Value.ToString()))
                {
                    // Reached only when LoadDetails found no report id for this sample, so each
                    // sample gets at most one report through this page.
                    AddNew(reportDateAD, reportDateBS, analysisDateAD, analysisDateBS, completionDateAD, completionDateBS);
                }
                else
                {
                    // A report id was loaded, so the sample already has a report and nothing is
                    // written.
                    MessageBoxClass.ShowWarningMessage("यस नमुनाको परिक्षण रिपोर्ट पहिले नै दर्ता भइसकेको छ ।", false);
                }
            }
        }
       
        /// <summary>
        /// Checks that a parameter, a method and a non-blank result are given, then stages one row
        /// for the current user. On success it refreshes the grid and clears the inputs for the
        /// next entry. The AddToTable direct method calls it.
        /// </summary>
        protected void AddToTableButton_Click()
        {
            string result = string.Empty;
            // SelectedItem.Text is empty when nothing has been chosen in the combo box.
            if(ParameterComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया प्यारामिटर छान्नुहोस् !", false);
                return;
            }
            else if(LabAnalyzeMethodComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया परिक्षण विधि छान्नुहोस् !", false);
                return;
            }
            else if(ResultTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया नतिजा हाल्नुहोस् !", false);
                return;
            }

            // Each call adds one row. The same parameter can be staged again as another row, since
            // nothing here checks for an existing one. The names are stored next to the ids so the
            // grid can show them.
            const string sqlInsertNewRow = @"INSERT INTO TempLabTestReportDetails(UserSessionId, ParameterId, ParameterName, LabAnalyzeMethodId,
                                LabAnalyzeMethodName, Result) 
                            SELECT @UserSessionId, @ParameterId, @ParameterName, @LabAnalyzeMethodId,
                                @LabAnalyzeMethodName, @Result;";
            // The command is built without a connection and passed to
            // DatabaseOperationClass.ExecuteNonQuery to run.
            using (SqlCommand cmd = new SqlCommand(sqlInsertNewRow))
            {
                // Tagging each row with the session user id keeps staged rows apart per user.
                // LoadGrid, Remove and AddNew filter on the same value.
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                cmd.Parameters.AddWithValue("@ParameterId", ParameterComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@ParameterName", ParameterComboBox.SelectedItem.Text);
                cmd.Parameters.AddWithValue("@LabAnalyzeMethodId", LabAnalyzeMethodComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@LabAnalyzeMethodName", LabAnalyzeMethodComboBox.SelectedItem.Text);
                cmd.Parameters.AddWithValue("@Result", ResultTextField.Text.Trim());
               
                try
                {
                    // The helper returns a string. "1" means one row was inserted, and any other
                    // text is shown to the user as an error.
                    result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (result == "1")
                    {
                        // Rebinds the grid first, then clears the combos and the result field and
                        // moves focus back to the parameter combo.
                        LoadGrid();
                        ParameterComboBox.Text = "";
                        LabAnalyzeMethodComboBox.Text = "";
                        ResultTextField.Clear();
                        ParameterComboBox.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false);
                        return;
                    }
                }
                catch (System.Data.SqlClient.SqlException insertException)
                {
                    // The message is shown as the SQL error number, a tilde, and the server's
                    // message text.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", insertException.Number.ToString(), insertException.Message), false);
                }

            }
        }

        /// <summary>
        /// Called from the client with a grid row's TempId. The delete also matches the session
        /// user id, so it only removes rows the same user staged. The grid is reloaded even when no
        /// row matched.
        /// </summary>
        [DirectMethod]
        public void Remove(string selectedId)
        {
            const string sqlRemove = "DELETE FROM TempLabTestReportDetails WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";
            using (var cmdsqlRemove = new SqlCommand(sqlRemove))
            {
                cmdsqlRemove.Parameters.AddWithValue("@TempId", selectedId);
                cmdsqlRemove.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmdsqlRemove);
                    LoadGrid();
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowErrorMessage(sqlException.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Computes the fiscal year id and the report code number before opening a connection.
        /// Then, in one transaction, it inserts the report header, copies the staged rows as detail
        /// rows, marks the sample tested and commits. A SqlException at any step rolls the
        /// transaction back, shows the error and returns.
        /// </summary>
        private void AddNew(string reportDateAD, string reportDateBS, string analysisDateAD, string analysisDateBS, string completionDateAD, string completionDateBS)
        {
            string resultReportId = string.Empty;
            int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

            string parameterId, methodId, result, reportCodenumber, sqlQueryString;
            // The code number is generated outside the transaction, from the current fiscal year
            // id.
            reportCodenumber = DataExtractionClass.GenerateLabReportCodeNumber(currentFiscalYearId.ToString());

            // Requires a connection string named IxtaBexConnectionString in configuration.
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    // SCOPE_IDENTITY in the same batch returns the new report's id, which
                    // ExecuteScalar reads.
                    const string insertQueryStr = @"INSERT INTO LabTestReports(LabTestSampleId, FiscalYearId, ReportDateAD, ReportDateBS, ReportCodeNumber, 
                                AnalysisDateAD, AnalysisDateBS, CompletionDateAD, CompletionDateBS, Remarks, EntryByUserId) 
                            SELECT @LabTestSampleId, @FiscalYearId, @ReportDateAD, @ReportDateBS, @ReportCodeNumber, 
                                @AnalysisDateAD, @AnalysisDateBS, @CompletionDateAD, @CompletionDateBS, @Remarks, @EntryByUserId;
                            SELECT SCOPE_IDENTITY();";
                    using (var insertCommand = new SqlCommand(insertQueryStr, connection, transaction))
                    {
                        insertCommand.Parameters.AddWithValue("@LabTestSampleId", SelectedId.Value.ToString());
                        insertCommand.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId.ToString());
                        insertCommand.Parameters.AddWithValue("@ReportDateAD", reportDateAD);
                        insertCommand.Parameters.AddWithValue("@ReportDateBS", reportDateBS);
                        insertCommand.Parameters.AddWithValue("@ReportCodeNumber", reportCodenumber);
                        insertCommand.Parameters.AddWithValue("@AnalysisDateAD", analysisDateAD);
                        insertCommand.Parameters.AddWithValue("@AnalysisDateBS", analysisDateBS);
                        insertCommand.Parameters.AddWithValue("@CompletionDateAD", completionDateAD);
                        insertCommand.Parameters.AddWithValue("@CompletionDateBS", completionDateBS);
                        insertCommand.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                        insertCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        
                        try
                        {
                            // The identity value comes back as a number and is turned into text.
                            // For example, 42 becomes "42", which each detail row uses as
                            // LabTestReportId.
                            resultReportId = Convert.ToString(insertCommand.ExecuteScalar());

                            // Reads the staged rows on the same connection and inside the
                            // transaction.
                            sqlQueryString = "SELECT * FROM TempLabTestReportDetails WHERE UserSessionId=@UserSessionId;";
                            using (var cmdSqlQueryString = new SqlCommand(sqlQueryString, connection, transaction))
                            {
                                cmdSqlQueryString.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                using (var dataadapter = new SqlDataAdapter(cmdSqlQueryString))
                                {
                                    using (var dataTable = new DataTable())
                                    {
                                        dataadapter.Fill(dataTable);
                                        // With no staged rows, no detail rows are written, but
                                        // SaveButton_Click already blocks a save when the count is
                                        // "0".
                                        if (dataTable.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dataTable.Rows.Count; i++)
                                            {
                                                parameterId = dataTable.Rows[i]["ParameterId"].ToString();
                                                methodId = dataTable.Rows[i]["LabAnalyzeMethodId"].ToString();
                                                result = dataTable.Rows[i]["Result"].ToString();

                                                // Only the parameter id, method id and result are
                                                // copied. The staged names, kept for grid display,
                                                // are not stored with the report.
                                                sqlQueryString = @"INSERT INTO LabTestReportDetails(LabTestReportId, ParameterId, MethodId, Result) 
                                                        SELECT @LabTestReportId, @ParameterId, @MethodId, @Result;";
                                                using (var insertQueryCommand = new SqlCommand(sqlQueryString, connection, transaction))
                                                {
                                                    insertQueryCommand.Parameters.AddWithValue("@LabTestReportId", resultReportId);
                                                    insertQueryCommand.Parameters.AddWithValue("@ParameterId", parameterId);
                                                    insertQueryCommand.Parameters.AddWithValue("@MethodId", methodId);
                                                    insertQueryCommand.Parameters.AddWithValue("@Result", result);
                                                    try
                                                    {
                                                        insertQueryCommand.ExecuteNonQuery();
                                                    }
                                                    catch (System.Data.SqlClient.SqlException insertRowsError)
                                                    {
                                                        // A failed detail insert also undoes the header and
                                                        // any detail rows already inserted. The return here
                                                        // keeps the outer catch from running.
                                                        transaction.Rollback();
                                                        MessageBoxClass.ShowErrorMessage(insertRowsError.Message, false, "NP");
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }

                            }


                            // Runs in the same transaction, so the sample is flagged as tested
                            // only if its report is saved as well.
                            const string sqlUpdateLabStatus = "UPDATE LabTestSamples SET IsTestDone=1 WHERE LabTestSampleId=@LabTestSampleId;";
                            using (var cmdSqlUpdateLabStatus = new SqlCommand(sqlUpdateLabStatus, connection, transaction))
                            {
                                cmdSqlUpdateLabStatus.Parameters.AddWithValue("@LabTestSampleId", SelectedId.Value.ToString());
                                try
                                {
                                    cmdSqlUpdateLabStatus.ExecuteNonQuery();
                                }
                                catch (System.Data.SqlClient.SqlException updateException)
                                {
                                    transaction.Rollback();
                                    MessageBoxClass.ShowErrorMessage(updateException.Message, false, "NP");
                                    return;
                                }
                            }

                            // Commit makes the header, the detail rows and the status flag
                            // permanent together.
                            transaction.Commit();
                            connection.Close();
                            connection.Dispose();

                            // The success message appears only after a successful commit.
                            MessageBoxClass.ShowInformationMessage("नमुना परिक्षण दर्ता गरिएको छ ।", true);
                        }
                        
                        catch (System.Data.SqlClient.SqlException insertException)
                        {
                            // Handles SqlExceptions from the header insert, the staged-row read
                            // and the commit. Detail-row and status-update errors are handled by
                            // their own catches.
                            transaction.Rollback();
                            MessageBoxClass.ShowErrorMessage(insertException.Message, false, "NP");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the single view row for SelectedId into the read-only sample fields, the hidden
        /// report id, the remarks and any stored report dates. If no row is found, an error is
        /// shown and the fields keep the defaults set in Page_Load.
        /// </summary>
        private void LoadDetails()
        {
            string[] reportDateBS = new string[3];
            string[] analysisDateBS = new string[3];
            string[] completionDateBS = new string[3];

            const string selectSqlQuery = "SELECT * FROM LabTestSampleWithReportView WHERE LabTestSampleId=@LabTestSampleId;";
            using (var selectSqlQueryCmd = new SqlCommand(selectSqlQuery))
            {
                // The hidden value is converted back to an int. When the query string had no id,
                // this is 0.
                selectSqlQueryCmd.Parameters.AddWithValue("@LabTestSampleId", Convert.ToInt32(SelectedId.Value));
                using (var dataTable = DatabaseOperationClass.GetDataTable(selectSqlQueryCmd))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        FiscalYearNameTextField.Text = dataTable.Rows[0]["FiscalYearName"].ToString();
                        SampleCodeTextField.Text = dataTable.Rows[0]["SampleCodeNumber"].ToString();
                        SampleCollectionDateTextField.Text = dataTable.Rows[0]["SampleCollectionDateBS"].ToString();
                        SampleSourceTextField.Text = dataTable.Rows[0]["LabSampleSourceName"].ToString();
                        SampleTypeTextField.Text = dataTable.Rows[0]["LabSampleTypeName"].ToString();
                        string stationName = dataTable.Rows[0]["StationName"].ToString();
                        string stationAddress = dataTable.Rows[0]["StationAddress"].ToString();
                        string customerCode = dataTable.Rows[0]["CustomerCode"].ToString();
                        string customerName = dataTable.Rows[0]["CustomerName"].ToString();
                        string customerAddress = dataTable.Rows[0]["CustomerAddress"].ToString();
                        string reportDate = dataTable.Rows[0]["ReportDateBS"].ToString();
                        string analysisDate = dataTable.Rows[0]["AnalysisDateBS"].ToString();
                        string completionDate = dataTable.Rows[0]["CompletionDateBS"].ToString();
                        // Later read by SaveButton_Click to decide between adding a report and
                        // refusing.
                        LabTestReportIdHiddenField.Value = dataTable.Rows[0]["LabTestReportId"].ToString();
                        RemarksTextField.Text = dataTable.Rows[0]["LabTestReportRemarks"].ToString();

                        // A sample with a station shows "station, address". Otherwise it shows the
                        // customer as "name, address (code)".
                        if (!string.IsNullOrWhiteSpace(stationName))
                        {
                            SampleCollectedFromTextField.Text = string.Format("{0}, {1}", stationName, stationAddress);
                        }
                        else
                        {
                            SampleCollectedFromTextField.Text = string.Format("{0}, {1} ({2})", customerName, customerAddress, customerCode);
                        }

                        //report date
                        if (!string.IsNullOrWhiteSpace(reportDate))
                        {
                            // Stored BS dates are expected as year/month/day separated by '/'.
                            // They are split into at most three parts, with the year first and the
                            // day last.
                            reportDateBS = reportDate.Split(new char[] { '/' }, 3);
                            ReportDateBSDate.Text = reportDateBS[2];
                            ReportDateBSMonth.Text = reportDateBS[1];
                            ReportDateBSYear.Text = reportDateBS[0];
                        }

                        //labtest analysis date
                        if (!string.IsNullOrWhiteSpace(analysisDate))
                        {
                            // Same year/month/day split for the analysis date.
                            analysisDateBS = analysisDate.Split(new char[] { '/' }, 3);
                            AnalysisDateBSDate.Text = analysisDateBS[2];
                            AnalysisDateBSMonth.Text = analysisDateBS[1];
                            AnalysisDateBSYear.Text = analysisDateBS[0];
                        }

                        //labtest completion date
                        if (!string.IsNullOrWhiteSpace(completionDate))
                        {
                            // Same year/month/day split for the completion date.
                            completionDateBS = completionDate.Split(new char[] { '/' }, 3);
                            CompletionDateBSDate.Text = completionDateBS[2];
                            CompletionDateBSMonth.Text = completionDateBS[1];
                            CompletionDateBSYear.Text = completionDateBS[0];
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस नमुना परिक्षणको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }

        /// <summary>
        /// Client-callable entry point that runs the same logic as the add button's handler.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            AddToTableButton_Click();
        }

        /// <summary>
        /// Clears the select parameters before adding UserSessionId, so repeated calls don't pile
        /// up duplicate parameters. It then rebinds the store so the grid shows only this user's
        /// staged rows in TempId order.
        /// </summary>
        protected void LoadGrid()
        {
            TempLabTestSqlDataSource.SelectParameters.Clear();
            TempLabTestSqlDataSource.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());
            TempLabTestSqlDataSource.SelectCommand = "SELECT * FROM TempLabTestReportDetails WHERE UserSessionId=@UserSessionId ORDER BY TempId;";
            LabTestStore.DataBind();
        }

        /// <summary>
        /// Converts the given AD date to a BS string, expected as year/month/day. It splits that
        /// string and writes the same day into the report, analysis and completion date fields as
        /// defaults.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDate = new string[3];
            string currentNepaliDateStr = FormProcessingClass.ConvertToNepaliDate(englishDate);
            // A split limit of three keeps any extra '/' text inside the day part rather than
            // adding more parts.
            nepaliDate = currentNepaliDateStr.Split(new char[] { '/' }, 3);

            ReportDateBSDate.Text = nepaliDate[2];
            ReportDateBSMonth.Text = nepaliDate[1];
            ReportDateBSYear.Text = nepaliDate[0];
            

            AnalysisDateBSDate.Text = nepaliDate[2];
            AnalysisDateBSMonth.Text = nepaliDate[1];
            AnalysisDateBSYear.Text = nepaliDate[0];
            


            CompletionDateBSDate.Text = nepaliDate[2];
            CompletionDateBSMonth.Text = nepaliDate[1];
            CompletionDateBSYear.Text = nepaliDate[0];
        }
    }
}
