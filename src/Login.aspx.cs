/*
 * Runs the login page: each load shows any notice named by the Type query value and then, if the
 * database answers, clears the user and role ids from session. It then checks the stored license
 * against one computed from the current CVI, applies any pending numbered SQL update scripts, and
 * loads the chosen language into the page. The login button hashes the password, looks the user
 * up, and refuses disabled accounts and accounts already marked online. On success it stores the
 * ids in session, marks the user online and moves to the default site page. The session key
 * UserLoggedIn set here is what the logout page reads to mark the user offline again. Every
 * message is chosen by the language in session: English unless it is NP.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.SecurityLayer;

namespace IxtaBex
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Page_Load runs on every request, including the postback of the login button, so the
        /// notice, the session reset, the license check and the update check all happen before
        /// LoginButton_Click runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            CompanyInfoLabel.Text = "© Sample Vendor | 2079";

            //Alert message for relogin
            string ReloginMessage = Context.Request.QueryString["Type"];
            // Type names a notice passed in the query string by the page that sent the user here;
            // an absent value shows nothing, and a value other than the five handled below is
            // ignored as well.
            if(ReloginMessage!=null)
                {
                    if (ReloginMessage == "Relogin")
                    {
                        // On a first request the language is not yet in session, so
                        // Convert.ToString of null gives an empty string and the English text is
                        // shown; the language pack is only stored further down in this method.
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            MessageBoxClass.ShowWarningMessage(
                                "<b>सुरक्षाको कारणले गर्दा तपाईलाई लग आउट गरिएको छ ।</b> <br /> " +
                                "कृपया पुनः प्रवेश गर्नुहोस् ।<br/> ", true, ""
                            );
                        }
                        else
                        {
                            MessageBoxClass.ShowWarningMessage(
                                "<b>You have been logged out due to security reasons.</b> <br /> " +
                                "Please relogin to continue.<br/> ", true, ""
                            );
                        }
                    }
                    else if (ReloginMessage == "RegSuccess")
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            MessageBoxClass.ShowInformationMessage("धन्यबाद तपाईको लाईसेन्स दर्ता गरीएको छ ।", false, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowInformationMessage("Your license is registered!", false, "");
                        }
                    }
                    else if (ReloginMessage == "Unregistered")
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो सफ्टवेयर दर्ता गरीएको छैन ।</b> ", true, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowWarningMessage("<b>Sorry, this software is not registered!</b> ", true, "");
                        }
                    }
                    else if (ReloginMessage == "Inactive")
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो सफ्टवेयरको दर्ता तथा लाईसेन्स निष्क्रिय गरीएको छ ।</b> ", true, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowWarningMessage("<b>Sorry, this software is disabled!</b> ", true, "");
                        }
                    }
                    else if (ReloginMessage == "UserRegistered")
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            MessageBoxClass.ShowInformationMessage("सपोर्टको लागी पासवर्ड तपाईको ईमेल ठेगानामा पठाएको छ ।", false, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowInformationMessage("Password is send to your registered email address!", false, "");
                        }
                    }
                }
            
            //Code block for database connection
            if (DatabaseOperationClass.DatabaseConnectionStatus())
            {
                // Clearing these ids on every load drops the current identity from session as soon
                // as the login page is opened, before any new login; UserLoggedIn is left as it
                // is.
                Session["UserId"] = null;
                Session["RoleId"] = null;

                //Check for the genuine license
                CheckGenuineLicense();

                //Check database update
                if (DatabaseOperationClass.IsLockedForUpdate())
                {
                    // While the database is locked for update, only the processing message is
                    // shown and no update script is started from this request.
                    if (Convert.ToString(Session["LANG"]) == "NP")
                    {
                        MessageBoxClass.ShowProcessingMessage("पाठशाला सफ्टवेयर अपडेट हुँदैछ, कृपया प्रतिक्षा गर्नुहोस् वा पुन: सफ्टवेयर खोल्नुहोस्...");
                    }
                    else
                    {
                        MessageBoxClass.ShowProcessingMessage("पाठशाला software is updating, please wait or relogin to continue...");
                    }
                }
                else
                {
                    // Updates run only when the database is not locked; in either case the page
                    // goes on to load its language below.
                    CheckDBUpdate();
                }
                

                //Load language
                string LANG = DatabaseOperationClass.GetLangPack();
                // ASP.NET session keys are matched without regard to case, so the value stored
                // under Lang is the one read back as LANG here and in every other language check
                // on this page.
                Session["Lang"] = LANG;
                
                if(Convert.ToString(Session["LANG"]) == "NP")
                {
                    LoadLangNP();

                    // showMask and showMaskEN are client-side functions run when the button is
                    // clicked, before it posts back; the choice follows the same language test as
                    // the page texts.
                    LoginButton.OnClientClick = "showMask();";
                }
                else
                {
                    LoadLangEN();

                    LoginButton.OnClientClick = "showMaskEN();";
                }
            }
        }

        //Login button event handler
        protected void LoginButton_Click(object sender, EventArgs e)
        {
            // The connection is tested again on click because Page_Load only skips its database
            // work when the connection fails; it does not stop the postback from reaching this
            // handler.
            if (!DatabaseOperationClass.DatabaseConnectionStatus())
            {
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    MessageBoxClass.ShowErrorMessage("<b>डाटावेस सम्पर्क त्रुटि!</b> <br/> पाठशाला को डाटावेसमा सम्पर्क गर्नसकिएन.", false, "NP");
                }
                else
                {
                    MessageBoxClass.ShowErrorMessage("<b>Database Connection Error!</b>", false, "NP");
                }
            }
            else if (UserName.Value == "")
            {
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया उपयोगकर्ताको नाम हाल्नुहोस् ।",false,"");
                }
                else
                {
                    MessageBoxClass.ShowWarningMessage("Please enter username!",false,"");
                }
            }
            else if (Password.Value == "")
            {
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया पासवर्ड हाल्नुहोस् ।",false, "");
                }
                else
                {
                    MessageBoxClass.ShowWarningMessage("Please enter password!",false, "");
                }
            }
            else
            {
                // Only the hash is sent to the database, so the Password column must hold values
                // produced by the same GetMd5Sum; an empty password never gets here because of the
                // check above.
                string UserPassword = SecurityClass.GetMd5Sum(Password.Value);

                Boolean userStatus;
                string userId, roleId;

                // The first statement clears a stale online flag: when the matching user's
                // LastActivity is more than two minute boundaries old, IsOnline becomes 0, so a
                // session that ended without logging out does not block this login. For example,
                // LastActivity 10:00:30 and now 10:03:10 give DATEDIFF 3 and the flag is cleared,
                // while 10:02:50 gives 2 and the flag stays. The SELECT then returns the ids and
                // status for the same credentials.
                string verifyUser =
                    "UPDATE Users SET IsOnline=0 WHERE DATEDIFF(minute, LastActivity, GETDATE()) > 2\n" +
                            "AND UserName=@UserName AND Password=@Password;\n" +
                        "SELECT UserId, RoleId, Status \n" +
                            "FROM Users \n" +
                        "WHERE UserName=@UserName AND Password=@Password;";
                // The command is built without a connection and handed whole to GetDataTable.
                SqlCommand verifyUSR = new SqlCommand(verifyUser);

                try
                {
                    // The user name and hash go in as parameters rather than into the SQL text,
                    // and the same two parameters serve both statements.
                    verifyUSR.Parameters.AddWithValue("@UserName", UserName.Value);
                    verifyUSR.Parameters.AddWithValue("@Password", UserPassword);
                    try
                    {
                        // Only the first returned row is read, so if several users share the same
                        // name and hash, that first row decides the login.
                        using (DataTable usrResults = DatabaseOperationClass.GetDataTable(verifyUSR))
                        {
                            if (usrResults.Rows.Count > 0)
                            {
                                roleId = Convert.ToString(usrResults.Rows[0]["RoleId"]);
                                userId = Convert.ToString(usrResults.Rows[0]["UserId"]);
                                // A false Status stops the login before any session value or
                                // online flag is changed.
                                userStatus = Convert.ToBoolean(usrResults.Rows[0]["Status"]);

                                if (!userStatus)
                                {
                                    if (Convert.ToString(Session["LANG"]) == "NP")
                                    {
                                        MessageBoxClass.ShowWarningMessage("<b>यस उपयोगकर्तालाई निष्क्रिय गरिएको छ!</b> </br> कृपया आफ्नो व्यवस्थापकलाई सम्पर्क गर्नुहोस् ।",false, "");
                                    }
                                    else
                                    {
                                        MessageBoxClass.ShowWarningMessage("<b>This user account is disabled!</b> </br> Please contact your system admin.", false, "");
                                    }
                                    return;
                                }

                                //Check if user with that username is already logged in
                                if (IsUserAlreadyLoggedIn(userId))
                                {
                                    if (Convert.ToString(Session["LANG"]) == "NP")
                                    {
                                        MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला, यस उपयोगकर्ताको नाम बाट पहिलेनै सिस्टम खोलीसकेको छ ।</b> </br> <br/>\n" +
                                                                               "कृपया आफ्नो व्यवस्थापकलाई सम्पर्क गर्नुहोस् ।",false, "");
                                    }
                                    else
                                    {
                                        MessageBoxClass.ShowWarningMessage("<b>Sorry, software is already opened from this account name!</b> </br> <br/>\n" +
                                                                               "Please contact your system admin.",false, "");
                                    }
                                    return;
                                }

                                // Reaching here means the account is enabled and not marked
                                // online; IsUserAlreadyLoggedIn has already stored UserLoggedIn,
                                // and it is set again below with the same id.
                                Session["UserId"] = userId;
                                Session["RoleId"] = roleId;

                                Session["UserLoggedIn"] = userId;
                                // Marking the user online with 1 makes a second login with this
                                // account fail the online check until the logout page sets it back
                                // to 0, or until the flag goes stale and the UPDATE above clears
                                // it.
                                SecurityClass.UpdateUserOnlineTimeStatus(userId, 1);

                                // Response.Redirect with one argument ends the response, so
                                // nothing after it runs; the finally block still disposes the
                                // command.
                                Response.Redirect("~/Sites/Default.aspx");
                                
                            }
                            else
                            {
                                if (Convert.ToString(Session["LANG"]) == "NP")
                                {
                                    MessageBoxClass.ShowWarningMessage("<b>उपयोगकर्ताको नाम वा पासवर्ड मिलेन!</b> </br> \n" +
                                                                    "कृपया पुनः प्रयास गर्नुहोस्।<br/>",false,"");

                                }
                                else
                                {
                                    MessageBoxClass.ShowWarningMessage("<b>Sorry, username or password is incorrect!</b><br/>", false,"");
                                }
                                return;
                            }
                        }
                    }
                    catch (SqlException sex)
                    {
                        // Only SqlException is caught: its error number and message are joined as
                        // number ~ message and shown. Other exceptions pass on, and the finally
                        // block disposes the command either way.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(
                            String.Format("{0} ~ {1}", sex.Number.ToString(), sex.Message),false, "");
                    }
                }
                finally
                {
                    verifyUSR.Dispose();
                }
            }
        }

        //Method to check if user is already logged
        protected bool IsUserAlreadyLoggedIn(string userId)
        {
            // This check runs after the login query has already cleared a stale flag, so only a
            // user whose LastActivity crossed at most two minute boundaries still counts as logged
            // in.
            if (SecurityClass.IsUserStatusOnline(userId))
            {
                return true;
            }
            else
            {
                // When the user is not online, the id is stored as UserLoggedIn here as a side
                // effect of the check, and the logout page later reads that key.
                Session["UserLoggedIn"] = userId;
                return false;
            }

        }

        #region "Software issues"

        //Method to check if the license installed is genuine
        protected void CheckGenuineLicense()
        {
            string CVIInfo, licenseKey, RegCVI, LicenseType, RegStatus;
            // Only the first row of RegInfo is used; an empty table sends the user to registration
            // with Type=Blank.
            string getRegInfoQuery = "SELECT * FROM RegInfo;";
            SqlCommand getReg = new SqlCommand(getRegInfoQuery);
            try
            {
                using (DataTable dtblReg = DatabaseOperationClass.GetDataTable(getReg))
                {
                    if(dtblReg.Rows.Count> 0)
                    {
                        RegCVI = dtblReg.Rows[0]["CVI"].ToString();
                        licenseKey = dtblReg.Rows[0]["LicenseKey"].ToString();
                        LicenseType = dtblReg.Rows[0]["Type"].ToString();
                        RegStatus = dtblReg.Rows[0]["Status"].ToString();

                        //Load the client current CVI
                        CVIInfo = LicenseGenerator.GenerateCVI.CreateCVI("LICENSE_SECRET_KEY");

                        // A CVI of blank is treated as a failure to obtain it: the error is shown
                        // and the method returns without comparing the license, so no redirect
                        // happens and the page goes on loading.
                        if (CVIInfo == "blank")
                        {
                            if (Convert.ToString(Session["LANG"]) == "NP")
                            {
                                MessageBoxClass.ShowErrorMessage("<b>तपाईको CVI पुष्टि गर्न सकिएन । </b> " +
                                    "<br/>कृपया तल उल्लेखीत समाधान प्रयोग गर्नुहोस्: <br/> " +
                                "१. तपाईको सर्भर कम्प्युटरको Network/LAN Card चालु छ वा छैन जाच्नुहोस् ।\n" +
                                "२. सर्भर कम्प्युटरमा धेरै Network/LAN Card प्रयोग गर्नुभएको छ भने कुनै एउटालाई मात्र सक्रिय गर्नुहोस् ।" +
                                " <br/>",true, "NP");
                            }
                            else
                            {
                                MessageBoxClass.ShowErrorMessage("<b>Unable to verify your CVI !</b> " +
                                "<br/>",true, "NP");
                            }
                            return;
                        }

                        //Identify the license
                        string genuineLicense = LicenseGenerator.GenerateLicense.GetLicense(
                                                    CVIInfo, LicenseType, "LICENSE_SECRET_KEY");

                        // The stored key must equal the key generated from the current CVI and the
                        // stored license type; any difference redirects to registration with
                        // Type=LicenseIssue and ends this response.
                        if (licenseKey!= genuineLicense)
                        {
                            Response.Redirect("~/Sites/Core/SoftwareRegistration.aspx?Type=LicenseIssue");
                        }
                    }
                    else
                    {
                        // No RegInfo row at all means nothing is registered yet.
                        Response.Redirect("~/Sites/Core/SoftwareRegistration.aspx?Type=Blank");
                    }
                }
            }
            finally
            {
                getReg.Dispose();
            }
        }
        #endregion

        #region "Database updation"

        //Method to check for software update
        protected void CheckDBUpdate()
        {
            string informationMessage;
            //Check database update
            string basePath = Server.MapPath("~/Resources/Scripts/Queries/");

            //Get current DB Version
            float dbLatestVersion = float.Parse(DataExtractionClass.GetDBUpdateVersion());
            // version is the script number looked for first: a database at 41 looks for IXVOTIA
            // 42.sql in the Queries folder. float.Parse throws if GetDBUpdateVersion returns text
            // that is not a number.
            float version = dbLatestVersion + 1;

            //Software compatibility check
            if (dbLatestVersion < 40)
            {
                // Below version 40 no script is run at all; automatic updating starts only from a
                // database at 40 or above.
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    MessageBoxClass.ShowWarningMessage("<b>डाटावेसको भर्जन ४० भन्दा कमको भेटियो । </b> " +
                                                            "<br/>कृपया पहिले ४० भर्जन सम्मको डाटावेस अपडेट गर्नुहोस् ।",false,"");
                }
                else
                {
                    MessageBoxClass.ShowWarningMessage("<b>Database version less than 40 detected ! </b> " +
                                                            "<br/>Please update the database version upto 40 manually.", false, "");
                }

            }

            //We will continue to check until the file name with particular version is found
            //File name format = "IXVOTIA 41.sql"
            else if (System.IO.File.Exists(basePath + "IXVOTIA " + version + ".sql"))
            {
                //File with new version found. Reason to update
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    MessageBoxClass.ShowProcessingMessage("पाठशाला सफ्टवेयर अपडेट हुँदैछ, कृपया प्रतिक्षा गर्नुहोस्...");
                }
                else
                {
                    MessageBoxClass.ShowProcessingMessage("Updating पाठशाला software, please wait...");
                }

                //Loop to process continuous update
                string UpdateFileName;
                // Each pass runs one script and raises both numbers by one, so 41 and 42 become 42
                // and 43 and the next pass looks for IXVOTIA 43.sql. The two breaks end the loop:
                // one with the updated message at the first missing number, the other with the
                // error at the first script that fails.
                do
                {
                    //Create numbered file name as per format
                    UpdateFileName = CreateNumberedFilename(basePath, version);

                    // Check if corresponding file with the specific version number exists,
                    // Only then continue with further process
                    if (!System.IO.File.Exists(UpdateFileName))
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            informationMessage = "पाठशाला सफ्टवेयर अपडेट भएको छ ।";
                        }
                        else
                        {
                            informationMessage = "पाठशाला software is updated!";
                        }
                        MessageBoxClass.ShowInformationMessage(informationMessage,false,"");
                        break;
                    }

                    //Create queries from  array and execute them
                    informationMessage = UpdateClass.ExecuteQuery(UpdateFileName, dbLatestVersion);

                    //Increment dbVersion to check for another update file
                    dbLatestVersion+=1;
                    version+=1;

                    if (informationMessage != "OK")
                    {
                        if (Convert.ToString(Session["LANG"]) == "NP")
                        {
                            informationMessage = "सफ्टवेयर अपडेट गर्दा समस्या आएको छ ।";
                        }
                        else
                        {
                            informationMessage = "Error occured while updating software!";
                        }
                        // After a failed script the credential fields are emptied and disabled, so
                        // this rendering of the page cannot be used to log in against a database
                        // where earlier scripts of this loop have already run.
                        UserName.Disabled = true;
                        Password.Disabled = true;
                        UserName.Value = string.Empty;
                        Password.Value = string.Empty;
                        MessageBoxClass.ShowErrorMessage(informationMessage, true, "NP");
                        break;
                    }
                 } while (System.IO.File.Exists(UpdateFileName));
            }

            //All new files are found and updated if no new update files found
        }

        //Utility method to parse file name with numbers as per the format
        string CreateNumberedFilename(string filename, float number)
        {
            string extension = ".sql";
            // With basePath ending in a slash and number 42, this gives basePath followed by
            // IXVOTIA 42.sql; a whole-number float prints without decimals, so the name matches
            // the file format.
            return string.Format("{0}IXVOTIA {1}{2}", filename, number, extension);
        }
        #endregion

        /*
         * Language pack implementation
         */
        #region "Load language"

        void LoadLangNP()
        {
            // The field texts come from the Lang_NP resources. LoadLangEN below sets the same
            // title and four controls from Lang_EN, so a new localized control must be added to
            // both methods.
            PageTitle.Text = "पाठशाला - प्रवेश";

            // Email field placeholder value
            UserName.Attributes.Add("placeholder",Resources.Lang_NP.UserNameLabel);

            // Passwordfield placeholder value
            Password.Attributes.Add("placeholder",Resources.Lang_NP.PasswordLabel);

            //Forgot password label
            ForgotPasswordLink.InnerText=Resources.Lang_NP.ForgotPasswordLabel;

            //Login button
            LoginButton.Text=Resources.Lang_NP.LoginButton;
        }

        //English language
        void LoadLangEN()
        {
            //Title
            PageTitle.Text = "पाठशाला - Login";

            // Email field placeholder value
            UserName.Attributes.Add("placeholder",Resources.Lang_EN.UserNameLabel);

            // Password field placeholder value
            Password.Attributes.Add("placeholder",Resources.Lang_EN.PasswordLabel);

            //Forgot password label
            ForgotPasswordLink.InnerText=Resources.Lang_EN.ForgotPasswordLabel;

            //Login button
            LoginButton.Text=Resources.Lang_EN.LoginButton;
        }

        #endregion 
    }
}
