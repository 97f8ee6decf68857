/*
 * Registers a new lab water sample or edits an existing one. On the first load the page stores the
 * user id, fills the three Nepali date boxes from the server date and, when formType is EditForm,
 * records that mode and the selected id in hidden fields and fills the form from the database row.
 * SaveButton_Click reads the same hidden fields later to choose Edit or AddNew, after it checks
 * the fiscal year and the date. The own-production checkbox and the customer-code blur handler
 * switch between the pumping-station field and the customer fields, enabling one group and
 * clearing the other.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ext.Net;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.WaterLab.LabSamples
{
    public partial class LabSampleAddModify : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Form setup runs only when the page is not a postback. Later direct events therefore keep
        /// the values the user has typed in.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration is skipped for Ext.NET AJAX requests, and the direct events on
            // this page are such requests.
            if (!ExtNet.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Icon.ArrowRight);
            }

            if (!this.IsPostBack)
            {
                // The save methods do not use this hidden value. They read Session["UserId"] again
                // on each save.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // The default collection date is only the date part of the server date, converted
                // to the Nepali calendar by LoadCurrentNepaliDate.
                DateTime serverDate = DataExtractionClass.GetServerDate();
                this.LoadCurrentNepaliDate(serverDate.Date);

                string formType = Request["formType"];
                // Only the exact text EditForm switches to edit mode. Any other or missing
                // formType leaves FormTypeHiddenField unset, and SaveButton_Click then inserts.
                if (formType == "EditForm")
                {
                    this.FormTypeHiddenField.SetValue(formType);
                    // Request returns a string, so a missing selectedId converts to 0 and a
                    // non-numeric one makes Convert.ToInt32 throw.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

                    // LoadDetails reads SelectedId, so it has to run after that value is set.
                    this.LoadDetails();
                }
                else
                {
                    FiscalYearsComboBox.Focus();
                }
            }
        }

        /// <summary>
        /// Checks run in this order: a fiscal year is selected, no date part is empty, the Nepali
        /// date converts, and the converted AD date lies in the fiscal year. The first check that
        /// fails shows a message, and nothing is saved.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                DateTime dateEng;

                // dateNep is stored as SampleCollectionDateBS. LoadDetails later splits that text
                // on '/' in year, month, day order.
                string dateNep = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                // An empty result from the converter means the three parts did not form a
                // convertible date, so saving stops here.
                if (englishDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                    return;
                }
                // Convert.ToDateTime parses the text with the current thread culture.
                dateEng = Convert.ToDateTime(englishDate);

                // The fiscal-year range is checked against the AD date, not the BS text.
                if (!DataExtractionClass.IsinValidDateRange(dateEng, FiscalYearsComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else
                {
                    // Only Page_Load's edit branch sets this hidden field, so its value decides
                    // between update and insert.
                    if (FormTypeHiddenField.Value.ToString() == "EditForm")
                    {
                        Edit(dateEng, dateNep);
                    }
                    else
                    {
                        AddNew(dateEng, dateNep);
                    }
                }
            }
        }

        /// <summary>
        /// A checked box enables the pumping station and disables and clears the customer group. An
        /// unchecked box disables the station, clears its text and re-enables the customer group.
        /// </summary>
        protected void IsOwnProductionSampleCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (this.IsOwnProductionSampleCheckBox.Checked)
            {
                this.PumpingStationComboBox.Disabled = false;

                this.CustomerInfoCF.Disabled = true;
                this.CustomerCodeTextField.Text = "";
                this.CustomerNameTextField.Text = "";
                this.CustomerAddressTextField.Text = "";
                this.CustomerContactNumberField.Text = "";
            }
            else
            {
                this.PumpingStationComboBox.Disabled = true;
                this.PumpingStationComboBox.Text = "";

                this.CustomerInfoCF.Disabled = false;
            }
        }

        /// <summary>
        /// A non-blank code locks the name, address and contact fields and fills them from the
        /// customer record. An unknown code shows a message and clears them. A blank code unlocks
        /// and clears them, unless the own-production box is checked.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                CustomerNameTextField.Disabled = true;
                CustomerAddressTextField.Disabled = true;
                CustomerContactNumberField.Disabled = true;

                // IsCustomerAvailable writes CustomerNameTextField as a side effect, so only
                // address and contact are filled here.
                if (this.IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    CustomerContactNumberField.Text = DataExtractionClass.GetCustomerContactNumber(CustomerCodeTextField.Text.Trim());
                }
                else
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");

                    // The name field is not cleared here, because IsCustomerAvailable already
                    // wrote the blank lookup result into it.
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                    CustomerContactNumberField.Clear();
                }
            }
            else
            {
                if (!this.IsOwnProductionSampleCheckBox.Checked)
                {
                    CustomerNameTextField.Disabled = false;
                    CustomerAddressTextField.Disabled = false;
                    CustomerContactNumberField.Disabled = false;

                    CustomerNameTextField.Clear();
                    CustomerAddressTextField.Clear();
                    CustomerContactNumberField.Clear();
                }
            }
        }

        /// <summary>
        /// Inserts one row built from the form and a sample code generated for the selected fiscal
        /// year. Success is only the string "1" returned by DatabaseOperationClass.ExecuteNonQuery,
        /// and any other returned string is shown as an error text.
        /// </summary>
        private void AddNew(DateTime dateEng, string dateNep)
        {
            string commandText;

            string errorMsg = string.Empty;
            // The code is generated before the insert and stored in SampleCodeNumber. Edit never
            // changes it.
            string unitCodeNumber = DataExtractionClass.GenerateLabSampleCodeNumber(FiscalYearsComboBox.SelectedItem.Value);

            commandText = @"INSERT INTO LabTestSamples(FiscalYearId, SampleCollectionDateAD, SampleCollectionDateBS, SampleCodeNumber, 
                        IsOwnProductionSample, PumpingStationId, CustomerCode, CustomerName, CustomerAddress, ContactNumber, 
                        SampleProvidedBy, SampleSourceId, SampleTypeId, Remarks, EntryByUserId) 
                    SELECT @FiscalYearId, @SampleCollectionDateAD, @SampleCollectionDateBS, @SampleCodeNumber, 
                        @IsOwnProductionSample, @PumpingStationId, @CustomerCode, @CustomerName, @CustomerAddress, @ContactNumber, 
                        @SampleProvidedBy, @SampleSourceId, @SampleTypeId, @Remarks, @EntryByUserId;";

            using (SqlCommand cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@SampleCollectionDateAD", dateEng);
                cmd.Parameters.AddWithValue("@SampleCollectionDateBS", dateNep);
                cmd.Parameters.AddWithValue("@SampleCodeNumber", unitCodeNumber);
                
                // The checkbox value fills IsOwnProductionSample, and LoadDetails reads it back
                // with Convert.ToBoolean.
                cmd.Parameters.AddWithValue("@IsOwnProductionSample", this.IsOwnProductionSampleCheckBox.Value);
                // An empty selected text means no station was chosen, so the column gets NULL
                // rather than an empty id.
                if (this.PumpingStationComboBox.SelectedItem.Text == "")
                {
                    cmd.Parameters.AddWithValue("@PumpingStationId", DBNull.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@PumpingStationId", this.PumpingStationComboBox.SelectedItem.Value);
                }
                cmd.Parameters.AddWithValue("@CustomerCode", CustomerCodeTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@CustomerName", this.CustomerNameTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@CustomerAddress", this.CustomerAddressTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@ContactNumber", this.CustomerContactNumberField.Text.Trim());

                cmd.Parameters.AddWithValue("@SampleProvidedBy", this.SampleCollectedByTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@SampleSourceId", this.SampleSourceComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@SampleTypeId", this.SampleTypeComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@Remarks", this.RemarksTextField.Text.Trim());
                // The user id comes from Session at save time, not from LoggedUserIdHiddenField.
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                // Only SqlException is caught, and its number and message are shown joined by '~'.
                // Other exceptions propagate.
                try
                {
                    errorMsg = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (errorMsg == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ नमुना दर्ता गरिएको छ ।", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(errorMsg, false, "");
                        return;
                    }
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Overwrites every editable column of the row whose id is SelectedId. EntryByUserId
        /// becomes the current user and EntryDate becomes the database server's GETDATE().
        /// SampleCodeNumber is left unchanged. Success and error handling match AddNew.
        /// </summary>
        private void Edit(DateTime dateEng, string dateNep)
        {
            string commandText;

            string errorMsg = string.Empty;

            commandText = @"UPDATE LabTestSamples SET FiscalYearId=@FiscalYearId, SampleCollectionDateAD=@SampleCollectionDateAD, 
                        SampleCollectionDateBS=@SampleCollectionDateBS, IsOwnProductionSample=@IsOwnProductionSample, 
                        PumpingStationId=@PumpingStationId, CustomerCode=@CustomerCode, CustomerName=@CustomerName, 
                        CustomerAddress=@CustomerAddress, ContactNumber=@ContactNumber, SampleProvidedBy=@SampleProvidedBy, 
                        SampleSourceId=@SampleSourceId, SampleTypeId=@SampleTypeId, Remarks=@Remarks, EntryByUserId=@EntryByUserId,
                        EntryDate=GETDATE()
                    WHERE LabTestSampleId=@LabTestSampleId;";

            using (SqlCommand cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@SampleCollectionDateAD", dateEng);
                cmd.Parameters.AddWithValue("@SampleCollectionDateBS", dateNep);

                cmd.Parameters.AddWithValue("@IsOwnProductionSample", this.IsOwnProductionSampleCheckBox.Value);
                if (this.PumpingStationComboBox.SelectedItem.Text == "")
                {
                    cmd.Parameters.AddWithValue("@PumpingStationId", DBNull.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@PumpingStationId", this.PumpingStationComboBox.SelectedItem.Value);
                }
                cmd.Parameters.AddWithValue("@CustomerCode", CustomerCodeTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@CustomerName", this.CustomerNameTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@CustomerAddress", this.CustomerAddressTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@ContactNumber", this.CustomerContactNumberField.Text.Trim());

                cmd.Parameters.AddWithValue("@SampleProvidedBy", this.SampleCollectedByTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@SampleSourceId", this.SampleSourceComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@SampleTypeId", this.SampleTypeComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@Remarks", this.RemarksTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                // SelectedId was filled from the query string on the first load and keeps that
                // value across the save postback.
                cmd.Parameters.AddWithValue("@LabTestSampleId", Convert.ToInt32(this.SelectedId.Value));


                try
                {
                    errorMsg = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (errorMsg == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नमुनाको विवरण सम्पादन गरिएको छ ।", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(errorMsg, false, "");
                        return;
                    }
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the row for SelectedId and copies its values into the controls. It sets the
        /// checkbox and enables or disables the two field groups the same way the checkbox handler
        /// does, so the form opens consistent with the stored sample. The command and the table are
        /// disposed in nested finally blocks.
        /// </summary>
        private void LoadDetails()
        {
            string commandText;

            commandText = @"SELECT * FROM LabTestSamples WHERE LabTestSampleId=@LabTestSampleId;";

            SqlCommand cmd = new SqlCommand(commandText);

            try
            {
                cmd.Parameters.AddWithValue("@LabTestSampleId", Convert.ToInt32(this.SelectedId.Value));

                DataTable dt = DatabaseOperationClass.GetDataTable(cmd);
                try
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Selection is set by value as a string, so the id in the row has to match
                        // a combo item's value text.
                        FiscalYearsComboBox.SelectedItem.Value = dt.Rows[0]["FiscalYearId"].ToString();

                        string sampleCollectionDateNep = dt.Rows[0]["SampleCollectionDateBS"].ToString();

                        bool isOwnProductionSample = Convert.ToBoolean(dt.Rows[0]["IsOwnProductionSample"]);
                        if (isOwnProductionSample)
                        {
                            this.PumpingStationComboBox.Disabled = false;

                            this.CustomerInfoCF.Disabled = true;
                            this.IsOwnProductionSampleCheckBox.Checked = true;

                            // In this branch only the pumping station is loaded, and any customer
                            // columns in the row are ignored.
                            this.PumpingStationComboBox.SelectedItem.Value = dt.Rows[0]["PumpingStationId"].ToString();
                        }
                        else
                        {
                            this.PumpingStationComboBox.Disabled = true;
                            this.CustomerInfoCF.Disabled = false;

                            this.IsOwnProductionSampleCheckBox.Checked = false;
                            // In this branch the customer columns are loaded and PumpingStationId
                            // is not read.
                            this.CustomerCodeTextField.Text = dt.Rows[0]["CustomerCode"].ToString();

                            this.CustomerNameTextField.Text = dt.Rows[0]["CustomerName"].ToString();
                            this.CustomerAddressTextField.Text = dt.Rows[0]["CustomerAddress"].ToString();
                            this.CustomerContactNumberField.Text = dt.Rows[0]["ContactNumber"].ToString();
                        }

                        this.SampleCollectedByTextField.Text = dt.Rows[0]["SampleProvidedBy"].ToString();

                        this.SampleSourceComboBox.SelectedItem.Value = dt.Rows[0]["SampleSourceId"].ToString();
                        this.SampleTypeComboBox.SelectedItem.Value = dt.Rows[0]["SampleTypeId"].ToString();

                        this.RemarksTextField.Text = dt.Rows[0]["Remarks"].ToString();

                        string[] dateArr = new string[] { "", "", "" };
                        // The stored BS text is split into at most three parts in year, month, day
                        // order. Any further '/' characters stay in the third part.
                        dateArr = sampleCollectionDateNep.Split(new char[] { '/' }, 3);

                        this.NepaliDateBSYear.Text = dateArr[0];
                        this.NepaliDateBSMonth.Text = dateArr[1];
                        this.NepaliDateBSDate.Text = dateArr[2];
                    }
                    else
                    {
                        // When no row is found, an error message is shown and the current date
                        // from Page_Load stays in place.
                        MessageBoxClass.ShowErrorMessage("यस नमुनाको विवरण भेटिएन !", false, "NP");
                    }
                }
                finally
                {
                    if (dt != null) dt.Dispose();
                }
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
        }

        /// <summary>
        /// Converts the date to the Nepali calendar and splits the result on '/' into year, month
        /// and day, the same layout LoadDetails reads from the database.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] dateArray = new string[] { "", "", "" };

            string currentNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            dateArray = currentNepaliDate.Split(new char[] { '/' }, 3);

            this.NepaliDateBSDate.Text = dateArray[2];
            this.NepaliDateBSMonth.Text = dateArray[1];
            this.NepaliDateBSYear.Text = dateArray[0];
        }

        /// <summary>
        /// A non-blank customer name from the lookup counts as found. The lookup uses the trimmed
        /// text of CustomerCodeTextField, and the customerCode argument is only checked for
        /// emptiness. The name is written into the field whether or not the lookup succeeds.
        /// </summary>
        private bool IsCustomerAvailable(string customerCode)
        {
            if (customerCode != "")
            {
                CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());

                if (CustomerNameTextField.Text.Trim() == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else return false;
        }
    }
}
