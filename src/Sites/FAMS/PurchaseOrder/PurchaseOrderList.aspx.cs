/*
 * Code-behind for a purchase order list page. It lets the user look up purchase orders by order
 * number within a chosen fiscal year, or list every order for that year, by rebuilding a SQL data
 * source's query and rebinding the grid store. It also loads an add/modify page or a print preview
 * page into popup windows. The current row selection is read from hidden fields, and direct
 * methods expose the add, edit and list handlers to client script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.FAMS.PurchaseOrder
{
    public partial class PurchaseOrderList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Focus is set only on the first request, so later postbacks do not move the cursor.
            if (!IsPostBack)
            {
                PurchaseOrderNumberTextField.Focus();
            }
        }

        #region Click Events
        protected void AddNewButton_Click()
        {
            // Each window call loads its content, then reloads it, then shows it; nocache makes
            // every open fetch the page fresh.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/PurchaseOrder/PurchaseOrderAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("खरिद आदेश भर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }
        protected void EditButton_Click()
        {
            // The record id is passed exactly as the hidden field holds it; no selection check is
            // done here.
            String SelectedId = (SelectedDataIdHiddenField.Value).ToString();
            // JavaScriptStringEncode escapes quotes and backslashes so the id cannot break out of
            // the quoted string in the raw config object.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/FAMS/PurchaseOrder/PurchaseOrderAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(SelectedId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("खरिद आदेश सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void ListButton_Click()
        {
            // A blank or whitespace-only order number shows a warning that points back to the text
            // field and leaves the grid unchanged.
            if (PurchaseOrderNumberTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया खरिद आदेश नं. हाल्नुहोस् ।", false, "PurchaseOrderNumberTextField");
                return;
            }
            // Clearing first drops parameters left by an earlier search, so the same parameter
            // name is never added twice.
            PurchaseOrdersSqlDataSource.SelectParameters.Clear();
            PurchaseOrdersSqlDataSource.SelectParameters.Add("OrderNumber", PurchaseOrderNumberTextField.Text.Trim());
            PurchaseOrdersSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            // IsPurchaseCompleted is 1 only when the amounts match exactly. For example, a
            // Quantity of 10 with a PurchasedQuantity of 10 gives 1, while 10 with 6 gives 0.
            PurchaseOrdersSqlDataSource.SelectCommand = @"SELECT *,
                                                                            CASE 
                                                                                WHEN Quantity = PurchasedQuantity 
                                                                                    THEN 1
                                                                                ELSE 0 
                                                                            END AS IsPurchaseCompleted 
                                                                            FROM PurchaseOrderView 
                                                                        WHERE OrderNumber = @OrderNumber AND FiscalYearId=@FiscalYearId;";
            // Binding the store runs the new query with the parameters set above.
            PurchaseOrdersStore.DataBind();
        }
        #endregion
        /// <summary>
        /// Unlike the number search, this needs no input check and sorts the results by order
        /// number.
        /// </summary>
        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            PurchaseOrdersSqlDataSource.SelectParameters.Clear();
            PurchaseOrdersSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            PurchaseOrdersSqlDataSource.SelectCommand = @"SELECT *,
                                                                            CASE 
                                                                                WHEN Quantity = PurchasedQuantity 
                                                                                    THEN 1
                                                                                ELSE 0 
                                                                            END AS IsPurchaseCompleted 
                                                                            FROM PurchaseOrderView 
                                                                        WHERE FiscalYearId = @FiscalYearId
                                                                        ORDER BY OrderNumber;";
            PurchaseOrdersStore.DataBind();
        }
        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            // The preview is keyed by order number and fiscal year, not by the record id that Edit
            // uses.
            String OrderNumber = (SelectedFormNumberHiddenField.Value).ToString();
            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { PON: '" + HttpUtility.JavaScriptStringEncode(OrderNumber) + "', FYID: '" + HttpUtility.JavaScriptStringEncode(FiscalYearsComboBox.SelectedItem.Value) + "', FT: 'PO'}, nocache: true}"));
            PreviewWindow.SetTitle("खरिद आदेश");
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }
        #region DirectMethods...
        /// <summary>
        /// These wrappers let client script call the same add, edit and list logic as the button
        /// handlers.
        /// </summary>
        [Ext.Net.DirectMethod()]
        public void AddNew()
        {
            this.AddNewButton_Click();
        }
        [Ext.Net.DirectMethod()]
        public void Edit()
        {
            this.EditButton_Click();
        }
        [Ext.Net.DirectMethod()]
        public void ListRecords()
        {
            this.ListButton_Click();
        }
        #endregion
    }
}
