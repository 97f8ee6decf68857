/*
 * Shows the ReportFooters rows in an Ext.Net grid whose store is fed by SqlDataSource1, and
 * exposes a Save direct method to client script. The select command is set and the store is bound
 * on the first request only. Save commits the pending changes of the grid's primary store and then
 * confirms with a message.
 */
using System;
using Ext.Net;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.SecurityLayer;

namespace IxtaBex.Sites.Core
{
    public class ReportSignatureSettings : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar2;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.Hidden SelectedIdHiddenField;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.Button HelpButton;
        protected Ext.Net.GridPanel GridPanel1;
        protected Ext.Net.Store FooterStore;
        protected Ext.Net.TextField DesignationTextField;
        protected Ext.Net.TextField NameTextField;
        protected Ext.Net.Checkbox ShowInAccountCheckBox;
        protected Ext.Net.Checkbox ShowInVoucherCheckbox;
        protected Ext.Net.Checkbox ShowInStoreCheckbox;
        protected Ext.Net.Checkbox ShowInOtherCheckbox;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.PagingToolbar PagingBar;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The command is set here in code, ordered by ReportFooterId, so the grid lists
                // footers in key order.
                SqlDataSource1.SelectCommand = "SELECT * FROM ReportFooters ORDER BY ReportFooterId;";
                FooterStore.DataBind();
            }
        }

        /// <summary>
        /// Callable from client script through Ext.Net's direct method mechanism. The confirmation
        /// is shown only after CommitChanges returns without throwing.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            GridPanel1.Store.Primary.CommitChanges();

            MessageBoxClass.ShowInformationMessage("रिपोर्ट हस्ताक्षर सेटिङ्ग सदर भएको छ ।", false, "");
        }
    }
}
