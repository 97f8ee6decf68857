/*
 * Shows a dashboard with three panels: database details, organization details and the current
 * fiscal year's accounting totals. A Backup button writes a database backup file. On the first
 * request, Page_Load applies the Nepali or English labels and placeholders and then calls
 * LoadFactsFigures to fill the panels. Refresh calls LoadFactsFigures again without re-applying
 * the labels. The backup handler records the backup time in DBBackupDate and then refreshes only
 * the database panel. The label prefixes and messages that the loaders write are Nepali in both
 * languages.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Data.SqlClient;
using Ext.Net;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;


namespace IxtaBex.Sites.Core
{
    public partial class Dashboard : ApplicationLogic.BasePageClass
    {
        #region Page Event

        /// <summary>
        /// Labels, the client mask script that runs before each click's direct event, and the
        /// figures are set on first load only. Any LANG other than "NP", including none, gives
        /// English.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Direct events from Refresh and Backup are postbacks, so labels, mask scripts and the
            // first figures are set only on the initial request.
            if (!this.IsPostBack)
            {
                // Convert.ToString turns a missing session entry into an empty string instead of
                // throwing, so the comparison is safe to make on a new session.
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    LoadLangNP();

                    // Before holds client script that Ext.NET runs in the browser before it posts
                    // the click, so the mask appears while the server works.
                    BackupDatabaseButton.DirectEvents.Click.Before = "backupMask()";
                    RefreshButton.DirectEvents.Click.Before = "showMask2()";
                }
                else
                {
                    LoadLangEN();

                    BackupDatabaseButton.DirectEvents.Click.Before = "backupMaskEN()";
                    RefreshButton.DirectEvents.Click.Before = "showMask2EN()";
                }

                // Runs after the language loader so that any value found in the database replaces
                // the placeholder text just set.
                LoadFactsFigures();
            }
        }
        #endregion Page Event

        #region Method

        /// <summary>
        /// Re-runs all three loaders. Placeholders are not restored first, so a panel whose query
        /// finds nothing keeps the value it showed before.
        /// </summary>
        protected void RefreshButton_Click(object sender, DirectEventArgs e)
        {
            LoadFactsFigures();
            // The confirmation is the same Nepali text whichever language was chosen.
            MessageBoxClass.ShowInformationMessage("नयाँ विवरण तानिएको छ ।");

        }


        protected void BackupDatabaseButton_Click(object sender, DirectEventArgs e)
        {
            // The file name uses the date from GetServerDate. SaveDBBackupDate calls it again
            // later, so the stored time can be slightly later than the time in the file name.
            DateTime currentdate = DataExtractionClass.GetServerDate();
            string date = Convert.ToString(currentdate);
            // DB_NAME() gives the current database name, which becomes the file name prefix, for
            // example "D:\Database Backup\MyDb 5-3-2020 10-15-30 AM.bak".
            string dataV = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
            // ':' and '/' are not allowed in Windows file names. Convert.ToString follows the
            // server culture, so for example "5/3/2020 10:15:30 AM" becomes "5-3-2020 10-15-30
            // AM".
            for (int i = 0; i < date.Length; i++)
            {
                date = date.Replace(":", "-");
                date = date.Replace("/", "-");
            }

            // Tries "D:\Database Backup" first and the root of D: only if that fails. A return of
            // 1 means success. On a double failure the method returns before LoadDatabaseInfo, so
            // the last-backup label is not refreshed.
            if (DatabaseOperationClass.BackupDatabase(
                    string.Format(@"D:\Database Backup\{0} {1}.bak", dataV, date)) == 1)
            {
                // The backup date is recorded only after a successful backup.
                SaveDBBackupDate();
                MessageBoxClass.ShowInformationMessage("डाटावेस व्याकअप सुरक्षित राखीएको छ!");
            }
            else if (DatabaseOperationClass.BackupDatabase(
                    string.Format(@"D:\{0} {1}.bak", dataV, date)) == 1)
            {
                SaveDBBackupDate();
                MessageBoxClass.ShowInformationMessage("डाटावेस व्याकअप सुरक्षित राखीएको छ!");
            }
            else
            {
                // Reached only when both backup paths fail. The message suggests checking that the
                // D: drive and the Database Backup folder exist.
                MessageBoxClass.ShowErrorMessage(string.Format("आन्तरीक सम्याले गर्दा डाटावेस व्याकअप राख्न सकिएन!"+
                 " <br />सम्भव समाधान<br/>१. आफ्नो कम्प्यूटरमा <b>D:</b> ड्राईभ भए/नभएको चेक गर्नुहोस् ।"+
                  " <br/>२. <b>Database Backup</b> फोल्डर भए/नभएको चेक गर्नुहोस् ।"), true);
                return;
            } //if
            
            // Only the database panel is refreshed so that the new last-backup date shows. The
            // organization and financial panels keep their values.
            LoadDatabaseInfo();
        }


        /// <summary>
        /// A SqlException here is shown but not passed on. The caller therefore still shows its
        /// success message and refreshes the database panel.
        /// </summary>
        protected void SaveDBBackupDate()
        {
            DateTime currentServerTime = DataExtractionClass.GetServerDate();

            // DBBackupDate keeps a single row: old rows are deleted before the insert. The stored
            // time is the database server's date from GetServerDate.
            string qry = @"DELETE FROM DBBackupDate; INSERT INTO DBBackupDate(BackupId, BackupDate) SELECT '1', @BackupDate;";

            // The command is created without a connection and handed to
            // DatabaseOperationClass.ExecuteNonQuery to run. The DELETE and the INSERT go as one
            // batch.
            using (SqlCommand cmd = new SqlCommand(qry))
            {
                cmd.Parameters.AddWithValue("@BackupDate", currentServerTime);

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                    return;
                } //catch
            } //using block
        }

        /// <summary>
        /// The loaders run in this order. LoadDatabaseInfo and LoadFinancialInfo catch no
        /// exceptions, so an exception thrown in either one stops the loaders that come after it.
        /// </summary>
        protected void LoadFactsFigures()
        {
            LoadDatabaseInfo();
            LoadOrganizationInformation();
            LoadFinancialInfo();
        }


        /// <summary>
        /// Fills the database name, update version and last-backup date, each from a separate
        /// DataExtractionClass call.
        /// </summary>
        protected void LoadDatabaseInfo()
        {
            DatabaseNameLabel.Text = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
            String dbdate = DataExtractionClass.GetLastBackupDate();

            DBUpdateVerLabel.Text = DataExtractionClass.GetDBUpdateVersion();
            // An empty string means no backup has been recorded. Otherwise the date is parsed with
            // the current culture.
            if (dbdate == "")
            {
                LastDatabaseBackupDateLabel.Text = "अहिले सम्म छैन ।";
            }
            else
            {
                // Parsing and the long-date form both follow the current culture, so the stored
                // text must be readable in that culture or Convert.ToDateTime throws
                // FormatException.
                DateTime date = Convert.ToDateTime(dbdate);
                LastDatabaseBackupDateLabel.Text = date.ToLongDateString();
            }
        }

        /// <summary>
        /// Only the first OrganizationInfo row is shown. With no rows, the labels keep whatever
        /// text they already held, which on first load is the language placeholder.
        /// </summary>
        protected void LoadOrganizationInformation()
        {
            Boolean onlineBackupStatus;
            string organogInfoID = String.Empty;

            // Columns are read by name below, so a renamed or missing column throws
            // ArgumentException, which the SqlException catch does not handle.
            String qry1 = @"SELECT * FROM OrganizationInfo;";

            using (SqlCommand cmd = new SqlCommand(qry1))
            {
                try
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            OrgNameLabel.Text = dt.Rows[0]["OrganizationName"].ToString();
                            AddressLabel.Text = dt.Rows[0]["OrganizationAddress"].ToString();
                            EstdDateLabel.Text = "स्थापना साल: "+ dt.Rows[0]["EstablishedDate"].ToString();
                            RegistrationNumberLabel.Text = "दर्ता नं.: " + dt.Rows[0]["RegistrationNumber"].ToString();
                            PANNumberLabel.Text = "पान नं.: " + dt.Rows[0]["PANNumber"].ToString();
                            ContactNumberLabel.Text = "सम्पर्क नं.: " + dt.Rows[0]["ContactNumber"].ToString();
                            FaxNumberLabel.Text = "फ्याक्स नं.: " + dt.Rows[0]["FaxNumber"].ToString();
                            EmailLabel.Text = "ईमेल: " + dt.Rows[0]["EmailAddress"].ToString();
                            URLLabel.Text = "व्यबसाईट: " + dt.Rows[0]["URL"].ToString();
                            TitleLabel.Text = dt.Rows[0]["Title"].ToString();
                            organogInfoID = dt.Rows[0]["OrganizationInfoId"].ToString();
                            // A NULL OnlineBackupStatus makes Convert.ToBoolean throw
                            // InvalidCastException, which is not caught here.
                            onlineBackupStatus = Convert.ToBoolean(dt.Rows[0]["OnlineBackupStatus"]);

                            // OrganizationInfoId is passed to ImageLoad.aspx as PhotoStorageId, so
                            // the browser fetches the logo in a separate request.
                            LogoImage.ImageUrl = 
                                "~/ApplicationLogic/Utility/ImageLoad.aspx?PhotoType=OrgLogo&PhotoStorageId=" + organogInfoID;
                            // ApplicationPath loses its trailing slash, so an application at the
                            // site root ("/") shows only host and port, such as "server:8080".
                            ServerLinkLabel.Text = "सर्भर लिङ्क सेटअप: " + Request.Url.Authority + Request.ApplicationPath.TrimEnd('/');

                            // Online shows green with a start icon. Offline shows red with a stop
                            // icon and also adds the blink_me CSS class.
                            if (onlineBackupStatus == true)
                            {
                                OnlineBackupStatusLabel.Text = "अनलाईन";
                                OnlineBackupStatusLabel.Icon = Icon.ServerStart;
                                OnlineBackupStatusLabel.StyleSpec = "color:green; font-size:larger;";
                            }
                            else
                            {
                                OnlineBackupStatusLabel.Text = "अफलाईन";
                                OnlineBackupStatusLabel.Icon = Icon.ServerStop;
                                OnlineBackupStatusLabel.StyleSpec = "color:red; font-size:larger;";
                                OnlineBackupStatusLabel.Cls = "blink_me";
                            } //if
                        }
                    } //datatable using block
                }
                catch (SqlException ex)
                {
                    // If GetDataTable fails, none of the labels above has been assigned, so they
                    // all keep their earlier text.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                    return;
                } //catch
            } //Sql Command using block
        }

        protected void LoadFinancialInfo()
        {
            // GetCurrentFiscalYearId returns an int, so the queries below put only digits into the
            // formatted SQL text.
            int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
            DateTime loggedServerDateTime = DataExtractionClass.GetServerDate();

            // A fiscal year id of 0 means none was found. The opening balance labels then keep
            // their earlier text, and only the three income labels are replaced.
            if (fiscalYearId != 0)
            {
                // MasterAccountHeadId 1 feeds the assets opening balance and 2 feeds the
                // liabilities opening balance, both limited to the current fiscal year.
                double AssetsOB = Convert.ToDouble(DataExtractionClass.ExecuteQuery
                    (String.Format("SELECT SUM(OpeningBalance) FROM AccountHeadOBView WHERE MasterAccountHeadId='1' AND FiscalYearId='{0}';",
                    fiscalYearId)));
                
                // Each total is one scalar query, so four separate round trips are made for the
                // four figures.
                double LiabilitiesOB = Convert.ToDouble(DataExtractionClass.ExecuteQuery
                    (String.Format("SELECT SUM(OpeningBalance) FROM AccountHeadOBView WHERE MasterAccountHeadId='2' AND FiscalYearId='{0}';",
                    fiscalYearId)));

                // Income is the sum of CreditAmount and expense the sum of DebitAmount in
                // IncomeStatementView for the same fiscal year, and the profit or loss below
                // compares the two.
                double totalIncome = Convert.ToDouble(DataExtractionClass.ExecuteQuery
                    (string.Format("SELECT SUM(CreditAmount) FROM IncomeStatementView WHERE FiscalYearId='{0}';", fiscalYearId)));

                double totalExp = Convert.ToDouble(DataExtractionClass.ExecuteQuery
                    (string.Format("SELECT SUM(DebitAmount) FROM IncomeStatementView WHERE FiscalYearId='{0}';", fiscalYearId)));

                // "#,##0.##" groups thousands and shows at most two decimals. For example,
                // 1234567.5 gives "1,234,567.5" and 0 gives "0". The separators follow the current
                // culture.
                TotalIncomeLabel.Text = totalIncome.ToString("#,##0.##");
                TotalExpLabel.Text = totalExp.ToString("#,##0.##");
                AssetsOBLabel.Text = AssetsOB.ToString("#,##0.##");
                LiabilitiesOBLabel.Text = LiabilitiesOB.ToString("#,##0.##");

                // A surplus is shown in green and a deficit in red. In both cases the text is the
                // positive difference, with the field label naming which one it is. Equal totals
                // show 0.
                if (totalIncome > totalExp)
                {
                    // These field labels are Nepali in both languages, and they replace the
                    // placeholder set by LoadLangNP or LoadLangEN.
                    ProfitLossLabel.FieldLabel = "संचालन बचत";
                    ProfitLossLabel.Text = (totalIncome - totalExp).ToString("#,##0.##");
                    ProfitLossLabel.StyleSpec = "color:Green;";
                }
                else if (totalIncome < totalExp)
                {
                    ProfitLossLabel.FieldLabel = "संचालन घाटा";
                    ProfitLossLabel.Text = (totalExp - totalIncome).ToString("#,##0.##");
                    ProfitLossLabel.StyleSpec = "color:Red;";
                }
                else
                {
                    ProfitLossLabel.FieldLabel = "बराबर";
                    ProfitLossLabel.Text = (totalIncome - totalExp).ToString("#,##0.##");
                }
            }
            else
            {
                // The "fiscal year information not found" text is Nepali in both languages.
                TotalIncomeLabel.Text = "आर्थिक वर्षको जानकारी भेटिएन ।";
                TotalExpLabel.Text = "आर्थिक वर्षको जानकारी भेटिएन ।";
                ProfitLossLabel.Text = "आर्थिक वर्षको जानकारी भेटिएन ।";
            }
        }

        /// <summary>
        /// Sets panel titles, field labels and placeholder texts. It covers the same set of
        /// controls as LoadLangEN, so adding a control to one needs the same change in the other.
        /// </summary>
        private void LoadLangNP() 
        {
            FactsPanel.Title = "विविध विवरण";
            RefreshButton.Text = "विवरण रिर्फेस";
            FinancialFieldSet.Title = "लेखा जानकारी";
            AssetsOBLabel.FieldLabel = "सम्पत्ति अल्या रकम";
            LiabilitiesOBLabel.FieldLabel = "दायित्व अल्या रकम";
            TotalIncomeLabel.FieldLabel = "जम्मा आम्दानी";
            TotalExpLabel.FieldLabel = "जम्मा खर्च";
            // This placeholder label is replaced in LoadFinancialInfo once a fiscal year is found.
            ProfitLossLabel.FieldLabel = "जम्मा आम्दानी";
            NoteLabel.FieldLabel = "नोट";
            NoteLabel.Html = "<i>आम्दानी/खर्च थाहा पाउन भौचर दाखिला गर्नुहोस्!</i>";
            DatabaseInfoPanel.Title = "डाटावेस जानकारी";
            OnlineBackupStatusLabel.FieldLabel = "क्लाउड व्याकअप";
            // Stays as Offline until LoadOrganizationInformation finds an OrganizationInfo row and
            // sets the real status.
            OnlineBackupStatusLabel.Text = "अफलाईन";
            DatabaseNameLabel.FieldLabel = "डाटावेस";
            // Placeholders come from the Lang_NP resources and are replaced only where a loader
            // finds data.
            DatabaseNameLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            LastDatabaseBackupDateLabel.FieldLabel = "अन्तिम व्याकअप";
            LastDatabaseBackupDateLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            BackupDatabaseButton.Text = "व्याकअप लिनुहोस्";
            DBUpdateVerLabel.FieldLabel = "अपडेट भर्जन";
            DBUpdateVerLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            OrganizationInfoPanel.Title = "स\u200Dंस्थाको जानकारी";
            TitleLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            OrgNameLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            AddressLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            EstdDateLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            RegistrationNumberLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            PANNumberLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            ContactNumberLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            FaxNumberLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            EmailLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            URLLabel.Text = Resources.Lang_NP.InformationNotAvailable;
            ServerLinkLabel.Text = Resources.Lang_NP.InformationNotAvailable;
        }

        /// <summary>
        /// The English version of LoadLangNP. Its placeholders come from the Lang_EN resources.
        /// </summary>
        private void LoadLangEN() 
        {
            FactsPanel.Title = "Information";
            RefreshButton.Text = "Refresh";
            FinancialFieldSet.Title = "Accounts Info.";
            AssetsOBLabel.FieldLabel = "Assets OB";
            LiabilitiesOBLabel.FieldLabel = "Liabilities OB";
            TotalIncomeLabel.FieldLabel = "Total Income";
            TotalExpLabel.FieldLabel = "Total Expenses";
            // When a fiscal year is found, LoadFinancialInfo replaces this label with a Nepali
            // one, as it does in the Nepali branch.
            ProfitLossLabel.FieldLabel = "Total Income";
            NoteLabel.FieldLabel = "Note";
            NoteLabel.Html = "<i>Please enter voucher to know income/expenses!</i>";
            DatabaseInfoPanel.Title = "Database Info.";
            OnlineBackupStatusLabel.FieldLabel = "Cloud Backup";
            // The English default is Offline until the organization row supplies the real status.
            // LoadOrganizationInformation then writes the status text in Nepali.
            OnlineBackupStatusLabel.Text = "Offline";
            DatabaseNameLabel.FieldLabel = "Database";
            DatabaseNameLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            LastDatabaseBackupDateLabel.FieldLabel = "Last Backup";
            LastDatabaseBackupDateLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            BackupDatabaseButton.Text = "Create Backup";
            DBUpdateVerLabel.FieldLabel = "DB Update Version";
            DBUpdateVerLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            OrganizationInfoPanel.Title = "Organization Info.";
            TitleLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            OrgNameLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            AddressLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            EstdDateLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            RegistrationNumberLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            PANNumberLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            ContactNumberLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            FaxNumberLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            EmailLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            URLLabel.Text = Resources.Lang_EN.InformationNotAvailable;
            ServerLinkLabel.Text = Resources.Lang_EN.InformationNotAvailable;
        }

        #endregion Method
    }
}
