/*
 * Opens RoleAddModify.aspx in the page's pop-up window for a new role or for editing the role
 * selected in the list. Editing is refused for rows flagged as system data: the flag comes from
 * IsSystemHiddenField, and when it is true a message replaces the window. Both handlers otherwise
 * build a raw JavaScript load config, set a localized title, reload and show the window.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Users
{
    public partial class RolesList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // nocache: true keeps the loader from reusing an earlier copy of the form.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Users/RoleAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ पद बनाउनुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string formType = "EditForm";
            string selectedId = this.SelectedDataIdHiddenField.Value.ToString();
            // Convert.ToBoolean returns false for a null object, so a missing flag lets the edit
            // proceed; text such as "true" or "false" is parsed, and other text throws
            // FormatException.
            bool IsSystem = Convert.ToBoolean(this.IsSystemHiddenField.Value);

            if (IsSystem)
            {
                // System roles never reach the edit form from this page; only the message is
                // shown.
                MessageBoxClass.ShowSystemDataNotModifiedMessage();
            }
            else
            {
                // The id goes in quoted, so the form receives it as text, e.g. selectedId: '3'.
                this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Users/RoleAddModify.aspx', params: { formType: '" + formType + "', selectedId: '" + selectedId + "'}, nocache: true}"));
                this.AddModifyWindow.SetTitle("पदको विवरण सम्पादन गर्नुहोस");
                this.AddModifyWindow.Reload();
                this.AddModifyWindow.Show();
            }
        }
    }
}
