using System;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Core
{
    /// <summary>
    /// What is new in this version: static text in the markup. The shell opens it from the user menu,
    /// or by itself when Users.ShowWhatsNew is set.
    /// </summary>
    public partial class WhatsNew : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
