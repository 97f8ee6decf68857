/*
 * Landing page code-behind whose empty load handler does no server-side setup.
 */
using System;
using System.Web;

using System.Web.UI;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.LandingPage
{
    public partial class LandingPage : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
