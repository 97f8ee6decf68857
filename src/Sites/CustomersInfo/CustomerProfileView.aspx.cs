/*
 * Shows a customer's header details beside either a general profile page or a ledger page loaded
 * into an iframe. On every request, not only the first, it reads CustomerId and Profile from the
 * query string, shows any stored notes, points the center panel at the matching child page and
 * then fills the header with the customer's code, name, tap status, photo, outstanding balance and
 * advance. The menu items switch views by redirecting back to this page with the other Profile
 * value, so the whole page and its header are rebuilt each time.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerProfileView : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing CustomerId converts to 0, which DisplayProfile treats as a failed load.
            this.CustomerIdHiddenField.Value = Convert.ToInt32(Request["CustomerId"]);
            string Profile = this.Context.Request.QueryString["Profile"];
           
            string notes = DataExtractionClass.GetNotes(this.CustomerIdHiddenField.Value.ToString());
            if (notes != "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage(notes, false, "");
            }

            // Any Profile value other than "GeneralProfile", including a missing one, shows the
            // ledger.
            if (Profile == "GeneralProfile")
            {
                this.CenterPanel.AutoLoad.ReloadOnEvent = true;
                this.CenterPanel.AutoLoad.Url = string.Format("~/Sites/CustomersInfo/GeneralProfile.aspx?Profile=GeneralProfile&CustomerId={0}", 
                    this.CustomerIdHiddenField.Value);
                this.CenterPanel.AutoLoad.Mode = Ext.Net.LoadMode.IFrame;
                this.CenterPanel.AutoLoad.ShowMask = true;
                this.CenterPanel.AutoLoad.MaskMsg = "लोडिङ्ग ग्राहक विवरण...";

                this.ProfileButton.Text = "ग्राहक विवरण";
                this.ProfileButton.Icon = Ext.Net.Icon.User;
            }
            else
            {
                this.CenterPanel.AutoLoad.ReloadOnEvent = true;
                this.CenterPanel.AutoLoad.Url = string.Format("~/Sites/CustomersInfo/CustomerLedger.aspx?Profile=CustomerLedger&CustomerId={0}", 
                    this.CustomerIdHiddenField.Value);
                this.CenterPanel.AutoLoad.Mode = Ext.Net.LoadMode.IFrame;
                this.CenterPanel.AutoLoad.ShowMask = true;
                this.CenterPanel.AutoLoad.MaskMsg = "लोडिङ्ग ग्राहक लेजर...";

                this.ProfileButton.Text = "ग्राहक लेजर";
                this.ProfileButton.Icon = Ext.Net.Icon.Group;
            }

            DisplayProfile(this.CustomerIdHiddenField.Value.ToString());
        }

        protected void LedgerMenuItem_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // The redirect reloads this whole page, so Page_Load runs again with the new Profile
            // value.
            Response.Redirect(string.Format("~/Sites/CustomersInfo/CustomerProfileView.aspx?Profile=CustomerLedger&CustomerId={0}", this.CustomerIdHiddenField.Value.ToString()));
        }

        protected void ProfileMenuItem_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            Response.Redirect(string.Format("~/Sites/CustomersInfo/CustomerProfileView.aspx?Profile=GeneralProfile&CustomerId={0}", this.CustomerIdHiddenField.Value.ToString()));
        }

        /// <summary>
        /// Fills the header labels for one customer from CustomerInfoView and the balance lookups,
        /// and stops with an error message when the id is "0".
        /// </summary>
        protected void DisplayProfile(string customerId)
        {
            if (customerId == "0")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage("<b>ग्राहक विवरण लोड गर्न सकिएन ।</b> <br/> कृपया पून प्रयास गर्नुहोस् ।", true, "NP");
                return;
            }

            string photoStorageId;
            double advanceAmount, os, osOpening; string[] advanceOutstandingAmount = new string[3];

            string sqlCmdText = @"SELECT PhotoStorageId, CustomerCode, CustomerName, TapStatusName 
                            FROM CustomerInfoView 
                                WHERE CustomerId=@CustomerId;";
            using (SqlCommand cmd = new SqlCommand(sqlCmdText))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        // When the view has no row, the labels keep their defaults and no message
                        // is shown.
                        if (dt.Rows.Count > 0)
                        {
                            photoStorageId = dt.Rows[0]["PhotoStorageId"].ToString();
                            this.StudentCodeLabel.Text = dt.Rows[0]["CustomerCode"].ToString();
                            this.DisplayNameLabel.Text = dt.Rows[0]["CustomerName"].ToString();
                            this.TapStatusLabel.Text = dt.Rows[0]["TapStatusName"].ToString();

                            // The photo is served by ImageLoad.aspx, using the storage id read
                            // from the view.
                            this.ProfileImage.ImageUrl = string.Format("~/ApplicationLogic/Utility/ImageLoad.aspx?PhotoStorageId={0}", photoStorageId);

                            // The lookup returns an array of strings in which index 0 is the
                            // advance and index 1 is the outstanding amount; index 2 is not read
                            // here.
                            advanceOutstandingAmount = DataExtractionClass.GetAdvanceOutstandingAmount(customerId);

                            advanceAmount = Convert.ToDouble(advanceOutstandingAmount[0]);
                            os = Convert.ToDouble(advanceOutstandingAmount[1]);

                            osOpening = DataExtractionClass.GetOpeningOutstandingAmount(customerId);
                            // The shown outstanding amount includes the opening balance; for
                            // example, 1200 outstanding plus 300 opening gives 1500, which is
                            // shown in red.
                            os = os + osOpening;

                            // The amount is red only when it is above zero; zero and negative
                            // totals are shown in black.
                            if (os > 0)
                            {
                                this.OutstandingAmountLabel.StyleSpec = "font-size: 14px; font-weight:bold; color:red;";
                            }
                            else
                            {
                                this.OutstandingAmountLabel.StyleSpec = "font-size: 14px; font-weight:bold; color:black;";
                            }
                            this.OutstandingAmountLabel.Text = Convert.ToString(os);

                            // The advance is green only when it is above zero and black otherwise.
                            if (advanceAmount > 0)
                            {
                                this.AdvanceAmountLabel.StyleSpec = "font-size: 14px; font-weight:bold; color:green;";
                            }
                            else
                            {
                                this.AdvanceAmountLabel.StyleSpec = "font-size: 14px; font-weight:bold; color:black;";
                            }
                            this.AdvanceAmountLabel.Text = Convert.ToString(advanceAmount);
                        }
                    }
                }
                catch (SqlException sqlEx)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                }
            }
        }
    }
}
