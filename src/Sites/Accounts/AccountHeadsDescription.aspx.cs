/*
 * Shows a report of account heads whose remarks are not empty: the first load makes the viewer
 * visible and sets its data source query.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using Ext.Net;

namespace IxtaBex.Sites.Accounts
{
    public partial class AccountHeadsDescription : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ReportViewer1.Visible = true;

                // Rows whose Remarks are empty are left out of the report.
                SqlDataSource1.SelectCommand = "SELECT * FROM AccountHeadView WHERE Remarks<>'';";
                
            }
        }
    }
}
