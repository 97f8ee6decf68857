/*
 * Reprints a cash or additional cash receipt from a fiscal year the user picks. The client calls
 * Print, which runs PrintButton_Click. That method requires a selected year and a receipt number,
 * looks the number up in the cash ledger and then in the additional receipt table, and loads the
 * print window with the year, the number and an FT code for the kind that matched. Nothing is
 * written to the database.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing
{
    public partial class ReceiptReprint : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ReceiptNumber.Focus();
            }
        }

        /// <summary>
        /// Stops at the first missing input with a warning: an empty year text first, then an empty
        /// receipt number. When neither table has an uncancelled row, a not-found warning is shown
        /// instead of the window.
        /// </summary>
        protected void PrintButton_Click()
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (ReceiptNumber.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रसिद नं. हाल्नुहोस् ।", false, "ReceiptNumber");
            }
            else
            {
                if (!IsCashReceiptNumberAvailable())
                {
                    if (!IsAdditionalCashReceiptNumberAvailable())
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यस आर्थिक वर्षमा यो रसिद नं भेटिएन ।", false, "ReceiptNumber");
                    }
                    else
                    {
                        // FYID comes from the combo box's selected value rather than a hidden
                        // field, so the copy follows the year the user chose. The FT codes sent
                        // here differ from those the delete page sends.
                        this.PreviewWindow.Call("load", new object[] { new { url = "/Sites/Reports/PrintWindow.aspx", @params = new { FYID = FiscalYearsComboBox.SelectedItem.Value, RN = ReceiptNumber.Text.Trim(), FT = "ACRC" }, nocache = true } });
                        this.PreviewWindow.SetTitle("अतिरिक्त नगदी रसिद प्रतिलिपी प्रिन्ट");
                        this.PreviewWindow.Reload();
                        this.PreviewWindow.Show();
                    }
                }
                else
                {
                    this.PreviewWindow.Call("load", new object[] { new { url = "/Sites/Reports/PrintWindow.aspx", @params = new { FYID = FiscalYearsComboBox.SelectedItem.Value, RN = ReceiptNumber.Text.Trim(), FT = "CRC" }, nocache = true } });
                    this.PreviewWindow.SetTitle("नगदी रसिद प्रतिलिपी प्रिन्ट");
                    this.PreviewWindow.Reload();
                    this.PreviewWindow.Show();
                }
            }
        }

        /// <summary>
        /// Client entry point for printing. It only forwards to PrintButton_Click, which takes no
        /// sender or event arguments.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Print()
        {
            PrintButton_Click();
        }

        /// <summary>
        /// Matches any uncancelled ledger row for the receipt in the chosen year, with no filter on
        /// the online payment transaction id. An empty converted result or a SqlException returns
        /// false.
        /// </summary>
        private bool IsCashReceiptNumberAvailable()
        {
            string SQL, FindResult;

            SQL = @"SELECT ReceiptNumber FROM CustomerLedgers 
                            WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber AND IsCancelled=0;";
            using (SqlCommand scmd = new SqlCommand(SQL))
            {
                scmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                scmd.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                try
                {
                    FindResult = Convert.ToString(DatabaseOperationClass.GetScalarValue(scmd));

                    if (FindResult == "")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (SqlException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same check against the additional receipt table. The cash lookup runs first, so this
        /// result is used only when the cash ledger has no match.
        /// </summary>
        private bool IsAdditionalCashReceiptNumberAvailable()
        {
            string SQL, FindResult;

            SQL = @"SELECT ReceiptNumber FROM AdditionalCashReceipt 
                            WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber AND IsCancelled=0;";
            using (SqlCommand scmd = new SqlCommand(SQL))
            {
                scmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                scmd.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                try
                {
                    FindResult = Convert.ToString(DatabaseOperationClass.GetScalarValue(scmd));

                    if (FindResult == "")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (SqlException)
                {
                    return false;
                }
            }
        }

    }
}
