/*
 * Lists pumping stations and drives the add, edit and delete actions from a toolbar. Add and edit
 * load the PumpingStationAddModify page into AddModifyWindow with a formType parameter, and edit
 * also passes the id held in SelectedDataIdHiddenField. Deletion goes through ConfirmBox, whose
 * client script calls DeleteButton_Click only when the user answers yes.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.OfficeAdministration.PumpLogBook.PumpingStations
{
    public partial class PumpingStationsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AddNewButton.Focus();
        }

        #region Events
        /// <summary>
        /// The window loads the add page without a selectedId, so that page opens in its add mode;
        /// the title, reload and show then follow in that order.
        /// </summary>
        protected void AddNewButton_Click()
        {
            AddModifyWindow.Call("load",
                new JRawValue("{ url: '/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ स्टेशन थप्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string selId = SelectedDataIdHiddenField.Value.ToString();
            // HttpUtility.JavaScriptStringEncode escapes quotes and other special characters in
            // the id so it stays inside the single-quoted string of the JavaScript object text.
            AddModifyWindow.Call("load",
                new JRawValue("{ url: '/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selId) + "'}, nocache: true}"));

            AddModifyWindow.SetTitle("स्टेशनलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string strQuery = string.Empty;
            string result = string.Empty;
            string deleteId = SelectedDataIdHiddenField.Value.ToString();
            if (deleteId == null)
                return;
            // Deletes by the id taken from the hidden field, so it acts on whatever row the client
            // last stored there.
            strQuery = "DELETE FROM PumpingStations WHERE PumpingStationId=@PumpingStationId;";
            using (SqlCommand sqlComm = new SqlCommand(strQuery))
            {
                sqlComm.Parameters.AddWithValue("@PumpingStationId", deleteId);
                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(sqlComm);
                    // On success the grid store is reloaded, the edit and delete buttons are
                    // disabled and the hidden id is cleared, because the selected row no longer
                    // exists.
                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("स्टेशनको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false);
                        ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(),
                        ex.Message), false);
                    return;
                }
            }

        }
        #endregion


        #region Confirmation Messages

        [DirectMethod]
        public void ConfirmBox()
        {
            string selId = SelectedDataIdHiddenField.Value.ToString();
            // With nothing selected the method does nothing, so no confirmation appears.
            if (string.IsNullOrEmpty(selId))
            {
            }
            else
            {

                // The braced block after the if is not part of it, so the hidden field is cleared
                // whether the user answers yes or no.
                ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो स्टेशनलाई मेटाउन चाहनुहुन्छ?",
                    @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
            }
        }

        #endregion


        #region Toolbar Button Click Direct Methods
        /// <summary>
        /// AddNew and Edit are direct methods that let client script trigger the same actions as
        /// the toolbar buttons.
        /// </summary>
        [DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            string selId = SelectedDataIdHiddenField.Value.ToString();
            // The window opens only when an id is selected; an empty selection is ignored.
            if (string.IsNullOrEmpty(selId))
            {
            }
            else
                EditButton_Click();
        }
        #endregion
    }
}
