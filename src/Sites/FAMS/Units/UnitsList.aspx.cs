/*
 * Drives the units list page: add and edit open UnitAddModify.aspx inside AddModifyWindow, and
 * delete removes the selected unit after a confirmation. The selected id is read from
 * SelectedDataIdHiddenField. ConfirmBox has to run first, because its yes branch is what calls the
 * DeleteButton_Click direct method.
 */
using System;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace IxtaBex.Sites.FAMS.Units
{
    public partial class UnitsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        //Add new unit
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // A formType of 'AddForm' puts the loaded page in add mode, and nocache asks for a
            // fresh copy of it.
            this.AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/FAMS/Units/UnitAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ ईकाइ बनाउनुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        //Edit existing information
        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            var selectedId = this.SelectedDataIdHiddenField.Value.ToString();
            // The id is encoded for JavaScript because it sits inside a single-quoted literal in
            // raw script. The target page parses it with Convert.ToInt32.
            this.AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/FAMS/Units/UnitAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("ईकाइलाई सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        //Delete unit record from database
        [DirectMethod]
        public void DeleteButton_Click()
        {
            var resultString = string.Empty;
            var deleteId = this.SelectedDataIdHiddenField.Value.ToString();
            if (deleteId == null)
            {
                return;
            }
            var sqlCommand = "DELETE FROM Units WHERE UnitId=@UnitId;";
            using (var cmd = new SqlCommand(sqlCommand))
            {
                // The id is sent as the string taken from the hidden field, and SQL Server
                // compares it with UnitId.
                cmd.Parameters.AddWithValue("@UnitId", deleteId);
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ईकाइ हटाईएको छ!");
                        // On success the grid store reloads, Edit and Delete are disabled, and the
                        // stored id is cleared so no later action uses the deleted row.
                        X.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        this.SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        //validation error
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                }
            }
        }

        //confirm box message
        [DirectMethod]
        public void ConfirmBox()
        {
            // The client script runs DeleteButton_Click only when the pressed button is 'yes'.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो ईकाइ हटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }

    }
}
