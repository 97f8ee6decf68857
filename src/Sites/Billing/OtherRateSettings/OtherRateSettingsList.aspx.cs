/*
 * Lists other tariff settings and drives one add/modify window for them. Add and edit load the
 * add/modify page into AddModifyWindow with a formType; edit also passes the id from
 * SelectedDataIdHiddenField. Delete goes through ConfirmBox, whose client script calls
 * DeleteButton_Click when the user answers yes. The direct methods let client script reach these
 * actions, and the hidden field holding the selected row id is the state they all share.
 */
using System;
using System.Data.SqlClient;
//IXVOTIA classes
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;

namespace IxtaBex.Sites.Billing.OtherRateSettings
{
    public partial class OtherRateSettingsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AddNewButton.Focus();
        }

        protected void AddNewButton_Click()
        {
            // nocache together with Reload makes the window fetch the page afresh each time, so
            // that page's Page_Load takes its first-request branch and picks up the new formType.
            AddModifyWindow.Call("load", (new JRawValue("{ url: '/Sites/Billing/OtherRateSettings/OtherRateSettingAddModify.aspx', params:" +
                " { formType: 'AddForm'}, nocache: true}")));
            AddModifyWindow.SetTitle("नयाँ महशुल थप्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // The id is quoted inside the raw JavaScript config and arrives as the selectedId
            // request value that the edit page reads.
            AddModifyWindow.Call("load", (new JRawValue("{ url: '/Sites/Billing/OtherRateSettings/OtherRateSettingAddModify.aspx', params:" +
                " { formType: 'EditForm', selectedId: '" + selectedDataId + "'}, nocache: true}")));
            AddModifyWindow.SetTitle("महशुललाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string sql, resultString = string.Empty;
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (selectedDataId == null)
                return;

            sql = @"DELETE FROM OtherTariffSettings WHERE OtherTariffSettingId=@OtherTariffSettingId;";
            using (SqlCommand myCommand = new SqlCommand(sql))
            {
                myCommand.Parameters.AddWithValue("@OtherTariffSettingId", selectedDataId);
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(myCommand);
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("महशुलको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");

                        // After a successful delete the grid store reloads and the edit and delete
                        // buttons are disabled. The selected id is cleared so Edit and ConfirmBox
                        // return early until another row is selected.
                        ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); DeleteButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString, false, "");
                        return;
                    }
                }
                catch (SqlException exception)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(exception.Number.ToString().Trim() + " ~ " + exception.Message, false, "");
                }
            }
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // Without a selected row no confirmation is shown.
            if (string.IsNullOrEmpty(selectedDataId))
                return;

            // Ext.Net replaces #{SelectedDataIdHiddenField} with the field's client id; the yes
            // button calls DeleteButton_Click as a direct method.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो महशुललाई मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        [DirectMethod]
        public void AddNew()
        {
            // Callable from client script; it adds no checks of its own.
            AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // Unlike AddNew, Edit needs a selected row and does nothing without one.
            if (string.IsNullOrEmpty(selectedDataId))
                return;

            EditButton_Click();
        }
    }
}
