/*
 * Generates, shows and removes the pay slips for one fiscal year and month chosen in two combo
 * boxes. ShowReportButton_Click first counts PaySlips rows for that pair. If there are any, it
 * only points the grid's data source at them. If there are none, it reads PayrollSettings and
 * every staff row with StatusId 1, works out each person's earnings and deductions, and inserts
 * one row per person inside a single transaction, then binds the grid. Showing enables the save
 * and delete buttons, and save enables the two voucher buttons, which open the voucher entry page
 * for the same year and month. Deletion goes through ConfirmBox, whose client-side Yes answer
 * calls DeleteButton_Click.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;

using Ext.Net;


using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Payroll
{
    public partial class PaySlipForm : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Runs on the first request only and needs the session to already hold a UserId
                // entry; if that entry is missing, ToString throws before the page renders.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
            }


        }

        /// <summary>
        /// Either displays the existing slips for the chosen year and month or creates them. The
        /// slips are never recalculated here, so to rebuild a month the existing rows have to be
        /// removed with DeleteButton_Click first.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // The empty-text checks catch a combo box with nothing chosen. The TryParse checks
            // below catch a chosen item whose value is not an integer, and they show the same
            // messages.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            if (MonthsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }

            int FiscalYearId;
            if (!int.TryParse(FiscalYearsComboBox.SelectedItem.Value, out FiscalYearId))
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            int MonthId;
            if (!int.TryParse(MonthsComboBox.SelectedItem.Value, out MonthId))
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }


            // The count comes back as a string, so it is compared against "0" rather than 0.
            string TotalItems = DatabaseOperationClass.CountTotalItemsInTableWithValue("PaySlipId", "PaySlips", string.Format("FiscalYearId={0} AND MonthId={1}",
                                                                                FiscalYearId, MonthId));

            // Slips already exist for this year and month. The grid is just re-pointed at them and
            // no transaction is opened.
            if (TotalItems != "0")
            {

                SqlDataSource1.SelectCommand = string.Format("SELECT * FROM PaySlips WHERE FiscalYearId={0} AND MonthId={1};", FiscalYearId, MonthId);

                // The store is rebound after SelectCommand changes so that the bind picks up the
                // new year and month filter.
                PaySlipStore.DataBind();

                SaveButton.Disabled = false;
                DeleteButton.Disabled = false;
               
                return;

            }

            #region "Create PaySlip"

            // Payroll settings are stored by position, starting at index 1. Index 0 is never
            // filled, so these arrays fit at most 27 settings rows. The later lookups use fixed
            // positions (1 to 11 and 19 to 27), so the meaning of each index depends on the order
            // in which PayrollSettings rows come back.
            string[] PayrollParticularsArray = new string[28];
            string[] PercentageArray = new string[28];
            // Incremented before each store, so the first settings row lands in slot 1 and not
            // slot 0.
            int PayrollParticularsCount = 0;
            int TotalWorkingDays;

            string SQLString;


            string cmdString = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            SqlConnection MyCon = new SqlConnection(cmdString);
            try
            {
            MyCon.Open();
            SqlTransaction MyTrans;

            // Every settings read, staff read and slip insert below uses this one transaction, so
            // a month's slips are committed together or not at all.
            MyTrans = MyCon.BeginTransaction();

            try
            {
            // Each settings row supplies a ParticularsId, which is later used to fetch a per-staff
            // value, and an AmountPercentage. Depending on the slot, the code uses that percentage
            // as a percent, as a flat amount or as a plain multiplier.
            SQLString = "SELECT * FROM PayrollSettings;";
            using (SqlCommand ObjCmd = new SqlCommand(SQLString, MyCon, MyTrans))
            {
                using (SqlDataAdapter ObjDA = new SqlDataAdapter(ObjCmd))
                {
                    using (DataTable ObjDT = new DataTable())
                    {
                        ObjDA.Fill(ObjDT);
                        if (ObjDT.Rows.Count > 0)
                        {
                            for (int i = 0; i < ObjDT.Rows.Count; i++)
                            {

                                PayrollParticularsCount += 1;
                                PayrollParticularsArray[PayrollParticularsCount] = ObjDT.Rows[i]["ParticularsId"].ToString();
                                PercentageArray[PayrollParticularsCount] = ObjDT.Rows[i]["AmountPercentage"].ToString();



                            }
                        }
                        else
                        {
                            // With no settings, the method returns without committing; the finally
                            // block disposes the transaction, which rolls it back. Nothing has
                            // been inserted at this point.
                            MessageBoxClass.ShowWarningMessage("तलबको शिर्षक भेटिएन, कृपया सफ्टवेयर निर्मातालाई सम्पर्क गर्नुहोस् ।", false, "");
                            return;
                        }


                    }
                }
            }

            // Only staff rows with StatusId 1 are paid. They are read in RankOrder, so slips are
            // inserted in rank order. The Allow flags chosen here switch the individual additions
            // and deductions on and off per person.
            SQLString = @"SELECT StaffId, RoleName, RoleNameEnglish, BaseSalary, Grade, GradeRate, 
                                    RankOrder, StaffName, StaffNameEnglish, 
                                    BankName, AccountNumber, ProvidentFundNumber, StaffTypeId,
                                    NagarikLaganiFundNumber, BankName2, AccountNumber2, PANNumber,
                                    AllowKarmachariSanchyeKosh, AllowSaSuKosh, AllowBima, AllowNagarikLaganiKosh, 
                                    AllowKalyanKosh, AllowSasuKar                                      
                                FROM StaffsInfoView
                            WHERE StatusId=1
                            ORDER BY RankOrder;";
                            
            using (SqlCommand ObjCmd = new SqlCommand(SQLString, MyCon, MyTrans))
            {
                using (SqlDataAdapter ObjDA = new SqlDataAdapter(ObjCmd))
                {
                    using (DataTable ObjDT = new DataTable())
                    {
                        ObjDA.Fill(ObjDT);
                        // With no staff rows, the method warns and returns; the uncommitted
                        // transaction is rolled back when it is disposed.
                        if (ObjDT.Rows.Count > 0)
                        {
                            

                            for (int i = 0; i < ObjDT.Rows.Count; i++)
                            {
                                #region "Declaration"

                                string StaffId;
                                string RoleName;
                                string RoleEnglishName;
                                string StaffName;
                                string StaffEnglishName;

                                double BaseSalary;

                                int Grade;
                                double GradeRate;
                                double GradeAmount;
                                double AdditionalGradeAmount;

                                int RankOrder;

                                double TotalSalary;

                                double ProvidentFundAdd;
                                double InsuranceAdd;
                                double NetSalary;
                                double MiscAdd;
                                double SpecialAllowanceAdd;
                                double FestivalAllowanceAdd;
                                double TotalSalaryAllowance;

                                double ProvidentFundDeduct;
                                double InsuranceDeduct;
                                double WellfareFundDeduct;
                                double MiscDeduct;
                                double TaxDeduct;

                                int AbsentDays;

                                double AbsentDeduct;
                                double TotalDeductAmount;
                                double GrandTotalSalary;

                                string BankName;
                                string AccountNumber;
                                string ProvidentFundNumber;

                                string NagarikLaganiFundNumber;

                                string BankName2;
                                string AccountNumber2;
                                string PANNumber;

                                string StaffTypeId;


                                double NagarikLaganiDeduct;
                                double IncomeTaxDeduct;
                                double AdvanceDeduct;
                                double LoanDeduct;
                                double InterestDeduct;
                                Boolean AllowKarmachariSanchyeKosh;
                                Boolean AllowSaSuKosh;
                                Boolean AllowBima;
                                Boolean AllowNagarikLaganiKosh;
                                Boolean AllowKalyanKosh;
                                Boolean AllowSasuKar;


                                double SaSuKoshAdd;
                                double SaSuKoshDeduct;



                                #endregion

                                #region "Fetch from StaffsInfo Table"

                                // The string columns use ToString, so a NULL value becomes an
                                // empty string and is stored that way on the slip.
                                StaffId = ObjDT.Rows[i]["StaffId"].ToString();
                                RoleName = ObjDT.Rows[i]["RoleName"].ToString();
                                RoleEnglishName = ObjDT.Rows[i]["RoleNameEnglish"].ToString();
                                BaseSalary = Convert.ToDouble(ObjDT.Rows[i]["BaseSalary"]);
                                Grade = Convert.ToInt32(ObjDT.Rows[i]["Grade"]);
                                GradeRate = Convert.ToDouble(ObjDT.Rows[i]["GradeRate"]);
                                RankOrder = Convert.ToInt32(ObjDT.Rows[i]["RankOrder"]);

                                StaffName = ObjDT.Rows[i]["StaffName"].ToString();
                                StaffEnglishName = ObjDT.Rows[i]["StaffNameEnglish"].ToString();

                                BankName = ObjDT.Rows[i]["BankName"].ToString();
                                AccountNumber = ObjDT.Rows[i]["AccountNumber"].ToString();
                                ProvidentFundNumber = ObjDT.Rows[i]["ProvidentFundNumber"].ToString();

                                StaffTypeId = ObjDT.Rows[i]["StaffTypeId"].ToString();
                                NagarikLaganiFundNumber = ObjDT.Rows[i]["NagarikLaganiFundNumber"].ToString();

                                BankName2 = ObjDT.Rows[i]["BankName2"].ToString();
                                AccountNumber2 = ObjDT.Rows[i]["AccountNumber2"].ToString();
                                PANNumber = ObjDT.Rows[i]["PANNumber"].ToString();

                                // Convert.ToBoolean also throws on NULL, so each of the six Allow
                                // flags must be set on every row.
                                AllowKarmachariSanchyeKosh = Convert.ToBoolean(ObjDT.Rows[i]["AllowKarmachariSanchyeKosh"]);
                                AllowSaSuKosh = Convert.ToBoolean(ObjDT.Rows[i]["AllowSaSuKosh"]);
                                AllowBima = Convert.ToBoolean(ObjDT.Rows[i]["AllowBima"]);
                                AllowNagarikLaganiKosh = Convert.ToBoolean(ObjDT.Rows[i]["AllowNagarikLaganiKosh"]);
                                AllowKalyanKosh = Convert.ToBoolean(ObjDT.Rows[i]["AllowKalyanKosh"]);
                                AllowSasuKar = Convert.ToBoolean(ObjDT.Rows[i]["AllowSasuKar"]);

                                
                                #endregion

                                #region "Fetch from Payroll View, Staffwise Data"

                                    // Slot 25's particulars id is looked up for this staff member
                                    // to get an extra grade amount. It is added on top of Grade ×
                                    // GradeRate.
                                    AdditionalGradeAmount = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[25], StaffId));
                                #endregion

                                #region "Calculate PaySlip"

                                // Worked example: BaseSalary 30000, Grade 2, GradeRate 500 and an
                                // additional grade amount of 0 give a GradeAmount of 1000 and a
                                // TotalSalary of 31000.
                                GradeAmount = (Grade * GradeRate) + AdditionalGradeAmount;
                                TotalSalary = BaseSalary + GradeAmount;

                                // Slot 24 supplies this person's working days for the month. The
                                // salary is prorated against a fixed 30-day month no matter how
                                // many days the calendar month has.
                                TotalWorkingDays = Convert.ToInt32(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[24], StaffId));

                                double pertotalwork = TotalSalary / 30;

                                // Continuing the example: 31000 / 30 = 1033.33 per day, and 27
                                // working days give a prorated TotalSalary of 27900. Every later
                                // percentage uses this prorated figure.
                                TotalSalary = pertotalwork * TotalWorkingDays;


                                // The provident fund addition applies only when StaffTypeId is "1"
                                // and the person's flag is set. Slot 1 is a percentage: with 10
                                // and 27900, the addition is 2790.
                                if (StaffTypeId == "1")
                                {
                                    if (AllowKarmachariSanchyeKosh == true)
                                        ProvidentFundAdd = (TotalSalary * Convert.ToDouble(PercentageArray[1]) / 100);
                                    else
                                        ProvidentFundAdd = 0;
                                }
                                else
                                    ProvidentFundAdd = 0;

                                // The insurance addition is the flat amount held in slot 2, not a
                                // percentage of salary.
                                if (AllowBima == true)
                                    InsuranceAdd = Convert.ToDouble(PercentageArray[2]);
                                else
                                    InsuranceAdd = 0;

                                if (AllowSaSuKosh == true)
                                    SaSuKoshAdd = (TotalSalary * Convert.ToDouble(PercentageArray[26]) / 100);
                                else
                                    SaSuKoshAdd = 0;



                                NetSalary = TotalSalary + ProvidentFundAdd + InsuranceAdd + SaSuKoshAdd;
                                MiscAdd = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[10], StaffId));
                                SpecialAllowanceAdd = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[3], StaffId));
                                FestivalAllowanceAdd = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[4], StaffId));
                                // TotalSalaryAllowance adds the special (slot 3) and festival
                                // (slot 4) allowances, which are per-staff values rather than
                                // percentages.
                                TotalSalaryAllowance = NetSalary + SpecialAllowanceAdd + FestivalAllowanceAdd;

                                // Slot 5 multiplies the provident fund addition directly, with no
                                // division by 100. With a setting of 2, an addition of 2790 gives
                                // a deduction of 5580. For staff types other than "1" the addition
                                // is 0, so this deduction is 0 as well.
                                if (AllowKarmachariSanchyeKosh == true)
                                    ProvidentFundDeduct = ProvidentFundAdd * Convert.ToDouble(PercentageArray[5]);
                                else
                                    ProvidentFundDeduct = 0;


                                // The insurance deduction is the flat amount held in slot 6.
                                if (AllowBima == true)
                                    InsuranceDeduct = Convert.ToDouble(PercentageArray[6]);
                                else
                                    InsuranceDeduct = 0;

                                if (AllowSaSuKosh == true)
                                    SaSuKoshDeduct = (TotalSalary * Convert.ToDouble(PercentageArray[27]) / 100);
                                else
                                    SaSuKoshDeduct = 0;



                                // The welfare fund deduction applies only to StaffTypeId "1" or
                                // "4" with the flag set. It is the slot 7 percentage of the
                                // prorated salary.
                                if (StaffTypeId == "1" || StaffTypeId == "4")
                                {
                                    if (AllowKalyanKosh == true)
                                        WellfareFundDeduct = (TotalSalary * Convert.ToDouble(PercentageArray[7]) / 100);
                                    else
                                        WellfareFundDeduct = 0;
                                }
                                else
                                    WellfareFundDeduct = 0;


                                // The amount comes from the per-staff value for slot 19 rather
                                // than from a percentage.
                                if (AllowNagarikLaganiKosh == true)
                                    NagarikLaganiDeduct = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[19], StaffId));
                                else
                                    NagarikLaganiDeduct = 0;

                                MiscDeduct = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[8], StaffId));

                                // The taxable base is the allowance total minus the provident
                                // fund, insurance and slot-19 deductions; slot 9 is applied to
                                // that base as a percentage. MiscAdd, welfare fund and the other
                                // deductions do not affect this base.
                                if (AllowSasuKar == true)
                                    TaxDeduct = ((TotalSalaryAllowance - ProvidentFundDeduct - InsuranceDeduct - NagarikLaganiDeduct) * Convert.ToDouble(PercentageArray[9]) / 100);
                                else
                                    TaxDeduct = 0;

                                // Slots 20 to 23 are fixed per-staff amounts, taken as they are.
                                IncomeTaxDeduct = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[20], StaffId));
                                AdvanceDeduct = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[21], StaffId));
                                LoanDeduct = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[22], StaffId));
                                InterestDeduct = Convert.ToDouble(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[23], StaffId));

                                // Absent days are read and charged only when the working days
                                // differ from 30. With exactly 30 working days, any recorded
                                // absence is ignored.
                                if (TotalWorkingDays != 30)
                                {

                                    AbsentDays = Convert.ToInt32(DataExtractionClass.GetPayrollParticularsValue(PayrollParticularsArray[11], StaffId));
                                    // The per-day rate comes from the already prorated salary.
                                    // With 27900 and 3 absent days, (27900 / 30) × 3 = 2790 is
                                    // deducted, on top of the earlier proration.
                                    AbsentDeduct = ((TotalSalary / 30) * AbsentDays);
                                }
                                else
                                {
                                    AbsentDays = 0;
                                    AbsentDeduct = 0;
                                }

                                // Each of the twelve deductions is rounded to two decimals before
                                // summing, so the stored total equals the sum of the stored
                                // rounded parts.
                                TotalDeductAmount = Math.Round(NagarikLaganiDeduct, 2) + Math.Round(MiscDeduct, 2) + Math.Round(InsuranceDeduct, 2) + Math.Round(WellfareFundDeduct, 2) + Math.Round(TaxDeduct, 2) + Math.Round(ProvidentFundDeduct, 2) + Math.Round(AbsentDeduct, 2) + Math.Round(IncomeTaxDeduct, 2) + Math.Round(AdvanceDeduct, 2) + Math.Round(LoanDeduct, 2) + Math.Round(InterestDeduct, 2) + Math.Round(SaSuKoshDeduct, 2); 
                                // Worked form: round(allowance total) + round(MiscAdd) − total
                                // deductions. MiscAdd reaches the final pay only here.
                                GrandTotalSalary = Math.Round(TotalSalaryAllowance, 2) + Math.Round(MiscAdd, 2) - Math.Round(TotalDeductAmount, 2);


                                #endregion

                                #region "Insert Each Row"

                                // INSERT … SELECT with one parameter per column writes a single
                                // row. The column list and the parameter list must stay in the
                                // same order and have the same length.
                                SQLString = @"INSERT INTO PaySlips(FiscalYearId, MonthId, StaffId, RankOrder, RoleName, RoleEnglishName, 
                                                        StaffName, StaffEnglishName,
                                                        BaseSalary, Grade, GradeRate, GradeAmount, TotalSalary, 
                                                        ProvidentFundAdd, InsuranceAdd, NetSalary, MiscAdd, SpecialAllowanceAdd, 
                                                        FestivalAllowanceAdd, TotalSalaryAllowance, ProvidentFundDeduct, InsuranceDeduct, 
                                                        WellfareFundDeduct, MiscDeduct, TaxDeduct, AbsentDays, AbsentDeduct, 
                                                        TotalDeductAmount, GrandTotalSalary, BankName, AccountNumber, ProvidentFundNumber, 
                                                        NagarikLaganiDeduct, NagarikLaganiFundNumber, BankName2, AccountNumber2, 
                                                        IncomeTaxDeduct, PANNumber, AdvanceDeduct, LoanDeduct, InterestDeduct, TotalWorkingDays,
                                                        SaSuKoshAdd, SaSuKoshDeduct) 
                                                SELECT @FiscalYearId, @MonthId, @StaffId, @RankOrder, @RoleName, @RoleEnglishName, 
                                                        @StaffName, @StaffEnglishName, 
                                                        @BaseSalary, @Grade, @GradeRate, @GradeAmount, @TotalSalary, 
                                                        @ProvidentFundAdd, @InsuranceAdd, @NetSalary, @MiscAdd, @SpecialAllowanceAdd, 
                                                        @FestivalAllowanceAdd, @TotalSalaryAllowance, @ProvidentFundDeduct, @InsuranceDeduct, 
                                                        @WellfareFundDeduct, @MiscDeduct, @TaxDeduct, @AbsentDays, @AbsentDeduct, 
                                                        @TotalDeductAmount, @GrandTotalSalary, @BankName, @AccountNumber, @ProvidentFundNumber, 
                                                        @NagarikLaganiDeduct, @NagarikLaganiFundNumber, @BankName2, @AccountNumber2, 
                                                        @IncomeTaxDeduct, @PANNumber, @AdvanceDeduct, @LoanDeduct, @InterestDeduct, @TotalWorkingDays,
                                                        @SaSuKoshAdd, @SaSuKoshDeduct;";


                                using (SqlCommand ObjCmdSub = new SqlCommand(SQLString, MyCon, MyTrans))
                                {
                                    ObjCmdSub.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                    ObjCmdSub.Parameters.AddWithValue("@MonthId", MonthsComboBox.SelectedItem.Value);

                                    ObjCmdSub.Parameters.AddWithValue("@StaffId", StaffId);
                                    ObjCmdSub.Parameters.AddWithValue("@RankOrder", RankOrder);
                                    ObjCmdSub.Parameters.AddWithValue("@RoleName", RoleName);
                                    ObjCmdSub.Parameters.AddWithValue("@RoleEnglishName", RoleEnglishName);
                                    ObjCmdSub.Parameters.AddWithValue("@StaffName", StaffName);
                                    ObjCmdSub.Parameters.AddWithValue("@StaffEnglishName", StaffEnglishName);
                                    ObjCmdSub.Parameters.AddWithValue("@BaseSalary", BaseSalary);
                                    ObjCmdSub.Parameters.AddWithValue("@Grade", Grade);
                                    ObjCmdSub.Parameters.AddWithValue("@GradeRate", GradeRate);
                                    // Amounts are rounded to two decimals only when bound, so the
                                    // unrounded values stay in use for the calculations above.
                                    ObjCmdSub.Parameters.AddWithValue("@GradeAmount", Math.Round(GradeAmount, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@TotalSalary", Math.Round(TotalSalary, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@ProvidentFundAdd", Math.Round(ProvidentFundAdd, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@InsuranceAdd", Math.Round(InsuranceAdd, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@NetSalary", Math.Round(NetSalary, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@MiscAdd", Math.Round(MiscAdd, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@SpecialAllowanceAdd", Math.Round(SpecialAllowanceAdd, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@FestivalAllowanceAdd", Math.Round(FestivalAllowanceAdd, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@TotalSalaryAllowance", Math.Round(TotalSalaryAllowance, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@ProvidentFundDeduct", Math.Round(ProvidentFundDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@InsuranceDeduct", Math.Round(InsuranceDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@WellfareFundDeduct", Math.Round(WellfareFundDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@MiscDeduct", Math.Round(MiscDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@TaxDeduct", Math.Round(TaxDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@AbsentDays", AbsentDays);
                                    ObjCmdSub.Parameters.AddWithValue("@AbsentDeduct", Math.Round(AbsentDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@TotalDeductAmount", Math.Round(TotalDeductAmount, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@GrandTotalSalary", Math.Round(GrandTotalSalary, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@BankName", BankName);
                                    ObjCmdSub.Parameters.AddWithValue("@AccountNumber", AccountNumber);
                                    ObjCmdSub.Parameters.AddWithValue("@ProvidentFundNumber", ProvidentFundNumber);
                                    ObjCmdSub.Parameters.AddWithValue("@NagarikLaganiDeduct", Math.Round(NagarikLaganiDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@NagarikLaganiFundNumber", NagarikLaganiFundNumber);
                                    ObjCmdSub.Parameters.AddWithValue("@BankName2", BankName2);
                                    ObjCmdSub.Parameters.AddWithValue("@AccountNumber2", AccountNumber2);
                                    ObjCmdSub.Parameters.AddWithValue("@IncomeTaxDeduct", Math.Round(IncomeTaxDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@PANNumber", PANNumber);
                                    ObjCmdSub.Parameters.AddWithValue("@AdvanceDeduct", Math.Round(AdvanceDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@LoanDeduct", Math.Round(LoanDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@InterestDeduct", Math.Round(InterestDeduct, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@TotalWorkingDays", TotalWorkingDays);
                                    ObjCmdSub.Parameters.AddWithValue("@SaSuKoshAdd", Math.Round(SaSuKoshAdd, 2));
                                    ObjCmdSub.Parameters.AddWithValue("@SaSuKoshDeduct", Math.Round(SaSuKoshDeduct, 2));




                                    // A database error on any staff row stops the whole run. The
                                    // caught SqlException's message is shown to the user.
                                    try
                                    {
                                        ObjCmdSub.ExecuteNonQuery();
                                    }
                                    catch (SqlException ex)
                                    {
                                        // Rolling back here discards every slip inserted earlier
                                        // in this run, so a failed run leaves no partial month
                                        // behind.
                                        MyTrans.Rollback();

                                        MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                        return;
                                    }
                                }
                                #endregion




                            }

                        }
                        else
                        {
                            // Reached when no staff row has StatusId 1; the finally blocks then
                            // roll back the transaction and close the connection.
                            MessageBoxClass.ShowWarningMessage("कर्मचारीको विवरण भेटिएन, कृपया पहिले कर्मचारीको विवरण भर्नुहोस् ।", false, "");
                            return;
                        }

                    }
                }
            }
            #endregion

                // Committing only after the loop finishes makes all slips for the month appear at
                // once.
                MyTrans.Commit();
                MyCon.Close();
                MyCon.Dispose();


                SqlDataSource1.SelectCommand = string.Format("SELECT * FROM PaySlips WHERE FiscalYearId={0} AND MonthId={1};", FiscalYearId, MonthId);

                PaySlipStore.DataBind();

                SaveButton.Disabled = false;
                DeleteButton.Disabled = false;

            }
            finally
            {
                // If the commit was never reached, whether through an early return or an
                // exception, disposing the transaction rolls it back.
                MyTrans.Dispose();
            }
            }
            finally
            {
                // Closes the connection on every exit path, including the early returns inside the
                // transaction.
                MyCon.Dispose();
            }
        }

        /// <summary>
        /// Writes nothing to the database, because the slips were already stored by
        /// ShowReportButton_Click. It only confirms to the user and enables the two voucher
        /// buttons.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            MessageBoxClass.ShowInformationMessage("तलब भरपाई सुरक्षित राखिएको छ ।", false, "");
            Voucher1EntryButton.Disabled = false;
            Voucher2EntryButton.Disabled = false;

        }

        /// <summary>
        /// Exposed as a DirectMethod so the client-side script in ConfirmBox can call it after the
        /// user answers yes.
        /// </summary>
        [DirectMethod()]
        public void DeleteButton_Click()
        {
            #region "Delete Payroll Data"

            string myCommandDelete;
            
            string SaveMessage = string.Empty;

           
            // Removes every slip for the selected year and month in one statement. This also lets
            // ShowReportButton_Click build the month again afterwards.
            myCommandDelete = @"DELETE FROM PaySlips WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId;";

            // The command is created without a connection and handed to
            // DatabaseOperationClass.ExecuteNonQuery, which returns a status string.
            using (SqlCommand ObjCmdDelete = new SqlCommand(myCommandDelete))
            {
                ObjCmdDelete.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                ObjCmdDelete.Parameters.AddWithValue("@MonthId", MonthsComboBox.SelectedItem.Value);

                try
                {
                    SaveMessage = DatabaseOperationClass.ExecuteNonQuery(ObjCmdDelete);
                    // The string "1" counts as success; any other returned string is shown to the
                    // user as an error.
                    if (SaveMessage == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("तलब भरपाईको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");

                        // On the client, the grid's store is reloaded and both buttons are
                        // disabled, so neither can act on the now-empty month.
                        ExtNet.AddScript("PaySlipStore.reload(); DeleteButton.disable(); SaveButton.disable();");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(SaveMessage, false, "");
                        return;
                    }

                }
                catch (SqlException ex)
                {
                    // The SQL error number is shown in front of the message, separated by a tilde.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;

                }

            }


            #endregion
        }

        /// <summary>
        /// Opens the voucher entry page in the shared window, passing the voucher type, fiscal year
        /// id and month id as load parameters.
        /// </summary>
        protected void Voucher1EntryButton_Click(object sender, DirectEventArgs e)
        {
            string voucherTypeNumber = "PayrollAutoVoucher1";
            // The year and month values are JavaScript-string-encoded because they are placed
            // inside single quotes in a raw script object. The voucher type is a fixed literal and
            // is not encoded.
            AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'AddForm', VType: '" + voucherTypeNumber + @"', FYID:'" + HttpUtility.JavaScriptStringEncode(FiscalYearsComboBox.SelectedItem.Value) + @"', MID:'" + HttpUtility.JavaScriptStringEncode(MonthsComboBox.SelectedItem.Value) + @"' }, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ तलबी भरपाई भौचर दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }


        /// <summary>
        /// Same as Voucher1EntryButton_Click, except that it passes the second voucher type.
        /// </summary>
        protected void Voucher2EntryButton_Click(object sender, DirectEventArgs e)
        {
            string voucherTypeNumber = "PayrollAutoVoucher2";
            AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/Accounts/Vouchers/VoucherAddModify.aspx', params: { formType: 'AddForm', VType: '" + voucherTypeNumber + @"', FYID:'" + HttpUtility.JavaScriptStringEncode(FiscalYearsComboBox.SelectedItem.Value) + @"', MID:'" + HttpUtility.JavaScriptStringEncode(MonthsComboBox.SelectedItem.Value) + @"' }, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ तलबी भरपाई भौचर दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Delete confirmation step: the delete button is expected to call this, and only a yes
        /// answer goes on to the delete.
        /// </summary>
        [DirectMethod()]
        public void ConfirmBox()
        {

            // Only the 'yes' button triggers the DirectMethod call; any other answer does nothing.
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो तलब भरपाईको विवरण मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } ").Show();
        }

        

    }
}
