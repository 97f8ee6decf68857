/*
 * Fills a cash-collection form for one collector or for all collectors on a date entered as
 * separate day, month and year fields. On first load the server's date is converted to the Nepali
 * calendar and split into those three fields. The show button converts the fields back to a
 * Gregorian date and fetches the received amount for that date. It rounds the amount, writes it to
 * a visible and a hidden field, and moves focus to the first note-count field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

// Include My classes *
using IxtaBex.ApplicationLogic;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Billing
{
    public partial class NoteCounter : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so a postback keeps whatever date the user typed.
            if (!IsPostBack)
            {
                DateTime currentEnglishDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(currentEnglishDate.Date);
            }
        }

        protected void AllUsersCheckBox_Check(object sender, DirectEventArgs e)
        {
            // Checking all users clears and locks the combo; ShowButton_Click then ignores the
            // combo and passes "0" in place of a user value.
            if (AllUsersCheckBox.Checked)
            {
                UsersComboBox.Text = "";
                UsersComboBox.Disabled = true;
            }
            else
                UsersComboBox.Disabled = false;
        }

        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            // first check weather the date is valid or not
            string formatedNepaliDateString = FormProcessingClass.ConvertToEnglishDate(CalBSMonthNumberField.Text, CalBSDayNumberField.Text,
                CalBSYearNumberField.Text);

            // An empty string from the conversion marks an invalid day, month and year
            // combination; the message targets the day field and nothing is calculated.
            if (formatedNepaliDateString == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("CalBSDayNumberField");
                return;
            }

            // first get the formatted date
            string formattedDate = FormProcessingClass.FormatedDate(CalBSMonthNumberField.Text, CalBSDayNumberField.Text, CalBSYearNumberField.Text);

            double totalRecivedAmount;
            if (AllUsersCheckBox.Checked)
            {
                //  calculate the recived amount for all users
                totalRecivedAmount = DataExtractionClass.CalculateReceivedAmountForNoteCount(Convert.ToDateTime(formatedNepaliDateString), "0");
            }
            else
            {
                // Checked before SelectedItem is read, so an empty selection stops with a message
                // instead of running the query.
                if (UsersComboBox.Text == "")
                {
                    MessageBoxClass.ShowCashCollectorEmptyMessage("UsersComboBox");
                    return;
                }

                //  calculate the recived amount for selected user
                totalRecivedAmount = DataExtractionClass.CalculateReceivedAmountForNoteCount(Convert.ToDateTime(formatedNepaliDateString),
                                                    UsersComboBox.SelectedItem.Value);
            }

            //  round off
            totalRecivedAmount = Math.Round(totalRecivedAmount, MidpointRounding.AwayFromZero);

            // The amount was rounded half away from zero, so 1250.5 shows as 1251 where banker's
            // rounding would give 1250; the same string goes to both the visible and the hidden
            // field.
            CashCollectedField.Text = totalRecivedAmount.ToString();
            CashCollectedHiddenField.Value = totalRecivedAmount.ToString();
            ThousandField.Focus();
        }

        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] splittedDate = new string[3];

            string todaysNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            // Split keeps at most three parts in year/month/day order, and the converted string
            // must contain at least two slashes or reading part 2 throws; part 2 fills the day
            // field, part 1 the month field and part 0 the year field.
            splittedDate = todaysNepaliDate.Split(new Char[] { '/' }, 3);

            CalBSDayNumberField.Text = splittedDate[2];
            CalBSMonthNumberField.Text = splittedDate[1];
            CalBSYearNumberField.Text = splittedDate[0];
        }
    }
}
