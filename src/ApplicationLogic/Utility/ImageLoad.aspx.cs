/*
 * Page_Load turns the PhotoStorageId query value into image bytes from one of two tables, and
 * Render then writes those bytes in place of the page markup. The shared image field carries the
 * result from Page_Load to Render, which ASP.NET runs later in the same request. The response
 * content type is guessed from the first bytes of the data.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.ApplicationLogic.Utility
{
    /// <summary>
    /// Serves a stored image: ?PhotoStorageId=n gives PhotoStorages.Photo, ?PhotoType=OrgLogo&amp;PhotoStorageId=n
    /// gives OrganizationInfo.Logo of that OrganizationInfoId. Without an image (empty or bad id, NULL or
    /// empty bytes) it serves a transparent 1x1 PNG.
    /// </summary>
    public partial class ImageLoad : BasePageClass
    {
        private static readonly byte[] EmptyImage =
            Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        private byte[] image;

        protected void Page_Load(object sender, EventArgs e)
        {
            int id;
            // A missing or non-numeric id skips the query and leaves image null.
            if (int.TryParse(Request.QueryString["PhotoStorageId"], out id))
            {
                // The PhotoType match is case-sensitive, so any other value, or none, reads
                // PhotoStorages.
                string sql = Request.QueryString["PhotoType"] == "OrgLogo"
                    ? "SELECT Logo FROM OrganizationInfo WHERE OrganizationInfoId=@Id;"
                    : "SELECT Photo FROM PhotoStorages WHERE PhotoStorageId=@Id;";

                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@Id", id);
                    // The as cast turns any result that is not a byte array into null.
                    image = DatabaseOperationClass.GetScalarValue(cmd) as byte[];
                }
            }

            if (image == null || image.Length == 0)
            {
                image = EmptyImage;
            }
        }

        /// <summary>Writes the image bytes instead of the page.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            Response.Clear();
            Response.ContentType = GetContentType(image ?? EmptyImage);
            // NoCache makes the browser fetch the image again, so a replaced photo shows at once.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.BinaryWrite(image ?? EmptyImage);
        }

        /// <summary>
        /// The PNG, GIF and BMP checks use each format's file signature; anything else, JPEG
        /// included, falls through to image/jpeg.
        /// </summary>
        private static string GetContentType(byte[] data)
        {
            if (data.Length > 3 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                return "image/png";
            }
            if (data.Length > 2 && data[0] == 0x47 && data[1] == 0x49 && data[2] == 0x46)
            {
                return "image/gif";
            }
            if (data.Length > 1 && data[0] == 0x42 && data[1] == 0x4D)
            {
                return "image/bmp";
            }
            return "image/jpeg";
        }
    }
}
