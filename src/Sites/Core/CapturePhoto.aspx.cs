/*
 * Receives a base64 image from client script through a session-enabled page method and writes the
 * decoded bytes as a .png under ~/Resources/CapturedImages. It then stores that file's virtual
 * path in Session["CapturedImage"] for later requests.
 */
using System;
using System.IO;
using System.Web;
using IxtaBex.ApplicationLogic.SecurityLayer;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;


namespace IxtaBex.Sites.Core
{
    public partial class CapturePhoto : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetCapturedImage(
            string imageData
            )
        {
            var folder = "~/Resources/CapturedImages";
            // The name is the server's current time in its culture's default format, with "/",
            // spaces and ":" replaced. Because of FileMode.Create, two captures whose times format
            // to the same text overwrite each other.
            var filename = DateTime.Now.ToString().Replace("/", "-").Replace(" ", "_").Replace(":", "") + ".png";

            var path = HttpContext.Current.Server.MapPath(string.Format("{0}/{1}", folder, filename));

            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    // Invalid base64 throws FormatException here, after the file has already been
                    // created, so the session value is not set.
                    byte[] imgBytes = Convert.FromBase64String(imageData);
                    bw.Write(imgBytes);
                    bw.Close();
                }
            }

            HttpContext.Current.Session["CapturedImage"] = string.Format("{0}/{1}", folder, filename);
            return "success";
            
        }


    }
}
