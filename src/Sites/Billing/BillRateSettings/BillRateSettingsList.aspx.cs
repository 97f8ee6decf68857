/*
 * Lists stored tariff tiers for a chosen tap type and pipe size across all fiscal years, and opens
 * the add/modify page in a window. ListButton_Click validates both selections, binds the grid,
 * selects its first row and enables ApplyNewRateButton. ApplyNewRateButton_Click shows an
 * information message and then reruns the same query.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.BillRateSettings
{
    public partial class BillRateSettingsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                AddNewButton.Focus();
            }
        }

        /// <summary>
        /// Loads the add/modify page into the window with formType=AddForm and nocache set, then
        /// sets the title, reloads and shows the window. AddNew exposes the same steps to client
        /// script.
        /// </summary>
        protected void AddNewButton_Click()
        {
            AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/Billing/BillRateSettings/BillRateSettingAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ युनिट महशुल सेटिङ्ग बनाउनुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void ListButton_Click(object sender, DirectEventArgs e)
        {
            if (TapTypesComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowTapTypeEmptyMessage();
                return;
            }

            if (PipeSizesComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowPipeSizeEmptyMessage();
                return;
            }

            // Unlike the add/modify page, this query has no fiscal year filter, so tiers from
            // every year appear.
            SqlDataSource1.SelectCommand = @"SELECT * FROM UnitTariffSettingView 
                            WHERE TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId;";
            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("TapTypeId", TapTypesComboBox.SelectedItem.Value);
            SqlDataSource1.SelectParameters.Add("PipeSizeId", PipeSizesComboBox.SelectedItem.Value);
            Store1.DataBind();

            RowSelectionModel sm = GridPanel1.SelectionModel.Primary as RowSelectionModel;
            // The cast expects the grid's primary selection model to be a RowSelectionModel, and
            // the first row is selected after binding.
            sm.SelectFirstRow();

            // The apply button is enabled only after a listing passes both checks.
            ApplyNewRateButton.Disabled = false;
        }

        protected void ApplyNewRateButton_Click(object sender, DirectEventArgs e)
        {
            MessageBoxClass.ShowInformationMessage("नयाँ दर रेट लागु गरीएको छ ।", false);

            SqlDataSource1.SelectCommand = @"SELECT * FROM UnitTariffSettingView 
                            WHERE TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId;";
            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("TapTypeId", TapTypesComboBox.SelectedItem.Value);
            SqlDataSource1.SelectParameters.Add("PipeSizeId", PipeSizesComboBox.SelectedItem.Value);
            Store1.DataBind();
        }

        [DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }
    }
}
