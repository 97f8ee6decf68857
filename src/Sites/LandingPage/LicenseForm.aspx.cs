/*
 * Registers the software license. On load, the CVI field is filled from
 * LicenseGenerator.GenerateCVI and a notice is chosen by the Type query string. On Register, the
 * expected key is regenerated from that CVI and the chosen product type and compared with the
 * typed key. A match updates RegInfo and redirects to the login page. The generator reports
 * problems by returning fixed text instead of a value, so each result is compared to those strings
 * before use. The page derives from Page directly, not from BasePageClass like the other pages.
 */
using System;
using System.Web;
using System.Web.UI;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.LandingPage
{
    public partial class LicenseForm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Type picks the notice; a missing or unknown value hides the information container.
            string parameter = Context.Request.QueryString["Type"];

            //िसविआइ जेनेरेट गरौ
            CVITextField.Text = LicenseGenerator.GenerateCVI.CreateCVI("LICENSE_DLL_KEY_PLACEHOLDER");
            // Trimmed, case-insensitive match on the generator's failure text. When it matches,
            // the Type notice is skipped and the CVI field keeps that text.
            if (CVITextField.Text.Trim().ToLower() == "invalid dll license key!")
            {
                MessageBoxClass.ShowWarningMessage("<b>सावधान !!! </b><br/> तपाईलाई बिक्रि गरीएको सफ्टवेयर सक्कली होईन ।",
                                                true, "");
            }
            else

                if (parameter == "Blank")
                {
                    // "Blank" shows only the inline red label.
                    InformationContainer.Hidden = false;
                    InformationLabel.Text = "माफ गर्नुहोला, IXVOTIA को लाईसेन्स भेटिएन । कृपया पुन लाईसेन्स हाल्नुहोस् ।";
                    InformationLabel.StyleSpec = "font-size:14px; color:red;";
                }
                else if (parameter == "LicenseIssue")
                {
                    // "LicenseIssue" shows the red label plus a modal warning.
                    InformationContainer.Hidden = false;
                    InformationLabel.Text = "तपाईको सिस्टमा हाल्नुभएको लाईसेन्स मिलेन । कृपया खरीद गर्नुभएको सक्कली लाईसेन्स हाल्नुहोस् ।";
                    InformationLabel.StyleSpec = "font-size:14px; color:red;";

                    MessageBoxClass.ShowWarningMessage("<b>नक्कली लाईसेन्स</b> <br/> तपाईको सिस्टमा हाल्नुभएको लाईसेन्स मिलेन । कृपया खरीद गर्नुभएको मोड्युल अनुसारको सक्कली लाईसेन्स हाल्नुहोस् ।",
                                                true, "");
                }
                else
                {
                    // Any other Type, including none, hides the container.
                    InformationContainer.Hidden = true;
                }
        }

        /// <summary>
        /// Checks run in order and the first failing one shows its message and stops.
        /// </summary>
        protected void RegisterButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (CVITextField.Text == "")
            {
                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, ग्राहक प्रमाणिकरण कोड भेटिएन ।", true, MessageBoxClass.ErrorNotificationPosition.NP);
            }
            else if (ProductTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया तपाईले खरीद गर्नुभएको मोड्युल छान्नुहोस् ।", false, "");
            }
            else if (LicenseTextField.Text.Trim() == "" || LicenseTextField.Text.Trim().Length < 30)
            {
                MessageBoxClass.ShowWarningMessage("कृपया अक्षर र अंक मिश्रित ३० अंकको कोड हाल्नुहोस् ।", false, "");
            }
            else
            {
                string result = string.Empty;
                string generatedLicenseKey;

                string cvi = CVITextField.Text.Trim();
                // The item's Value, not its display text, feeds GetLicense and is stored as Type.
                string productType = ProductTypeComboBox.SelectedItem.Value;


                // The expected key is computed from CVI and product type. The typed key is only
                // compared with it.
                generatedLicenseKey = LicenseGenerator.GenerateLicense.GetLicense(cvi, productType, "LICENSE_DLL_KEY_PLACEHOLDER");

                // Both failure strings lead to the same warning.
                if (generatedLicenseKey.ToLower().Trim() == "invalid dll license key!")
                {
                    MessageBoxClass.ShowWarningMessage("<b>सावधान !!! </b><br/> तपाईलाई बिक्रि गरीएको सफ्टवेयर सक्कली होईन ।",
                                                  true, "");
                }
                else if (generatedLicenseKey.ToLower().Trim() == "invalid product code")
                {
                    MessageBoxClass.ShowWarningMessage("<b>सावधान !!! </b><br/> तपाईलाई बिक्रि गरीएको सफ्टवेयर सक्कली होईन ।",
                                                    true, "");
                }
                else
                {
                    // Ordinal, case-sensitive comparison against the trimmed entry.
                    if (LicenseTextField.Text.Trim() == generatedLicenseKey)
                    {
                        // The UPDATE has no WHERE clause, so it applies to every RegInfo row.
                        string updateLicenseKeySql = "UPDATE RegInfo SET CVI=@CVI, LicenseKey=@LicenseKey, Type=@Type, Status=@Status, RenraRelCustomerId=@RenraRelCustomerId;";

                        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(updateLicenseKeySql))
                        {
                            cmd.Parameters.AddWithValue("@CVI", cvi);
                            cmd.Parameters.AddWithValue("@LicenseKey", LicenseTextField.Text.Trim());
                            cmd.Parameters.AddWithValue("@Type", productType);
                            // Status 1 is written together with the matched key.
                            cmd.Parameters.AddWithValue("@Status", 1);
                            // The customer id is not validated and is stored trimmed, possibly
                            // empty.
                            cmd.Parameters.AddWithValue("@RenraRelCustomerId", RenraRelCustomerIdTextField.Text.Trim());

                            try
                            {
                                result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                                if (result == "1")
                                {
                                    // Success leaves this page; the login page receives
                                    // Type=RegSuccess.
                                    Response.Redirect("~/Login.aspx?Type=RegSuccess");
                                }
                                else
                                {
                                    // A non-"1" result keeps the user on the form with the
                                    // returned text shown.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, ""); return;
                                }
                            }
                            catch (System.Data.SqlClient.SqlException ex)
                            {
                                // SQL errors are shown as the error number, a tilde, then the
                                // message.
                                MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A mismatched key changes nothing in the database and only shows a
                        // warning.
                        MessageBoxClass.ShowWarningMessage(@"<b>लाईसेन्स कोड मिलेन !!!</b> <br /> 
                                                        कृपया लाईसेन्स पुन चेक गरी हाल्नुहोस् ।<br/> <br/>
                                                        <b>सावधान !!!</b> जथाभाबी गलत लाईसेन्स हाल्ने प्रयास गरेमा तपाईको सिस्टम पूर्ण रुपमा बन्द हुन सक्नेछ ।",
                                                        true, "");
                    }
                }
            }
        }

    }
}
