/*
 * Hosts the registration window on a page derived from System.Web.UI.Page rather than
 * BasePageClass, unlike the other pages here, and its load handler does nothing.
 */
using System;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.SecurityLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Core
{
    public class SoftwareRegistration : System.Web.UI.Page
    {
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.Window SoftwareRegistrationWindow;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
