/*
 * Holds two private helpers that post JSON to Firebase Cloud Messaging and two click handlers that
 * export payment rows to Excel. GetNotificationToken asks FCM to create a device-group key, and
 * send pushes one notification to a topic; each serializes an anonymous object with Json.NET,
 * writes its UTF-8 bytes as the request body, then reads the reply. The two export handlers run
 * the same query of up to 50 rows, load the result into a ClosedXML worksheet and stream the
 * workbook to the browser as SqlExport.xlsx, or show a warning when the query returns nothing.
 */
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using ClosedXML.Excel;
using System.Data.OleDb;

namespace IxtaBex.Sites
{
    public partial class Test : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        
        /// <summary>
        /// Creates a notification key named by notificationName on FCM's notification endpoint; the
        /// Authorization header carries the server key and the project_id header carries the sender
        /// id.
        /// </summary>
        private void GetNotificationToken()
        {
            string firebaseAuthenticationKey = "YOUR_FIREBASE_SERVER_KEY";
            string firebaseSenderId = "YOUR_FIREBASE_SENDER_ID";
            string notificationName = "test1";

            WebRequest tRequest = WebRequest.Create("https://fcm.googleapis.com/fcm/notification");

            tRequest.Method = "post";
            tRequest.Headers.Add(string.Format("Authorization: key={0}", firebaseAuthenticationKey));
            tRequest.Headers.Add(string.Format("project_id: {0}", firebaseSenderId));
            tRequest.ContentType = "application/json";
            // Serializes to {"operation":"create","notification_key_name":"test1"}.
            var data = new
            {
                operation = "create",
                notification_key_name = notificationName
            };
            var serializer = JsonConvert.SerializeObject(data).ToString();
            Byte[] byteArray = Encoding.UTF8.GetBytes(serializer);
            // ContentLength has to be the byte count of the encoded body, not the string length,
            // or the server would read a truncated or over-long body.
            tRequest.ContentLength = byteArray.Length;

            // The body is written before GetResponse; with WebRequest the exchange completes in
            // GetResponse, which throws WebException on a non-success status, and nothing here
            // catches it.
            using (Stream dataStream = tRequest.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);

                using (WebResponse tResponse = tRequest.GetResponse())
                {
                    using (Stream dataStreamResponse = tResponse.GetResponseStream())
                    {
                        if (dataStreamResponse != null)
                            using (StreamReader tReader = new StreamReader(dataStreamResponse))
                            {
                                // The reply is read to the end into a local string before the
                                // reader, stream and response are disposed in turn.
                                String sResponseFromServer = tReader.ReadToEnd();
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes one notification to every device subscribed to the sampletown topic through FCM's
        /// send endpoint, using the same post-and-read pattern as GetNotificationToken.
        /// </summary>
        void send()
        {
            // title stays empty and becomes the notification body, while the fixed localized text
            // is used as the notification title.
            string title = string.Empty;

            var webAddr = "https://fcm.googleapis.com/fcm/send";

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(webAddr);
            httpWebRequest.Method = "post";
            httpWebRequest.Headers.Add(string.Format("Authorization: key={0}", "YOUR_FIREBASE_SERVER_KEY"));
            httpWebRequest.Headers.Add(string.Format("Sender: id={0}", "YOUR_FIREBASE_SENDER_ID"));
            httpWebRequest.ContentType = "application/json";

           
            // The to value becomes "/topics/sampletown", which addresses a topic rather than a
            // single device token; priority, content_available, badge and sound are FCM delivery
            // and display options.
            var data = new
            {
                to = "/topics/" +"sampletown",
                priority = "high",
                content_available = true,
                notification = new
                {
                    body = title,
                    title = "सुचना",
                    badge = 1,
                    sound = "opennews"
                }
            };
            var serializer = JsonConvert.SerializeObject(data).ToString();

            // Devanagari characters take three bytes each in UTF-8, so the five-character title
            // alone adds fifteen bytes; this is why the length is taken from byteArray.
            Byte[] byteArray = Encoding.UTF8.GetBytes(serializer);
            httpWebRequest.ContentLength = byteArray.Length;


            using (Stream dataStream = httpWebRequest.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);
                using (WebResponse tResponse = httpWebRequest.GetResponse())
                {
                    using (Stream dataStreamResponse = tResponse.GetResponseStream())
                    {
                        if (dataStreamResponse != null)
                            using (StreamReader tReader = new StreamReader(dataStreamResponse))
                            {
                                String sResponseFromServer = tReader.ReadToEnd();
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Exports the newest 50 rows of OnlinePaymentTransactionView, ordered by CustomerLedgerId
        /// descending, as an Excel download from an Ext.Net direct event.
        /// </summary>
        protected void TestButton_Click(object sender, DirectEventArgs e)
        {
            // The aliases become the sheet's column headers, e.g. ReceivedAmount shows up as
            // Amount.
            string SelectString = string.Format(@"SELECT TOP 50 CustomerLedgerId AS IXVOTIATranId, DateAD, DateBS, CustomerCode, CustomerName, 
                                                            ReceiptNumber, ReceivedAmount AS Amount, OnlinePaymentTranId AS PaymentGatewayTranId, 
                                                            PaymentGatewayId AS PaymentGateway 
                                                        FROM OnlinePaymentTransactionView
                                                        ORDER BY CustomerLedgerId DESC;");

            using (SqlCommand cmd = new SqlCommand(SelectString))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // With no rows a warning is shown and the response is left untouched, so no
                    // file is sent.
                    if (dt.Rows.Count > 0)
                    {

                        using (XLWorkbook wb = new XLWorkbook())
                        {                            
                            // Worksheets.Add with a DataTable writes the column names as a header
                            // row and the rows below it on a sheet named Logs.
                            wb.Worksheets.Add(dt, "Logs");

                            // Clear drops any output already buffered so the download holds only
                            // workbook bytes; the content type is the xlsx MIME type and the
                            // attachment disposition makes the browser save the file.
                            Response.Clear();
                            Response.Buffer = true;
                            Response.Charset = "";
                            Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                            Response.AddHeader("content-disposition", "attachment;filename=SqlExport.xlsx");
                            using (MemoryStream MyMemoryStream = new MemoryStream())
                            {
                                // The workbook is saved to memory first and then copied to the
                                // output stream in one write.
                                wb.SaveAs(MyMemoryStream);
                                MyMemoryStream.WriteTo(Response.OutputStream);
                                Response.Flush();
                                // Response.End stops the page lifecycle by throwing
                                // ThreadAbortException, so nothing is rendered after the file; the
                                // using blocks still dispose as it unwinds.
                                Response.End();
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage("No data found to export!", false, "");                        
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same export as TestButton_Click but as a standard postback handler taking
        /// EventArgs; keep the two queries and headers in step if either changes.
        /// </summary>
        protected void TButton_Click(object sender, EventArgs e)
        {
            string SelectString = string.Format(@"SELECT TOP 50 CustomerLedgerId AS IXVOTIATranId, DateAD, DateBS, CustomerCode, CustomerName, 
                                                            ReceiptNumber, ReceivedAmount AS Amount, OnlinePaymentTranId AS PaymentGatewayTranId, 
                                                            PaymentGatewayId AS PaymentGateway 
                                                        FROM OnlinePaymentTransactionView
                                                        ORDER BY CustomerLedgerId DESC;");

            using (SqlCommand cmd = new SqlCommand(SelectString))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {

                        using (XLWorkbook wb = new XLWorkbook())
                        {
                            wb.Worksheets.Add(dt, "Logs");

                            Response.Clear();
                            Response.Buffer = true;
                            Response.Charset = "";
                            Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                            Response.AddHeader("content-disposition", "attachment;filename=SqlExport.xlsx");
                            using (MemoryStream MyMemoryStream = new MemoryStream())
                            {
                                wb.SaveAs(MyMemoryStream);
                                MyMemoryStream.WriteTo(Response.OutputStream);
                                Response.Flush();
                                Response.End();
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage("No data found to export!", false, "");
                        return;
                    }
                }
            }
        }
    }
}
