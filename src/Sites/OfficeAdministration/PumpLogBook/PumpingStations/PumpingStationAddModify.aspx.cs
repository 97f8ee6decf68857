/*
 * Adds or edits one row of the PumpingStations table from a form that opens in one of two modes,
 * chosen by the formType request value. On first load, edit mode stores the requested id in the
 * SelectedId hidden field, shows the active flag, hides the add and reset buttons and fills the
 * fields through LoadDetails; any other formType hides the save button instead. AddNewButton_Click
 * inserts a new row from the fields. SaveButton_Click updates the row whose id SelectedId holds,
 * so the edit path relies on Page_Load having set that field first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.OfficeAdministration.PumpLogBook.PumpingStations
{
    public partial class PumpingStationAddModify : BasePageClass
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icons are registered only on full page requests; DirectEvent calls such as the
            // button clicks skip this step.
            if (!ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.House);
            }
            // Mode setup runs once, on the first load; later requests keep the hidden and shown
            // states and the SelectedId value set then.
            if (!IsPostBack)
            {
                string fT = Request["formType"];
                // Only the exact text "EditForm" opens edit mode; a missing or different formType,
                // such as "AddForm", falls to the add branch.
                if (fT == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0, which matches no row, so
                    // LoadDetails shows its not-found message; a non-numeric value throws
                    // FormatException instead.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    StationNameTextField.Focus();
                }
            }
        }

        /// <summary>
        /// Inserts a new station from the trimmed name and address and the four type fields exactly
        /// as typed; IsActive is not part of this insert.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string strQuery = "";
            string result = string.Empty;
            strQuery = @"INSERT INTO PumpingStations(StationName, StationAddress, MachineType, StarterType, 
                            GeneratorType, ElectricityMeterType) 
                        SELECT @StationName, @StationAddress, @MachineType, @StarterType, 
                            @GeneratorType, @ElectricityMeterType;";
            using (SqlCommand mySqlCommand = new SqlCommand(strQuery))
            {
                mySqlCommand.Parameters.AddWithValue("@StationName", StationNameTextField.Text.Trim());
                mySqlCommand.Parameters.AddWithValue("@StationAddress", StationAddressTextField.Text.Trim());
                mySqlCommand.Parameters.AddWithValue("@MachineType", MachineTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@StarterType", StarterTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@GeneratorType", GeneratorTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@ElectricityMeterType", ElectricityMeterTypeTextField.Text);
                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(mySqlCommand);
                    // The data helper returns its outcome as text: "1" counts as success, and any
                    // other text is shown to the user as the error.
                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ स्टेशन थपीएको छ ।", false);
                        // Clearing the form and refocusing the name field lets the user enter the
                        // next station without reopening the window.
                        AddModifyFormPanel.Reset();
                        StationNameTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown as the server error number, a tilde, then the message.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(),
                        ex.Message), false);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes every field, including the active flag, back to the row identified by SelectedId,
        /// which Page_Load filled in edit mode.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string strQuery = "";
            string result = string.Empty;
            strQuery = @"UPDATE PumpingStations SET StationName=@StationName, StationAddress=@StationAddress, 
                    MachineType=@MachineType, StarterType=@StarterType, 
                    GeneratorType=@GeneratorType, ElectricityMeterType=@ElectricityMeterType, 
                    IsActive=@IsActive 
                        WHERE PumpingStationId=@PumpingStationId;";
            using (SqlCommand mySqlCommand = new SqlCommand(strQuery))
            {
                mySqlCommand.Parameters.AddWithValue("@StationName", StationNameTextField.Text.Trim());
                mySqlCommand.Parameters.AddWithValue("@StationAddress", StationAddressTextField.Text.Trim());
                mySqlCommand.Parameters.AddWithValue("@MachineType", MachineTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@StarterType", StarterTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@GeneratorType", GeneratorTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@ElectricityMeterType", ElectricityMeterTypeTextField.Text);
                mySqlCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                mySqlCommand.Parameters.AddWithValue("@PumpingStationId", Convert.ToInt32(SelectedId.Value));
                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(mySqlCommand);
                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("स्टेशनको विवरण सम्पादन गरिएको छ ।", true);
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

        /// <summary>
        /// Reads the station with the SelectedId id and copies the first matching row into the
        /// form; when there is no row the fields stay empty and an error message is shown.
        /// </summary>
        private void LoadDetails()
        {
            string strQuery = "SELECT * FROM PumpingStations WHERE PumpingStationId=@PumpingStationId;";
            using (SqlCommand sqlComm = new SqlCommand(strQuery))
            {
                sqlComm.Parameters.AddWithValue("@PumpingStationId", Convert.ToInt32(SelectedId.Value));
                using (DataTable objDt = DatabaseOperationClass.GetDataTable(sqlComm))
                {
                    if (objDt.Rows.Count > 0)
                    {
                        StationNameTextField.Text = objDt.Rows[0]["StationName"].ToString();
                        StationAddressTextField.Text = objDt.Rows[0]["StationAddress"].ToString();
                        MachineTypeTextField.Text = objDt.Rows[0]["MachineType"].ToString();
                        StarterTypeTextField.Text = objDt.Rows[0]["StarterType"].ToString();
                        GeneratorTypeTextField.Text = objDt.Rows[0]["GeneratorType"].ToString();
                        ElectricityMeterTypeTextField.Text = objDt.Rows[0]["ElectricityMeterType"].ToString();
                        // The column is read through its text form, so "True" or "False" parses,
                        // while a database null becomes an empty string that Convert.ToBoolean
                        // rejects with a FormatException.
                        IsActiveCheckBox.Value = Convert.ToBoolean(objDt.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस स्टेशनको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }
    }
}
