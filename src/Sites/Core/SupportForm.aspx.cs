/*
 * Builds a time-limited support ticket link for the signed-in user and shows it both as
 * DesktopLink and as a QR code image. On the first request, RenderQrCode reads the Users row for
 * Session["UserId"] and uses StringCipher to encrypt the lab id, the user's contact details, the
 * application name and a 60-minute expiry. It adds a hash of that expiry alongside the encrypted
 * text. The same query string feeds the link and the QR code, which is embedded as a base64 PNG in
 * PlaceHolder1. If no user row is found, neither the link URL nor the image is produced.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Web;
using QRCoder;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.NetworkInformation;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic.SecurityLayer;

namespace IxtaBex.Sites.Core
{
    public class SupportForm : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.Hidden SelectedId;
        protected Ext.Net.FormPanel FormPanel;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
        // Was System.Web.DynamicData.DynamicHyperLink (a HyperLink), which Mono's System.Web.DynamicData lacks.
        protected System.Web.UI.WebControls.HyperLink DesktopLink;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Guarded by IsPostBack, so the image control is added on the first request only.
                RenderQrCode();
            }
        }

        // RENDER SUPPORT TICKET LINK AND QR CODE
        private void RenderQrCode()
        {
            string strQrCodeMessage = "";

            // Session["UserId"] must be present, because calling ToString on a missing entry
            // throws.
            string strUserId = Session["UserId"].ToString();
            string strCRMLabId;
            string strFullName;
            string strContactNumber;
            string strEmail;
            string strApplicationName = "IXVOTIA";

            strCRMLabId = DataExtractionClass.GetCRMLabId();

            string strSQL = @"SELECT * FROM Users WHERE UserId=@UserId;";
            using (SqlCommand cmdSQL = new SqlCommand(strSQL))
            {
                cmdSQL.Parameters.AddWithValue("@UserId", strUserId);
                using (DataTable dtblReading = DatabaseOperationClass.GetDataTable(cmdSQL))
                {
                    if (dtblReading.Rows.Count > 0)
                    {
                        strFullName = dtblReading.Rows[0]["FullName"].ToString();
                        strContactNumber = dtblReading.Rows[0]["ContactNumber"].ToString();
                        strEmail = dtblReading.Rows[0]["EmailAddress"].ToString();

                        // The expiry is one hour after the current server time. It is sent both
                        // inside the encrypted payload, using default DateTime formatting, and in
                        // ED using the sortable "s" pattern yyyy-MM-ddTHH:mm:ss.
                        DateTime utcExpiry = DateTime.Now + TimeSpan.FromMinutes(60);
                        string expiryHash = StringCipher.MakeExpiryHash(utcExpiry);
                        // Fields are joined with ';' in a fixed order: lab id, name, contact
                        // number, email, application name, expiry.
                        string encryptedQueryPayload = StringCipher.Encrypt($"{strCRMLabId};{strFullName};{strContactNumber};{strEmail};{strApplicationName};{utcExpiry}");
                        // Only the encrypted payload is URL-encoded; the hash and the ED value are
                        // inserted as they are.
                        strQrCodeMessage = string.Format("q={0}&h={1}&ED={2}", HttpUtility.UrlEncode(encryptedQueryPayload), expiryHash, utcExpiry.ToString("s"));
                        DesktopLink.NavigateUrl = $"https://support.example/CreateTicket?{strQrCodeMessage}";
                    }
                    else
                    {
                        // With no user row, the method returns before any QR code is drawn, and
                        // DesktopLink keeps no URL.
                        return;
                    }
                }
            }

            // Generate QR Code
            var qrCode = "Q";
            // Because qrCode is fixed to "Q", this chain resolves to ECCLevel.Q. Any value other
            // than L, M or Q would fall through to H.
            var qrCodeOption = qrCode == "L" ? QRCodeGenerator.ECCLevel.L : qrCode == "M" ? QRCodeGenerator.ECCLevel.M : qrCode == "Q" ? QRCodeGenerator.ECCLevel.Q : QRCodeGenerator.ECCLevel.H;

            using (var qrGenerator = new QRCodeGenerator())
            using (var qrCodeInfo = qrGenerator.CreateQrCode(strQrCodeMessage, qrCodeOption))
            using (var qrCodeImage = new QRCode(qrCodeInfo))
            {
                // The control is displayed at 200 by 200 whatever the bitmap's pixel size.
                System.Web.UI.WebControls.Image qrCodeImageControl = new System.Web.UI.WebControls.Image();
                qrCodeImageControl.Height = 200;
                qrCodeImageControl.Width = 200;

                // GetGraphic(20) draws 20 pixels per QR module, so the bitmap is larger than 200
                // pixels and the browser scales it down to the control size.
                using (Bitmap bitMap = qrCodeImage.GetGraphic(20))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        bitMap.Save(ms, ImageFormat.Png);
                        byte[] byteImage = ms.ToArray();
                        // The PNG is inlined as a data URI, so no separate request or handler is
                        // needed to serve the image.
                        qrCodeImageControl.ImageUrl = "data:image/png;base64," + Convert.ToBase64String(byteImage);
                    }

                    PlaceHolder1.Controls.Add(qrCodeImageControl);
                }
            }
        }
    }
}
