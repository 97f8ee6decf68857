/*
 * Shows the account heads of the current fiscal year in a grid, and opens one shared pop-up window
 * on the add/modify page in either add or edit mode. Page_Load sets the grid's query only on the
 * first request. The edit handler reads the selected row's id and its system-default flag from
 * hidden fields that are filled on the client, and it stops early for system-default heads. Both
 * button handlers load, title, reload and then show the same window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Accounts.AccountHeads
{
    public partial class AccountHeadsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The query is set only on the first request, so later direct events reuse the data
            // source without looking up the fiscal year again.
            if (!IsPostBack)
            {
                int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                SqlDataSource1.SelectCommand = string.Format("SELECT * FROM AccountHeadOBView " +
                                    "WHERE FiscalYearId='{0}' ORDER BY MasterAccountHeadId, ParentAccountHeadName;", fiscalYearId);
            }                        
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // The raw JSON is passed unchanged to the window's client-side load call; nocache
            // makes each open fetch the page fresh.
            AddModifyWindow.Call("load",new JRawValue(
                "{ url: '/Sites/Accounts/AccountHeads/AccountHeadAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ लेखा शिर्षक बनाउनुहोस");
            AddModifyWindow.Reload(); 
            AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string objectId = SelectedDataIdHiddenField.Value.ToString();
            string isSystemDefault = IsSystemDefaultHiddenField.Value.ToString();

            // The hidden field holds text, so only the exact lowercase string "true" blocks
            // editing.
            if (isSystemDefault == "true")
            {
                MessageBoxClass.ShowWarningMessage("आन्तरीक लेखा शिर्षकलाई सम्पादन गर्न सकिदैन ।",false,"");
                return;
            }

            AddModifyWindow.Call("load", new JRawValue(
                "{ url: '/Sites/Accounts/AccountHeads/AccountHeadAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + objectId + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("लेखा शिर्षकलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        
    }
}
