/*
 * Fills the about page's six labels with fixed product, maker and contact text on every load,
 * postbacks included. Label text is rendered as-is, so entities such as &reg; and &copy; display
 * as symbols.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;
using Ext.Net;

namespace IxtaBex.Sites.Core
{
    public partial class AboutSoftware : BasePageClass
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            SoftwareNameLabel.Text = "IXVOTIA&reg;";
            SoftwareTypeLabel.Text = "खानेपानी - बिलिङ्ग/लेखा/स्टोर व्यवस्थापन सिस्टम";
            OrganizationNameLabel.Text = "निर्माता कम्पनी: &copy; Example Vendor Ltd.";
            AddressLabel.Text = "उदाहरण मार्ग, उदाहरण नगर";
            EmailLabel.Text = "mail@vendor.example | helpdesk@vendor.example";
            URLLabel.Text = "www.vendor.example";
        }

    }
}
