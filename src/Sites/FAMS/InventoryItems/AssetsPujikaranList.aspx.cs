/*
 * Lists PujikaranRecordView rows per fiscal year in a grid and opens add, edit and print windows
 * around them. Page_Load focuses the number box and keeps the user id and the current fiscal year
 * id in hidden fields. Both list buttons bind PujikaranStore filtered by the fiscal year picked in
 * the combo. Add and edit load AssetsPujikaran.aspx into AddModifyWindow with a formType
 * parameter, and public direct methods let client script reach the protected handlers.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class AssetsPujikaranList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PujikaranNumberTextField.Focus();

                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                CurrentFiscalYearIdHF.Value = DataExtractionClass.GetCurrentFiscalYearId();
            }
        }

        #region ClickEvents

        protected void AddNewButton_Click()
        {
            AddModifyWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/FAMS/InventoryItems/AssetsPujikaran.aspx', params: { formType: 'AddForm'}, nocache: true}") });
            AddModifyWindow.SetTitle("सम्पत्ति पुँजीकरण");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string selectedId = SelectedDataIdHiddenField.Value.ToString();

            string selectedFiscalYearId = FiscalYearIdHF.Value.ToString();

            // With no selected row, the click does nothing.
            if (string.IsNullOrEmpty(selectedId)) { }

            else if (DataExtractionClass.IsStoreFiscalYearClosed(selectedFiscalYearId))
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो पुँजीकरण फारमलाई सम्पादन गर्न मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।", false, "");
                return;
            }

            else
            {
                // The id is JavaScript-encoded because it is spliced into a quoted object literal.
                AddModifyWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/FAMS/InventoryItems/AssetsPujikaran.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}") });
                AddModifyWindow.SetTitle("सम्पत्ति पुँजीकरण सम्पादन गर्नुहोस");
                AddModifyWindow.Reload();
                AddModifyWindow.Show();
            }
        }

        protected void ListButton_Click()
        {
            // A blank number shows a warning instead of listing.
            if (PujikaranNumberTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सम्पत्ति पुँजीकरण फारम नं. हाल्नुहोस् ।", false, "PujikaranNumberTextField");
            }
            else
            {
                // Matches one number within the fiscal year chosen in the combo, not the current
                // fiscal year hidden field.
                PujikaranSqlDataSource.SelectCommand = @"SELECT * FROM PujikaranRecordView  
                                                                        WHERE PujikaranNumber = @PujikaranNumber AND FiscalYearId=@FiscalYearId;";
                PujikaranSqlDataSource.SelectParameters.Clear();
                PujikaranSqlDataSource.SelectParameters.Add("PujikaranNumber", PujikaranNumberTextField.Text.Trim());
                PujikaranSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                PujikaranStore.DataBind();
            }

        }
        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            // Lists every record of the chosen fiscal year, ordered by number.
            PujikaranSqlDataSource.SelectCommand = @"SELECT * FROM PujikaranRecordView  
                                                                        WHERE FiscalYearId=@FiscalYearId ORDER BY PujikaranNumber;";
            PujikaranSqlDataSource.SelectParameters.Clear();
            PujikaranSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            PujikaranStore.DataBind();
        }

        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            string selectedPujikaranNumber = SelectedPujikaranNumberHiddenField.Value.ToString();

            // Previews the selected record's number with the combo's fiscal year, using the same
            // print page and PKF type as the entry page.
            PreviewWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + HttpUtility.JavaScriptStringEncode(selectedPujikaranNumber) + "', FYID: '" + HttpUtility.JavaScriptStringEncode(FiscalYearsComboBox.SelectedItem.Value) + "', FT: 'PKF'}, nocache: true}") });
            PreviewWindow.SetTitle("पुँजीकरण फारम");
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }
        #endregion

        #region Methods
        [DirectMethod]
        public void DeleteButton_Click()
        {

        }

        [DirectMethod]
        public void ConfirmBox()
        {
        }

        /// <summary>
        /// AddNew, Edit and ListRecords expose the protected click handlers to client script as
        /// direct methods.
        /// </summary>
        [DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            EditButton_Click();
        }

        [DirectMethod]
        public void ListRecords()
        {
            ListButton_Click();
        }

        #endregion
    }
}
