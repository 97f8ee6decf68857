/*
 * Opens the staff add/edit form, StaffAddModify.aspx, inside this page's pop-up window. The add
 * handler loads it with formType AddForm, and the edit handler loads it with formType EditForm
 * plus the id held in SelectedDataIdHiddenField; each handler then sets a localized title, reloads
 * and shows the window.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Newtonsoft.Json;

namespace IxtaBex.Sites.Staffs
{
    public partial class StaffsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // JRawValue emits the config as a JavaScript object literal rather than a quoted
            // string, and nocache: true keeps the loader from reusing an earlier copy of the form.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Staffs/StaffAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ कर्मचारी थप्नुहोस");       
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string formType = "EditForm";
            // The id is put between single quotes in the config, so the form gets it as text, e.g.
            // selectedId: '12'.
            string selectedId = this.SelectedDataIdHiddenField.Value.ToString();

            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Staffs/StaffAddModify.aspx', params: { formType: '" + formType + "', selectedId: '" + selectedId + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("कर्मचारीको विवरण सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }
    }
}
