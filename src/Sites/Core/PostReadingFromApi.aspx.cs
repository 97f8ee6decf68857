/*
 * Sends every TempReadingPostFromApi row with IsPosted=0 to the URL typed into ApiLinkTextBox, one
 * form POST per row. A row is flagged as posted once the response body is anything other than the
 * literal "error". Rows are handled in the order the select returns them. A web or SQL failure on
 * one row is written to StatusLabel, and the loop carries on with the next row. At the end the
 * label reads "Status: Done" only when no exception was caught; otherwise it keeps the message of
 * the last failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using System.Text;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Core
{
    public class PostReadingFromApi : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label ApiLinkLabel;
        protected System.Web.UI.WebControls.TextBox ApiLinkTextBox;
        protected System.Web.UI.WebControls.Button ExecuteButton;
        protected System.Web.UI.WebControls.Label StatusLabel;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void ExecuteButton_Click(object sender, EventArgs e)
        {
            StatusLabel.Text = "Processing...";

            string strPostId;
            string strCustomerCode;
            string strReadingUnit;

            // Set by either catch block. It decides whether the final "Done" text may overwrite an
            // error message already in the label.
            bool blnHasError = false;

            // Only unposted rows are selected, so clicking again retries every row that was not
            // flagged on an earlier run.
            string strGet = @"SELECT * FROM TempReadingPostFromApi WHERE IsPosted=0;";
            using (SqlCommand cmdGet = new SqlCommand(strGet))
            {
                // SELECT READINGS TO POST
                using (DataTable dtblGet = DatabaseOperationClass.GetDataTable(cmdGet))
                {
                    if (dtblGet.Rows.Count > 0)
                    {
                        for (int intCounter = 0; intCounter < dtblGet.Rows.Count; intCounter++)
                        {
                            strPostId = dtblGet.Rows[intCounter]["TempId"].ToString();
                            strCustomerCode = dtblGet.Rows[intCounter]["CustomerCode"].ToString();
                            strReadingUnit = dtblGet.Rows[intCounter]["ReadingUnit"].ToString();

                            // A new WebClient is created for each row, so each request starts with
                            // an empty QueryString collection holding only this row's values.
                            using (WebClient wc = new WebClient())
                            {
                                // PASS VALUES BY KEY VALUE PAIR TO THE PAGE
                                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                                
                                // The same QueryString collection is passed below as the form data
                                // that UploadValues sends with the POST.
                                wc.QueryString.Add("SecretCode", "YOUR_SECRET_CODE");
                                wc.QueryString.Add("CustomerCode", strCustomerCode);
                                wc.QueryString.Add("MobileNumber", "");
                                wc.QueryString.Add("ReadingUnit", strReadingUnit);

                                // UPLOAD VALUES TO THE PAGE AND RUN

                                try
                                {
                                    // The target URL is re-read from the text box and trimmed for
                                    // every row.
                                    byte[] responsebytes = wc.UploadValues(string.Format("{0}", ApiLinkTextBox.Text.Trim()), "POST", wc.QueryString);
                                    string result = Encoding.UTF8.GetString(responsebytes);
                                    // Only the exact body "error" counts as a rejection. Such a
                                    // row stays at IsPosted=0 and blnHasError is not set, so the
                                    // run can still end with "Status: Done". Example: with three
                                    // pending rows where the second is answered "error", rows one
                                    // and three are flagged and row two is sent again on the next
                                    // click.
                                    if (result != "error")
                                    {
                                        // UPDATE THE POST ID
                                        strGet = "UPDATE TempReadingPostFromApi SET IsPosted=1 WHERE TempId=@TempId;";
                                        // strGet is reused for the UPDATE text. The select that
                                        // used it has already run and its rows are held in
                                        // dtblGet.
                                        using (SqlCommand cmdUpdate = new SqlCommand(strGet))
                                        {
                                            // The key is the TempId read from this row, so only
                                            // the row just sent is flagged.
                                            cmdUpdate.Parameters.AddWithValue("@TempId", strPostId);
                                            try
                                            {
                                                DatabaseOperationClass.ExecuteNonQuery(cmdUpdate);
                                            }
                                            catch (SqlException sqlExc)
                                            {
                                                StatusLabel.Text = string.Format("Status: SQL Error: {0}", sqlExc.Message);
                                                blnHasError = true;
                                            }
                                        }
                                    }
                                }
                                catch (WebException wex)
                                {
                                    // The row stays unposted, the error text replaces any earlier
                                    // status, and the loop moves on.
                                    StatusLabel.Text = string.Format("Status: Web Error: {0}", wex.Message);
                                    blnHasError = true;
                                }
                            }
                        }

                        // COMPLETION MESSAGE
                        if (!blnHasError)
                        {
                            StatusLabel.Text = "Status: Done";
                        }
                    }
                    else
                    {
                        // Replaces the "Processing..." text set at the start of the handler.
                        StatusLabel.Text = "No data found in temp table!";
                    }
                }
            }
        }
    }
}
