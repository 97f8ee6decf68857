/*
 * Builds Ext.Net message boxes on the server and adds them through ExtNet.Msg to the current
 * response, so the browser shows them when that response arrives. Each Show method picks a fixed
 * setup (icon, buttons, width, shared title) from its flags. Where asked, it also attaches a
 * client callback written as a JavaScript expression: reload the page, call a page-defined
 * function, or focus a control whose name is serialized into the call.
 * ShowUserFriendlyErrorMessage first turns a "number~detail" database error text into a
 * user-facing HTML message. The short helpers at the end all go through ShowWarningMessage with no
 * support line and a fixed, passed or empty control name to focus.
 */
using Ext.Net;
using System.Web.UI.WebControls;
namespace IxtaBex.ApplicationLogic.Utility
{
    public class MessageBoxClass
    {
        /// <summary>
        /// Language of the support line that ShowErrorMessage adds (same as its lang argument).
        /// </summary>
        public enum ErrorNotificationPosition
        {
            /// <summary>
            /// Only NP selects the Nepali line; EN, like any name other than NP, selects English.
            /// </summary>
            NP,
            EN
        }

        /// <summary>
        /// Client function for a box whose OK reloads the page: a plain GET of the same address,
        /// so that no form is posted again.
        /// </summary>
        private const string ReloadFormFn = "function () { window.location.href = window.location.href.split('#')[0]; }";

        /// <summary>
        /// Passes the member's name, "NP" or "EN", as the lang string, so both overloads choose the
        /// support line by the same rule.
        /// </summary>
        public static bool ShowErrorMessage(string message, bool displayLink, ErrorNotificationPosition position)
        {
            return ShowErrorMessage(message, displayLink, position.ToString());
        }

        /// <summary>
        /// Flags are checked in a fixed order: reloadFormAfterClosing wins over confirmButtonClick,
        /// which wins over controlName. For example, confirmButtonClick true with controlName "X"
        /// gives the closeWindow callback, and X is never focused.
        /// </summary>
        public static bool ShowInformationMessage(string message, bool confirmButtonClick = false, string controlName = "", bool reloadFormAfterClosing = false)
        {
            // reloadFormAfterClosing: OK loads the page (the form in its window) afresh.
            if (reloadFormAfterClosing)
            {
                // ReloadFormFn drops any '#fragment' before assigning. Assigning the same address
                // with its fragment would only move within the page, while the fragment-free
                // address makes the browser load the page again.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Message = message,
                    Buttons = Ext.Net.MessageBox.Button.OK,
                    Icon = Ext.Net.MessageBox.Icon.INFO,
                    Width = 400,
                    Fn = new JFunction { Fn = ReloadFormFn }
                });
                // Returns here, so the confirm and focus options have no effect when a reload is
                // asked.
                return true;
            }
            if (confirmButtonClick)
            {
                // closeWindow is only named here; it has to exist as a global client function when
                // OK is pressed, since the string is used as the callback reference.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Message = message,
                    Buttons = Ext.Net.MessageBox.Button.OK,
                    Icon = Ext.Net.MessageBox.Icon.INFO,
                    Width = 400,
                    Fn = new JFunction { Fn = "closeWindow" }
                });
            }
            else
            {
                // An empty string, the default, means no focus callback; the comparison is with ""
                // only, so a null name also takes this branch.
                if (controlName != "")
                {
                    // JSON.Serialize writes the name as a quoted, escaped JavaScript string.
                    // createDelegate with true appends it after the arguments Ext passes to the
                    // callback (button id and text), so focusOnComplete gets the name last. For
                    // example, the name Amount gives
                    // focusOnComplete.createDelegate(window,["Amount"], true).
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Message = message,
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.INFO,
                        Width = 400,
                        Fn = new JFunction { Fn = "focusOnComplete.createDelegate(window,[" + Ext.Net.JSON.Serialize(controlName) + "], true)" }
                    });
                }
                else
                {
                    // Without a callback, OK only closes the box.
                    Ext.Net.ExtNet.Msg.Show(new MessageBoxConfig
                   {
                       Title = "पाठशाला",
                       Width = 400,
                       Message = message,
                       Buttons = Ext.Net.MessageBox.Button.OK,
                       Icon = Ext.Net.MessageBox.Icon.INFO
                   });
                }
            }
            // The result is true whichever box was shown; it says nothing about what the user did,
            // since the box is answered later in the browser.
            return true;
        }

        /// <summary>
        /// The support line is chosen before any branch, so every box below follows the same
        /// language rule. It appears only when displayLink is true, in both the reload box and the
        /// displayLink box.
        /// </summary>
        public static bool ShowErrorMessage(string message, bool displayLink = false, string lang = "NP", bool reloadFormAfterClosing = false)
        {
            string check = "";
             
            // ToUpper makes the test case-insensitive, so "np" and "Np" also select Nepali; every
            // other value selects English.
            if (lang.ToUpper() == "NP")
            {
                check = "कृपया सिस्टम निर्माता (PrivaDor Inc.) को सहयोग शाखामा सम्पर्क गर्नुहोला ।";
            }
            else
            {
                check = "Please contact at PrivaDor Inc. support department.";
            }
            // reloadFormAfterClosing: OK loads the page (the form in its window) afresh.
            if (reloadFormAfterClosing)
            {
                // Shows the same message as the displayLink branch below would, but adds the
                // reload callback.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Width = 350,
                    Message = displayLink ? string.Format("{0} <br/> <br/> <b> {1} </b>", message, check) : message,
                    Buttons = Ext.Net.MessageBox.Button.OK,
                    Icon = Ext.Net.MessageBox.Icon.ERROR,
                    Fn = new JFunction { Fn = ReloadFormFn }
                });
                // As in ShowInformationMessage, the reload box ends the method, so the branches
                // below never add a second box.
                return true;
            }
            // The message is followed by two line breaks and the bold support line. For example,
            // "Save failed" with lang EN shows Save failed, a blank line, then the English support
            // sentence in bold.
            if (displayLink)
            {
                // The CR/LF and spaces inside this format collapse as HTML whitespace, so this box
                // renders like the reload branch's.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Width = 350,
                    Message = string.Format("{0} <br/> <br/>\r\n                                <b> {1} </b>", message, check),
                    Buttons = Ext.Net.MessageBox.Button.OK,
                    Icon = Ext.Net.MessageBox.Icon.ERROR
                });

            }
            else
            {
                // Without displayLink the message is shown as given.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Width = 350,
                    Message = message,
                    Buttons = Ext.Net.MessageBox.Button.OK,
                    Icon = Ext.Net.MessageBox.Icon.ERROR
                });
            }
            return true;
        }

        /// <summary>
        /// Shows Yes and No buttons. The answer reaches the page only when confirmButtonClick is
        /// true, through the global client function ConfirmButtonClick. Ext calls it after either
        /// button with the pressed button's id, so that function must read the id to tell Yes from
        /// No. Without it, either button just closes the box.
        /// </summary>
        public static bool ShowQuestionMessage(string message, bool confirmButtonClick)
        {
            if (confirmButtonClick)
            {
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Message = message,
                    Buttons = Ext.Net.MessageBox.Button.YESNO,
                    Icon = Ext.Net.MessageBox.Icon.QUESTION,
                    Fn = new JFunction { Fn = "ConfirmButtonClick" }
                });
            }
            else
            {
                // No Width is set in either branch, so Ext's default box width applies, unlike the
                // fixed widths of the other boxes.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Message = message,
                    Buttons = Ext.Net.MessageBox.Button.YESNO,
                    Icon = Ext.Net.MessageBox.Icon.QUESTION
                });

            }
            return true;
        }
        /// <summary>
        /// Two independent choices give four boxes. displayLink appends a fixed Nepali support line
        /// after two breaks, and a non-empty controlName adds a focus callback built the same way
        /// as in ShowInformationMessage. That callback calls focusControl, a different client
        /// function from the focusOnComplete used by the information and user-friendly error boxes.
        /// </summary>
        public static bool ShowWarningMessage(string message, bool displayLink = false, string controlName = "")
        {
            if (displayLink)
            {
                if (controlName != "")
                {
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Width = 400,
                        Message = message + "<br /> <br />थप जानकारीको लागी PrivaDor Inc. मा सम्पर्क गर्नुहोला ।",
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.WARNING,
                        Fn = new JFunction { Fn = "focusControl.createDelegate(window,[" + Ext.Net.JSON.Serialize(controlName) + "], true)" }
                    });
                }
                else
                {
                    // No callback here, so OK only closes the box.
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Width = 400,
                        Message = message + "<br /> <br />थप जानकारीको लागी PrivaDor Inc. मा सम्पर्क गर्नुहोला ।",
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.WARNING
                    });
                }
            }
            else
            {
                if (controlName != "")
                {
                    // Same focusControl callback as above, with the message shown unchanged.
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Message = message,
                        Width = 400,
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.WARNING,
                        Fn = new JFunction { Fn = "focusControl.createDelegate(window,[" + Ext.Net.JSON.Serialize(controlName) + "], true)" }
                    });
                }
                else
                {
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Message = message,
                        Width = 400,
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.WARNING
                    });
                }
            }

              

            return true;
        }
        /// <summary>
        /// The title here is "IxtaBex" rather than the title the other boxes share. No callback is
        /// given, so the text the user types is not passed back by this method.
        /// </summary>
        public static bool ShowInputMessage(string message)
        {
            // Prompt shows its own OK and Cancel buttons with a text field.
            ExtNet.Msg.Prompt("IxtaBex", message);
            return true;
        }
        public static bool ShowProcessingMessage(string message)
        {
            // Closable false removes the close tool, and Wait true runs an animated progress bar
            // with no buttons, so the user cannot dismiss this box. It stays until other code
            // hides it, or until a later Show call replaces it, since Ext uses one shared message
            // box.
            ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Message = message,
                    Width = 400,
                    Closable = false,
                    Wait = true
                });

            return true;
        }

        /// <summary>
        /// Expects text of the form number~detail, such as an SQL Server error number, a tilde and
        /// the server's message. It maps the number, and for some numbers a constraint or index
        /// name found in the detail, to a user-facing HTML message, then shows it in one of three
        /// boxes.
        /// </summary>
        public static bool ShowUserFriendlyErrorMessage(string exception, bool confirmButtonClick = false, string controlName = "", string controlId = "")
        {
            // controlId is another name for controlName.
            if (controlId != "")
            {
                // A non-empty controlId replaces controlName, so when both are given, controlId
                // wins.
                controlName = controlId;
            }
            string errorNumber, detailMessage;
            string[] errString = new string[2];
            // Splits at the first '~' only, so tildes inside the detail are kept. Text without any
            // '~' gives a one-element array, and reading index 1 then throws
            // IndexOutOfRangeException before any box is shown.
            errString = exception.Split(new[] { '~' }, 2);
            errorNumber = errString[0];
            detailMessage = errString[1];
            // Trimming lets " 2601 " match the "2601" case. For example, "2601 ~ Cannot insert
            // duplicate key row ... unique index 'TapTypes_Name_ui'" becomes "2601" plus a detail
            // that contains TapTypes_Name_ui.
            errorNumber = errorNumber.Trim();
            detailMessage = detailMessage.Trim();
            string usefulErrorMessage;

            string ms = errorNumber;
            // The number is matched as exact text, so any other format, such as leading zeros,
            // falls to the default case.
            switch (ms)
            {
                // SQL Server 547 is a FOREIGN KEY or CHECK constraint conflict. Known CHECK
                // constraints get their own text; anything else is treated as a delete blocked by
                // dependent rows, and the user is told to deactivate the record instead.
                case "547":
                    // Tests are substring checks on the detail, so the constraint name must appear
                    // in it exactly as SQL Server reports it.
                    if (detailMessage.Contains("CustomersInfo_MeterReadingSN_ck"))
                    {
                        usefulErrorMessage = "मिटर रिडिङ्ग क्र.सं. १ भन्दा कम हुनुहुदैन ।";
                    }
                    else if (detailMessage.Contains("MeterReadingEntries_PU_CU_ck"))
                    {
                        usefulErrorMessage = "<b>हालको यूनिट अंक मिलेन ।</b> <br/>कृपया हालको अंक साविक अंक भन्दा बढि हाल्नुहोस् ।";
                    }
                    else
                    {
                        usefulErrorMessage = "<b>माफ गर्नुहोला यो विवरणलाई हटाउन मिल्दैन !</b> <br/>                                 \r\n                                यदि यो विवरण नचाहिने भएमा यस विवरणलाई सम्पादन गरी निष्क्रिय गर्नुहोस् ।";
                    }
                    break;
                // SQL Server 2601 is a duplicate key row in a unique index. The detail is tested
                // against index names in order, and the first Contains match wins. Because of the
                // trailing _ui, similar names do not catch each other: LabUnits_UnitName_ui is not
                // a substring of LabUnits_UnitNameNepali_ui.
                case "2601":
                    if (detailMessage.Contains("TapTypes_Name_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको धाराको प्रकार पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ धाराको प्रकार हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("TapUsages_Name_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको धाराको प्रयोजनको नाम पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ धाराको प्रयोजनको नाम हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("PipeSizes_Name_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको पाईपको साईज पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ पाईपको साईज हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("JobRoles_JobRoleName_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको दर्जा पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ दर्जा हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("Roles_RoleName_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको पद पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ पद हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("OtherTariffSettings_TariffName_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको महशुल पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ महशुल हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomersInfo_CustomerCode_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको ग्राहक कोड पहिलेनै समावेश भईसकेको छ ।</b> <br/> कृपया नयाँ ग्राहक कोड हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomersInfo_CitizenshipNumber_CitizenshipIssueDistrictId_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको नागरीकता नं. पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ नागरीकता नं. हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomersInfo_MeterReadingNeighbourCode_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको छिमेकीको नं. पहिलेनै समावेश भईसकेको छ । </b> <br/> कृपया नयाँ छिमेकीको नं. हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomerCategorizations_CustomerId_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको ग्राहकको पहिलेनै वर्गीकरण भईसकेको छ । </b> <br/> कृपया नयाँ ग्राहक हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("MeterReadingEntries_FYID_MID_CID"))
                    {
                        usefulErrorMessage = "<b>यस ग्राहकको यो महिनाको मिटर रिडिङ्ग पहिलेनै दर्ता भईसकेको छ । </b> <br/> कृपया नयाँ ग्राहकको रिडिङ्ग अङ्क हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("MeterReadingRangeList_MeterReaderUserId_ui"))
                    {
                        usefulErrorMessage = "<b>यस रिडरको सेटिङ्क पहिलेनै दर्ता भईसकेको छ । </b> <br/> कृपया नयाँ रिडर छान्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("MeterReadingRangeList_SNFrom_ui"))
                    {
                        usefulErrorMessage = "<b>यस क्र.सं. पहिलेनै दर्ता भईसकेको छ । </b> <br/> कृपया क्र.सं. हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("FineClearRecords_FYId_MSN_CId_PId_ui"))
                    {
                        usefulErrorMessage = "<b>विवरण पहिलेनै समावेश भईसकेको छ । </b> <br/>तपाईले हाल्न खोज्नुभएको ग्राहकलाई पहिलेनै यस आ.व./महिनामा मिनाहा दिईसकेको छ ।";
                    }
                    else if (detailMessage.Contains("HolidaySetups_FYID_DateBS_ui"))
                    {
                        usefulErrorMessage = "<b>यस दिनमा बिदा पहिलेनै दर्ता भईसकेको छ । </b> <br/>कृपया अर्को दिनमा बिदा थप्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomersInfo_MeterReadingSN_ck"))
                    {
                        usefulErrorMessage = "मिटर रिडिङ्ग क्र.सं. १ भन्दा कम हुनुहुदैन ।";
                    }
                    else if (detailMessage.Contains("MeterReadingEntries_PU_CU_ck"))
                    {
                        usefulErrorMessage = "<b>हालको यूनिट अंक मिलेन ।</b> <br/>कृपया हालको अंक साविक अंक भन्दा बढि हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomerLedgers_FYId_RNo_ui"))
                    {
                        usefulErrorMessage = "<b> यो रसिद नं पहिलेनै प्रयोग भईसकेको छ ।</b> <br/>कृपया रसिद पुन प्रिन्ट गर्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("AdditionalCashReceipt_FYId_RNo_ui"))
                    {
                        usefulErrorMessage = "<b> यो रसिद नं पहिलेनै प्रयोग भईसकेको छ ।</b> <br/>कृपया रसिद पुन प्रिन्ट गर्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("AccountHeads_TSID_ui"))
                    {
                        usefulErrorMessage = "<b> यो आम्दानी शिर्षक पहिलेनै प्रयोग भईसकेको छ ।</b> <br/>कृपया अर्को आम्दानी शिर्षक छान्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("StockItems_TSID_ui"))
                    {
                        usefulErrorMessage = "<b> यो शिर्षक पहिलेनै म्यापिङ्ग भईसकेको छ ।</b> <br/>कृपया अर्को शिर्षक छान्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("ItemUsages_UsageName_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको प्रयोजन पहिलेनै समावेश भईसकेको छ ।</b> <br/> कृपया नयाँ प्रयोजन हाल्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("TempDemandForms_USID_ItemId_ui"))
                    {
                        usefulErrorMessage = "<b>तपाईले हाल्न खोज्नुभएको सामाग्री/स्थीर सम्पत्ति पहिलेनै समावेश भईसकेको छ ।</b> <br/> कृपया नयाँ सामाग्री/स्थीर सम्पत्ति छान्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("SuppliersInfo_SupplierCode_ui"))
                    {
                        // These supplier, asset, location and license texts are in English while
                        // the rest are in Nepali; the lang rule of ShowErrorMessage plays no part
                        // in this method.
                        usefulErrorMessage = "Supplier code already in use. <br/> Please try using another code.";
                    }
                    else if (detailMessage.Contains("SuppliersInfo_SupplierName_ui"))
                    {
                        usefulErrorMessage = "This supplier is already added. <br /> Please try adding another supplier info.";
                    }
                    else if (detailMessage.Contains("AssetsType_AssetTypeName_ui"))
                    {
                        usefulErrorMessage = "This asset type is already added. <br /> Please try adding another asset type.";
                    }
                    else if (detailMessage.Contains("Locations_LocationName_ui"))
                    {
                        usefulErrorMessage = "This location is already added. <br /> Please try adding another location.";
                    }
                    else if (detailMessage.Contains("AssetsInfo_AssetCode_ui"))
                    {
                        usefulErrorMessage = "Asset code already in use. <br /> Please try using another code.";
                    }
                    else if (detailMessage.Contains("AdditionalLicenses_Type_ui"))
                    {
                        usefulErrorMessage = "This product is already registered.";
                    }
                    else if (detailMessage.Contains("AccountHeads_PPID_ui"))
                    {
                        usefulErrorMessage = "<b> यो तलब शिर्षक पहिलेनै प्रयोग भईसकेको छ ।</b> <br/>कृपया अर्को तलब शिर्षक छान्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("AttendanceShifts_ShiftName_ui"))
                    {
                        usefulErrorMessage = "<b> यो हाजिरी सिफ्ट पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को नाम राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("IncomingLetterRecords_FYID_RecordNumber_ui"))
                    {
                        usefulErrorMessage = "<b> यो दर्ता नं. प्रयोग भईसकेको छ ।</b> <br/>कृपया अर्को दर्ता नं. राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("OutgoingLetterRecords_FYID_RecordNumber_ui"))
                    {
                        usefulErrorMessage = "<b> यो चलानी नं. प्रयोग भईसकेको छ ।</b> <br/>कृपया अर्को चलानी नं. राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("PumpingStations_StationName_ui"))
                    {
                        usefulErrorMessage = "<b> यो स्टेशनको नाम पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को नाम राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("LabUnits_UnitName_ui"))
                    {
                        usefulErrorMessage = "<b> यो ईकाइको नाम पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को नाम राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("LabUnits_UnitNameNepali_ui"))
                    {
                        usefulErrorMessage = "<b> यो ईकाइको नाम पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को नाम राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("LabParameters_ParameterName_ui"))
                    {
                        usefulErrorMessage = "<b> यो प्यारामिटर पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को प्यारामिटर राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("LabParameters_ParameterNameNepali_ui"))
                    {
                        usefulErrorMessage = "<b> यो प्यारामिटर पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को प्यारामिटर राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("Categorizations_CategoryName_ui"))
                    {
                        usefulErrorMessage = "<b> यो वर्गीकरण पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को वर्गीकरण राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("TapTransferTypes_TapTransferTypeName_ui"))
                    {
                        usefulErrorMessage = "<b> यो धारा नामसारीको प्रकार पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को धारा नामसारीको प्रकार राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("CustomersFingerPrints_CID_Type_ui"))
                    {
                        usefulErrorMessage = "<b> यस ग्राहकको यस औलाको औँठाछाप वा दस्तखत पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को \u200D\u200D\u200Cऔलाको औँठाछाप वा दस्तखत हटाएर पुन राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("LeaveHeadings_LeaveHeadingName_ui"))
                    {
                        usefulErrorMessage = "<b> यो बिदाको नाम पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को बिदाको नाम राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("MaintenanceTopics_MaintenanceTopicName_ui"))
                    {
                        usefulErrorMessage = "<b> यो मर्मत शीर्षकको नाम पहिलेनै दर्ता भईसकेको छ ।</b> <br/>कृपया अर्को मर्मत शीर्षकको नाम राख्नुहोस् ।";
                    }
                    else if (detailMessage.Contains("PurchaseOrders_FY_DFN_ui"))
                    {
                        usefulErrorMessage = "<b> यो माग फारम बाट पहिलेनै खरिद आदेश उठाईसकेको छ ।</b> <br/>कृपया अर्को माग फारम नं. राख्नुहोस् ।";
                    }

                    else if (detailMessage.Contains("ApalekhanRecords_StockItemId_ui"))
                    {
                        usefulErrorMessage = "<b> यस सम्पत्तिको अपलेखन पहिलेनै भईसकेको छ ।</b> <br/>कृपया अर्को सम्पत्ति छान्नुहोस् ।";
                    }

                    else
                    {
                        // Any other duplicate gets a generic text that names no field.
                        usefulErrorMessage = "तपाईले हाल्न खोज्नुभएको विवरण पहिलेनै समावेश भईसकेको छ । <br/> कृपया नयाँ विवरण हाल्नुहोस् ।";
                    }
                    break;
                // SQL Server 18456 is a failed login; the text points the user at the SA account's
                // state and password.
                case "18456":
                    usefulErrorMessage = "Unable to connect to SQL Server. <br/> 1.Check user SA is enable in SQL Server.<br/> 2. Please enter valid password for SA in SQL Server. <br /> <b>Contact PrivaDor Inc. Support Center for more information.</b>";
                    break;
                // SQL Server 4060 means the requested database cannot be opened for the login.
                case "4060":
                    usefulErrorMessage = "<b>Database not found.<br/> Please create database in SQL Server. <br /> <b>Contact PrivaDor Inc. Support Center for more information.</b>";
                    break;


                // Unknown numbers show the trimmed number and the detail inside a
                // report-this-error text, so the user sees the server's own message.
                default:
                    usefulErrorMessage =
                  string.Format("<b>IxtaBex Unexpected Error!</b> <br/>\r\n                                Please report the following error to get it fixed. <hr/>\r\n                                Error Number: {0} <br> {1} <br /> <br />\r\n                                <b>Contact PrivaDor Inc. Support Center for more information.</b>", errorNumber, detailMessage);
                    break;
            }

            // confirmButtonClick picks the callback box. Within it, a non-empty controlName takes
            // priority and gives a focusOnComplete callback instead of ConfirmButtonClick. Without
            // confirmButtonClick, controlName and controlId have no effect.
            if (confirmButtonClick)
            {
                if (controlName != "")
                {
                    // Uses a warning icon, unlike the error icon of the other two boxes, and
                    // appends the same Nepali support line as ShowWarningMessage.
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Width = 450,
                        Message = usefulErrorMessage + "<br /> <br />थप जानकारीको लागी PrivaDor Inc. मा सम्पर्क गर्नुहोला ।",
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.WARNING,
                        Fn = new JFunction { Fn = "focusOnComplete.createDelegate(window,[" + Ext.Net.JSON.Serialize(controlName) + "], true)" }
                    });
                }
                else
                {
                    // ConfirmButtonClick is the same client function ShowQuestionMessage uses;
                    // here it runs after the only button, OK.
                    ExtNet.Msg.Show(new MessageBoxConfig
                    {
                        Title = "पाठशाला",
                        Message = usefulErrorMessage,
                        Width = 450,
                        Buttons = Ext.Net.MessageBox.Button.OK,
                        Icon = Ext.Net.MessageBox.Icon.ERROR,
                        Fn = new JFunction { Fn = "ConfirmButtonClick" }
                    });
                }
                return true;
            }
            else
            {
                // Plain error box with no callback.
                ExtNet.Msg.Show(new MessageBoxConfig
                {
                    Title = "पाठशाला",
                    Message = usefulErrorMessage,
                    Width = 450,
                    Buttons = Ext.Net.MessageBox.Button.OK,
                    Icon = Ext.Net.MessageBox.Icon.ERROR
                });
                return true;
            }
        }
        #region GeneralWarnings

        /// <summary>
        /// Each helper below shows a warning without the support line. Where it passes a control
        /// name, focusControl gets that name as it stands once OK is pressed.
        /// </summary>
        public static void ShowFiscalYearEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस्!", false, "FiscalYearsComboBox");
        }
        public static void ShowMonthNameEmptyMessage() { MessageBoxClass.ShowWarningMessage("कृपया महिनाको नाम छान्नुहोस्!", false, "MonthsComboBox"); }
        public static void ShowTapTypeEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया धाराको प्रकार छान्नुहोस्!", false, "TapTypesComboBox");
        }
        public static void ShowPipeSizeEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया पाईपको प्रकार छान्नुहोस्!", false, "PipeSizesComboBox");
        }
        public static void ShowTapStatusEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया धाराको अवस्था छान्नुहोस्!", false, "TapStatusComboBox");
        }
        /// <summary>
        /// The caller supplies the date field to focus; passing an empty string gives a box with no
        /// callback.
        /// </summary>
        public static void ShowInvalidNepaliDateMessage(string focusControlName) { MessageBoxClass.ShowWarningMessage("<b>तपाईले हाल्नुभएको मिति मिलेन। </b><br /> कृपया सहि मिति हाल्नुहोस्!", false, focusControlName); }
        public static void ShowInvalidFiscalDateMessage(string focusControlName) { MessageBoxClass.ShowWarningMessage("<b>तपाईले हाल्नुभएको मिति मिलेन। </b> <br /> कृपया मिति यसै आर्थिक वर्षको हाल्नुहोस्!", false, focusControlName); }
        public static void ShowInvalidCustomerCodeMessage(string focusControlName) { MessageBoxClass.ShowWarningMessage("<b>तपाईले हाल्नुभएको ग्राहकको कोड मिलेन। </b><br /> कृपया सहि कोड हाल्नुहोस्!", false, focusControlName); }
        public static void ShowCustomerCodeEmptyMessage() { MessageBoxClass.ShowWarningMessage("कृपया ग्राहकको कोड हाल्नुहोस्!", false, "CustomerCodeTextField"); }
        /// <summary>
        /// An empty control name means no callback, so OK only closes the box.
        /// </summary>
        public static void ShowGridEmptyMessage() { MessageBoxClass.ShowWarningMessage("कृपया पहिले टेबलमा कुनै एक विवरण हाल्नुहोस्!", false, ""); }
        public static void ShowEmptyExportMessage() { MessageBoxClass.ShowWarningMessage("निर्यात गर्नका लागी कुनै डाटा भेटिएन !", false, ""); }

        public static void ShowMeterReaderEmptyMessage(string focusControlName)
        {
            MessageBoxClass.ShowWarningMessage("कृपया मिटर रिडरको नाम छान्नुहोस्!", false, focusControlName);
        }
        public static void ShowCashCollectorEmptyMessage(string focusControlName)
        {
            MessageBoxClass.ShowWarningMessage("कृपया नगद संकलनकर्ताको नाम छान्नुहोस्!", false, focusControlName);
        }
        public static void ShowParticularsEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया विवरण छान्नुहोस्!", false, "ParticularsComboBox");
        }
        /// <summary>
        /// The five helpers about a customer's entry or tap state all send focus back to
        /// CustomerCodeTextField, as ShowCustomerCodeEmptyMessage does.
        /// </summary>
        public static void ShowNewMeterReadingEntryNotAvailableMessage()
        {
            MessageBoxClass.ShowWarningMessage("यस ग्राहकको नयाँ ईन्ट्री भईसकेको छ ।", false, "CustomerCodeTextField");
        }
        public static void ShowTapInstallingMessage()
        {
            MessageBoxClass.ShowWarningMessage("यस ग्राहकको धारा जडान हुँदै छ ।", false, "CustomerCodeTextField");
        }
        public static void ShowTapCutMessage()
        {
            MessageBoxClass.ShowWarningMessage("यस ग्राहकको धारा काटेको छ ।", false, "CustomerCodeTextField");
        }
        public static void ShowTapCancelMessage()
        {
            MessageBoxClass.ShowWarningMessage("यस ग्राहकको धाराको लगत खारेज गरीएको छ ।", false, "CustomerCodeTextField");
        }
        public static void ShowTapCloseMessage()
        {
            MessageBoxClass.ShowWarningMessage("यस ग्राहकको धारा बन्द गरीएको छ ।", false, "CustomerCodeTextField");
        }
        public static void ShowCategorizationNameEmptyMessage(string focusControlName) { MessageBoxClass.ShowWarningMessage("कृपया वर्गीकरणको नाम हाल्नुहोस्!", false, focusControlName); }


        #endregion

        /// <summary>
        /// Built the same way as the helpers in the region above.
        /// </summary>
        public static void ShowMasterAccountHeadEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया मुख्य लेखा शिर्षक छान्नुहोस् ।", false, "MasterAccountHeadComboBox");
        }

        public static void ShowStockItemsEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया सामाग्रीको नाम छान्नुहोस् !", false, "StockItemsComboBox");
        }

        public static void ShowQuantityEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया परिमाण संख्या हाल्नुहोस् !", false, "QuantityField");
        }

        /// <summary>
        /// The zero and empty rate helpers share RateField, and the zero and empty quantity helpers
        /// share QuantityField; only the text differs, so the caller picks the one that matches the
        /// failed check.
        /// </summary>
        public static void ShowRateZeroMessage()
        {
            MessageBoxClass.ShowWarningMessage("दर शुन्य राख्न मिल्दैन !", false, "RateField");
        }

        public static void ShowRateEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया दर हाल्नुहोस् !", false, "RateField");
        }
        /// <summary>
        /// The amount helpers take the field name from the caller instead of a fixed one.
        /// </summary>
        public static void ShowAmountZeroMessage(string focusControlName)
        {
            MessageBoxClass.ShowWarningMessage("रकम शुन्य राख्न मिल्दैन !", false, focusControlName);
        }

        public static void ShowAmountEmptyMessage(string focusControlName)
        {
            MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् !", false, focusControlName);
        }

        public static void ShowQuantityZeroMessage()
        {
            MessageBoxClass.ShowWarningMessage("परिमाण संख्या शुन्य राख्न मिल्दैन !", false, "QuantityField");
        }

        public static void ShowStaffNameEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया कर्मचारीको नाम हाल्नुहोस् !", false, "StaffNameComboBox");
        }

        public static void ShowCasteCategoryEmptyMessage()
        {
            MessageBoxClass.ShowWarningMessage("कृपया जातिय वर्गीकरण छान्नुहोस्!", false, "CategoryComboBox");
        }

        /// <summary>
        /// The system-data refusals pass an empty name, so no control is focused.
        /// </summary>
        public static void ShowSystemDataNotModifiedMessage()
        {
            MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, सिस्टमको डाटा सम्पादन गर्न मिल्दैन !", false, "");
        }

        public static void ShowSystemDataNotDeletedMessage()
        {
            MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, सिस्टमको डाटा हटाउन मिल्दैन !", false, "");
        }

        public static void ShowLocationNameEmptyMessage(string focusControlName)
        {
            MessageBoxClass.ShowWarningMessage("कृपया स्थानको नाम छान्नुहोस् ।", false, focusControlName);
        }







    }
}
