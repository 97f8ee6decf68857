/*
 * Backs the list page of sample source types. Add and Edit load the add/modify form into
 * AddModifyWindow with formType set to 'AddForm' or 'EditForm', and Edit also passes the id held
 * in SelectedDataIdHiddenField. Delete is a two-step exchange: ConfirmBox shows a yes/no prompt
 * whose browser script calls the DeleteButton_Click direct method only on yes. That method deletes
 * by the stored id and, on success, reloads Store1, disables the row buttons and clears the id.
 */
using System;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.WaterLab.LabSampleSourceTypes
{
    public partial class LabSampleSourceTypesList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // 'AddForm' makes the loaded form hide Save and start empty with focus on the type
            // combo box.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/WaterLab/LabSampleSourceTypes/LabSampleSourceTypeAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));

            AddModifyWindow.SetTitle("नयाँ पानीको श्रोत/प्रकार थप्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();

            // The id is JSON-quoted into the load parameters, e.g. 12 becomes "12", and the form
            // page converts selectedId back to an int.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/WaterLab/LabSampleSourceTypes/LabSampleSourceTypeAddModify.aspx', params: { formType: 'EditForm', selectedId: " + JSON.Serialize(selectedDataId) + "}, nocache: true}"));

            AddModifyWindow.SetTitle("पानीको श्रोत/प्रकारलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string flagResultStr = string.Empty;

            // get the value of hidden field for selected id
            string selectedId = SelectedDataIdHiddenField.Value.ToString();

            if (selectedId == null)
                return;

            const string SqlStringCommand = "DELETE FROM LabSampleSourcesTypes WHERE LabSampleSourceTypeId=@LabSampleSourceTypeId;";
            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                MyCommand.Parameters.AddWithValue("@LabSampleSourceTypeId", selectedId);
                try
                {
                    flagResultStr = DatabaseOperationClass.ExecuteNonQuery(MyCommand);
                    // Only the exact result "1" is treated as a successful delete; any other text
                    // is shown as an error.
                    if (flagResultStr == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("पानीको श्रोत/प्रकार हटाईएको छ!");
                        // The grid reloads without the removed row and both row buttons are
                        // disabled. Clearing the hidden id next keeps a later Edit or Delete from
                        // acting on the deleted id.
                        ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(flagResultStr);
                        return;
                    }
                }
                catch (SqlException SQLException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", SQLException.Number.ToString(), SQLException.Message));
                }
            }
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            // The script argument runs in the browser when the prompt closes and invokes the
            // delete direct method only for the 'yes' button.
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो पानीको श्रोत/प्रकार हटाउन चाहनुहुन्छ?", 
                                "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }
    }
}
