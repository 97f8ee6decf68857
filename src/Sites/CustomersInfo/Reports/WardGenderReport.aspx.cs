/*
 * Builds a customer report in two round trips. The form's direct events check the user's choices
 * and redirect the page to itself with those choices in the query string. On that first,
 * non-postback load, Page_Load reads the values back, sets the data source's SELECT and picks one
 * report definition for the viewer. The report-type combo box decides which location picker is
 * shown and which checkboxes are enabled, and the two checkbox handlers keep the pickers in line
 * with the "all" and "count only" options. For report type "4", the button handler first fills a
 * per-user temp table through PrepareMeterReaderReport, and the reloaded page then reads only that
 * user's rows from it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Data.SqlClient;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class WardGenderReport : BasePageClass
    {
        /// <summary>
        /// Builds the report only on the initial GET. The query-string keys are written by
        /// ShowReportButton_Click: ReportType is the type, WN is the ward, area or tole value, GID
        /// is the gender, FW is the full-list flag and WWNO is the count-only flag.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The page needs the session to hold a UserId. Its value scopes the temp-table
                // rows both here and in PrepareMeterReaderReport.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string strSql, rType, ward, gId, fullWard, wardNOnly;
                rType = this.Context.Request.QueryString["ReportType"];
                ward = this.Context.Request.QueryString["WN"];
                gId = this.Context.Request.QueryString["GID"];
                fullWard = this.Context.Request.QueryString["FW"];
                wardNOnly = this.Context.Request.QueryString["WWNO"];
                // With no ReportType the request is a plain visit to the form, so the viewer stays
                // hidden.
                if (rType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    if (rType == "4") //Meter Reader Wise Ward Report
                    {
                        // Reads the rows that PrepareMeterReaderReport inserted under this user
                        // id. WN, GID and FW play no part for this type.
                        strSql = string.Format("SELECT * FROM TempMeterReaderWiseWard WHERE UserSessionId={0};", LoggedUserIdHiddenField.Value.ToString());
                        SqlDataSource2.SelectCommand = strSql;
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/ReaderwiseWardReport.rdlc";
                    }
                    else
                    {
                        // Every other type starts from customers whose TapStatusId is not 7 and
                        // then appends AND clauses. Each clause's value is passed as a named
                        // SelectParameter, not joined into the text.
                        strSql = "SELECT * FROM CustomerInfoView WHERE TapStatusId<>7 ";
                        // The location filter applies only when FW is "0", meaning a single
                        // location was chosen. WN is matched against WardNumber for type 1,
                        // ToleName for type 3 and AreaNumber for any other type, so type 2 takes
                        // the last branch.
                        if (fullWard == "0")
                        {
                            if (rType == "1")
                            {
                                if (ward != "") { strSql += " AND WardNumber = @WardNumber"; SqlDataSource2.SelectParameters.Add("WardNumber", ward); }
                            }
                            else if (rType == "3")
                            {
                                if (ward != "") { strSql += " AND ToleName = @ToleName"; SqlDataSource2.SelectParameters.Add("ToleName", ward); }
                            }
                            else
                            {
                                if (ward != "") { strSql += " AND AreaNumber = @AreaNumber"; SqlDataSource2.SelectParameters.Add("AreaNumber", ward); }
                            }
                        }

                        // Gender filtering is independent of location. For example,
                        // ReportType=1&WN=5&GID=2&FW=0 yields "... WHERE TapStatusId<>7 AND
                        // WardNumber = @WardNumber AND GenderId = @GenderId ORDER BY
                        // CustomerCode;".
                        if (gId != "") { strSql += " AND GenderId = @GenderId"; SqlDataSource2.SelectParameters.Add("GenderId", gId); }
                        // ORDER BY is appended after all optional clauses so it always ends the
                        // statement.
                        strSql += " ORDER BY CustomerCode;";

                        SqlDataSource2.SelectCommand = strSql;

                        // In count-only mode (WWNO=1), the ward summary is used for type 1 and the
                        // area summary for every other type, including 3. Otherwise FW chooses
                        // between the single-location and full-list layouts, again ward for type 1
                        // and area for the rest.
                        if (wardNOnly == "1")
                        {
                            if (rType == "1")
                            {
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/WardWiseSummaryReport.rdlc";
                            }
                            else
                            {
                                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/AreaWiseSummaryReport.rdlc";
                            }
                        }
                        else
                        {
                            if (fullWard == "0")
                            {
                                if (rType == "1")
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/WardGenderReport.rdlc";
                                }
                                else
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/AreaGenderReport.rdlc";
                                }
                            }
                            else
                            {
                                if (rType == "1")
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/FullWardGenderReport.rdlc";
                                }
                                else
                                {
                                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/FullAreaGenderReport.rdlc";
                                }
                            }
                        }
                    }
                    // Reached for every non-null ReportType, including type 4.
                    ReportViewer1.Visible = true;
                }
            }
        }

        /// <summary>
        /// Reconfigures the form for the chosen type. It relabels the location field, shows exactly
        /// one of the three location pickers, relabels both checkboxes and resets them, so choices
        /// made under the previous type do not carry over.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            // An empty selection shows a warning and leaves every control as it was.
            if (ReportTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रिपोर्टको प्रकार छान्नुहोस् ।", false, "ReportTypeComboBox");
                return;
            }
            // Re-enabled here because type 4 and the count-only checkbox disable these two
            // controls.
            GendersComboBox.Disabled = false;
            WardWiseNumberOnlyCheckbox.Disabled = false;
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                WardCF.FieldLabel = "वडा नं.";
                WardNumberComboBox.Hidden = false;
                AreaNumberComboBox.Hidden = true;
                ToleNameComboBox.Hidden = true;
                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण वडाको रिपोर्ट";
                WardWiseNumberOnlyCheckbox.BoxLabel = "वडागत जम्मा संख्याको रिपोर्ट";
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;
                WardWiseNumberOnlyCheckbox.Checked = false;
                WardWiseNumberOnlyCheckbox.Disabled = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                WardCF.FieldLabel = "ईकाइ नं.";
                WardNumberComboBox.Hidden = true;
                AreaNumberComboBox.Hidden = false;
                ToleNameComboBox.Hidden = true;
                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण ईकाइको रिपोर्ट";
                WardWiseNumberOnlyCheckbox.BoxLabel = "ईकाइगत जम्मा संख्याको रिपोर्ट";
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;
                WardWiseNumberOnlyCheckbox.Checked = false;
                WardWiseNumberOnlyCheckbox.Disabled = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "3")
            {
                WardCF.FieldLabel = "टोलको नाम";
                WardNumberComboBox.Hidden = true;
                AreaNumberComboBox.Hidden = true;
                ToleNameComboBox.Hidden = false;
                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण टोलको रिपोर्ट";
                WardWiseNumberOnlyCheckbox.BoxLabel = "टोल अनुसार जम्मा संख्याको रिपोर्ट";
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;
                WardWiseNumberOnlyCheckbox.Checked = false;
                WardWiseNumberOnlyCheckbox.Disabled = false;
                //Tole Name
                ToleSqlDataSource.SelectCommand = "SELECT DISTINCT ToleName FROM CustomersInfo ORDER BY ToleName;";
                // Tole names are loaded only when type 3 is chosen. The store is rebound against
                // the distinct names each time this type is selected.
                ToleStore.DataBind();
            } 
            else if (ReportTypeComboBox.SelectedItem.Value == "4")
            {
                // The meter-reader report always covers all wards with no gender filter. "All" is
                // forced on and locked, gender is cleared and locked, and count-only is unchecked
                // and locked, which matches the values ShowReportButton_Click sends for this type.
                WardCF.FieldLabel = "वडा नं.";
                WardNumberComboBox.Hidden = false;
                AreaNumberComboBox.Hidden = true;
                ToleNameComboBox.Hidden = true;
                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण वडाको रिपोर्ट";
                WardWiseNumberOnlyCheckbox.BoxLabel = "वडागत जम्मा संख्याको रिपोर्ट";
                ShowAllWardCheckBox.Checked = true;
                ShowAllWardCheckBox.Disabled = true;
                GendersComboBox.Disabled = true;
                GendersComboBox.Text = "";
                WardWiseNumberOnlyCheckbox.Checked = false;
                WardWiseNumberOnlyCheckbox.Disabled = true;
            }
            else { }
        }

        /// <summary>
        /// Checks the form, works out the five values that Page_Load expects and redirects to this
        /// same page, so the report is rendered by a fresh GET rather than inside this direct
        /// event.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e) 
        {
            string wardNumber, genderId, fullWard, wardNumberOnly;
            // Count-only takes precedence over the other choices. Location, gender and FW are sent
            // empty, so Page_Load adds no clauses and WWNO=1 alone selects the summary layout.
            if (WardWiseNumberOnlyCheckbox.Checked)
            {
                wardNumber = "";
                genderId = "";
                fullWard = "";
                wardNumberOnly = "1";
            }
            else
            {
                // The temp table must be filled before redirecting, because the reloaded page only
                // reads it.
                if (ReportTypeComboBox.SelectedItem.Value == "4") //Meter Reader Wise Report
                {
                    string strError = PrepareMeterReaderReport();
                    // PrepareMeterReaderReport returns "1" on success and a message otherwise. On
                    // failure the form stays as it is and no redirect happens.
                    if (strError != "1")
                    {
                        MessageBoxClass.ShowWarningMessage(strError, false);
                        return;
                    }
                    wardNumber = "";
                    // FW=1 only keeps the value non-empty, since Page_Load's type 4 branch ignores
                    // WN, GID and FW.
                    fullWard = "1";
                }
                else
                {
                    if (!ShowAllWardCheckBox.Checked)
                    {
                        // WN carries a ward number, a tole name or an area number depending on the
                        // type. The final else covers type 2 and any other value.
                        if (ReportTypeComboBox.SelectedItem.Value == "1")
                        {
                            if (WardNumberComboBox.SelectedItem.Text == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया वडा नं छान्नुहोस् ।", false, "WardNumberComboBox");
                                return;
                            }
                            wardNumber = WardNumberComboBox.SelectedItem.Value;
                        }
                        else if (ReportTypeComboBox.SelectedItem.Value == "3")
                        {
                            if (ToleNameComboBox.SelectedItem.Text == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया टोलको छान्नुहोस् ।", false, "ToleNameComboBox");
                                return;
                            }
                            wardNumber = ToleNameComboBox.SelectedItem.Value;
                        }
                        else
                        {
                            if (AreaNumberComboBox.SelectedItem.Text == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया ईकाइ नं छान्नुहोस् ।", false, "AreaNumberComboBox");
                                return;
                            }
                            wardNumber = AreaNumberComboBox.SelectedItem.Value;
                        }
                        // FW=0 tells Page_Load to filter by the chosen location and use the
                        // single-location layout. The else branch sends FW=1 with an empty WN to
                        // get the full list.
                        fullWard = "0";
                    }
                    else { wardNumber = ""; fullWard = "1"; }
                }


                //Genders
                if (GendersComboBox.SelectedItem.Text == "")
                {
                    // No gender chosen gives an empty GID, for which Page_Load adds no gender
                    // clause.
                    genderId = "";
                }
                else { genderId = GendersComboBox.SelectedItem.Value; }
                wardNumberOnly = "0";
           }

            // For example, ward 5 with all genders redirects with
            // ReportType=1&WN=5&GID=&FW=0&WWNO=0.
            Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/WardGenderReport.aspx?ReportType={0}&WN={1}&GID={2}&FW={3}&WWNO={4}",
                                                                ReportTypeComboBox.SelectedItem.Value, wardNumber, genderId, fullWard, wardNumberOnly));
        }

        /// <summary>
        /// Checking "all" clears and disables every location picker, hidden ones included, so no
        /// earlier value is sent. Unchecking re-enables them but does not restore the cleared
        /// values.
        /// </summary>
        protected void ShowAllWardCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllWardCheckBox.Checked)
            {
                WardNumberComboBox.Disabled = true;
                WardNumberComboBox.Clear();
                AreaNumberComboBox.Disabled = true;
                AreaNumberComboBox.Clear();
                ToleNameComboBox.Disabled = true;
                ToleNameComboBox.Clear();
            }
            else
            {
                WardNumberComboBox.Disabled = false;
                AreaNumberComboBox.Disabled = false;
                ToleNameComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Count-only empties and locks the location and gender pickers, and unchecks and locks
        /// "all", matching the empty values ShowReportButton_Click sends in this mode. Unchecking
        /// re-enables everything with "all" left unchecked and the cleared values not restored.
        /// </summary>
        protected void WardWiseNumberOnlyCheckbox_Check(object sender, DirectEventArgs e) 
        {
            if (WardWiseNumberOnlyCheckbox.Checked)
            {
                WardNumberComboBox.Clear();
                AreaNumberComboBox.Clear();
                GendersComboBox.Clear();
                ToleNameComboBox.Clear();
                WardNumberComboBox.Disabled = true;
                AreaNumberComboBox.Disabled = true;
                ToleNameComboBox.Disabled = true;
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = true;
                GendersComboBox.Disabled = true;
            }
            else
            {
                WardNumberComboBox.Disabled = false;
                AreaNumberComboBox.Disabled = false;
                ToleNameComboBox.Disabled = false;
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;
                GendersComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Refills TempMeterReaderWiseWard for this user. For each meter-reading range, it counts
        /// customers per ward whose MeterReadingSN falls between the range's SNFrom and SNTo, then
        /// inserts one row per reader and ward. It returns "1" on success, the SQL message if an
        /// insert fails, or a warning when no ranges exist.
        /// </summary>
        private string PrepareMeterReaderReport()
        {
            // Called before any insert and before the range check, with the same user id that the
            // inserts and Page_Load's SELECT use.
            DatabaseOperationClass.ClearTempTable("TempMeterReaderWiseWard", LoggedUserIdHiddenField.Value.ToString());
            string sqlQuery, readerName, sTart, sTo, wardNo, uCount; 
            sqlQuery = "SELECT * FROM MeterReadingRangeListView ORDER BY MeterReadingRangeListId;";
            using (SqlCommand myCMD = new SqlCommand(sqlQuery))
            {
                using (DataTable myDataTable = DatabaseOperationClass.GetDataTable(myCMD))
                {
                    if (myDataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < myDataTable.Rows.Count; i++)
                        {
                            readerName = myDataTable.Rows[i]["FullName"].ToString();
                            sTart = myDataTable.Rows[i]["SNFrom"].ToString();
                            sTo = myDataTable.Rows[i]["SNTo"].ToString();
                            // BETWEEN is inclusive at both ends, and overlapping ranges count a
                            // customer under each reader. For example, a range of 100 to 199
                            // covering wards 3 and 4 yields two (ward, count) rows for that
                            // reader.
                            sqlQuery = string.Format(@"SELECT DISTINCT WardNumber, COUNT(CustomerId) AS NumberOfCustomers FROM CustomersInfo 
                                                    WHERE MeterReadingSN between {0} and {1}
                                                GROUP BY WardNumber", sTart, sTo);
                            using (SqlCommand myCMD2 = new SqlCommand(sqlQuery))
                            {
                                using (DataTable myDataTable2 = DatabaseOperationClass.GetDataTable(myCMD2))
                                {
                                    // A range with no matching customers adds no rows for that
                                    // reader.
                                    if (myDataTable2.Rows.Count > 0)
                                    {
                                        for (int j = 0; j < myDataTable2.Rows.Count; j++)
                                        {
                                            wardNo = myDataTable2.Rows[j]["WardNumber"].ToString();
                                            uCount = myDataTable2.Rows[j]["NumberOfCustomers"].ToString();

                                            //Insert into temp table
                                            sqlQuery = @"INSERT INTO TempMeterReaderWiseWard(UserSessionId, MeterReaderName, Ward, CustomerNumbers)
                                                        SELECT @UserSessionId, @MeterReaderName, @Ward, @CustomerNumbers;";

                                            // Each ward count is inserted with its own command,
                                            // passing the values as the strings read above.
                                            using (SqlCommand myCMD3 = new SqlCommand(sqlQuery))
                                            {
                                                myCMD3.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                                myCMD3.Parameters.AddWithValue("@MeterReaderName", readerName);
                                                myCMD3.Parameters.AddWithValue("@Ward", wardNo);
                                                myCMD3.Parameters.AddWithValue("@CustomerNumbers", uCount);
                                                try
                                                {
                                                    DatabaseOperationClass.ExecuteNonQuery(myCMD3);
                                                }
                                                catch (SqlException sqlEx)
                                                {
                                                    // The first failing insert ends the whole run and
                                                    // returns the SQL message. Rows already inserted in
                                                    // this run stay in the table.
                                                    return sqlEx.Message;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Returned when the range list is empty. ShowReportButton_Click shows it
                        // as a warning and does not redirect.
                        return "मिटर रिडिङ्ग क्र.सं. सेटिङ्गमा कुनै जानकारी भेटिएन ।";
                    }
                }
            }
            // The caller treats only this exact value as success.
            return "1";
        }
    }
}
