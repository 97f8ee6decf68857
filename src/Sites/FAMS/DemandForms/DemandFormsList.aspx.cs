/*
 * Lists, adds, edits, previews and soft-deletes demand forms for a fiscal year on an Ext.NET page.
 * Listing swaps the SQL data source's select command and parameters, then rebinds the store. Add,
 * edit and preview load other pages into popup windows, passing their parameters inside a raw JSON
 * config. Hidden fields carry the selected row's id, form number and fiscal year into the direct
 * methods. Deletion takes two steps: ConfirmBox runs the closed-year, last-form and purchase-order
 * checks and then shows a dialog whose yes branch calls DeleteButton_Click, which marks the row
 * deleted inside a transaction.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.DemandForms
{
    public partial class DemandFormsList : BasePageClass
    {
        /// <summary>
        /// Runs on the first request only: it focuses the form-number box and copies the session
        /// user id and the current fiscal year id into hidden fields, so postbacks and direct
        /// events do not reset them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.FormNumberTextField.Focus();
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                CurrentFiscalYearIdHF.Value = DataExtractionClass.GetCurrentFiscalYearId();
            }
        }

        #region Private Methods
        /// <summary>
        /// Opens the add/modify page with formType AddForm and no selected id, then sets the title,
        /// reloads and shows the window.
        /// </summary>
        protected void AddNewButton_Click()
        {
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/DemandForms/DemandFormAddModify.aspx', " +
                                                            "params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("माग फारम भर्नुहोस्");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }
        /// <summary>
        /// An empty selected id returns without a message. The closed-year check uses the selected
        /// form's own fiscal year from FiscalYearIdHF, not the combo box value.
        /// </summary>
        protected void EditButton_Click()
        {
            string id = SelectedDataIdHiddenField.Value.ToString();
            String fiscalYearId = FiscalYearIdHF.Value.ToString();
            if (String.IsNullOrEmpty(id))
                return;

            //🙂 Year Closing Checking
            if (DataExtractionClass.IsStoreFiscalYearClosed(fiscalYearId))
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो माग फारमलाई सम्पादन गर्न मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।",
                                                    false, "");
                return;
            }

            // JSON.Serialize turns the id into a quoted, escaped string literal inside the raw
            // config; for example, id 42 is embedded as "42".
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/DemandForms/DemandFormAddModify.aspx', " +
                                                            "params: { formType: 'EditForm', selectedId: " + JSON.Serialize(id) + "}, nocache: true}"));
            this.AddModifyWindow.SetTitle("माग फारम सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }
        /// <summary>
        /// Searches by exact form number within the fiscal year chosen in the combo box. A blank or
        /// whitespace-only number shows a warning, passes the text box id to the message, and stops
        /// before querying.
        /// </summary>
        protected void ListButton_Click()
        {
            //Validation
            if (FormNumberTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया माग फारम नं. हाल्नुहोस् ।", false, "FormNumberTextField");
                return;
            }

            DemandFormsSqlDataSource.SelectCommand = @"SELECT * FROM DemandFormView 
                                                                        WHERE FormNumber = @FormNumber AND FiscalYearId=@FiscalYearId AND IsDeleted=0;";
            // The parameters are cleared first so that values from a previous listing, such as
            // FormNumber, do not carry over into this query.
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("FormNumber", FormNumberTextField.Text.Trim());
            DemandFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);

            // Rebinding the store runs the select command and parameters set just above.
            DemandFormStore.DataBind();
        }
        /// <summary>
        /// Lists every non-deleted form of the selected fiscal year, ordered by form number. Unlike
        /// ListButton_Click, it needs no form number.
        /// </summary>
        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            DemandFormsSqlDataSource.SelectCommand = @"SELECT * FROM DemandFormView 
                                                                        WHERE FiscalYearId=@FiscalYearId AND IsDeleted=0 ORDER BY FormNumber;";
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);

            DemandFormStore.DataBind();
        }
        /// <summary>
        /// Opens the shared print page, passing the selected form number, the combo box fiscal year
        /// and report type DF.
        /// </summary>
        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            string formNumber = SelectedFormNumberHiddenField.Value.ToString();

            this.PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', " +
                                                        "params: { FN: " + JSON.Serialize(formNumber) + ", FYID: " + 
                                                        JSON.Serialize(FiscalYearsComboBox.SelectedItem.Value) + ", FT: 'DF'}, nocache: true}"));  //DF ~ Demand Form
            this.PreviewWindow.SetTitle("माग फारम");
            this.PreviewWindow.Reload();
            this.PreviewWindow.Show();
        }
        /// <summary>
        /// Performs a soft delete: it sets IsDeleted, the deletion time and the deleting user, so
        /// listings that filter on IsDeleted=0 hide the row. The yes branch of the dialog in
        /// ConfirmBox reaches this method only after the eligibility checks pass. An empty id
        /// returns.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string cmdText = string.Empty;
            string id = SelectedDataIdHiddenField.Value.ToString();

            if (String.IsNullOrEmpty(id))
                return;

            string ConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection cn = new SqlConnection(ConnectionString))
            {
                cn.Open();
                // The single UPDATE runs inside the transaction. On SqlException the error number
                // and text are shown as "number ~ message" and the transaction is rolled back
                // before returning; otherwise it commits.
                using (SqlTransaction Tx = cn.BeginTransaction())
                {
                    //Update Delete Status on DemandForms Table
                    cmdText = @"UPDATE DemandForms SET IsDeleted=1, DeletedDate=GETDATE(), DeletedByUserId=@DeletedByUserId
                                WHERE DemandFormId=@DemandFormId;";
                    using (SqlCommand cmd3 = new SqlCommand(cmdText, cn, Tx))
                    {
                        cmd3.Parameters.AddWithValue("@DeletedByUserId", Session["UserId"].ToString());
                        cmd3.Parameters.AddWithValue("@DemandFormId", id);
                        try
                        {
                            cmd3.ExecuteNonQuery();
                        }
                        catch (SqlException ExceptionObj)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ExceptionObj.Number.ToString(), ExceptionObj.Message), false, "");
                            Tx.Rollback();
                            return;
                        }
                    }//cmd
                    Tx.Commit();
                }
            }
        }
        
        /// <summary>
        /// Runs three checks in order: closed store year, whether the form is the last form number
        /// of its year, and whether a purchase order was raised from it. Any failure shows a
        /// warning and returns before the dialog appears.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            string id = SelectedDataIdHiddenField.Value.ToString();
            string formNumber = SelectedFormNumberHiddenField.Value.ToString();
            string fiscalYearId = FiscalYearIdHF.Value.ToString();

            if (String.IsNullOrEmpty(id))
                return;

            //🙂 Year Closing Checking
            if (DataExtractionClass.IsStoreFiscalYearClosed(fiscalYearId))
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो माग फारमलाई हटाउन मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।",
                                                    false, "");
                return;
            }

            //🙂 Is Deleting FormNumber is Last FormNumber Check
            if (DataExtractionClass.IsLastItem(fiscalYearId, formNumber, "DemandForms") == false)
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो माग फारमलाई हटाउन मिल्दैन । </b> <br/> अन्तिमको माग फारमलाई मात्र हटाउन सकिनेछ ।",
                                                    false, "");
                return;
            }

            //🙂 Is this form used in Recommended Purchase Order Form
            if (DataExtractionClass.IsDemandNumberUsedInPurchaseOrder(fiscalYearId, formNumber))
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो माग फारमलाई हटाउन मिल्दैन । </b> <br/> यो माग फारम बाट खरीद आदेश उठाईएको छ ।",
                                                    false, "");
                return;
            }

            // Only a yes answer calls DeleteButton_Click. The second brace block stands alone in
            // the script, so it clears the selected-id hidden field whatever button is pressed.
            // Ext.NET replaces #{...} with the field's client id.
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो माग फारमलाई मेटाउन चाहनुहुन्छ?",
                        "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } " +
                        "{ #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        #endregion

        #region Direct Methods

        /// <summary>
        /// These thin direct methods expose the private click handlers to client script.
        /// </summary>
        [DirectMethod]
        public void AddNew() //Add Button
        {
            this.AddNewButton_Click();
        }
        [DirectMethod]
        public void Edit() //Edit Button
        {
            this.EditButton_Click();
        }
        [DirectMethod]
        public void ListRecords() //ListButton
        {
            this.ListButton_Click();
        }

        #endregion
    }
}
