/*
 * Builds the side menu of a web user control from the session, the database and the edition code.
 * Page_Load reads the user id and edition once and passes both to LoadMenu, which hides the
 * toggled panels and items and then shows again those granted by the user's MenuAccessPermissions
 * rows, filtered by edition. CheckAdditionalPackageLicense then compares a regenerated key with
 * the one in RegInfo and can only take the lab panel away. Last, one of two language methods
 * writes every Title and Text from the Lang_NP or Lang_EN resource class. The licence check must
 * follow LoadMenu, while labelling touches no Hidden flag.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using LicenseGenerator; 

namespace IxtaBex.Sites.Core
{
    public partial class Explorer : System.Web.UI.UserControl
    {
        /// <summary>
        /// Builds the side menu on every load, postbacks included, since nothing checks IsPostBack.
        /// Visibility comes from the user's permission rows and the product edition, then the lab
        /// licence can hide the lab panel, and finally the labels are set. Each pass resets
        /// visibility first, so an earlier request's menu never carries over.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session must hold UserId; if the entry is missing, ToString throws a
            // NullReferenceException here. An empty string is allowed and leaves every toggled
            // panel hidden.
            string userId = Session["UserId"].ToString();
            // The edition code is compared exactly against H2OF, H2AB, H2AS, H2OB and H2SS. Any
            // other value, null included, matches none of them, so only the edition-independent
            // menu ids (1, 5, 10, 11, 12, 14, 15) take effect.
            string productType = DataExtractionClass.GetProductType();
                // Both values are read once above and passed in, because LoadMenu reads neither
                // the session nor the edition itself. Another caller can therefore drive it with
                // any pair of values.
                LoadMenu(userId, productType);
                // This must run after LoadMenu. It can only hide the lab panel, never show it, so
                // a hide done before LoadMenu would be undone by LoadMenu's reset and grants.
                CheckAdditionalPackageLicense();

            // Convert.ToString gives an empty string for a missing session value, so an unset
            // language falls back to English. Only the exact, case-sensitive "NP" selects Nepali.
            if (Convert.ToString(Session["LANG"]) == "NP")
            {
                // Labels are written whether or not their control is hidden, so the text does not
                // depend on which panels LoadMenu showed or the licence check removed.
                LoadLangNP();
            }
            else
            {
                // Both language methods write the same set of controls. Switching LANG between
                // requests therefore replaces every label of the previous language and leaves none
                // behind.
                LoadLangEN();
            }
            
        }

        /// <summary>
        /// Sets the Hidden state of the module panels and the settings items from
        /// MenuAccessPermissions rows and the edition code. Labels are not touched here.
        /// </summary>
        protected void LoadMenu(string userId, string productType)
        {
            //hide all menu by default
            AdminMenuPanel.Hidden = true;
            // Every panel starts hidden so that only a granted row below can show it.
            // DataAnalysisMenuPanel is not in this list, so its visibility is left to the markup.
            CustomersMenuPanel.Hidden = true;
            // Billing is shown again by id 0 and by id 6, each under H2OF, H2AB, H2AS and H2OB. No
            // id shows it under H2SS.
            BillingMenuPanel.Hidden = true;
            // Accounts returns only under H2OF, H2AB and H2AS, through id 0 or id 2. H2OB and H2SS
            // never show it.
            AccountsMenuPanel.Hidden = true;
            // SMS returns through id 0 or id 3 under H2OF or H2SS, and through ids 2 and 4 under
            // H2SS only. H2AB, H2AS and H2OB never show it.
            SMSMenuPanel.Hidden = true;
            // Store returns through id 0 or id 4, and only under H2OF and H2AS.
            StoreMenuPanel.Hidden = true;
            CashCollectionMenuPanel.Hidden = true;
            MeterReadingMenuPanel.Hidden = true;
            // Payroll returns through id 0 under H2OF, or through id 9 under H2OF, H2AB or H2AS.
            // Users under H2OB and H2SS therefore never see it.
            PayrollMenuPanel.Hidden = true;
            // This panel, the biometric one and the election one each come back through a single
            // fixed id (10, 11 and 14) under any edition. They also come back through id 0 under
            // H2OF.
            MobileAppsMenuPanel.Hidden = true;
            BiometricAttendanceMenuPanel.Hidden = true;
            // Office administration has three routes: id 1 or id 12 under any edition, or id 0
            // under H2OF.
            OfficeAdministrationMenuPanel.Hidden = true;
            ElectionManagementMenuPanel.Hidden = true;
            // The lab panel returns through id 1 or id 15 under any edition, or through id 0 under
            // H2OF. CheckAdditionalPackageLicense may then hide it again.
            WaterLabMenuPanel.Hidden = true;

            // These items are reset on their own because only menu ids 0 and 1 show them again,
            // BillingFiscalYearMenuItem aside. Items not listed keep their markup visibility and
            // follow their panel.
            GeneralSettingsMenuItem.Hidden = true;
            BillRateSettingsMenuItem.Hidden = true;
            OtherRateSettingsMenuItem.Hidden = true;
            FineDiscountSettingsMenuItem.Hidden = true;
            AdvanceDepositDiscountSettingsMenuItem.Hidden = true;
            MeterReadingRangeListMenuItem.Hidden = true;
            // MenuSeparator4 is hidden and shown together with the settings items in every branch.
            // Any change to which settings items appear must be copied to this line as well.
            MenuSeparator4.Hidden = true;
            // FineClearMenuItem, ReceiptDeleteMenuItem and AdvanceTransferMenuItem are set in
            // every branch that sets the six settings items and MenuSeparator4. All ten controls
            // therefore share one Hidden value once LoadMenu finishes.
            FineClearMenuItem.Hidden = true;
            ReceiptDeleteMenuItem.Hidden = true;
            AdvanceTransferMenuItem.Hidden = true;
            // This item is shown again only for edition H2OB, through menu id 0 or 6.
            BillingFiscalYearMenuItem.Hidden = true;

            // An empty user id returns with everything above hidden. Page_Load still applies the
            // labels afterwards.
            if (userId == "")
            {
                // Returning here also skips the MenuAccessPermissions query, so an empty id costs
                // no database call.
                return;
            }

            
            // Each row grants one menu id to the user. If there are no rows, every toggled panel
            // stays hidden.
            string query = "SELECT * FROM MenuAccessPermissions WHERE UserId=@UserId;";
            // The command carries no connection. Opening one and running the query are left to
            // DatabaseOperationClass.GetDataTable.
            using (SqlCommand cmd = new SqlCommand(query))
            {
                // AddWithValue sends the string as nvarchar, whatever the column type.
                cmd.Parameters.AddWithValue("@UserId", userId);
                // The table is disposed when this block ends. The Hidden flags set from it are
                // control state and remain.
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Grants only add visibility, so the order of the rows and any duplicate
                        // rows do not change the result. For example, rows 5 and 6 under H2OB show
                        // the Customers and Billing panels plus BillingFiscalYearMenuItem. The
                        // settings items stay hidden because only ids 0 and 1 show them.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The id is matched as text, so " 5" or "05" matches nothing. Ids not
                            // handled below, 13 among them, grant nothing.
                            string menuId = dt.Rows[i]["MenuId"].ToString();
                            // Id 0 never shows CashCollectionMenuPanel or MeterReadingMenuPanel
                            // under any edition; those need rows 7 and 8.
                            if (menuId == "0")
                            {
                                //Administration, Settings, Deletion
                                if(productType == "H2OF")
                                {
                                    // H2OF shows every toggled panel except cash collection and
                                    // meter reading, and every settings item except
                                    // BillingFiscalYearMenuItem.
                                    AdminMenuPanel.Hidden = false;
                                    CustomersMenuPanel.Hidden = false;
                                    BillingMenuPanel.Hidden = false;
                                    AccountsMenuPanel.Hidden = false;
                                    SMSMenuPanel.Hidden = false;
                                    StoreMenuPanel.Hidden = false;
                                    PayrollMenuPanel.Hidden = false;
                                    MobileAppsMenuPanel.Hidden = false;
                                    // Under H2OF, id 0 also stands in for ids 10, 11, 12, 14 and
                                    // 15. No other edition's id 0 branch shows any of those
                                    // panels.
                                    BiometricAttendanceMenuPanel.Hidden = false;
                                    OfficeAdministrationMenuPanel.Hidden = false;
                                    ElectionManagementMenuPanel.Hidden = false;
                                    WaterLabMenuPanel.Hidden = false;

                                    // This ten-line block is repeated in the H2OF, H2AB, H2AS and
                                    // H2OB branches of id 0, in id 1, and in the reset list. A new
                                    // settings item needs a line in all six places to behave like
                                    // the others.
                                    GeneralSettingsMenuItem.Hidden = false;
                                    BillRateSettingsMenuItem.Hidden = false;
                                    OtherRateSettingsMenuItem.Hidden = false;
                                    FineDiscountSettingsMenuItem.Hidden = false;
                                    AdvanceDepositDiscountSettingsMenuItem.Hidden = false;
                                    MeterReadingRangeListMenuItem.Hidden = false;
                                    MenuSeparator4.Hidden = false;
                                    FineClearMenuItem.Hidden = false;
                                    ReceiptDeleteMenuItem.Hidden = false;
                                    AdvanceTransferMenuItem.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    // H2AB shows the admin, customers, billing and accounts panels
                                    // plus the settings items.
                                    AdminMenuPanel.Hidden = false;
                                    CustomersMenuPanel.Hidden = false;
                                    BillingMenuPanel.Hidden = false;
                                    // Under H2AB the accounts panel can also come from id 2. Rows
                                    // 0 and 2 together therefore show nothing beyond what id 0
                                    // shows alone.
                                    AccountsMenuPanel.Hidden = false;

                                    GeneralSettingsMenuItem.Hidden = false;
                                    BillRateSettingsMenuItem.Hidden = false;
                                    OtherRateSettingsMenuItem.Hidden = false;
                                    FineDiscountSettingsMenuItem.Hidden = false;
                                    AdvanceDepositDiscountSettingsMenuItem.Hidden = false;
                                    MeterReadingRangeListMenuItem.Hidden = false;
                                    MenuSeparator4.Hidden = false;
                                    FineClearMenuItem.Hidden = false;
                                    ReceiptDeleteMenuItem.Hidden = false;
                                    AdvanceTransferMenuItem.Hidden = false;
                                }
                                else if(productType == "H2AS")
                                {
                                    // H2AS shows the same panels as H2AB, plus the store panel.
                                    AdminMenuPanel.Hidden = false;
                                    CustomersMenuPanel.Hidden = false;
                                    BillingMenuPanel.Hidden = false;
                                    AccountsMenuPanel.Hidden = false;
                                    // Under H2AS the store panel can also come from id 4 alone,
                                    // without the admin panel or the settings items.
                                    StoreMenuPanel.Hidden = false;

                                    GeneralSettingsMenuItem.Hidden = false;
                                    BillRateSettingsMenuItem.Hidden = false;
                                    OtherRateSettingsMenuItem.Hidden = false;
                                    FineDiscountSettingsMenuItem.Hidden = false;
                                    AdvanceDepositDiscountSettingsMenuItem.Hidden = false;
                                    MeterReadingRangeListMenuItem.Hidden = false;
                                    MenuSeparator4.Hidden = false;
                                    FineClearMenuItem.Hidden = false;
                                    ReceiptDeleteMenuItem.Hidden = false;
                                    AdvanceTransferMenuItem.Hidden = false;
                                }
                                else if(productType == "H2OB") 
                                {
                                    // H2OB shows no accounts panel. It is the only edition where
                                    // id 0 also shows BillingFiscalYearMenuItem.
                                    AdminMenuPanel.Hidden = false;
                                    CustomersMenuPanel.Hidden = false;
                                    // Under H2OB, id 6 also shows billing and the fiscal-year
                                    // item. A user needs neither id 0 nor the admin panel to see
                                    // them.
                                    BillingMenuPanel.Hidden = false;

                                    GeneralSettingsMenuItem.Hidden = false;
                                    BillRateSettingsMenuItem.Hidden = false;
                                    OtherRateSettingsMenuItem.Hidden = false;
                                    FineDiscountSettingsMenuItem.Hidden = false;
                                    AdvanceDepositDiscountSettingsMenuItem.Hidden = false;
                                    MeterReadingRangeListMenuItem.Hidden = false;
                                    MenuSeparator4.Hidden = false;
                                    FineClearMenuItem.Hidden = false;
                                    ReceiptDeleteMenuItem.Hidden = false;
                                    AdvanceTransferMenuItem.Hidden = false;

                                    BillingFiscalYearMenuItem.Hidden = false;
                                }
                                else if(productType == "H2SS")
                                {
                                    // Under H2SS, id 0 shows only the SMS panel, with no admin
                                    // panel and no settings items.
                                    SMSMenuPanel.Hidden = false;
                                }
                            }
                            else if(menuId == "1")
                            {
                                //Web Administration, Settings, Deletion
                                AdminMenuPanel.Hidden = false;

                                // Id 1 shows the admin panel, the settings items, the office
                                // administration panel and the lab panel whatever the edition. It
                                // does not show the billing panel.
                                GeneralSettingsMenuItem.Hidden = false;
                                // Example under H2SS: with rows 0 and 1, id 0 shows the SMS panel.
                                // Id 1 adds the admin panel, all settings items, office
                                // administration and lab, so under that edition id 1 reveals far
                                // more than id 0.
                                BillRateSettingsMenuItem.Hidden = false;
                                OtherRateSettingsMenuItem.Hidden = false;
                                FineDiscountSettingsMenuItem.Hidden = false;
                                AdvanceDepositDiscountSettingsMenuItem.Hidden = false;
                                MeterReadingRangeListMenuItem.Hidden = false;
                                MenuSeparator4.Hidden = false;
                                FineClearMenuItem.Hidden = false;
                                ReceiptDeleteMenuItem.Hidden = false;
                                AdvanceTransferMenuItem.Hidden = false;
                                OfficeAdministrationMenuPanel.Hidden = false;
                                WaterLabMenuPanel.Hidden = false;

                            }
                            else if(menuId == "2")
                            {
                                //Accounts
                                if(productType == "H2OF")
                                {
                                    // Accounts are shown for H2OF, H2AB and H2AS only. H2OB gets
                                    // nothing from this id.
                                    AccountsMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    AccountsMenuPanel.Hidden = false;
                                }
                                else if (productType == "H2AS")
                                {
                                    AccountsMenuPanel.Hidden = false;
                                }
                                else if (productType == "H2OB")
                                {
                                    //accounts not available in water
                                    continue;
                                }
                                else if(productType == "H2SS") 
                                {
                                    // Under H2SS, ids 2, 3 and 4 all show the SMS panel and
                                    // nothing else.
                                    SMSMenuPanel.Hidden = false;
                                }
                                
                            }
                            else if(menuId == "3")
                            {
                                //SMS module
                                if(productType == "H2OF")
                                {
                                    // The SMS panel comes from id 3 only under H2OF and H2SS.
                                    SMSMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    
                                }
                                else if(productType == "H2AS")
                                {
                                    
                                }
                                else if(productType == "H2OB")
                                {
                                    //SMS not available in water
                                }
                                else if(productType == "H2SS")
                                {
                                    // Under H2AB, H2AS and H2OB the branches for id 3 are empty,
                                    // so a row holding only that id changes nothing there.
                                    SMSMenuPanel.Hidden = false;
                                }
                            }
                            else if(menuId == "4")
                            {
                                //store module
                                if(productType == "H2OF")
                                {
                                    // The store panel comes from id 4 only under H2OF and H2AS.
                                    StoreMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                   
                                }
                                else if(productType == "H2AS")
                                {
                                    // Example under H2OB: rows 2, 3 and 4 together show no panel.
                                    // Id 2 skips to the next row, and ids 3 and 4 have empty
                                    // branches for that edition.
                                    StoreMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2OB")
                                {
                                    //not available in water
                                }
                                else if(productType == "H2SS")
                                {
                                    SMSMenuPanel.Hidden = false;
                                }
                            }
                            else if(menuId == "5")
                            {
                                //customer manager always true
                                CustomersMenuPanel.Hidden = false;
                            }
                            else if(menuId == "6")
                            {
                                //billing
                                if(productType == "H2OF")
                                {
                                    // Every edition except H2SS shows billing for id 6.
                                    BillingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    // Example under H2AB: rows 1 and 6 show the admin, office
                                    // administration and billing panels, plus the lab panel unless
                                    // the licence check hides it. The ten settings-group controls
                                    // appear too, while BillingFiscalYearMenuItem stays hidden.
                                    BillingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AS")
                                {
                                    BillingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2OB")
                                {
                                    // Together with id 0, this is one of the only two places that
                                    // show BillingFiscalYearMenuItem.
                                    BillingMenuPanel.Hidden = false;
                                    BillingFiscalYearMenuItem.Hidden = false;
                                }
                                else if(productType == "H2SS")
                                {
                                    //not available
                                }
                            }
                            else if(menuId == "7")
                            {
                                //cash collection
                                if(productType == "H2OF")
                                {
                                    // The cash collection panel is shown only through id 7, for
                                    // every edition except H2SS.
                                    CashCollectionMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    CashCollectionMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AS")
                                {
                                    CashCollectionMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2OB")
                                {
                                    CashCollectionMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2SS")
                                {
                                    //not available
                                }
                            }
                            else if(menuId == "8")
                            {
                                //meter reading
                                if(productType == "H2OF")
                                {
                                    // The meter reading panel is shown only through id 8, for
                                    // every edition except H2SS.
                                    MeterReadingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    MeterReadingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AS")
                                {
                                    MeterReadingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2OB")
                                {
                                    // Example under H2OB: rows 0, 7 and 8 show the admin,
                                    // customers, billing, cash collection and meter reading
                                    // panels. Every settings-group control and
                                    // BillingFiscalYearMenuItem appear as well.
                                    MeterReadingMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2SS")
                                {
                                    //not available
                                }
                            }
                            else if(menuId == "9")
                            {
                                //payroll
                                if(productType == "H2OF")
                                {
                                    // Apart from id 0 under H2OF, this is the only path that shows
                                    // payroll.
                                    PayrollMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AB")
                                {
                                    PayrollMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2AS")
                                {
                                    PayrollMenuPanel.Hidden = false;
                                }
                                else if(productType == "H2OB")
                                {
                                    // No branch shows payroll for H2OB, so hiding it here cannot
                                    // undo a grant from an earlier row.
                                    PayrollMenuPanel.Hidden = true;
                                }
                                else if(productType == "H2SS")
                                {
                                    //not available
                                }
                            }
                            else if(menuId == "10")
                            {
                                //mobile apps management
                                MobileAppsMenuPanel.Hidden = false;

                            }
                            else if(menuId == "11")
                            {
                                //biometrics attendance
                                BiometricAttendanceMenuPanel.Hidden = false;

                            }
                            else if (menuId == "12")
                            {
                                //office administration
                                OfficeAdministrationMenuPanel.Hidden = false;
                            }
                            else if (menuId == "14")
                            {
                                // Ids 10 to 15 apply whatever the edition.
                                ElectionManagementMenuPanel.Hidden = false;
                            }
                            else if (menuId == "15")
                            {
                                WaterLabMenuPanel.Hidden = false;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Regenerates the expected lab add-on key from the stored CVI and compares it with the
        /// stored key. If they differ, the lab panel is hidden.
        /// </summary>
        private void CheckAdditionalPackageLicense()
        {
            // Each variable is assigned inside the row check before it is read, so none needs a
            // starting value. With no rows, none of them is used.
            string CVI, license, userLicense;
            // Only the first RegInfo row is read. If the table has no rows, this method hides
            // nothing.
            string query = "SELECT CVI, IXVOTIALabLicenseKey FROM RegInfo;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // A database NULL becomes an empty string through ToString, so a missing
                        // key is compared as "".
                        CVI = dt.Rows[0]["CVI"].ToString();
                        userLicense = dt.Rows[0]["IXVOTIALabLicenseKey"].ToString();

                        //generate license key
                        license = GenerateLicense.GetLicense(CVI, "H2OL", "LICENSE_SECRET_PLACEHOLDER");
                        // The comparison is exact and case-sensitive, with no trimming. Changing
                        // the CVI, the "H2OL" code or the third argument changes the expected key
                        // and hides the panel for installs whose stored key was built from the old
                        // inputs.
                        if ((userLicense != license))
                        {
                            // This method only ever hides the panel. Showing it is left to
                            // LoadMenu.
                            WaterLabMenuPanel.Hidden = true;
                            
                        }
                    }
                }
            }
        }

        //language processing
        private void LoadLangNP()
        {
            // Every control set here needs a matching line in LoadLangEN with the same key,
            // because a key missing from one resource class won't compile.
            // CustomerCategorizationMenuItem, UnitSettingsMenuItem, DataAnalysisMenuPanel and
            // WaterProductionDistributionMenuItem are not set, so they keep their markup text in
            // both languages.
            AdminMenuPanel.Title = Resources.Lang_NP.AdminMenuPanelLabel;
            // None of the admin items is toggled in LoadMenu. Their own Hidden flags come from the
            // markup alone, and only the panel's flag changes per user.
            OrgInfoMenuItem.Text = Resources.Lang_NP.OrgInfoMenuItemLabel;
            JobRolesMenuItem.Text = Resources.Lang_NP.JobRolesMenuItemLabel;
            RolesMenuItem.Text = Resources.Lang_NP.RolesMenuItemLabel;
            UsersMenuItem.Text = Resources.Lang_NP.UsersMenuItemLabel;
            StaffsInfoMenuItem.Text = Resources.Lang_NP.StaffsInfoMenuItemLabel;
            HolidaySetupMenuItem.Text = Resources.Lang_NP.HolidaySetupMenuItemLabel;
            StaffsLeaveHeadingsMenuItem.Text = Resources.Lang_NP.StaffsLeaveHeadingsMenuItemLabel;
            ReportFooterSignatureSettingsMenuItem.Text = Resources.Lang_NP.ReportFooterSignatureSettingsMenuItemLabel;

            CustomersMenuPanel.Title = Resources.Lang_NP.CustomersMenuPanelLabel;
            CasteCategorizationMenuItem.Text = Resources.Lang_NP.CasteCategorizationMenuItemLabel;
            TapTransferTypesMenuItem.Text = Resources.Lang_NP.TapTransferTypesMenuItemLabel;
            CustomersListMenuItem.Text = Resources.Lang_NP.CustomersListMenuItemLabel;
            CustomerDocumentsAttachMenuItem.Text = Resources.Lang_NP.CustomerDocumentsAttachMenuItemLabel;
            CustomerFingerPrintSignatureAttachMenuItem.Text = Resources.Lang_NP.CustomerFingerPrintSignatureAttachMenuItemLabel;
            // ReadingSNEntryMenuItemLabel sits in this customers block but also labels
            // ReadingSNEntryMenuItem2 in the meter reading panel.
            ReadingSNEntryMenuItem.Text = Resources.Lang_NP.ReadingSNEntryMenuItemLabel;
            MembersListMenuItem.Text = Resources.Lang_NP.MembersListMenuItemLabel;
            TapRepairMenuItem.Text = Resources.Lang_NP.TapRepairMenuItemLabel;
            MeterChangeMenuItem.Text = Resources.Lang_NP.MeterChangeMenuItemLabel;
            TapStatusChangeMenuItem.Text = Resources.Lang_NP.TapStatusChangeMenuItemLabel;
            // CustomerNotesMenuItemLabel also labels BillingCustomerNotesMenuItem in the billing
            // panel, so editing the key changes both items.
            CustomerNotesMenuItem.Text = Resources.Lang_NP.CustomerNotesMenuItemLabel;
            CustomerReportByUnitConsumedMenuItem.Text = Resources.Lang_NP.CustomerReportByUnitConsumedMenuItemLabel;
            CustomerReportByTapPipeMenuItem.Text = Resources.Lang_NP.CustomerReportByTapPipeMenuItemLabel;
            CustomerReportByTapStatusMenuItem.Text = Resources.Lang_NP.CustomerReportByTapStatusMenuItemLabel;
            CustomerReportByWardGenderMenuItem.Text = Resources.Lang_NP.CustomerReportByWardGenderMenuItemLabel;
            // This key also labels CustomerReportByMeterReadingLeftMenuItem2 in the meter reading
            // panel.
            CustomerReportByMeterReadingLeftMenuItem.Text = Resources.Lang_NP.CustomerReportByMeterReadingLeftMenuItemLabel;
            CustomerReportByMeterReadingMenuItem.Text = Resources.Lang_NP.CustomerReportByMeterReadingMenuItemLabel;
            CustomeReportByPaymentStatusMenuItem.Text = Resources.Lang_NP.CustomeReportByPaymentStatusMenuItemLabel;
            CustomerReportByUnitDiscountMenuItem.Text = Resources.Lang_NP.CustomerReportByUnitDiscountMenuItemLabel;
            CustomerReportByTapInstallationDateMenuItem.Text = Resources.Lang_NP.CustomerReportByTapInstallationDateMenuItemLabel;
            CustomerReportByCasteCategoryMenuItem.Text = Resources.Lang_NP.CustomerReportByCasteCategoryMenuItemLabel;
            CustomerReportByMeterReadingRemarksMenuItem.Text = Resources.Lang_NP.CustomerReportByMeterReadingRemarksMenuItemLabel;
            CustomerReportByTapRepairLeftMenuItem.Text = Resources.Lang_NP.CustomerReportByTapRepairLeftMenuItemLabel;
            CustomerReportByMeterChangeMenuItem.Text = Resources.Lang_NP.CustomerReportByMeterChangeMenuItemLabel;
            TapTransferReportMenuItem.Text = Resources.Lang_NP.TapTransferReportMenuItemLabel;
            LocationTransferReportMenuItem.Text = Resources.Lang_NP.LocationTransferReportMenuItemLabel;
            TapRepairedReportMenuItem.Text = Resources.Lang_NP.TapRepairedReportMenuItemLabel;
            // GoodCustomerReportMenuItemLabel is reused for GoodCustomerReport1MenuItem in the
            // billing panel, so both reports carry the same text.
            GoodCustomerReportMenuItem.Text = Resources.Lang_NP.GoodCustomerReportMenuItemLabel;

            MeterReadingMenuPanel.Title = Resources.Lang_NP.MeterReadingMenuPanelLabel;
            // The meter reading panel's copies of billing items reuse the billing keys, so editing
            // one key relabels both panels.
            ReadingSNEntryMenuItem2.Text = Resources.Lang_NP.ReadingSNEntryMenuItemLabel;
            MeterReadingMenuItem2.Text = Resources.Lang_NP.MeterReadingMenuItemLabel;
            MeterReadingRemarksMenuItem2.Text = Resources.Lang_NP.MeterReadingRemarksMenuItemLabel;
            MeterReadingBillPrintMenuItem2.Text =Resources.Lang_NP.MeterReadingBillPrintMenuItemLabel;
            MeterReadingLogMenuItem2.Text = Resources.Lang_NP.MeterReadingLogMenuItemLabel;
            CustomerReportByMeterReadingLeftMenuItem2.Text = Resources.Lang_NP.CustomerReportByMeterReadingLeftMenuItemLabel;
            // Both CreditSalaesEntryMenuItem and CreditSalesEntryMenuItem read
            // CreditSalaesEntryMenuItemLabel.
            CreditSalaesEntryMenuItem.Text = Resources.Lang_NP.CreditSalaesEntryMenuItemLabel;
            
            BillingMenuPanel.Title = Resources.Lang_NP.BillingMenuPanelLabel;
            // SettingsMenuItemLabel is shared by the billing, payroll, SMS and attendance settings
            // items.
            GeneralSettingsMenuItem.Text = Resources.Lang_NP.SettingsMenuItemLabel;
            BillRateSettingsMenuItem.Text = Resources.Lang_NP.BillRateSettingsMenuItemLabel;
            OtherRateSettingsMenuItem.Text = Resources.Lang_NP.OtherRateSettingsMenuItemLabel;
            FineDiscountSettingsMenuItem.Text = Resources.Lang_NP.FineDiscountSettingsMenuItemLabel;
            AdvanceDepositDiscountSettingsMenuItem.Text = Resources.Lang_NP.AdvanceDepositDiscountSettingsMenuItemLabel;
            MeterReadingRangeListMenuItem.Text = Resources.Lang_NP.MeterReadingRangeListMenuItemLabel;
            // ReadingDateSettingsMenuItem is the only billing settings item labelled here that
            // LoadMenu never resets. Its Hidden flag is left to the markup even when the other
            // settings items are hidden.
            ReadingDateSettingsMenuItem.Text = Resources.Lang_NP.ReadingDateSettingsMenuItemLabel;
            // FiscalYearMenuItemLabel also labels FiscalYearsMenuItem in the accounts panel.
            BillingFiscalYearMenuItem.Text = Resources.Lang_NP.FiscalYearMenuItemLabel;
            BillingCustomerNotesMenuItem.Text = Resources.Lang_NP.CustomerNotesMenuItemLabel;
            MeterReadingMenuItem.Text = Resources.Lang_NP.MeterReadingMenuItemLabel;
            // Unlike the items around it, this one has no counterpart in the meter reading panel
            // block above.
            MeterReadingAveragePreviousMonthPostMenuItem.Text = Resources.Lang_NP.MeterReadingAveragePreviousMonthPostMenuItemLabel;
            MeterReadingRemarksMenuItem.Text = Resources.Lang_NP.MeterReadingRemarksMenuItemLabel;
            MeterReadingBillPrintMenuItem.Text = Resources.Lang_NP.MeterReadingBillPrintMenuItemLabel;
            MeterReadingLogMenuItem.Text = Resources.Lang_NP.MeterReadingLogMenuItemLabel;
            AdvanceTransferMenuItem.Text = Resources.Lang_NP.AdvanceTransferMenuItemLabel;
            FineClearMenuItem.Text = Resources.Lang_NP.FineClearMenuItemLabel;
            CreditSalesEntryMenuItem.Text = Resources.Lang_NP.CreditSalaesEntryMenuItemLabel;
            CashReceiptMenuItem.Text = Resources.Lang_NP.CashReceiptMenuItemLabel;
            AdditionalCashReceiptMenuItem.Text = Resources.Lang_NP.AdditionalCashReceiptMenuItemLabel;
            ReceiptReprintMenuItem.Text = Resources.Lang_NP.ReceiptReprintMenuItemLabel;
            ReceiptDeleteMenuItem.Text = Resources.Lang_NP.ReceiptDeleteMenuItemLabel;
            NoteCounterMenuItem.Text = Resources.Lang_NP.NoteCounterMenuItemLabel;
            CashCollectionReportMenuItem.Text = Resources.Lang_NP.CashCollectionReportMenuItemLabel;
            CancelledReceiptsReportMenuItem.Text = Resources.Lang_NP.CancelledReceiptsReportMenuItemLabel;
            OnlinePaymentTransactionReportMenuItem.Text = Resources.Lang_NP.OnlinePaymentTransactionReportMenuItemLabel;
            AdvanceDepositReportMenuItem.Text = Resources.Lang_NP.AdvanceDepositReportMenuItemLabel;
            OutstandingReportMenuItem.Text = Resources.Lang_NP.OutstandingReportMenuItemLabel;
            CreditSalesReportMenuItem.Text = Resources.Lang_NP.CreditSalesReportMenuItemLabel;
            FineClearReportMenuItem.Text = Resources.Lang_NP.FineClearReportMenuItemLabel;
            GoodCustomerReport1MenuItem.Text = Resources.Lang_NP.GoodCustomerReportMenuItemLabel;

            AccountsMenuPanel.Title = Resources.Lang_NP.AccountsMenuPanelLabel;
            FiscalYearsMenuItem.Text = Resources.Lang_NP.FiscalYearMenuItemLabel;
            // SuppliersInfoMenuItemLabel and SuchidartaMenuItemLabel are shared with the store
            // panel.
            SuppliersInfoAccountMenuItem.Text = Resources.Lang_NP.SuppliersInfoMenuItemLabel;
            SuchidartaMenuItem.Text = Resources.Lang_NP.SuchidartaMenuItemLabel;
            AccountHeadsMenuItem.Text = Resources.Lang_NP.AccountHeadsMenuItemLabel;
            BudgetEntryMenuItem.Text = Resources.Lang_NP.BudgetEntryMenuItemLabel;
            BudgetTransferMenuItem.Text = Resources.Lang_NP.BudgetTransferMenuItemLabel;
            VoucherEntryMenuItem.Text = Resources.Lang_NP.VoucherEntryMenuItemLabel;
            ChequeTransactionMenuItem.Text = Resources.Lang_NP.ChequeTransactionMenuItemLabel;
            AccountHeadsDescriptionMenuItem.Text = Resources.Lang_NP.AccountHeadsDescriptionMenuItemLabel;
            AccountsLedgerMenuItem.Text = Resources.Lang_NP.AccountsLedgerMenuItemLabel;
            SuppliersAccountsLedgerMenuItem.Text = Resources.Lang_NP.SuppliersAccountsLedgerMenuItemLabel;
            LoanReportMenuItem.Text = Resources.Lang_NP.LoanReportMenuItemLabel;
            ChequeTransactionsMenuItem.Text = Resources.Lang_NP.ChequeTransactionsMenuItemLabel;
            IndividualFundStatementMenuItem.Text = Resources.Lang_NP.IndividualFundStatementMenuItemLabel;
            BudgetReportMenuItem.Text = Resources.Lang_NP.BudgetReportMenuItemLabel;
            BudgetTransferReportMenuItem.Text = Resources.Lang_NP.BudgetTransferReportMenuItemLabel;
            DepreciationReportMenuItem.Text = Resources.Lang_NP.DepreciationReportMenuItemLabel;
            ParentHeadReportMenuItem.Text = Resources.Lang_NP.ParentHeadReportMenuItemLabel;
            AccountPayableReportMenuItem.Text = Resources.Lang_NP.AccountPayableReportMenuItemLabel;
            MonthlyAmdaniKharchaPratibedanMenuItem.Text = Resources.Lang_NP.MonthlyAmdaniKharchaPratibedanMenuItemLabel;
            CharKhataBibaranMenuItem.Text = Resources.Lang_NP.CharKhataBibaranMenuItemLabel;
            TrialBalanceMenuItem.Text = Resources.Lang_NP.TrialBalanceMenuItemLabel;
            ReceiptPaymentStatementMenuItem.Text = Resources.Lang_NP.ReceiptPaymentStatementMenuItemLabel;
            IncomeStatementMenuItem.Text = Resources.Lang_NP.IncomeStatementMenuItemLabel;
            BalanceSheetMenuItem.Text = Resources.Lang_NP.BalanceSheetMenuItemLabel;

            PayrollMenuPanel.Title = Resources.Lang_NP.PayrollMenuPanelLabel;
            PayrollSettingsMenuItem.Text = Resources.Lang_NP.SettingsMenuItemLabel;
            PayrollEntryMenuItem.Text = Resources.Lang_NP.PayrollEntryMenuItemLabel;
            PayrollFormMenuItem.Text = Resources.Lang_NP.PayrollFormMenuItemLabel;
            AdditionalPayrollFormMenuItem.Text = Resources.Lang_NP.AdditionalPayrollFormMenuItemLabel;
            PayrollReportMenuItem.Text = Resources.Lang_NP.PayrollReportMenuItemLabel;

            SMSMenuPanel.Title = Resources.Lang_NP.SMSMenuPanelLabel;
            SMSSettingsMenuItem.Text = Resources.Lang_NP.SettingsMenuItemLabel;
            ComposeSMSMenuItem.Text = Resources.Lang_NP.ComposeSMSMenuItemLabel;
            ExcelSMSMenuItem.Text = Resources.Lang_NP.ExcelSMSMenuItemLabel;
            CustomerSMSMenuItem.Text = Resources.Lang_NP.CustomerSMSMenuItemLabel;

            StoreMenuPanel.Title = Resources.Lang_NP.StoreMenuPanelLabel;
            UnitsMenuItem.Text = Resources.Lang_NP.UnitsMenuItemLabel;
            DepreciationSettingsMenuItem.Text = Resources.Lang_NP.DepreciationSettingsMenuItemLabel;
            ItemUsageMenuItem.Text = Resources.Lang_NP.ItemUsageMenuItemLabel;
            SuchidartaFAMSMenuItem.Text = Resources.Lang_NP.SuchidartaMenuItemLabel;
            SuppliersInfoMenuItem.Text = Resources.Lang_NP.SuppliersInfoMenuItemLabel;
            LocationsMenuItem.Text = Resources.Lang_NP.LocationsMenuItemLabel;
            InventoryAssetsTypesMenuItem.Text = Resources.Lang_NP.InventoryAssetsTypesMenuItemLabel;
            DemandFormMenuItem.Text = Resources.Lang_NP.DemandFormMenuItemLabel;
            EstimateFormMenuItem.Text = Resources.Lang_NP.EstimateFormMenuItemLabel;
            PurchaseOrderMenuItem.Text = Resources.Lang_NP.PurchaseOrderMenuItemLabel;
            PurchaseEntryMenuItem.Text = Resources.Lang_NP.PurchaseEntryMenuItemLabel;
            InventoryLedgerMenuItem.Text = Resources.Lang_NP.InventoryLedgerMenuItemLabel;
            AssetsLocationChangeMenuItem.Text = Resources.Lang_NP.AssetsLocationChangeMenuItemLabel;
            AssetsPujikaranMenuItem.Text = Resources.Lang_NP.AssetsPujikaranMenuItemLabel;
            AssetsApalekhanMenuItem.Text = Resources.Lang_NP.AssetsApalekhanMenuItemLabel;
            MaintenanceTopicsMenuItem.Text = Resources.Lang_NP.MaintenanceTopicsMenuItemLabel;
            MaintenanceDemandFormMenuItem.Text = Resources.Lang_NP.MaintenanceDemandFormMenuItemLabel;
            MaintenanceEntryMenuItem.Text = Resources.Lang_NP.MaintenanceEntryMenuItemLabel;
            // The store report item uses the generic ReportsLabel key, not a key of its own.
            AssetReportMenuItem.Text = Resources.Lang_NP.ReportsLabel;

            CashCollectionMenuPanel.Title = Resources.Lang_NP.CashCollectionMenuPanelLabel;
            // The cash collection panel reuses the billing panel's receipt and report keys.
            ReceiptPrintMenuItem.Text= Resources.Lang_NP.CashReceiptMenuItemLabel;
            AdditionalReceiptPrintMenuItem.Text = Resources.Lang_NP.AdditionalCashReceiptMenuItemLabel;
            ReceiptReprintMenuItem2.Text = Resources.Lang_NP.ReceiptReprintMenuItemLabel;
            CashCollectionReportMenuItem2.Text = Resources.Lang_NP.CashCollectionReportMenuItemLabel;

            MobileAppsMenuPanel.Title = Resources.Lang_NP.MobileAppsMenuPanelLabel;
            SlidingImagesMenuItem.Text = Resources.Lang_NP.SlidingImagesMenuItemLabel;
            AboutUsMenuItem.Text = Resources.Lang_NP.AboutUsMenuItemLabel;
            SalientFeaturesMenuItem.Text = Resources.Lang_NP.SalientFeaturesMenuItemLabel;
            BoardMembersMenuItem.Text = Resources.Lang_NP.BoardMembersMenuItemLabel;
            PastCommitteeMenuItem.Text = Resources.Lang_NP.PastCommitteeMenuItemLabel;
            TariffDetailsMenuItem.Text = Resources.Lang_NP.TariffDetailsMenuItemLabel;
            NewsEventsMenuItem.Text = Resources.Lang_NP.NewsEventsMenuItemLabel;

            BiometricAttendanceMenuPanel.Title = Resources.Lang_NP.BiometricAttendanceMenuPanelLabel;
            AttendanceSettingsMenuItem.Text = Resources.Lang_NP.SettingsMenuItemLabel;
            UploadStaffsRecordMenuItem.Text = Resources.Lang_NP.UploadStaffsRecordMenuItemLabel;
            SmartShiftManagementMenuItem.Text = Resources.Lang_NP.SmartShiftManagementMenuItemLabel;
            AttendanceLeaveRecordsMenuItem.Text = Resources.Lang_NP.AttendanceLeaveRecordsMenuItemLabel;
            AttendanceReportMenuItem.Text = Resources.Lang_NP.AttendanceReportMenuItemLabel;

            OfficeAdministrationMenuPanel.Title = Resources.Lang_NP.OfficeAdministrationMenuPanelLabel;
            LetterIncomingMenuItem.Text = Resources.Lang_NP.LetterIncomingMenuItemLabel;
            LetterOutgoingMenuItem.Text = Resources.Lang_NP.LetterOutgoingMenuItemLabel;
            OtherRepairMenuItem.Text = Resources.Lang_NP.OtherRepairMenuItemLabel;
            PumpingStationsMenuItem.Text = Resources.Lang_NP.PumpingStationsMenuItemLabel;
            PumpingLogBookMenuItem.Text = Resources.Lang_NP.PumpingLogBookMenuItemLabel;
            PumpLogsReportMenuItem.Text = Resources.Lang_NP.PumpLogsReportMenuItemLabel;

            ElectionManagementMenuPanel.Title = Resources.Lang_NP.ElectionManagementMenuPanelLabel;
            ElectionsVotersListMenuItem.Text = Resources.Lang_NP.ElectionsVotersListMenuItemLabel;
            // Unlike the other "2" copies, this item has its own key.
            ElectionsVotersListMenuItem2.Text = Resources.Lang_NP.ElectionsVotersListMenuItem2Label;
            NoPhotoListMenuItem.Text = Resources.Lang_NP.NoPhotoListMenuItemLabel;
            MultipleTapRegistrationMenuItem.Text = Resources.Lang_NP.MultipleTapRegistrationMenuItemLabel;

            WaterLabMenuPanel.Title = Resources.Lang_NP.WaterLabMenuPanelLabel;
            // UnitsMenuItemLabel is shared with the store panel's UnitsMenuItem.
            LabUnitsMenuItem.Text = Resources.Lang_NP.UnitsMenuItemLabel;
            ParametersMenuItem.Text = Resources.Lang_NP.ParametersMenuItemLabel;
            AnalyzeMethodMenuItem.Text = Resources.Lang_NP.AnalyzeMethodMenuItemLabel;
            LabSampleSourceTypeMenuItem.Text = Resources.Lang_NP.LabSampleSourceTypeMenuItemLabel;
            LabTestMenuItem.Text = Resources.Lang_NP.LabTestMenuItemLabel;

        }
        
        private void LoadLangEN()
        {
            // This mirrors LoadLangNP line for line with the Lang_EN keys, and the shared keys are
            // the same. Add or remove controls in both methods together.
            AdminMenuPanel.Title =           Resources.Lang_EN.AdminMenuPanelLabel;
            OrgInfoMenuItem.Text =           Resources.Lang_EN.OrgInfoMenuItemLabel;
            JobRolesMenuItem.Text =          Resources.Lang_EN.JobRolesMenuItemLabel;
            RolesMenuItem.Text =             Resources.Lang_EN.RolesMenuItemLabel;
            UsersMenuItem.Text =             Resources.Lang_EN.UsersMenuItemLabel;
            StaffsInfoMenuItem.Text =        Resources.Lang_EN.StaffsInfoMenuItemLabel;
            HolidaySetupMenuItem.Text =      Resources.Lang_EN.HolidaySetupMenuItemLabel;
            StaffsLeaveHeadingsMenuItem.Text = Resources.Lang_EN.StaffsLeaveHeadingsMenuItemLabel;
            ReportFooterSignatureSettingsMenuItem.Text = Resources.Lang_EN.ReportFooterSignatureSettingsMenuItemLabel;

            CustomersMenuPanel.Title = Resources.Lang_EN.CustomersMenuPanelLabel;
            CasteCategorizationMenuItem.Text = Resources.Lang_EN.CasteCategorizationMenuItemLabel;
            TapTransferTypesMenuItem.Text = Resources.Lang_EN.TapTransferTypesMenuItemLabel;
            CustomersListMenuItem.Text =     Resources.Lang_EN.CustomersListMenuItemLabel;
            CustomerDocumentsAttachMenuItem.Text = Resources.Lang_EN.CustomerDocumentsAttachMenuItemLabel;
            CustomerFingerPrintSignatureAttachMenuItem.Text = Resources.Lang_EN.CustomerFingerPrintSignatureAttachMenuItemLabel;
            ReadingSNEntryMenuItem.Text =    Resources.Lang_EN.ReadingSNEntryMenuItemLabel;
            MembersListMenuItem.Text =       Resources.Lang_EN.MembersListMenuItemLabel;
            TapRepairMenuItem.Text =         Resources.Lang_EN.TapRepairMenuItemLabel;
            MeterChangeMenuItem.Text =       Resources.Lang_EN.MeterChangeMenuItemLabel;
            TapStatusChangeMenuItem.Text =   Resources.Lang_EN.TapStatusChangeMenuItemLabel;
            CustomerNotesMenuItem.Text =     Resources.Lang_EN.CustomerNotesMenuItemLabel;
            CustomerReportByUnitConsumedMenuItem.Text = Resources.Lang_EN.CustomerReportByUnitConsumedMenuItemLabel;
            CustomerReportByTapPipeMenuItem.Text= Resources.Lang_EN.CustomerReportByTapPipeMenuItemLabel;
            CustomerReportByTapStatusMenuItem.Text= Resources.Lang_EN.CustomerReportByTapStatusMenuItemLabel;
            CustomerReportByWardGenderMenuItem.Text= Resources.Lang_EN.CustomerReportByWardGenderMenuItemLabel;
            CustomerReportByMeterReadingLeftMenuItem.Text= Resources.Lang_EN.CustomerReportByMeterReadingLeftMenuItemLabel;
            CustomerReportByMeterReadingMenuItem.Text= Resources.Lang_EN.CustomerReportByMeterReadingMenuItemLabel;
            CustomeReportByPaymentStatusMenuItem.Text= Resources.Lang_EN.CustomeReportByPaymentStatusMenuItemLabel;
            CustomerReportByUnitDiscountMenuItem.Text= Resources.Lang_EN.CustomerReportByUnitDiscountMenuItemLabel;
            CustomerReportByTapInstallationDateMenuItem.Text= Resources.Lang_EN.CustomerReportByTapInstallationDateMenuItemLabel;
            CustomerReportByCasteCategoryMenuItem.Text= Resources.Lang_EN.CustomerReportByCasteCategoryMenuItemLabel;
            CustomerReportByMeterReadingRemarksMenuItem.Text= Resources.Lang_EN.CustomerReportByMeterReadingRemarksMenuItemLabel;
            CustomerReportByTapRepairLeftMenuItem.Text= Resources.Lang_EN.CustomerReportByTapRepairLeftMenuItemLabel;
            CustomerReportByMeterChangeMenuItem.Text= Resources.Lang_EN.CustomerReportByMeterChangeMenuItemLabel;
            
            TapTransferReportMenuItem.Text = Resources.Lang_EN.TapTransferReportMenuItemLabel;
            LocationTransferReportMenuItem.Text = Resources.Lang_EN.LocationTransferReportMenuItemLabel;
            TapRepairedReportMenuItem.Text = Resources.Lang_EN.TapRepairedReportMenuItemLabel;
            GoodCustomerReportMenuItem.Text = Resources.Lang_EN.GoodCustomerReportMenuItemLabel;

            MeterReadingMenuPanel.Title = Resources.Lang_EN.MeterReadingMenuPanelLabel;
            ReadingSNEntryMenuItem2.Text = Resources.Lang_EN.ReadingSNEntryMenuItemLabel;
            MeterReadingMenuItem2.Text =     Resources.Lang_EN.MeterReadingMenuItemLabel;
            MeterReadingRemarksMenuItem2.Text =Resources.Lang_EN.MeterReadingRemarksMenuItemLabel;
            MeterReadingBillPrintMenuItem2.Text = Resources.Lang_EN.MeterReadingBillPrintMenuItemLabel;
            MeterReadingLogMenuItem2.Text=    Resources.Lang_EN.MeterReadingLogMenuItemLabel;
            CustomerReportByMeterReadingLeftMenuItem2.Text = Resources.Lang_EN.CustomerReportByMeterReadingLeftMenuItemLabel;
            CreditSalaesEntryMenuItem.Text = Resources.Lang_EN.CreditSalaesEntryMenuItemLabel;


            BillingMenuPanel.Title =         Resources.Lang_EN.BillingMenuPanelLabel;
            GeneralSettingsMenuItem.Text =   Resources.Lang_EN.SettingsMenuItemLabel;
            BillRateSettingsMenuItem.Text =  Resources.Lang_EN.BillRateSettingsMenuItemLabel;
            OtherRateSettingsMenuItem.Text = Resources.Lang_EN.OtherRateSettingsMenuItemLabel;
            FineDiscountSettingsMenuItem.Text = Resources.Lang_EN.FineDiscountSettingsMenuItemLabel;
            AdvanceDepositDiscountSettingsMenuItem.Text = Resources.Lang_EN.AdvanceDepositDiscountSettingsMenuItemLabel;
            MeterReadingRangeListMenuItem.Text = Resources.Lang_EN.MeterReadingRangeListMenuItemLabel;
            ReadingDateSettingsMenuItem.Text = Resources.Lang_EN.ReadingDateSettingsMenuItemLabel;
            BillingFiscalYearMenuItem.Text = Resources.Lang_EN.FiscalYearMenuItemLabel;
            BillingCustomerNotesMenuItem.Text = Resources.Lang_EN.CustomerNotesMenuItemLabel;
            MeterReadingMenuItem.Text =      Resources.Lang_EN.MeterReadingMenuItemLabel;
            MeterReadingAveragePreviousMonthPostMenuItem.Text = Resources.Lang_EN.MeterReadingAveragePreviousMonthPostMenuItemLabel;
            MeterReadingRemarksMenuItem.Text = Resources.Lang_EN.MeterReadingRemarksMenuItemLabel;
            MeterReadingBillPrintMenuItem.Text = Resources.Lang_EN.MeterReadingBillPrintMenuItemLabel;
            MeterReadingLogMenuItem.Text =   Resources.Lang_EN.MeterReadingLogMenuItemLabel;
            AdvanceTransferMenuItem.Text =   Resources.Lang_EN.AdvanceTransferMenuItemLabel;
            FineClearMenuItem.Text =         Resources.Lang_EN.FineClearMenuItemLabel;
            CreditSalesEntryMenuItem.Text = Resources.Lang_EN.CreditSalaesEntryMenuItemLabel;
            CashReceiptMenuItem.Text =       Resources.Lang_EN.CashReceiptMenuItemLabel;
            AdditionalCashReceiptMenuItem.Text = Resources.Lang_EN.AdditionalCashReceiptMenuItemLabel;
            ReceiptReprintMenuItem.Text =    Resources.Lang_EN.ReceiptReprintMenuItemLabel;
            ReceiptDeleteMenuItem.Text =     Resources.Lang_EN.ReceiptDeleteMenuItemLabel;
            NoteCounterMenuItem.Text =       Resources.Lang_EN.NoteCounterMenuItemLabel;
            CashCollectionReportMenuItem.Text= Resources.Lang_EN.CashCollectionReportMenuItemLabel;
            CancelledReceiptsReportMenuItem.Text= Resources.Lang_EN.CancelledReceiptsReportMenuItemLabel;
            OnlinePaymentTransactionReportMenuItem.Text= Resources.Lang_EN.OnlinePaymentTransactionReportMenuItemLabel;
            AdvanceDepositReportMenuItem.Text= Resources.Lang_EN.AdvanceDepositReportMenuItemLabel;
            OutstandingReportMenuItem.Text=  Resources.Lang_EN.OutstandingReportMenuItemLabel;
            CreditSalesReportMenuItem.Text = Resources.Lang_EN.CreditSalesReportMenuItemLabel;
            FineClearReportMenuItem.Text =   Resources.Lang_EN.FineClearReportMenuItemLabel;
            GoodCustomerReport1MenuItem.Text = Resources.Lang_EN.GoodCustomerReportMenuItemLabel;

            AccountsMenuPanel.Title =        Resources.Lang_EN.AccountsMenuPanelLabel;
            FiscalYearsMenuItem.Text =       Resources.Lang_EN.FiscalYearMenuItemLabel;
            SuppliersInfoAccountMenuItem.Text= Resources.Lang_EN.SuppliersInfoMenuItemLabel;
            SuchidartaMenuItem.Text =        Resources.Lang_EN.SuchidartaMenuItemLabel;
            AccountHeadsMenuItem.Text =      Resources.Lang_EN.AccountHeadsMenuItemLabel;
            BudgetEntryMenuItem.Text =       Resources.Lang_EN.BudgetEntryMenuItemLabel;
            BudgetTransferMenuItem.Text =    Resources.Lang_EN.BudgetTransferMenuItemLabel;
            VoucherEntryMenuItem.Text =      Resources.Lang_EN.VoucherEntryMenuItemLabel;
            ChequeTransactionMenuItem.Text = Resources.Lang_EN.ChequeTransactionMenuItemLabel;
            AccountHeadsDescriptionMenuItem.Text = Resources.Lang_EN.AccountHeadsDescriptionMenuItemLabel;
            AccountsLedgerMenuItem.Text =    Resources.Lang_EN.AccountsLedgerMenuItemLabel;
            SuppliersAccountsLedgerMenuItem.Text = Resources.Lang_EN.SuppliersAccountsLedgerMenuItemLabel;
            LoanReportMenuItem.Text =        Resources.Lang_EN.LoanReportMenuItemLabel;
            ChequeTransactionsMenuItem.Text= Resources.Lang_EN.ChequeTransactionsMenuItemLabel;
            IndividualFundStatementMenuItem.Text= Resources.Lang_EN.IndividualFundStatementMenuItemLabel;
            BudgetReportMenuItem.Text =      Resources.Lang_EN.BudgetReportMenuItemLabel;
            BudgetTransferReportMenuItem.Text= Resources.Lang_EN.BudgetTransferReportMenuItemLabel;
            DepreciationReportMenuItem.Text= Resources.Lang_EN.DepreciationReportMenuItemLabel;
            ParentHeadReportMenuItem.Text =      Resources.Lang_EN.ParentHeadReportMenuItemLabel;
            AccountPayableReportMenuItem.Text = Resources.Lang_EN.AccountPayableReportMenuItemLabel;
            MonthlyAmdaniKharchaPratibedanMenuItem.Text = Resources.Lang_EN.MonthlyAmdaniKharchaPratibedanMenuItemLabel;
            CharKhataBibaranMenuItem.Text = Resources.Lang_EN.CharKhataBibaranMenuItemLabel;
            TrialBalanceMenuItem.Text =      Resources.Lang_EN.TrialBalanceMenuItemLabel;
            ReceiptPaymentStatementMenuItem.Text= Resources.Lang_EN.ReceiptPaymentStatementMenuItemLabel;
            IncomeStatementMenuItem.Text =   Resources.Lang_EN.IncomeStatementMenuItemLabel;
            BalanceSheetMenuItem.Text =      Resources.Lang_EN.BalanceSheetMenuItemLabel;

            PayrollMenuPanel.Title =         Resources.Lang_EN.PayrollMenuPanelLabel;
            PayrollSettingsMenuItem.Text =   Resources.Lang_EN.SettingsMenuItemLabel;
            PayrollEntryMenuItem.Text =      Resources.Lang_EN.PayrollEntryMenuItemLabel;
            PayrollFormMenuItem.Text =       Resources.Lang_EN.PayrollFormMenuItemLabel;
            AdditionalPayrollFormMenuItem.Text =   Resources.Lang_EN.AdditionalPayrollFormMenuItemLabel;
            PayrollReportMenuItem.Text =     Resources.Lang_EN.PayrollReportMenuItemLabel;

            SMSMenuPanel.Title =   Resources.Lang_EN.SMSMenuPanelLabel;
            SMSSettingsMenuItem.Text=     Resources.Lang_EN.SettingsMenuItemLabel;
            ComposeSMSMenuItem.Text=      Resources.Lang_EN.ComposeSMSMenuItemLabel;
            ExcelSMSMenuItem.Text =       Resources.Lang_EN.ExcelSMSMenuItemLabel;
            CustomerSMSMenuItem.Text =    Resources.Lang_EN.CustomerSMSMenuItemLabel;

            StoreMenuPanel.Title =        Resources.Lang_EN.StoreMenuPanelLabel;
            UnitsMenuItem.Text =          Resources.Lang_EN.UnitsMenuItemLabel;
            DepreciationSettingsMenuItem.Text = Resources.Lang_EN.DepreciationSettingsMenuItemLabel;
            ItemUsageMenuItem.Text=       Resources.Lang_EN.ItemUsageMenuItemLabel;
            SuchidartaFAMSMenuItem.Text=  Resources.Lang_EN.SuchidartaMenuItemLabel;
            SuppliersInfoMenuItem.Text=   Resources.Lang_EN.SuppliersInfoMenuItemLabel;
            LocationsMenuItem.Text=        Resources.Lang_EN.LocationsMenuItemLabel;
            InventoryAssetsTypesMenuItem.Text= Resources.Lang_EN.InventoryAssetsTypesMenuItemLabel;
            DemandFormMenuItem.Text=      Resources.Lang_EN.DemandFormMenuItemLabel;
            EstimateFormMenuItem.Text=    Resources.Lang_EN.EstimateFormMenuItemLabel;
            PurchaseOrderMenuItem.Text=   Resources.Lang_EN.PurchaseOrderMenuItemLabel;
            PurchaseEntryMenuItem.Text=   Resources.Lang_EN.PurchaseEntryMenuItemLabel;
            InventoryLedgerMenuItem.Text=  Resources.Lang_EN.InventoryLedgerMenuItemLabel;
            AssetsLocationChangeMenuItem.Text= Resources.Lang_EN.AssetsLocationChangeMenuItemLabel;
            AssetsPujikaranMenuItem.Text= Resources.Lang_EN.AssetsPujikaranMenuItemLabel;
            AssetsApalekhanMenuItem.Text= Resources.Lang_EN.AssetsApalekhanMenuItemLabel;
            MaintenanceTopicsMenuItem.Text= Resources.Lang_EN.MaintenanceTopicsMenuItemLabel;
            MaintenanceDemandFormMenuItem.Text= Resources.Lang_EN.MaintenanceDemandFormMenuItemLabel;
            MaintenanceEntryMenuItem.Text= Resources.Lang_EN.MaintenanceEntryMenuItemLabel;
            AssetReportMenuItem.Text =    Resources.Lang_EN.ReportsLabel;

            CashCollectionMenuPanel.Title= Resources.Lang_EN.CashCollectionMenuPanelLabel;
            ReceiptPrintMenuItem.Text=   Resources.Lang_EN.CashReceiptMenuItemLabel;
            AdditionalReceiptPrintMenuItem.Text= Resources.Lang_EN.AdditionalCashReceiptMenuItemLabel;
            ReceiptReprintMenuItem2.Text=Resources.Lang_EN.ReceiptReprintMenuItemLabel;
            CashCollectionReportMenuItem2.Text=Resources.Lang_EN.CashCollectionReportMenuItemLabel;

            MobileAppsMenuPanel.Title= Resources.Lang_EN.MobileAppsMenuPanelLabel;
            SlidingImagesMenuItem.Text=  Resources.Lang_EN.SlidingImagesMenuItemLabel;
            AboutUsMenuItem.Text=        Resources.Lang_EN.AboutUsMenuItemLabel;
            SalientFeaturesMenuItem.Text=Resources.Lang_EN.SalientFeaturesMenuItemLabel;
            BoardMembersMenuItem.Text=   Resources.Lang_EN.BoardMembersMenuItemLabel;
            PastCommitteeMenuItem.Text = Resources.Lang_EN.PastCommitteeMenuItemLabel;
            TariffDetailsMenuItem.Text=  Resources.Lang_EN.TariffDetailsMenuItemLabel;
            NewsEventsMenuItem.Text=     Resources.Lang_EN.NewsEventsMenuItemLabel;

            BiometricAttendanceMenuPanel.Title=Resources.Lang_EN.BiometricAttendanceMenuPanelLabel;
            AttendanceSettingsMenuItem.Text=   Resources.Lang_EN.SettingsMenuItemLabel;
            UploadStaffsRecordMenuItem.Text =  Resources.Lang_EN.UploadStaffsRecordMenuItemLabel;
            SmartShiftManagementMenuItem.Text =Resources.Lang_EN.SmartShiftManagementMenuItemLabel;
            AttendanceLeaveRecordsMenuItem.Text=Resources.Lang_EN.AttendanceLeaveRecordsMenuItemLabel;
            AttendanceReportMenuItem.Text=     Resources.Lang_EN.AttendanceReportMenuItemLabel;

            OfficeAdministrationMenuPanel.Title=Resources.Lang_EN.OfficeAdministrationMenuPanelLabel;
            LetterIncomingMenuItem.Text=  Resources.Lang_EN.LetterIncomingMenuItemLabel;
            LetterOutgoingMenuItem.Text=  Resources.Lang_EN.LetterOutgoingMenuItemLabel;
            OtherRepairMenuItem.Text =    Resources.Lang_EN.OtherRepairMenuItemLabel;
            PumpingStationsMenuItem.Text= Resources.Lang_EN.PumpingStationsMenuItemLabel;
            PumpingLogBookMenuItem.Text=  Resources.Lang_EN.PumpingLogBookMenuItemLabel;
            PumpLogsReportMenuItem.Text = Resources.Lang_EN.PumpLogsReportMenuItemLabel;

            ElectionManagementMenuPanel.Title = Resources.Lang_EN.ElectionManagementMenuPanelLabel;
            ElectionsVotersListMenuItem.Text = Resources.Lang_EN.ElectionsVotersListMenuItemLabel;
            ElectionsVotersListMenuItem2.Text = Resources.Lang_EN.ElectionsVotersListMenuItem2Label;
            NoPhotoListMenuItem.Text = Resources.Lang_EN.NoPhotoListMenuItemLabel;
            MultipleTapRegistrationMenuItem.Text = Resources.Lang_EN.MultipleTapRegistrationMenuItemLabel;

            WaterLabMenuPanel.Title = Resources.Lang_EN.WaterLabMenuPanelLabel;
            LabUnitsMenuItem.Text = Resources.Lang_EN.UnitsMenuItemLabel;
            ParametersMenuItem.Text = Resources.Lang_EN.ParametersMenuItemLabel;
            AnalyzeMethodMenuItem.Text = Resources.Lang_EN.AnalyzeMethodMenuItemLabel;
            LabSampleSourceTypeMenuItem.Text = Resources.Lang_EN.LabSampleSourceTypeMenuItemLabel;
            LabTestMenuItem.Text = Resources.Lang_EN.LabTestMenuItemLabel; 

        }
        
    }
}
