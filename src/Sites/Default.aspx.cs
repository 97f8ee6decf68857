/*
 * Builds the main shell page shown after login: it fills the header with the user's profile, the
 * fiscal year and the server date (Bikram Sambat), shows the "what's new" and news windows when
 * the user's settings call for them, and shows alert badges for fiscal-year end and annual
 * payment. All visible text is chosen by Session["LANG"]: "NP" selects the Devanagari labels and
 * anything else selects English. NotificationCheck combines CheckForFiscalYearEnd and
 * CheckForPaymentStatus into one alert count. CheckForPaymentStatus either calls the vendor
 * verification service or reads the cached RegInfo row, depending on when the PaymentCheck task
 * last ran. The other handlers open child windows, log the user out, or store the news preference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.SecurityLayer;
using System.Data.SqlClient;
using System.Net;
using Newtonsoft.Json.Linq;

namespace IxtaBex.Sites
{
    public partial class Default : BasePageClass
    {
        /// <summary>
        /// Runs only on the first GET. Ext.Net DirectEvents from the menu items and the checkbox
        /// post back, so without the IsPostBack guard the startup windows and the profile query
        /// would run again on every click.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                AppVersion.Html = "v 8.15";
                // The language labels are loaded first so that the later steps (profile, date,
                // window titles) overwrite the placeholders that LoadLangNP or LoadLangEN set.
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    LoadLangNP();
                    LogOutMenuItem.DirectEvents.Click.Before = "showMask()";
                }
                else
                {
                    LoadLangEN();
                    LogOutMenuItem.DirectEvents.Click.Before = "showMaskEN()";
                }
                // Precondition: the login page must have set Session["UserId"] and
                // Session["RoleId"]. If either is missing, ToString throws before anything else
                // loads. Later handlers read the user id back from these hidden fields, not from
                // the session.
                UserIdHiddenField.Value = Session["UserId"].ToString();
                RoleIdHiddenField.Value = Session["RoleId"].ToString();

                if (UserIdHiddenField.Value != null || RoleIdHiddenField.Value != null)
                {
                    // ShowWhatsNew decides per user whether the feature window opens on its own at
                    // startup. If it returns false, the window stays hidden and can still be
                    // opened from WhatsNewMenuItem.
                    if(DataExtractionClass.ShowWhatsNew(UserIdHiddenField.Value.ToString()) == true)
                    {
                        AboutWindow.Icon = Icon.Note;
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            AboutWindow.SetTitle("यस भर्जनमा थप गरीएका सुविधाहरु");
                        }
                        else
                        {
                            AboutWindow.SetTitle("What's New");
                        }
                        // At startup the window loads through AutoLoad.Url. The menu handler loads
                        // the same page through a client-side "load" call with nocache instead.
                        AboutWindow.AutoLoad.Url = "~/Sites/Core/WhatsNew.aspx";
                        AboutWindow.Height = Unit.Pixel(400);
                        AboutWindow.Width = Unit.Pixel(800);
                        AboutWindow.Reload();
                        AboutWindow.Show();
                    }
                    else
                    {
                        AboutWindow.Hide();
                    }

                    // The news window opens only while the user's ShowNews setting allows it. The
                    // checkbox is set to the opposite of that setting, so unchecking it later
                    // re-enables the news (see DontShowCheckBox_Check).
                    if(DataExtractionClass.ShowNews(UserIdHiddenField.Value.ToString()) == true)
                    {
                        NewsWindow.Icon = Icon.Newspaper;
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            NewsWindow.SetTitle("पाठशाला सुचना तथा जानकारीहरु");
                        }
                        else
                        {
                            NewsWindow.SetTitle("पाठशाला Notice & Informations");
                        }
                        // The news content comes from an external portal page loaded into the
                        // window on the client side, with nocache so that each opening fetches it
                        // again.
                        NewsWindow.Call("load", new JRawValue("{ url: 'http://portal.example/News', nocache: true}"));
                        NewsWindow.Height = Unit.Pixel(600);
                        NewsWindow.Width = Unit.Pixel(1000);
                        NewsWindow.Reload();
                        NewsWindow.Show();
                        // Setting Checked here is the initial state only. The database flag
                        // changes only when the user toggles the box and DontShowCheckBox_Check
                        // runs.
                        DontShowCheckBox.Checked = false;
                    }
                    else
                    {
                        NewsWindow.Hide();
                        DontShowCheckBox.Checked = true;
                    }
                    

                    // LoadProfile and LoadDateDues replace the "Guest" and loading-mask
                    // placeholders in the header. The dashboard tab is then pointed at its page.
                    LoadProfile(UserIdHiddenField.Value.ToString());
                    LoadDateDues();
                    HomePanel.AutoLoad.Url = string.Format("~/Sites/Core/Dashboard.aspx");
                }
                else
                {
                    // Error branch: the profile cannot be shown, so the method returns before
                    // NotificationCheck and the header keeps its placeholder text.
                    if (Convert.ToString(Session["LANG"]) == "NP")
                    {
                        MessageBoxClass.ShowErrorMessage("आन्तरीक समस्याले गर्दा प्रोफाईल लोड गर्न सकिएन!", true, "NP");
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("Could not load profile due to internal error!", true, "NP");
                    }
                    return;
                }

                // Runs last so that the alert badge and the payment and fiscal-year menu items
                // reflect the freshly loaded page state.
                NotificationCheck();
            }
        }

        /// <summary>
        /// Logs the user out in a fixed order: leave the shared online-user list, clear the
        /// per-user temp data, mark the user offline, then destroy the session and go to the login
        /// page. The session is cleared last because the earlier steps still need the user id and
        /// login name.
        /// </summary>
        protected void LogOutButton_Click(object sender, DirectEventArgs e)
        {
            string userName;
            List<string> loggedInUsers;

            //## lock current session
            if (Session["UserLoggedIn"].ToString() != string.Empty)
            {
                // The login name is the key stored in the application-wide UsersLoggedIn list, so
                // it has to match the string added at login for Remove to find it.
                userName = Session["UserLoggedIn"].ToString();
                if (userName.Length > 0)
                {
                    //## remove user from global user collection
                    loggedInUsers = (Application["UsersLoggedIn"] as List<string>);
                    if (loggedInUsers != null)
                    {
                        // Locking the list itself serialises this Remove with other code that also
                        // locks the same instance. Remove of a name that is absent just returns
                        // false.
                        lock (loggedInUsers)
                        {
                            loggedInUsers.Remove(userName);
                        }
                    }
                }
            }
            // Deletes this user's rows from the TempBilling working table so that a later session
            // starts without leftover billing data.
            DatabaseOperationClass.ClearTempTable("TempBilling", UserIdHiddenField.Value.ToString());
            // Status 0 marks the user offline. The same call appears before every forced logout in
            // CheckForPaymentStatus.
            SecurityClass.UpdateUserOnlineTimeStatus(UserIdHiddenField.Value.ToString(), 0);

            Session["UserId"] = null;
            Session["RoleId"] = null;
            // Clear empties the session at once, while Abandon ends it after the request. Together
            // they ensure that nothing from the old session can be reused by the next page.
            Session.Clear();
            Session.Abandon();
            // Response.Redirect with one argument ends the current response, so no code after this
            // point runs.
            Response.Redirect("~/Login.aspx");
        }

        /// <summary>
        /// Opens the change-password page in a window and passes the current user id as a load
        /// parameter. The title follows the session language.
        /// </summary>
        protected void ChangePasswordMenuItem_Click(object sender, DirectEventArgs e)
        {
            // The user id from the hidden field is placed into the client-side JavaScript object
            // as a quoted string parameter named UserId.
            ChangePasswordWindow.Call("load", new JRawValue("{ url: '/Sites/Core/ChangePassword.aspx', params: { UserId: '" + UserIdHiddenField.Text + "'}, nocache: true}"));
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                ChangePasswordWindow.SetTitle("पासवर्ड परिवर्तन");
            }
            else
            {
                ChangePasswordWindow.SetTitle("Change Password");
            }
            ChangePasswordWindow.Reload();
            ChangePasswordWindow.Show();
        }

        /// <summary>
        /// Reopens the feature-notes page on demand, using the same size and icon as the automatic
        /// startup window in Page_Load.
        /// </summary>
        protected void WhatsNewMenuItem_Click(object sender, DirectEventArgs e)
        {
            AboutWindow.Icon = Icon.Note;
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                AboutWindow.SetTitle("यस भर्जनमा थप गरीएका सुविधाहरु");
            }
            else
            {
                AboutWindow.SetTitle("What's New");
            }
            // Unlike Page_Load, which sets AutoLoad.Url, this loads the page through a client-side
            // call with nocache so that each opening fetches it fresh.
            AboutWindow.Call("load", new JRawValue("{ url: '/Sites/Core/WhatsNew.aspx', nocache: true}"));
            AboutWindow.Height = Unit.Pixel(400);
            AboutWindow.Width = Unit.Pixel(800);
            AboutWindow.Reload();
            AboutWindow.Show();
        }

        /// <summary>
        /// Opens the news window on demand, whatever the user's ShowNews setting. It does not
        /// change DontShowCheckBox.
        /// </summary>
        protected void IXVOTIANewsMenuItem_Click(object sender, DirectEventArgs e)
        {
            NewsWindow.Icon = Icon.Newspaper;
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                NewsWindow.SetTitle("पाठशाला सुचना तथा जानकारीहरु");
            }
            else
            {
                NewsWindow.SetTitle("पाठशाला Notice & Informations");
            }
            NewsWindow.Call("load", new JRawValue("{ url: 'http://portal.example/News', nocache: true}"));
            NewsWindow.Height = Unit.Pixel(600);
            NewsWindow.Width = Unit.Pixel(1000);
            NewsWindow.Reload();
            NewsWindow.Show();
        }

        /// <summary>
        /// AboutWindow is shared by three pages (feature notes, about and support), so each handler
        /// resets the URL, title, icon and size before showing it.
        /// </summary>
        protected void AboutSoftwareMenuItem_Click(object sender, DirectEventArgs e)
        {
            // The "&reg;" entity in the title below is rendered as markup by the window title.
            AboutWindow.Call("load", new JRawValue("{ url: '/Sites/Core/AboutSoftware.aspx', nocache: true}"));
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                AboutWindow.SetTitle("पाठशाला&reg; जानकारी");
            }
            else
            {
                AboutWindow.SetTitle("About पाठशाला&reg;");
            }
            AboutWindow.Icon = Icon.InformationFrame;
            AboutWindow.Height = Unit.Pixel(205);
            AboutWindow.Width = Unit.Pixel(400);
            AboutWindow.Reload();
            AboutWindow.Show();
        }

        /// <summary>
        /// Reuses AboutWindow for the support form at a 400 by 400 size. All of its previous
        /// content and settings are replaced here.
        /// </summary>
        protected void SupportMenuItem_Click(object sender, DirectEventArgs e)
        {
            AboutWindow.Call("load", new JRawValue("{ url: '/Sites/Core/SupportForm.aspx', nocache: true}"));
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                AboutWindow.SetTitle("सपोर्ट");
            }
            else
            {
                AboutWindow.SetTitle("Support");
            }
            AboutWindow.Icon = Icon.TelephonePrivate;
            AboutWindow.Height = Unit.Pixel(400);
            AboutWindow.Width = Unit.Pixel(400);
            AboutWindow.Reload();
            AboutWindow.Show();
        }

        /// <summary>
        /// Lets the user refresh the payment state on demand by forcing an online check
        /// (checkOnline true) against the current server date.
        /// </summary>
        protected void PaymentInfoMenuItem_Click(object sender, DirectEventArgs e)
        {
            DateTime serverDateAD = DataExtractionClass.GetServerDate();

            // A result of 0 means no payment notice applies (the deadline is more than 45 days
            // away), so the user is thanked. NotificationCheck then recalculates the badge, which
            // can now drop the payment alert.
            if (CheckForPaymentStatus(serverDateAD,true) == 0)
            {
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    MessageBoxClass.ShowInformationMessage("<b>वार्षिक सेवा शुल्क भुक्तानीको लागी धन्यबाद !</b> <br/>\r\n                                                            थप जानकारीको लागि कृपया कार्यालयमा सम्पर्क गर्नु होला ।", false, "");
                }
                else
                {
                    MessageBoxClass.ShowInformationMessage("<b>Thank you for paying annual payment!</b> <br/>\r\n                                                            For more information, please contact our office.", false, "");
                }
                // NotificationCheck runs CheckForPaymentStatus again and chooses online or cached
                // mode from the PaymentCheck task date, so the badge matches the state that was
                // just fetched.
                NotificationCheck();
            }
        }

        /// <summary>
        /// Stores the user's preference for the automatic news window. Checked means "don't show",
        /// which writes ShowNews=0. Unchecked writes ShowNews=1, and Page_Load reads that value
        /// through DataExtractionClass.ShowNews.
        /// </summary>
        protected void DontShowCheckBox_Check(object sender, DirectEventArgs e)
        {
            string qrySQL = string.Empty;
            string serverResponse = string.Empty;
            // Reads the user id from the session, not from the hidden field, so the session must
            // still be alive when the box is toggled.
            string userId = Session["UserId"].ToString();

            if (DontShowCheckBox.Checked == true)
            {
                qrySQL = @"UPDATE Users SET ShowNews=0 WHERE UserId=@UserId;";
            }
            else
            {
                qrySQL = @"UPDATE Users SET ShowNews=1 WHERE UserId=@UserId;";
            }

            using (SqlCommand cmd = new SqlCommand(qrySQL))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    // ExecuteNonQuery here returns a string. Only the exact text "1" counts as
                    // success. Any other text is shown to the user as a friendly error message.
                    serverResponse = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (serverResponse != "1")
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(serverResponse, false, "");
                        return;
                    }
                }
                catch (SqlException sqlErr)
                {
                    MessageBoxClass.ShowErrorMessage(sqlErr.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Fills the header with the fiscal-year name and the server date written in the Bikram
        /// Sambat calendar. The month name and weekday are in the session language, and the weekday
        /// is taken from the AD date.
        /// </summary>
        protected void LoadDateDues()
        {
            string currentFiscalYearText;
            string currentDateText;
            string monthText;
            string dayText;

            int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
            DateTime serverDateAD;
            string serverDateBS;
            int year;
            int month;
            int day;
            string[] ReturnValues = new string[3];

            // The server's date is used, not the web server clock, so every user sees the same
            // date. The time of day is dropped before conversion.
            serverDateAD = DataExtractionClass.GetServerDate();
            serverDateBS = FormProcessingClass.ConvertToNepaliDate(serverDateAD.Date);
            // The converted date is split into at most three parts on '/', parsed as year, month
            // and day. For example, "Y/M/D" becomes the label "<month name of M> D, Y, <weekday>".
            // Any non-numeric part makes Convert.ToInt32 throw.
            ReturnValues = serverDateBS.Split(new char[] { '/' }, 3);
            year = Convert.ToInt32(ReturnValues[0]);
            month = Convert.ToInt32(ReturnValues[1]);
            day = Convert.ToInt32(ReturnValues[2]);

            // In NP mode the month number and the English weekday name are mapped to Devanagari
            // text. In English mode the month gets an English transliteration and the weekday is
            // used as is.
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                currentFiscalYearText = "आ.व.: ";
                currentDateText = "मिति: ";
                monthText = FormProcessingClass.ChangeNepMonthNumberToText(month);
                dayText = FormProcessingClass.ChangeEnglishDayToNepali(serverDateAD.DayOfWeek.ToString());
            }
            else
            {
                currentFiscalYearText = "F.Y.: ";
                currentDateText = "Date: ";
                monthText = FormProcessingClass.ChangeNepMonthNumberToTextEng(month);
                dayText = serverDateAD.DayOfWeek.ToString();
            }

            // A fiscal-year id of 0 means no current fiscal year was found. The label then keeps
            // the loading-mask text set by LoadLangNP or LoadLangEN.
            if (currentFiscalYearId != 0)
            {
                this.FiscalYearLabel.Text = currentFiscalYearText + DataExtractionClass.GetFiscalYearName(currentFiscalYearId.ToString());
            }
            this.ServerDateLabel.Text = currentDateText + monthText + " " + day + ", " + year + ", " + dayText;
        }

        /// <summary>
        /// Loads the logged-in user's row from UsersView and fills the welcome button, the photo
        /// and the profile card. If no row is found, the "Guest" placeholders stay. SQL errors are
        /// shown with their error number and are not rethrown.
        /// </summary>
        protected void LoadProfile(string userId)
        {
            string qrySQL = string.Empty;
            string userName;
            string roleName;
            string contactNumber;
            string emailAddress;
            string photoStorageId = string.Empty;
            qrySQL = @"SELECT * FROM UsersView WHERE UserId=@UserId;";

            using (SqlCommand cmd = new SqlCommand(qrySQL))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        // Only the first row is read. An empty result leaves every label
                        // unchanged.
                        if (dtbl.Rows.Count > 0)
                        {
                            userName = dtbl.Rows[0]["UserName"].ToString();
                            roleName = dtbl.Rows[0]["RoleName"].ToString();
                            contactNumber = dtbl.Rows[0]["ContactNumber"].ToString();
                            emailAddress = dtbl.Rows[0]["EmailAddress"].ToString();
                            photoStorageId = dtbl.Rows[0]["PhotoStorageId"].ToString();
                            // The photo is served by the ImageLoad page using the stored
                            // PhotoStorageId. An empty id still produces a URL, just with an empty
                            // parameter.
                            this.UserImage.ImageUrl = string.Format("~/ApplicationLogic/Utility/ImageLoad.aspx?PhotoStorageId={0}", photoStorageId);
                            if (Convert.ToString(Session["LANG"]) == "NP")
                            {
                                WelcomeButton.Text = string.Format("स्वागतम, {0}", userName);                                
                            }
                            else
                            {
                                WelcomeButton.Text = string.Format("Welcome, {0}", userName);
                            }
                            // The profile card lists name, role, phone and email, one per line.
                            // The values go into HTML as they are, without encoding.
                            ProfileDescLabel.Html = string.Format("<b>{0}</b><br/>{1}<br/>{2}<br/>{3}", userName, roleName, contactNumber, emailAddress);
                        }
                    }
                }
                catch (SqlException sqlErr)
                {
                    // The SQL error number is put before the message, joined by " ~ ", so that
                    // support can identify the failure.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlErr.Number.ToString(), sqlErr.Message), false, "");
                }
            }
        }

        /// <summary>
        /// Returns 1 when a payment notice applies and 0 when it does not; NotificationCheck adds
        /// this to its alert count. With checkOnline set, it asks the vendor service (if internet
        /// is available) and caches the answer in RegInfo. Otherwise it reads the cached RegInfo
        /// row. An unregistered or inactive product ends the session and redirects to login.
        /// Otherwise the days between the server date and the payment deadline choose the menu text
        /// and any warning.
        /// </summary>
        protected int CheckForPaymentStatus(DateTime currentDate, bool checkOnline)
        {
            int returnValue = 0;
            double dayDifference = 0.0;
            bool licenseStatus;
            string paymentCheckDateText;
            // If no branch below sets the deadline (for example on a WebException, an empty
            // RegDate or a FormatException), today's date is used. That gives a difference near 0,
            // which falls into the "due today" branch.
            DateTime paymentDeadline = DateTime.Today;
            string[] regInfo = new string[3];

            // With checkOnline set but no internet, the cached branch below runs, exactly as in
            // the checkOnline false case.
            if (checkOnline == true)
            {
                if (NetworkClass.IsInternetAvailable() == true)
                {
                    regInfo = DataExtractionClass.GetProductDetails();
                    // The product details are a three-element array. An empty first element means
                    // the installation has no registration, so the user is logged out and sent to
                    // login with Type=Unregistered.
                    if (string.IsNullOrWhiteSpace(regInfo[0]) == true)
                    {
                        SecurityClass.UpdateUserOnlineTimeStatus(Session["UserId"].ToString(), 0);
                        Session["UserId"] = null;
                        Session["RoleId"] = null;
                        Session.Clear();
                        Session.Abandon();

                        Response.Redirect("~/Login.aspx?Type=Unregistered");
                    }
                    else
                    {
                        // The verification endpoint comes from the VerifyCustomerUrl app setting.
                        // The four values below are sent as a form-encoded POST body through
                        // UploadValues.
                        string postUrl = System.Configuration.ConfigurationManager.AppSettings["VerifyCustomerUrl"];
                        using (var httpClient = new WebClient())
                        {
                            httpClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                            httpClient.QueryString.Add("SecretKey", "YOUR_SECRET_KEY");
                            httpClient.QueryString.Add("CVI", regInfo[0]);
                            httpClient.QueryString.Add("ProductCode", regInfo[1]);
                            httpClient.QueryString.Add("CustomerId", regInfo[2]);
                            try
                            {
                                // Expects a JSON array whose first element has StatusCode,
                                // ProductStatus (bool) and PaymentDeadline (date). A WebException
                                // from the call is caught below, while a malformed body or missing
                                // keys throw from JArray.Parse or Value<T>.
                                byte[] httpResult = httpClient.UploadValues(postUrl, "POST", httpClient.QueryString);
                                string httpResultText = System.Text.Encoding.UTF8.GetString(httpResult);
                                JArray vendorObject = JArray.Parse(httpResultText);
                                string statusCode = vendorObject[0]["StatusCode"].Value<string>();
                                // Any status other than "200" is treated as unregistered and
                                // forces a logout.
                                if (statusCode == "200")
                                {
                                    licenseStatus = vendorObject[0]["ProductStatus"].Value<bool>();
                                    paymentDeadline = vendorObject[0]["PaymentDeadline"].Value<DateTime>();
                                    // The UPDATE has no WHERE clause, so every RegInfo row gets
                                    // the new encrypted deadline and status. The offline branch
                                    // later decrypts this RegDate and reads the status through
                                    // GetLicenseStatus.
                                    using (SqlCommand regCmd = new SqlCommand(@"UPDATE RegInfo SET RegDate=@RegDate, Status=@Status;"))
                                    {
                                        // The deadline is stored encrypted as a short date string,
                                        // which uses the server's culture. The offline branch
                                        // parses it back with Convert.ToDateTime, so both sides
                                        // depend on the same culture.
                                        regCmd.Parameters.AddWithValue("@RegDate", StringCipher.Encrypt(paymentDeadline.ToShortDateString()));
                                        regCmd.Parameters.AddWithValue("@Status", licenseStatus.ToString());
                                        DatabaseOperationClass.ExecuteNonQuery(regCmd);
                                    }
                                    // Only an active product stamps the PaymentCheck task with
                                    // GETDATE(). NotificationCheck then uses the cached path until
                                    // a full day has passed.
                                    if (licenseStatus == true)
                                    {
                                        DataExtractionClass.ExecuteQuery(string.Format("UPDATE ScheduleTasks SET LastExecuteDate=GETDATE() WHERE TaskName='PaymentCheck';"));
                                    }
                                    else
                                    {
                                        // An inactive product ends the session the same way as
                                        // LogOutButton_Click (offline status, clear, abandon) but
                                        // skips the Application list and temp table cleanup, and
                                        // redirects with Type=Inactive.
                                        SecurityClass.UpdateUserOnlineTimeStatus(Session["UserId"].ToString(), 0);
                                        Session["UserId"] = null;
                                        Session["RoleId"] = null;
                                        Session.Clear();
                                        Session.Abandon();

                                        Response.Redirect("~/Login.aspx?Type=Inactive");
                                    }
                                }
                                else
                                {
                                    // A non-200 status from the vendor means the product is not
                                    // recognised, so the user is logged out with
                                    // Type=Unregistered.
                                    SecurityClass.UpdateUserOnlineTimeStatus(Session["UserId"].ToString(), 0);
                                    Session["UserId"] = null;
                                    Session["RoleId"] = null;
                                    Session.Clear();
                                    Session.Abandon();

                                    Response.Redirect("~/Login.aspx?Type=Unregistered");
                                }
                            }
                            catch (WebException)
                            {
                                
                            }
                        }
                    }
                }
                else
                {
                    // Offline path: the deadline and status come from the RegInfo row that the
                    // last successful online check wrote. A RegDate that fails decryption or
                    // parsing raises FormatException, which is caught and leaves the deadline at
                    // today.
                    try
                    {
                        paymentCheckDateText = DataExtractionClass.ExecuteQuery(@"SELECT RegDate FROM RegInfo;");
                        licenseStatus = DataExtractionClass.GetLicenseStatus();
                        // The task date is stamped only when a cached deadline exists, so a
                        // missing RegDate keeps NotificationCheck trying again on each call.
                        if (paymentCheckDateText != "" && paymentCheckDateText != null)
                        {
                            paymentDeadline = Convert.ToDateTime(StringCipher.Decrypt(paymentCheckDateText));
                            DataExtractionClass.ExecuteQuery(@"UPDATE ScheduleTasks SET LastExecuteDate=GETDATE() WHERE TaskName='PaymentCheck';");
                        }
                        // The stored status is checked even when RegDate is empty, so an inactive
                        // flag alone is enough to force the logout.
                        if (licenseStatus == false)
                        {
                            SecurityClass.UpdateUserOnlineTimeStatus(Session["UserId"].ToString(), 0);
                            Session["UserId"] = null;
                            Session["RoleId"] = null;
                            Session.Clear();
                            Session.Abandon();

                            Response.Redirect("~/Login.aspx?Type=Inactive");
                        }
                    }
                    catch (FormatException)
                    {
                        
                    }
                }
                
            }
            else
            {
                // Identical to the no-internet branch above. NotificationCheck chooses this path
                // when the last payment check ran less than a day ago.
                try
                {
                    paymentCheckDateText = DataExtractionClass.ExecuteQuery(@"SELECT RegDate FROM RegInfo;");
                    licenseStatus = DataExtractionClass.GetLicenseStatus();
                    if (paymentCheckDateText != "" && paymentCheckDateText != null)
                    {
                        paymentDeadline = Convert.ToDateTime(StringCipher.Decrypt(paymentCheckDateText));
                        DataExtractionClass.ExecuteQuery(@"UPDATE ScheduleTasks SET LastExecuteDate=GETDATE() WHERE TaskName='PaymentCheck';");
                    }
                    if (licenseStatus == false)
                    {
                        SecurityClass.UpdateUserOnlineTimeStatus(Session["UserId"].ToString(), 0);
                        Session["UserId"] = null;
                        Session["RoleId"] = null;
                        Session.Clear();
                        Session.Abandon();

                        Response.Redirect("~/Login.aspx?Type=Inactive");
                    }
                }
                catch (FormatException)
                {
                    
                }
            }
            

            // Positive means the deadline has passed and negative means it is still ahead. For
            // example, a deadline of the 10th checked on the 12th gives 2, and on the 8th gives
            // -2.
            dayDifference = currentDate.Subtract(paymentDeadline).TotalDays;
            // Any deadline one or more days in the past shows the payment item and counts as an
            // alert.
            if (dayDifference >= 1)
            {
                returnValue = 1;
                this.PaymentInfoMenuItem.Hidden = false;
                // Exactly one day late gets the "yesterday" wording. Larger values show the
                // deadline date. Both cases also pop up a warning box.
                if (dayDifference == 1)
                {
                    if (Convert.ToString(Session["LANG"]) == "NP")
                    {
                        PaymentInfoMenuItem.Text = "<b>पाठशाला को वार्षिक सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति हिजो थियो ।</b> <br/> \r\n                                                                कृपया समयमै शुल्क भुक्तानी गर्नुहोस् । भुक्तानी जानकारीको लागी यहाँ क्लिक गर्नुहोस् ।";
                        MessageBoxClass.ShowWarningMessage("<b>वार्षिक सेवा शुल्क भुक्तानी सुचना !</b> <br/>\r\n                                                        तपाईको सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति हिजो थियो । कृपया आजै शुल्क भुक्तानी गर्नुहोस् ।", true, "");
                    }
                    else
                    {
                        PaymentInfoMenuItem.Text = "<b>पाठशाला annual payment last date was yesterday.</b> <br/> \r\n                                                                Please pay your annual payment in time. Click here for more info.";
                        MessageBoxClass.ShowWarningMessage("<b>Annual Payment Notice</b> <br/>\r\n                                                        पाठशाला annual payment last date was yesterday. Please pay your annual due amount today.", true, "");
                    }
                }
                else
                {
                    // This branch covers two or more days late. The deadline is printed with
                    // ToShortDateString in the server culture.
                    if (Convert.ToString(Session["LANG"]) == "NP")
                    {
                        PaymentInfoMenuItem.Text = string.Format("<b>पाठशाला को वार्षिक सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति {0} थियो !</b> <br/> \r\n                                                                    कृपया आजै शुल्क भुक्तानी गर्नुहोस् । भुक्तानी जानकारीको लागी यहाँ क्लिक गर्नुहोस् ।", paymentDeadline.ToShortDateString());
                        MessageBoxClass.ShowWarningMessage(string.Format("<b>वार्षिक सेवा शुल्क भुक्तानी सुचना !</b> <br/>\r\n                                                        तपाईको सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति {0} थियो । कृपया आजै शुल्क भुक्तानी गर्नुहोस् ।", paymentDeadline.ToShortDateString()), true, "");
                    }
                    else
                    {
                        PaymentInfoMenuItem.Text = string.Format("<b>पाठशाला annual payment last date was {0}!</b> <br/> \r\n                                                                    Please pay your annual due amount today. Click here for more info.", paymentDeadline.ToShortDateString());
                        MessageBoxClass.ShowWarningMessage(string.Format("<b>Annual Payment Notice</b> <br/>\r\n                                                        पाठशाला annual payment last date was {0}. Please pay your annual due amount today.", paymentDeadline.ToShortDateString()), true, "");
                    }
                }
                
            }
            else
            {
                // The sign is flipped so that the value is the number of days left. For example,
                // -2 becomes 2 days until the deadline.
                dayDifference = dayDifference * -1;
                // The notice appears only within 45 days of the deadline. For example, 46 days
                // left hides the item and returns 0, while 45 shows it.
                if (dayDifference <= 45)
                {
                    returnValue = 1;
                    this.PaymentInfoMenuItem.Hidden = false;
                    // Exactly one day left gets the "tomorrow" wording and no popup. The warning
                    // box appears only when the deadline is today (0).
                    if (dayDifference == 1)
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            PaymentInfoMenuItem.Text = "<b>पाठशाला को वार्षिक सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति भोली हो !</b> <br/> \r\n                                                                कृपया आजै शुल्क भुक्तानी गर्नुहोस् । भुक्तानी जानकारीको लागी यहाँ क्लिक गर्नुहोस् ।";
                        }
                        else
                        {
                            PaymentInfoMenuItem.Text = "<b>पाठशाला annual payment last date is tomorrow!</b> <br/> \r\n                                                                Please pay your annual due amount today. Click here for more info.";
                        }
                    }
                    else if (dayDifference == 0)
                    {
                        // The deadline is today, so both the menu text and a warning popup are
                        // shown.
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            PaymentInfoMenuItem.Text = "<b>पाठशाला को वार्षिक सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति आज हो !</b> <br/> \r\n                                                                कृपया आजै शुल्क भुक्तानी गर्नुहोस् । भुक्तानी जानकारीको लागी यहाँ क्लिक गर्नुहोस् ।";
                            MessageBoxClass.ShowWarningMessage("<b>वार्षिक सेवा शुल्क भुक्तानी सुचना !</b> <br/>\r\n                                                       तपाईको सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति आज हो । कृपया शुल्क भुक्तानी गर्नुहोस् ।", true, "");
                        }
                        else
                        {
                            PaymentInfoMenuItem.Text = "<b>पाठशाला annual payment last date is today !</b> <br/> \r\n                                                                Please pay your annual due amount today. Click here for more info.";
                            MessageBoxClass.ShowWarningMessage("<b>Annual Payment Notice</b> <br/>\r\n                                                       पाठशाला annual payment last date is today. Please pay your annual due amount.", true, "");
                        }
                    }
                    else
                    {
                        // From 2 to 45 days left, only the menu text with the deadline date is
                        // shown, with no popup.
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            PaymentInfoMenuItem.Text = string.Format("<b>पाठशाला को वार्षिक सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति {0} हो !</b> <br/> \r\n                                                                    कृपया समयमै शुल्क भुक्तानी गर्नुहोस् । भुक्तानी जानकारीको लागी यहाँ क्लिक गर्नुहोस् ।", paymentDeadline.ToShortDateString());
                        }
                        else
                        {
                            PaymentInfoMenuItem.Text = string.Format("<b>पाठशाला annual payment last date is {0}.</b> <br/> \r\n                                                                    Please pay your annual due amount in time. Click here for more info.", paymentDeadline.ToShortDateString());
                        }
                    }
                }
                else
                {
                    // The item is hidden and 0 is returned, so the payment alert does not count
                    // toward the badge.
                    this.PaymentInfoMenuItem.Hidden = true;
                    returnValue = 0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Shows the fiscal-year change menu item when the current fiscal year has ended, and
        /// returns 1 to count it as an alert. Only role ids "1" and "4" get this check. Every other
        /// role always gets 0 and the item is left as it is.
        /// </summary>
        protected int CheckForFiscalYearEnd(DateTime currentDateAD)
        {
            if (RoleIdHiddenField.Value.ToString() == "1" || RoleIdHiddenField.Value.ToString() == "4")
            {
                DateTime fiscalYearEndDateAD = DataExtractionClass.GetFiscalYearEndDateAD();
                // Only the date parts are compared, so on the end date itself the year is still
                // current. The alert starts the next day.
                if (currentDateAD.Date > fiscalYearEndDateAD.Date)
                {
                    this.MenuSeparator6.Hidden = false;
                    this.FiscalYearChangeMenuItem.Hidden = false;
                    int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                    if (currentFiscalYearId != 0)
                    {
                        this.FiscalYearLabel.Text = "आ.व.: " + DataExtractionClass.GetFiscalYearName(currentFiscalYearId.ToString());
                    }
                    return 1;
                }
                else
                {
                    this.MenuSeparator6.Hidden = true;
                    this.FiscalYearChangeMenuItem.Hidden = true;
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Recalculates the header alert badge. It hides the badge first, runs the fiscal-year and
        /// payment checks, and shows the badge with their sum (0 to 2) if any applies. It also
        /// decides whether the payment check may call the vendor service or must use the cached
        /// RegInfo row.
        /// </summary>
        protected void NotificationCheck()
        {
            int fiscalYearEndCheck = 0;
            int licenseCheck = 0;
            int sumCheck = 0;

            // The badge is reset to disabled and hidden before the checks, so an earlier count
            // does not stay visible if both checks now return 0.
            AlertButton.Disabled = true;
            this.AlertNotification.Style.Add("visibility", "hidden");

            DateTime serverDateAD = DataExtractionClass.GetServerDate();

            fiscalYearEndCheck = CheckForFiscalYearEnd(serverDateAD);
            // The PaymentCheck task date is the one CheckForPaymentStatus stamps after a
            // successful check. No date means no check has succeeded yet, so the online check
            // runs.
            string lastExecutedTaskDateText = DataExtractionClass.GetLastExecutedTaskDate("PaymentCheck");
            if (lastExecutedTaskDateText == "" || lastExecutedTaskDateText == null)
            {
                licenseCheck = CheckForPaymentStatus(serverDateAD,true);
            }
            else
            {
                // Worked example: if the last run was yesterday at 09:00 and the server now reads
                // 08:00, the difference is about 0.96 days. That is under 1, so the cached path is
                // used; from 09:00 on, the online check runs again.
                DateTime lastExecutedTaskDate = Convert.ToDateTime(lastExecutedTaskDateText);
                double compareLastExecutedDate;
                compareLastExecutedDate = serverDateAD.Subtract(lastExecutedTaskDate).TotalDays;
                if (compareLastExecutedDate >= 1)
                {
                    licenseCheck = CheckForPaymentStatus(serverDateAD, true);
                }
                else
                {
                    licenseCheck = CheckForPaymentStatus(serverDateAD, false);
                }
            }
            


            // Each check returns 0 or 1, so the badge number is the count of active notices. For
            // example, an ended fiscal year plus a due payment shows 2.
            sumCheck = (fiscalYearEndCheck + licenseCheck);
            if (sumCheck != 0)
            {
                AlertButton.Disabled = false;
                this.AlertNumber.Hidden = false;
                AlertNumber.Text = sumCheck.ToString();
                this.AlertNotification.Style.Add("visibility", "visible");
            }
            else
            {
                AlertButton.Disabled = true;
                this.AlertNumber.Text = "";
                this.AlertNotification.Style.Add("visibility", "hidden");
            }
        }

        /// <summary>
        /// DirectEvent handler that runs the same badge recalculation as page load, so the alerts
        /// can refresh without reloading the page.
        /// </summary>
        protected void NotificationScheduleCheck(object sender, DirectEventArgs e)
        {
            this.NotificationCheck();
        }

        /// <summary>
        /// Sets the NP-language labels and loading-mask text. Several of these values are
        /// placeholders that LoadProfile, LoadDateDues and CheckForPaymentStatus replace later.
        /// </summary>
        void LoadLangNP()
        {
            PageTitle.Text = "पाठशाला";
            this.FiscalYearChangeMenuItem.Text = "<b>चालु आर्थिक वर्ष समाप्त भएको छ !</b> <br/> कृपया नयाँ आर्थिक वर्ष थप्न लागी यहाँ क्लिक गर्नुहोस् ।";
            // The "[]" in this text is a placeholder. CheckForPaymentStatus replaces the whole
            // text with the real deadline whenever it shows this item.
            this.PaymentInfoMenuItem.Text = "<b>पाठशाला को वार्षिक सेवा शुल्क भुक्तानी गर्नुपर्ने अन्तिम मिति [] हो ।</b> <br/> कृपया समयमै शुल्क भुक्तानी गर्नुहोस् । भुक्तानी जानकारीको लागी यहाँ क्लिक गर्नुहोस् ।";
            this.FiscalYearLabel.Text = Resources.Lang_NP.LoadingMask;
            this.ServerDateLabel.Text = Resources.Lang_NP.LoadingMask;
            this.WelcomeButton.Text = "स्वागतम, गेस्ट!";
            this.ProfileDescLabel.Html = "जानकारी उपलव्ध छैन!";
            this.ChangePasswordMenuItem.Text = "पासवर्ड परिवर्तन";
            this.WhatsNewMenuItem.Text = "यस भर्जनका नयाँ सुविधाहरु";
            this.IXVOTIANewsMenuItem.Text = "पाठशाला सुचना तथा जानकारीहरु";
            this.AboutSoftwareMenuItem.Text = "पाठशाला&reg; जानकारी";
            this.LogOutMenuItem.Text = "लग आउट";
            this.SupportMenuItem.Text = "सपोर्ट";
            ExplorerPanel.Title = "पाठशाला::मेनु";
            HomePanel.Title = "मुख्य पृष्ठ";
            HomePanel.AutoLoad.MaskMsg = Resources.Lang_NP.LoadingMask;
            ChangePasswordWindow.AutoLoad.MaskMsg = Resources.Lang_NP.LoadingMask;
            AboutWindow.AutoLoad.MaskMsg = Resources.Lang_NP.LoadingMask;
            NewsWindow.Title = "पाठशाला सुचना तथा जानकारीहरु";
            NewsWindow.AutoLoad.MaskMsg = Resources.Lang_NP.LoadingMask;
            DontShowCheckBox.BoxLabel = "यो सुचना नदेखाउने";
        }

        /// <summary>
        /// English counterpart of LoadLangNP. It sets the same controls in the same order, so a
        /// label added to one method needs adding to the other as well.
        /// </summary>
        void LoadLangEN()
        {
            PageTitle.Text = "पाठशाला";
            this.FiscalYearChangeMenuItem.Text = "<b>Current fiscal year is ended!</b> <br/> Please click here to create new fiscal year.";
            this.PaymentInfoMenuItem.Text = "<b>पाठशाला annual payment last date is [].</b> <br/> Please pay your annual payment in time. Click here for more info.";
            this.FiscalYearLabel.Text = Resources.Lang_EN.LoadingMask;
            this.ServerDateLabel.Text = Resources.Lang_EN.LoadingMask;
            this.WelcomeButton.Text = "Welcome, Guest!";
            this.ProfileDescLabel.Html = "Information Not Available";
            this.ChangePasswordMenuItem.Text = "Change Password";
            this.WhatsNewMenuItem.Text = "What's New";
            this.IXVOTIANewsMenuItem.Text = "पाठशाला Notice & Informations";
            this.AboutSoftwareMenuItem.Text = "About पाठशाला&reg;";
            this.LogOutMenuItem.Text = "Log Out";
            this.SupportMenuItem.Text = "Support";
            ExplorerPanel.Title = "पाठशाला::Menu";
            HomePanel.Title = "Dashboard";
            HomePanel.AutoLoad.MaskMsg = Resources.Lang_EN.LoadingMask;
            ChangePasswordWindow.AutoLoad.MaskMsg = Resources.Lang_EN.LoadingMask;
            AboutWindow.AutoLoad.MaskMsg = Resources.Lang_EN.LoadingMask;
            NewsWindow.Title = "पाठशाला Notice & Informations";
            NewsWindow.AutoLoad.MaskMsg = Resources.Lang_EN.LoadingMask;
            DontShowCheckBox.BoxLabel = "Don't show this message";
        }
    }
}
