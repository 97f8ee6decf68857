/*
 * Lists lab samples for a fiscal year and opens other pages in two popup windows. AddModifyWindow
 * shows the sample form or the lab test form, and PreviewWindow shows the printed report. The
 * selected row is read from SelectedDataIdHiddenField and TestStatusHiddenField, which allow
 * editing only for untested samples and reports only for tested ones.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.WaterLab.LabSamples
{
    public partial class LabSamplesList : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// No server-side setup runs on the first load. The grid fills only when ListButton_Click
        /// runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // formType AddForm starts LabSampleAddModify.aspx in add mode, since only EditForm
            // switches that page to editing.
            AddModifyWindow.Call("load", new object[]
                             {
                             new JRawValue("{ url: '/Sites/WaterLab/LabSamples/LabSampleAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}")
                             });

            AddModifyWindow.SetTitle("नयाँ नमुना दर्ता");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            // The status is compared as the text "true". A sample that has been tested cannot be
            // edited.
            if (TestStatusHiddenField.Value.ToString() == "true")
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला परिक्षण भईसकेको नमुनालाई सम्पादन गर्न मिल्दैन ।", false, "");
            }
            else
            {
                string selectedId = this.SelectedDataIdHiddenField.Value.ToString();

                // The selected id is JavaScript-string-encoded before it is placed into the raw
                // config literal, so quotes in it cannot end the string.
                AddModifyWindow.Call("load", new object[]
                             {
                             new JRawValue(@"{ url: '/Sites/WaterLab/LabSamples/LabSampleAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}")
                             });

                AddModifyWindow.SetTitle("नमुना सम्पादन गर्नुहोस");
                this.AddModifyWindow.Reload();
                this.AddModifyWindow.Show();
            }
        }

        /// <summary>
        /// Opens the lab test form in the same AddModifyWindow. No test-status check is made here.
        /// </summary>
        protected void SampleTestButton_Click(object sender, DirectEventArgs e)
        {
            string selectedId = this.SelectedDataIdHiddenField.Value.ToString();

            AddModifyWindow.Call("load", new object[]
                             {
                             new JRawValue(@"{ url: '/Sites/WaterLab/LabTest/LabTestAddModify.aspx', params: { formType: 'LabTest', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}")
                             });

            AddModifyWindow.SetTitle("नमुना परिक्षण गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void ListButton_Click(object sender, DirectEventArgs e)
        {
            string commandText;

            // Value 0 lists pending samples, 1 lists completed ones, and any other value lists
            // every sample of the fiscal year. All three are ordered by SampleCodeNumber.
            if (this.TypeComboBox.SelectedItem.Value == "0") //Pending Lab Test
            {
                commandText = @"SELECT * FROM LabTestSampleView 
                                        WHERE FiscalYearId=@FiscalYearId AND IsTestDone=0 ORDER BY SampleCodeNumber;";
            }
            else if (this.TypeComboBox.SelectedItem.Value == "1") //Completed Lab Test
            {
                commandText = @"SELECT * FROM LabTestSampleView 
                                        WHERE FiscalYearId=@FiscalYearId AND IsTestDone=1 ORDER BY SampleCodeNumber;";
            }
            else //All Samples
            {
                commandText = @"SELECT * FROM LabTestSampleView WHERE FiscalYearId=@FiscalYearId ORDER BY SampleCodeNumber;";
            }

            this.SqlDataSource1.SelectCommand = commandText;
            // The parameters are cleared first so that each click binds exactly one FiscalYearId.
            this.SqlDataSource1.SelectParameters.Clear();
            // A null selection binds an empty string instead of null.
            this.SqlDataSource1.SelectParameters.Add("FiscalYearId", this.FiscalYearsComboBox.SelectedItem.Value ?? "");
            this.Store1.DataBind();
        }

        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            // Only the exact text "false" blocks the report. Any other status, including an empty
            // one, opens it.
            if (TestStatusHiddenField.Value.ToString() == "false")
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला परिक्षण बाँकी भएको नमुनाको रिपोर्ट हेर्न मिल्दैन ।", false, "");
            }
            else
            {
                string selectedId = this.SelectedDataIdHiddenField.Value.ToString();

                this.PreviewWindow.Call("load", new object[]
                             {
                             new JRawValue(@"{ url: '/Sites/Reports/PrintWindow.aspx', params: { ID: '" + HttpUtility.JavaScriptStringEncode(selectedId) + "', FT: 'LabReport'}, nocache: true}")
                             });

                this.PreviewWindow.SetTitle("पानी परिक्षण रिपोर्ट");
                this.PreviewWindow.Reload();
                this.PreviewWindow.Show();
            }
        }

    }
}
