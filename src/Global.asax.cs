using System;
using System.Collections.Generic;

namespace IxtaBex
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            //Users signed in, which the shell's logout removes
            Application["UsersLoggedIn"] = new List<string>();
        }
    }
}
