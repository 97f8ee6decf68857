<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Explorer.ascx.cs" Inherits="IxtaBex.Sites.Core.Explorer" %>
<%-- The side menu: each item opens its page in a tab of the shell (openPage in Sites/Default.aspx). --%>
<ext:AccordionLayout ID="AccordionLayout1" runat="server">
    <Items>
        <ext:MenuPanel ID="AdminMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="OrgInfoMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Core/OrganizationInfo.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator10" runat="server" />
                    <ext:MenuItem ID="JobRolesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Users/JobRolesList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="RolesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Users/RolesList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator9" runat="server" />
                    <ext:MenuItem ID="UsersMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Users/UsersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="StaffsInfoMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Staffs/StaffsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator11" runat="server" />
                    <ext:MenuItem ID="HolidaySetupMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Core/HolidaySetup.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="StaffsLeaveHeadingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Attendance/LeaveHeadings/LeaveHeadingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator27" runat="server" />
                    <ext:MenuItem ID="ReportFooterSignatureSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Core/ReportSignatureSettings.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="CustomersMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="CasteCategorizationMenuItem" runat="server" />
                    <ext:MenuItem ID="TapTransferTypesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/TapTransferTypes/TapTransferTypeList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator25" runat="server" />
                    <ext:MenuItem ID="CustomersListMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/CustomersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerDocumentsAttachMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/CustomersDocumentAttachment.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerFingerPrintSignatureAttachMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/CustomersFingerprintSignatureAttachment.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerCategorizationMenuItem" runat="server" Text="ग्राहक वर्गीकरण"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/CustomerCategorizations/CustomerCategorizationsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ReadingSNEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingSNEntry.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator21" runat="server" />
                    <ext:MenuItem ID="MembersListMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/MembersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator7" runat="server" />
                    <ext:MenuItem ID="TapRepairMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/TapRepairs/TapRepairsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator28" runat="server" />
                    <ext:MenuItem ID="MeterChangeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/MeterChange.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="TapStatusChangeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/TapStatusChange.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerNotesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/CustomerNotes.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator8" runat="server" />
                    <ext:MenuItem ID="CustomerReportByUnitConsumedMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByTapPipeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/TapPipeTypeReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByTapStatusMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/TapStatusReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByWardGenderMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/WardGenderReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByMeterReadingLeftMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/MeterReadingLeftReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByMeterReadingMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/MeterReadingReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomeReportByPaymentStatusMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/PaymentStatusReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByUnitDiscountMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/UnitDiscountReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByTapInstallationDateMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/CustomerReportByTapInstallationDate.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByCasteCategoryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/CustomerReportByCasteCategory.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByMeterReadingRemarksMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/CustomerReportByMeterReadingRemarks.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByTapRepairLeftMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/TapRepairLeftReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerReportByMeterChangeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/CustomerReportByMeterChanged.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="TapTransferReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/TapTransferReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="LocationTransferReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/LocationTransferReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="TapRepairedReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/TapRepairedReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="GoodCustomerReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/GoodCustomerReport.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="MeterReadingMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="ReadingSNEntryMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingSNEntry.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingRemarksMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingRemarksList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingBillPrintMenuItem2" runat="server" />
                    <ext:MenuItem ID="MeterReadingLogMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingLog.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator20" runat="server" />
                    <ext:MenuItem ID="CustomerReportByMeterReadingLeftMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/MeterReadingLeftReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator18" runat="server" />
                    <ext:MenuItem ID="CreditSalaesEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/CreditSalesEntry.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="BillingMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="GeneralSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/GeneralSettings/GeneralSettingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BillRateSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/BillRateSettings/BillRateSettingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="OtherRateSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/OtherRateSettings/OtherRateSettingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="FineDiscountSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/FineDiscountSettings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AdvanceDepositDiscountSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/AdvanceDepositDiscountSettings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingRangeListMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingRangeList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ReadingDateSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingDateSettings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BillingFiscalYearMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/FiscalYears/FiscalYearsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BillingCustomerNotesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/CustomerNotes.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator4" runat="server" />
                    <ext:MenuItem ID="MeterReadingMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingAveragePreviousMonthPostMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingAvgPreviousPost.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingRemarksMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingRemarksList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MeterReadingBillPrintMenuItem" runat="server" />
                    <ext:MenuItem ID="MeterReadingLogMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/MeterReading/MeterReadingLog.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator5" runat="server" />
                    <ext:MenuItem ID="AdvanceTransferMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/AdvanceTransfer.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="FineClearMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/FineClear.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CreditSalesEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/CreditSalesEntry.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CashReceiptMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/CashReceipt.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AdditionalCashReceiptMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/AdditionalCashReceipt.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ReceiptReprintMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/ReceiptReprint.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ReceiptDeleteMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/ReceiptDelete.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="NoteCounterMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/NoteCounter.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator6" runat="server" />
                    <ext:MenuItem ID="CashCollectionReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/CashCollectionReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CancelledReceiptsReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/CancelledReceiptsReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="OnlinePaymentTransactionReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/OnlinePaymentTransactions.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AdvanceDepositReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/AdvanceDepositReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="OutstandingReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/OutstandingReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CreditSalesReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/CreditSalesReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="FineClearReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/FineClearReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="GoodCustomerReport1MenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/Reports/GoodCustomerReport.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="AccountsMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="FiscalYearsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/FiscalYears/FiscalYearsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SuppliersInfoAccountMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/SuppliersInfo/List.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SuchidartaMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/Suchidarta/SuchidartaList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AccountHeadsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/AccountHeads/AccountHeadsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator1" runat="server" />
                    <ext:MenuItem ID="BudgetEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/Budgets/BudgetEntry.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BudgetTransferMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/Budgets/BudgetTransfer.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="VoucherEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/Vouchers/VouchersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ChequeTransactionMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/ChequeTransactions.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator2" runat="server" />
                    <ext:MenuItem ID="AccountHeadsDescriptionMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/AccountHeadsDescription.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AccountsLedgerMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/LedgerAccounts.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SuppliersAccountsLedgerMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/SupplierLedgerAccounts.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="LoanReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/LoanReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ChequeTransactionsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/ChequeTransactionsReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="IndividualFundStatementMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/IndividualFundStatement.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BudgetReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/BudgetReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BudgetTransferReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/BudgetTransferReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="DepreciationReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/DepreciationReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ParentHeadReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/AppendixReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AccountPayableReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/AccountPayableReport.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MonthlyAmdaniKharchaPratibedanMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/MonthlyAmdaniKharchaPratibedan.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CharKhataBibaranMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/CharKhataBibaran.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="TrialBalanceMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/TrialBalance.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ReceiptPaymentStatementMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/ReceiptPaymentStatement.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="IncomeStatementMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/IncomeStatement.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BalanceSheetMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/BalanceSheet.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="PayrollMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="PayrollSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Payroll/Settings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator17" runat="server" />
                    <ext:MenuItem ID="PayrollEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Payroll/PayrollParticularsValueEntry.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="PayrollFormMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Payroll/PaySlipForm.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AdditionalPayrollFormMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Payroll/AdditionalPaySlipForm.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator19" runat="server" />
                    <ext:MenuItem ID="PayrollReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Payroll/Reports/PaySlipReport.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="SMSMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="SMSSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/SMS/SMSSettings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator3" runat="server" />
                    <ext:MenuItem ID="ComposeSMSMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/SMS/ComposeIndividualSMS.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ExcelSMSMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/SMS/ExcelBulkSMS.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="CustomerSMSMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/SMS/BulkSMSCustomer.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="StoreMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="UnitsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/Units/UnitsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="UnitSettingsMenuItem" runat="server" Text="ईकाइ रुपान्तरण सेटिङ्ग"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/UnitSettings/UnitSettingsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="DepreciationSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/DepreciationSettings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ItemUsageMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/ItemUsages/UsagesList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SuchidartaFAMSMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Accounts/Suchidarta/SuchidartaList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SuppliersInfoMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/SuppliersInfo/List.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="LocationsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/Locations/List.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator16" runat="server" />
                    <ext:MenuItem ID="InventoryAssetsTypesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/InventoryTypes/InventoryTypesList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator23" runat="server" />
                    <ext:MenuItem ID="DemandFormMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/DemandForms/DemandFormsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="EstimateFormMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/EstimateForms/EstimateFormsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="PurchaseOrderMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/PurchaseOrder/PurchaseOrderList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator12" runat="server" />
                    <ext:MenuItem ID="PurchaseEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/InventoryItems/ItemsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="InventoryLedgerMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/InventoryItems/InventoryLedger.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AssetsLocationChangeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/Locations/AssetsLocationChange.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AssetsPujikaranMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/InventoryItems/AssetsPujikaranList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AssetsApalekhanMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/InventoryItems/AssetsApalekhan.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator26" runat="server" />
                    <ext:MenuItem ID="MaintenanceTopicsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/ItemMaintenance/MaintenanceTopicsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MaintenanceDemandFormMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/ItemMaintenance/MaintenanceDemandFormsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MaintenanceEntryMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/ItemMaintenance/MaintenanceEntryList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator15" runat="server" />
                    <ext:MenuItem ID="AssetReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/FAMS/Reports/ReportPreview.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="CashCollectionMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="ReceiptPrintMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/CashReceipt.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AdditionalReceiptPrintMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/AdditionalCashReceipt.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ReceiptReprintMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/ReceiptReprint.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator13" runat="server" />
                    <ext:MenuItem ID="CashCollectionReportMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Billing/Reports/CashCollectionReport.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="MobileAppsMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="SlidingImagesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/SlidingImages.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AboutUsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/AboutUs.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SalientFeaturesMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/SalientFeatures.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="BoardMembersMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/BoardMembers.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="PastCommitteeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/PastCommittee.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="TariffDetailsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/TariffDetails.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="NewsEventsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/MobileApps/NewsEventsList.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="BiometricAttendanceMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="AttendanceSettingsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Attendance/Settings.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSep1111" runat="server" />
                    <ext:MenuItem ID="UploadStaffsRecordMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Attendance/UploadStaffsRecord.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="SmartShiftManagementMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Attendance/SmartShiftManagement.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AttendanceLeaveRecordsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Attendance/LeaveRecords.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator22" runat="server" />
                    <ext:MenuItem ID="AttendanceReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Attendance/AttendanceReport.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="OfficeAdministrationMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="LetterIncomingMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/OfficeAdministration/IncomingLetters/LettersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="LetterOutgoingMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/OfficeAdministration/OutgoingLetters/LettersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator14" runat="server" />
                    <ext:MenuItem ID="OtherRepairMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/CustomersInfo/TapRepairs/OtherRepairsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator29" runat="server" />
                    <ext:MenuItem ID="PumpingStationsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="PumpingLogBookMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/OfficeAdministration/PumpLogBook/LogBook/LogBookList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="PumpLogsReportMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/OfficeAdministration/PumpLogBook/LogBookReport.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="ElectionManagementMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="ElectionsVotersListMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Election/ElectionNameList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ElectionsVotersListMenuItem2" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Election/ElectionNameList2.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="NoPhotoListMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Election/NoPhotoCustomersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="MultipleTapRegistrationMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/Election/MultipleTapRegistration.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="WaterLabMenuPanel" runat="server">
            <Menu>
                <Items>
                    <ext:MenuItem ID="LabUnitsMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/WaterLab/Units/UnitsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="ParametersMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/WaterLab/Parameters/ParametersList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="AnalyzeMethodMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/WaterLab/AnalyzeMethods/AnalyzeMethodsList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuItem ID="LabSampleSourceTypeMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/WaterLab/LabSampleSourceTypes/LabSampleSourceTypesList.aspx');" /></Listeners></ext:MenuItem>
                    <ext:MenuSeparator ID="MenuSeparator24" runat="server" />
                    <ext:MenuItem ID="LabTestMenuItem" runat="server"><Listeners><Click Handler="openPage(this, '/Sites/WaterLab/LabSamples/LabSamplesList.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
        <ext:MenuPanel ID="DataAnalysisMenuPanel" runat="server" Title="डाटा विश्लेषण">
            <Menu>
                <Items>
                    <ext:MenuItem ID="WaterProductionDistributionMenuItem" runat="server" Text="पानी उत्पादन/वितरण"><Listeners><Click Handler="openPage(this, '/Sites/DataAnalysis/WaterProductionDistribution.aspx');" /></Listeners></ext:MenuItem>
                </Items>
            </Menu>
        </ext:MenuPanel>
    </Items>
</ext:AccordionLayout>
