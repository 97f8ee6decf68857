/*
 * Sends SMS messages read row by row from an uploaded Excel workbook, where each row carries its
 * own mobile number and message. SendButton_Click accepts only an ".xlsx" upload, saves it under a
 * unique name in the uploads folder, and hands the saved path to ImportExcelFile. ImportExcelFile
 * opens the workbook through OleDb using a connection string from configuration, reads the sheet
 * into a DataTable, sends each valid row and shows per-outcome counts.
 */
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;


namespace IxtaBex.Sites.SMS
{
    public partial class ExcelBulkSMS : ApplicationLogic.BasePageClass
    {
        #region PageLoad
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                LoggedUserHiddenField.Value = (Session["UserId"]).ToString();
                BalanceLabel.Text = SMSClass.GetAvailableBalance();
            }
        }
        #endregion

        protected void SendButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Without a posted file, the same warning is shown as for a wrong file type.
            if (FileUpload.HasFile == true)
            {
                string Extension = Path.GetExtension(FileUpload.PostedFile.FileName);
                // The GUID in "N" format is 32 hex digits with no dashes, so two uploads of the
                // same file name never overwrite each other. The original extension is kept.
                string FileName = Guid.NewGuid().ToString("N") + Extension;

                string FolderPath = "/Resources/UploadedFiles/";
                string FilePath = Server.MapPath(FolderPath + FileName);

                // The match is exact and case-sensitive: "book.xlsx" is accepted, but "book.XLSX"
                // or "book.xls" falls to the default and is never saved.
                switch (Extension)
                {
                    case ".xlsx":
                        // The file is written to disk first because the OleDb connection reads it
                        // from that path.
                        FileUpload.SaveAs(FilePath);
                        ImportExcelFile(FilePath);
                        break;

                    default:
                        MessageBoxClass.ShowWarningMessage("कृपया सहि एक्सेलको फाईल अपलोड गर्नुहोस् ।", false, "");
                        return;
                }
            }
            else
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि एक्सेलको फाईल अपलोड गर्नुहोस् ।", false, "");
            }
            
        }

        protected void ImportExcelFile(string FilePath)
        {
            int textMobileCount = 0, textSMSCount = 0, sendSMSCount = 0;
            string[] smsParameters = new string[3];
            string Query = string.Empty;

            String MobileNumber, Message;

            string sConnectionString = "";
            // The configured string is used as a format template: {0} receives the saved file path
            // and {1} receives "true". If the "ExcelConnectionString" entry is missing, the
            // indexer returns null and reading ConnectionString throws.
            sConnectionString = ConfigurationManager.ConnectionStrings["ExcelConnectionString"].ConnectionString;

            sConnectionString = string.Format(sConnectionString, FilePath, "true");

            using (OleDbConnection con = new OleDbConnection(sConnectionString))
            {
                con.Open();
                // Only a sheet named Sheet1 is read; any other sheet name makes the query fail.
                Query = "SELECT * FROM [Sheet1$]";

                using (OleDbCommand cmd = new OleDbCommand(Query, con))
                {
                    using (OleDbDataAdapter adp = new OleDbDataAdapter(cmd))
                    {
                        using (DataTable dtbl = new DataTable())
                        {
                            adp.Fill(dtbl);

                            if(dtbl.Rows.Count >0)
                            {
                                #region  GettingSMSParameters
                                // Settings are checked once per file, after the sheet is known to
                                // have rows.
                                smsParameters = SMSClass.ExtractSMSParameters();

                                if (smsParameters[0] == "NULL")
                                {
                                    MessageBoxClass.ShowWarningMessage("<b>SMS को सेटिङ्ग भेटिएन ।</b> <br/> कृपया SMS सेवा बाट सेटिङ्ग मिलाउनुहोस् ।", false, "");
                                    return;
                                }
                                #endregion

                                for (int i = 0; i < dtbl.Rows.Count; i++)
                                {
                                    // Columns are found by their header text, "Mobile Number" and
                                    // "Message". If either header is missing, the DataRow indexer
                                    // throws.
                                    MobileNumber = dtbl.Rows[i]["Mobile Number"].ToString();
                                    Message = dtbl.Rows[i]["Message"].ToString();

                                    if(SMSClass.IsValidPhoneNumber(MobileNumber))
                                    {
                                        // The message type is passed as the fixed value "1" here,
                                        // unlike the radio-driven choice on the individual send
                                        // page.
                                        SMSLabResponse sms_v1 = SMSLabV1Class.SendSMS(smsParameters[0], MobileNumber, Message, "1",
                                                            smsParameters[1], smsParameters[2]);

                                        // Only status "200" updates the balance and the history
                                        // and counts as sent; other statuses count as unsent.
                                        if (sms_v1.StatusCode == "200")
                                        {
                                            SMSClass.UpdateSMSBalance(Convert.ToDecimal(sms_v1.SMSBalance));
                                            SMSClass.RecordSMSHistory((Session["UserId"]).ToString(), MobileNumber, Message);

                                            BalanceLabel.Text = sms_v1.SMSBalance.ToString();
                                            sendSMSCount++;
                                        }
                                        else
                                        {
                                            textSMSCount++;
                                        }
                                    }
                                    else
                                    {
                                        textMobileCount++;
                                    }
                                }

                                // The summary lists the sent, unsent and invalid-number counts in
                                // that order.
                                Message = string.Format(@"<b>SMS अवस्था</b> <br />
                                        जम्मा पठाएको SMS: {0} <br/>
                                        नपठाएको SMS: {1} <br/>
                                        गलत मोबाईल नम्बरहरु: {2}", sendSMSCount, textSMSCount, textMobileCount);

                                MessageBoxClass.ShowInformationMessage(Message, false, "");
                            }
                            else
                            {
                                // Reached when the sheet has a header but no data rows.
                                MessageBoxClass.ShowWarningMessage("एक्सेल फाईलमा कुनै विवरण भेटिएन ।", false, "");
                            }
                        }
                    }
                }
            }
        }
    }
}
