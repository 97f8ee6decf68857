/*
 * Settings page code-behind derived from BasePageClass. Its load handler is empty, so the tariff
 * and calendar controls get no server-side setup here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Core
{
    public partial class GlobalSettings : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }       
    }
}
