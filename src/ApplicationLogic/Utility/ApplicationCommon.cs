/*
 * Converts a numeric rupee amount string into Nepali words by splitting the whole part into
 * kharba, arab, crore, lakh, hajar and hundreds groups and looking each group up in a table of
 * words for one to one hundred. SMSClass reads the sender, token and endpoint from the SMSSettings
 * table and sends messages over HTTP. It also stores the balance and writes history rows through
 * DatabaseOperationClass. SMSLabV1Class and SMSv3Class send to other gateway request forms and map
 * the JSON reply into response objects. UpdateClass applies a versioned SQL script file to the
 * configured database inside one transaction, but only when the script's version is above the
 * running version and at most one step ahead.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Ext.Net;
using System.Security.Cryptography;
using System.Data.OleDb;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using QRCoder;
using System.Drawing.Imaging;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using ClosedXML.Excel;
using System.Security.Principal;
using Newtonsoft.Json.Linq;

namespace IxtaBex.ApplicationLogic.Utility
{
    #region NumberToWordsClass
    public class NumberToWordsClass
    {
        /// <summary>
        /// Returns the amount in words, followed by the rupee word and then either the paisa words
        /// or the closing word. Commas are stripped first, so "1,23,456.75" and "123456.75" give
        /// the same text. The whole part picks one of seven branches by size, and each branch peels
        /// off group counts by integer division with 10^11, 10^9, 10^7, 10^5, 1000 and 100.
        /// </summary>
        public static string SpellNumberToText(string value)
        {
            #region Declarations

            value = value.Replace(",", "");
            int FillZerosCount;

            long AmountBeforeDot;
            long ThrowCommaCrore;
            long ThrowCommaArab;
            long ThrowCommaKharba;
            long ThrowCommaLakh;
            long ThrowCommaHajar;
            long ThrowCommaSaiya;
            long AmountAfterDot;

            string NepaliCrore;
            string NepaliArab;
            string NepaliKharba;
            string NepaliLakh;
            string NepaliHajar;
            string NepaliSaiya;
            string NepaliBahuttar;

            string WordFormatBhag;

            string[] _VString;

            #endregion

            #region Dividing the Total into Nepali Wards

            // The decimal part is padded to at least two digits. "5" becomes "50" so it reads as
            // fifty paisa. An empty part after a trailing dot becomes "0". An amount without a dot
            // gets ".00", so the paisa test below always finds a second part.
            if (value.Contains("."))
            {
                _VString = value.Split('.');
                FillZerosCount = _VString[1].Length;

                if (!(FillZerosCount > 1))
                {
                    _VString[1] = _VString[1] + "0";
                }

            }
            else
            {
                _VString = (value + ".00").Split('.');
            }

            // Convert.ToInt64 throws on a non-numeric whole part, and nothing in this method
            // catches it.
            AmountBeforeDot = Convert.ToInt64(_VString[0]);

            // Worked example for this branch: 1234567890123 gives kharba 12, arab 34, crore 56,
            // lakh 78, hajar 90, hundreds 1 and remainder 23. The upper bound keeps kharba at 99
            // or less, so every group count stays inside the 1-100 word table.
            if (AmountBeforeDot <= 9999999999999 && AmountBeforeDot > 99999999999)
            {
                // Below is for the number >= 1 kharba and < 100 kharba

                ThrowCommaKharba = (AmountBeforeDot / 100000000000);
                ThrowCommaArab = (AmountBeforeDot - ThrowCommaKharba * 100000000000) / 1000000000;
                ThrowCommaCrore = (AmountBeforeDot - ThrowCommaKharba * 100000000000 - ThrowCommaArab * 1000000000) / 10000000;
                ThrowCommaLakh = (AmountBeforeDot - ThrowCommaKharba * 100000000000 - ThrowCommaArab * 1000000000 - ThrowCommaCrore * 10000000) / 100000;
                ThrowCommaHajar = (AmountBeforeDot - ThrowCommaKharba * 100000000000 - ThrowCommaArab * 1000000000 - ThrowCommaCrore * 10000000 - ThrowCommaLakh * 100000) / 1000;
                ThrowCommaSaiya = (AmountBeforeDot - ThrowCommaKharba * 100000000000 - ThrowCommaArab * 1000000000 - ThrowCommaCrore * 10000000 - ThrowCommaLakh * 100000 - ThrowCommaHajar * 1000) / 100;
                AmountAfterDot = AmountBeforeDot - (ThrowCommaKharba * 100000000000 + ThrowCommaArab * 1000000000 + ThrowCommaCrore * 10000000 + ThrowCommaLakh * 100000 + ThrowCommaHajar * 1000 + ThrowCommaSaiya * 100);

                // A group of zero yields an empty string, so no unit word is written for it. The
                // hundreds group writes its count followed by the table word for one hundred, for
                // example the word for three and then the word for hundred.
                NepaliKharba = (ThrowCommaKharba < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaKharba)) + " खर्ब";
                NepaliArab = (ThrowCommaArab < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaArab)) + " अर्ब";
                NepaliCrore = (ThrowCommaCrore < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaCrore)) + " करोड";
                NepaliLakh = (ThrowCommaLakh < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaLakh)) + " लाख";
                NepaliHajar = (ThrowCommaHajar < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaHajar)) + " हजार";
                NepaliSaiya = (ThrowCommaSaiya < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaSaiya)) + " " + ReturnNumber(100);
                // The remainder 0-99 is looked up directly; a remainder of 0 hits the empty
                // default of ReturnNumber and adds nothing.
                NepaliBahuttar = ReturnNumber(System.Convert.ToInt32(AmountAfterDot));

                // Paisa words are added only when the split gave exactly two parts and the decimal
                // part parses to a non-zero value. An input with two dots, or ".00", ends with the
                // closing word alone.
                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                // Groups are joined with single spaces from largest to smallest, then the rupee
                // word and the paisa or closing text follow.
                string RetValue = NepaliKharba + " " + NepaliArab + " " + NepaliCrore + " " + NepaliLakh + " " +
                                  NepaliHajar + " " + NepaliSaiya + " " + NepaliBahuttar + " रुपैयाँ " + WordFormatBhag;

                // Empty group words leave doubled spaces between the separators, and this
                // replacement collapses them.
                return RetValue.Replace("  ", " ");
            }
            else if (AmountBeforeDot <= 99999999999 && AmountBeforeDot > 999999999)
            {
                // Below is for the number >= 1 arab and < 1 kharba

                ThrowCommaArab = (AmountBeforeDot / 1000000000);
                // Arab branch example: 5000000001 gives arab 5, crore, lakh, hajar and hundreds 0,
                // and remainder 1. The zero groups contribute empty strings.
                ThrowCommaCrore = (AmountBeforeDot - ThrowCommaArab * 1000000000) / 10000000;
                ThrowCommaLakh = (AmountBeforeDot - ThrowCommaArab * 1000000000 - ThrowCommaCrore * 10000000) / 100000;
                ThrowCommaHajar = (AmountBeforeDot - ThrowCommaArab * 1000000000 - ThrowCommaCrore * 10000000 - ThrowCommaLakh * 100000) / 1000;
                ThrowCommaSaiya = (AmountBeforeDot - ThrowCommaArab * 1000000000 - ThrowCommaCrore * 10000000 - ThrowCommaLakh * 100000 - ThrowCommaHajar * 1000) / 100;
                AmountAfterDot = AmountBeforeDot - (ThrowCommaArab * 1000000000 + ThrowCommaCrore * 10000000 + ThrowCommaLakh * 100000 + ThrowCommaHajar * 1000 + ThrowCommaSaiya * 100);


                NepaliArab = (ThrowCommaArab < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaArab)) + " अर्ब";
                NepaliCrore = (ThrowCommaCrore < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaCrore)) + " करोड";
                NepaliLakh = (ThrowCommaLakh < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaLakh)) + " लाख";
                NepaliHajar = (ThrowCommaHajar < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaHajar)) + " हजार";
                NepaliSaiya = (ThrowCommaSaiya < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaSaiya)) + " " + ReturnNumber(100);
                NepaliBahuttar = ReturnNumber(System.Convert.ToInt32(AmountAfterDot));

                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                string RetValue = NepaliArab + " " + NepaliCrore + " " + NepaliLakh + " " + NepaliHajar + " " +
                                  NepaliSaiya + " " + NepaliBahuttar + " रुपैयाँ " + WordFormatBhag;

                return RetValue.Replace("  ", " ");
            }
            else if (AmountBeforeDot <= 999999999 && AmountBeforeDot > 9999999)
            {
                // Below is for the number >= 1 Crore < 1 arab

                ThrowCommaCrore = (AmountBeforeDot / 10000000);
                // Crore branch example: 123456789 gives crore 12, lakh 34, hajar 56, hundreds 7
                // and remainder 89.
                ThrowCommaLakh = (AmountBeforeDot - ThrowCommaCrore * 10000000) / 100000;
                ThrowCommaHajar = (AmountBeforeDot - ThrowCommaCrore * 10000000 - ThrowCommaLakh * 100000) / 1000;
                ThrowCommaSaiya = (AmountBeforeDot - ThrowCommaCrore * 10000000 - ThrowCommaLakh * 100000 - ThrowCommaHajar * 1000) / 100;
                AmountAfterDot = AmountBeforeDot - (ThrowCommaCrore * 10000000 + ThrowCommaLakh * 100000 + ThrowCommaHajar * 1000 + ThrowCommaSaiya * 100);


                NepaliCrore = (ThrowCommaCrore < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaCrore)) + " करोड";
                NepaliLakh = (ThrowCommaLakh < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaLakh)) + " लाख";
                NepaliHajar = (ThrowCommaHajar < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaHajar)) + " हजार";
                NepaliSaiya = (ThrowCommaSaiya < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaSaiya)) + " " + ReturnNumber(100);
                NepaliBahuttar = ReturnNumber(System.Convert.ToInt32(AmountAfterDot));

                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                string RetValue = NepaliCrore + " " + NepaliLakh + " " + NepaliHajar + " " + NepaliSaiya +
                                  " " + NepaliBahuttar + " रुपैयाँ " + WordFormatBhag;

                return RetValue.Replace("  ", " ");
            }
            else if (AmountBeforeDot <= 9999999 && AmountBeforeDot >= 100000)
            {
                // Below is for the number >= 1 Lakh < 1 Crore

                ThrowCommaLakh = (AmountBeforeDot / 100000);
                // Lakh branch example: 100000 gives lakh 1 with hajar, hundreds and remainder all
                // 0, so only the lakh words precede the rupee word.
                ThrowCommaHajar = (AmountBeforeDot - ThrowCommaLakh * 100000) / 1000;
                ThrowCommaSaiya = (AmountBeforeDot - (ThrowCommaLakh * 100000 + ThrowCommaHajar * 1000)) / 100;
                AmountAfterDot = AmountBeforeDot - (ThrowCommaLakh * 100000 + ThrowCommaHajar * 1000 + ThrowCommaSaiya * 100);

                NepaliLakh = (ThrowCommaLakh < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaLakh)) + " लाख";
                NepaliHajar = (ThrowCommaHajar < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaHajar)) + " हजार";
                NepaliSaiya = (ThrowCommaSaiya < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaSaiya)) + " " + ReturnNumber(100);
                NepaliBahuttar = ReturnNumber(System.Convert.ToInt32(AmountAfterDot));

                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                string RetValue = NepaliLakh + " " + NepaliHajar + " " + NepaliSaiya + " " + NepaliBahuttar + " रुपैयाँ " + WordFormatBhag;

                return RetValue.Replace("  ", " ");
            }
            else if (AmountBeforeDot <= 99999 && AmountBeforeDot >= 1000)
            {
                // Below is for the number >= 1 Hajar < 1 Lakh

                ThrowCommaHajar = (AmountBeforeDot / 1000);
                // Hajar branch example: "12345.5" gives hajar 12, hundreds (12345 - 12000) / 100 =
                // 3 and remainder 45, with paisa read from the padded "50".
                ThrowCommaSaiya = (AmountBeforeDot - ThrowCommaHajar * 1000) / 100;
                AmountAfterDot = AmountBeforeDot - (ThrowCommaHajar * 1000 + ThrowCommaSaiya * 100);

                // Hajar is not tested for zero because this branch only runs for amounts of at
                // least 1000.
                NepaliHajar = ReturnNumber(System.Convert.ToInt32(ThrowCommaHajar)) + " हजार";
                NepaliSaiya = ((ThrowCommaSaiya < 1) ? "" : ReturnNumber(System.Convert.ToInt32(ThrowCommaSaiya)) + " " + ReturnNumber(100));
                NepaliBahuttar = ReturnNumber(System.Convert.ToInt32(AmountAfterDot));


                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }


                string RetValue = NepaliHajar + " " + NepaliSaiya + " " + NepaliBahuttar + " रुपैयाँ " + WordFormatBhag;

                return RetValue.Replace("  ", " ");
            }
            else if (AmountBeforeDot <= 999 && AmountBeforeDot > 100)
            {
                // Below is for the number > 100 < 1 Hajar

                ThrowCommaSaiya = (AmountBeforeDot / 100);
                // Covers 101 to 999; 100 itself falls to the last branch and is read by the single
                // table word for one hundred. Example: 250 gives hundreds 2 and remainder 50.
                AmountAfterDot = AmountBeforeDot - ThrowCommaSaiya * 100;

                // Hundreds is at least 1 in this range, so it needs no zero test.
                NepaliSaiya = ReturnNumber(System.Convert.ToInt32(ThrowCommaSaiya)) + " " + ReturnNumber(100);
                NepaliBahuttar = ReturnNumber(System.Convert.ToInt32(AmountAfterDot));


                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");
                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                string RetValue = NepaliSaiya + " " + NepaliBahuttar + " रुपैयाँ " + WordFormatBhag;

                return RetValue.Replace("  ", " ");

            }
            else if (AmountBeforeDot <= 100)
            {
                // Below is for the number <= 100
                if (_VString.Length == 2 && int.Parse(_VString[1]) != 0)
                {
                    WordFormatBhag = (ReturnNumber(System.Convert.ToInt32(_VString[1])) + " पैसा मात्र ।");

                }
                else
                {
                    WordFormatBhag = " मात्र ।";
                }

                // Covers 0 to 100 and negative amounts. 0 yields an empty number word before the
                // rupee word, and ReturnNumber reads a negative amount by its absolute value, so
                // -5 reads as five.
                return ReturnNumber(System.Convert.ToInt32(AmountBeforeDot)) + " रुपैयाँ " + WordFormatBhag;
            }
            else
            {
                // Reached only for whole parts above 9999999999999, which still parse as Int64 up
                // to long.MaxValue.
                return "Error";
            }

            #endregion
        }

        /// <summary>
        /// Maps 1 to 100 to their Nepali words and reads a negative value by its absolute value. 0
        /// and anything above 100 give an empty string, which lets a zero remainder add nothing to
        /// the result.
        /// </summary>
        private static string ReturnNumber(int theNumber)
        {
            if (theNumber < 0)
            {
                theNumber = theNumber * (-1);
            }

            switch (theNumber)
            {
                case 1:
                    return "एक";
                case 2:
                    return "दुई";
                case 3:
                    return "तीन";
                case 4:
                    return "चार";
                case 5:
                    return "पाँच";
                case 6:
                    return "छ";
                case 7:
                    return "सात";
                case 8:
                    return "आठ";
                case 9:
                    return "नौ";
                case 10:
                    return "दस";
                case 11:
                    return "एघार";
                case 12:
                    return "बाह्र";
                case 13:
                    return "तेह्र";
                case 14:
                    return "चौध";
                case 15:
                    return "पन्ध्र";
                case 16:
                    return "सोह्र";
                case 17:
                    return "सत्र";
                case 18:
                    return "अठार";
                case 19:
                    return "उन्नाइस";
                case 20:
                    return "बीस";
                case 21:
                    return "एक्काइस";
                case 22:
                    return "बाइस";
                case 23:
                    return "तेइस";
                case 24:
                    return "चौबीस";
                case 25:
                    return "पच्चीस";
                case 26:
                    return "छब्बीस";
                case 27:
                    return "सत्ताइस";
                case 28:
                    return "अठ्ठाइस";
                case 29:
                    return "उनन्तीस";
                case 30:
                    return "तीस";
                case 31:
                    return "एकतीस";
                case 32:
                    return "बत्तीस";
                case 33:
                    return "तेत्तीस";
                case 34:
                    return "चौतीस";
                case 35:
                    return "पैतीस";
                case 36:
                    return "छत्तीस";
                case 37:
                    return "सैतिस";
                case 38:
                    return "अठ्तीस";
                case 39:
                    return "उन्चालीस";
                case 40:
                    return "चालीस";
                case 41:
                    return "एकचालीस";
                case 42:
                    return "बयालीस";
                case 43:
                    return "त्रीचालीस";
                case 44:
                    return "चौवालीस";
                case 45:
                    return "पैँतालीस";
                case 46:
                    return "छयालीस";
                case 47:
                    return "सैतालीस";
                case 48:
                    return "अठ्चालीस";
                case 49:
                    return "उनन्चास";
                case 50:
                    return "पचास";
                case 51:
                    return "एकाउन्न";
                case 52:
                    return "बाउन्न";
                case 53:
                    return "त्रिपन्न";
                case 54:
                    return "चौवन्न";
                case 55:
                    return "पच्पन्न";
                case 56:
                    return "छपन्न";
                case 57:
                    return "सन्ताउन्न";
                case 58:
                    return "अन्ठाउन्न";
                case 59:
                    return "उन्नसाठ्ठी";
                case 60:
                    return "साठ्ठी";
                case 61:
                    return "एकसठ्ठी";
                case 62:
                    return "वैसठ्ठी";
                case 63:
                    return "त्रिसठ्ठी";
                case 64:
                    return "चौसठ्ठी";
                case 65:
                    return "पैसठ्ठी";
                case 66:
                    return "छैसठ्ठी";
                case 67:
                    return "सड्सठ्ठी";
                case 68:
                    return "अडसठ्ठी";
                case 69:
                    return "उनसत्तरी";
                case 70:
                    return "सत्तरी";
                case 71:
                    return "एकहत्तर";
                case 72:
                    return "बहत्तर";
                case 73:
                    return "तिरहत्तर";
                case 74:
                    return "चौरहत्तर";
                case 75:
                    return "पचहत्तर";
                case 76:
                    return "छयहत्तर";
                case 77:
                    return "सतहत्तर";
                case 78:
                    return "अठहत्तर";
                case 79:
                    return "उनासी";
                case 80:
                    return "अस्सी";
                case 81:
                    return "एकासी";
                case 82:
                    return "बयासी";
                case 83:
                    return "त्रीयासी";
                case 84:
                    return "चौरासी";
                case 85:
                    return "पचासी";
                case 86:
                    return "छयासी";
                case 87:
                    return "सतासी";
                case 88:
                    return "अठासी";
                case 89:
                    return "उनन्नब्बे";
                case 90:
                    return "नब्बे";
                case 91:
                    return "एकानब्बे";
                case 92:
                    return "बयानब्बे";
                case 93:
                    return "त्रीयानब्बे";
                case 94:
                    return "चौरानब्बे";
                case 95:
                    return "पंचानब्बे";
                case 96:
                    return "छयानब्बे";
                case 97:
                    return "सन्तानब्बे";
                case 98:
                    return "अन्ठानब्बे";
                case 99:
                    return "उनन्सय";
                case 100:
                    return "सय";
                default:
                    return "";
            }
        }

    }
    #endregion

    #region SMSClass
    public class SMSClass
    {
        /// <summary>
        /// Accepts only ten-character numbers made of a 9 followed by nine digits. The length test
        /// rejects longer input, and the start-anchored regex needs ten characters. For example,
        /// "9812345678" passes while "981234567" and "8812345678" fail.
        /// </summary>
        public static bool IsValidPhoneNumber(string phoneNumber)
        {
            if (phoneNumber.Trim() == "" || phoneNumber.Length > 10)
            {
                return false;
            }
            else
            {
                return Regex.Match(phoneNumber, "^9[0-9]{9}").Success;
            }
        }

        /// <summary>
        /// Returns sender ID, decrypted token and API URL, in that order, from the first
        /// SMSSettings row. With no rows, only the first slot is set to the text "NULL" and the
        /// other two stay null, so that marker must be checked before the array is used.
        /// </summary>
        public static string[] ExtractSMSParameters()
        {
            string sqlCmdText = string.Empty;
            string[] returnArray = new string[3];

            sqlCmdText = @"SELECT * FROM SMSSettings;";

            using (SqlCommand sqlCmd = new SqlCommand(sqlCmdText))
            {
                using (DataTable smsDt = DatabaseLayer.DatabaseOperationClass.GetDataTable(sqlCmd))
                {
                    if (smsDt.Rows.Count > 0)
                    {
                        returnArray[0] = smsDt.Rows[0]["SenderId"].ToString();
                        returnArray[1] = smsDt.Rows[0]["Token"].ToString();
                        returnArray[2] = smsDt.Rows[0]["ApiUrl"].ToString();

                        // The token read from the table is passed through StringCipher.Decrypt
                        // before being returned, so the column holds the encrypted form.
                        returnArray[1] = IxtaBex.ApplicationLogic.SecurityLayer.StringCipher.Decrypt(returnArray[1]);
                        return returnArray;
                    }
                    else
                    {
                        returnArray[0] = "NULL";
                        return returnArray;
                    }
                }
            }
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so every SMSSettings row receives the balance. SQL
        /// errors are shown through MessageBoxClass and are not rethrown, so the caller gets no
        /// exception.
        /// </summary>
        public static void UpdateSMSBalance(decimal balance)
        {
            string sqlText = @"UPDATE SMSSettings SET BalanceAvailable=@BalanceAvailable;";


            using (SqlCommand sqlCmd = new SqlCommand(sqlText))
            {
                sqlCmd.Parameters.AddWithValue("@BalanceAvailable", balance);

                try
                {
                    DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(sqlCmd);
                }
                catch (SqlException sqlErrorEx)
                {
                    MessageBoxClass.ShowErrorMessage(sqlErrorEx.Message, true, "NP");
                }
            }
        }

        /// <summary>
        /// Inserts one history row per call; SQL errors are shown through MessageBoxClass rather
        /// than thrown.
        /// </summary>
        public static void RecordSMSHistory(string loggedUserId, string numberTo, string message)
        {
            string sqlText = @"INSERT INTO SMSHistory(SendByUserId, PhoneNumber, Message)
                                SELECT @SendByUserId, @PhoneNumber, @Message;";

            using (SqlCommand sqlCmd = new SqlCommand(sqlText))
            {
                sqlCmd.Parameters.AddWithValue("@SendByUserId", loggedUserId);
                sqlCmd.Parameters.AddWithValue("@PhoneNumber", numberTo);
                sqlCmd.Parameters.AddWithValue("@Message", message);

                try
                {
                    DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(sqlCmd);
                }
                catch (SqlException sqlErrorEx)
                {
                    MessageBoxClass.ShowErrorMessage(sqlErrorEx.Message, true, "NP");
                }
            }

        }

        /// <summary>
        /// Sends one message with a GET request whose query string carries sender, recipient,
        /// message and token. The result is the HttpStatusCode name, such as "OK" for 200.
        /// GetResponse raises a WebException for error statuses and network failures, and in that
        /// case the exception's message text is returned instead.
        /// </summary>
        public static string SendSMS(string token, string senderId, string apiUrl, string numberTo, string message)
        {
            // The values are URL-encoded before they are inserted into the query string.
            string parameterString = string.Format("sender={0}&to={1}&message={2}&token={3}", HttpUtility.UrlEncode(senderId), HttpUtility.UrlEncode(numberTo), HttpUtility.UrlEncode(message), HttpUtility.UrlEncode(token));

            try
            {
                // "?" is appended directly after apiUrl, so the stored URL must not already
                // contain a query string.
                var SMSrequest = (HttpWebRequest)WebRequest.Create(string.Format("{0}?{1}", apiUrl, parameterString));

                SMSrequest.ContentType = "application/x-www-form-urlencoded;";
                SMSrequest.Method = "GET";
                SMSrequest.Accept = "application/json";

                using (var SMSresponse = (HttpWebResponse)SMSrequest.GetResponse())
                {
                    return SMSresponse.StatusCode.ToString();
                }
            }
            catch (WebException webEx)
            {
                return webEx.Message;
            }


        }

        /// <summary>
        /// Reads the stored balance and formats it with thousands separators and at most two
        /// decimals, so 12345.5 becomes "12,345.5" and 1000 becomes "1,000".
        /// </summary>
        public static string GetAvailableBalance()
        {
            string sqlCmdText = @"SELECT BalanceAvailable FROM SMSSettings;";

            SqlCommand sqlCmd = new SqlCommand(sqlCmdText);
            string balanceString;
            double balanceDouble;

            try
            {
                // Convert.ToString turns a null or DBNull scalar into an empty string, which the
                // next check maps to "0".
                balanceString = Convert.ToString(DatabaseLayer.DatabaseOperationClass.GetScalarValue(sqlCmd));

                if (string.IsNullOrWhiteSpace(balanceString))
                {
                    return "0";
                }

                balanceDouble = Convert.ToDouble(balanceString);
                return balanceDouble.ToString("#,##0.##");
            }
            catch (SqlException sqlErrorEx)
            {
                MessageBoxClass.ShowErrorMessage(sqlErrorEx.Message, true, "NP");
                return "0";
            }
            finally
            {
                // The command is created outside a using block, so it is disposed here on every
                // path.
                if (sqlCmd != null) sqlCmd.Dispose();
            }

        }
    }
    #endregion


    #region Version1

    public class SMSLabV1Class
    {
        /// <summary>
        /// Posts the fields to apiLink and reads the first element of the JSON array reply into
        /// StatusCode, StatusMessage and SMSBalance. Errors while parsing the reply are not caught
        /// here.
        /// </summary>
        public static SMSLabResponse SendSMS(string senderId, string mobileNumbers, string message, string messageType, string smsToken,
                                         string apiLink)
        {
            using (var webClient = new WebClient())
            {

                webClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // The QueryString collection is what UploadValues below sends as the url-encoded
                // POST body.
                webClient.QueryString.Add("SMSToken", smsToken);
                webClient.QueryString.Add("SenderId", senderId);
                webClient.QueryString.Add("MobileNumbers", mobileNumbers);
                webClient.QueryString.Add("SMSType", messageType);
                webClient.QueryString.Add("Message", message);

                try
                {
                    // UploadValues returns the raw reply bytes, which are decoded as UTF-8 before
                    // JSON parsing.
                    var responseByte = webClient.UploadValues(apiLink, "POST", webClient.QueryString);

                    var responseString = System.Text.Encoding.UTF8.GetString(responseByte);

                    var smsResponse = Newtonsoft.Json.Linq.JArray.Parse(responseString);

                    var sSMSResponse = new SMSLabResponse();

                    sSMSResponse.StatusCode = smsResponse[0]["StatusCode"].Value<string>();
                    sSMSResponse.StatusMessage = smsResponse[0]["StatusMessage"].Value<string>();
                    sSMSResponse.SMSBalance = smsResponse[0]["SMSBalance"].Value<float>();

                    return sSMSResponse;
                }
                catch (WebException)
                {
                    // Any WebException, whatever its cause, is reported as status 408 with a
                    // timeout message, and SMSBalance is not set.
                    var sSMSResponse = new SMSLabResponse();

                    sSMSResponse.StatusCode = "408";
                    sSMSResponse.StatusMessage = "Request Timeout";

                    return sSMSResponse;
                }
            }

        }

    }
    #endregion

    #region SMSLab Version3 (NEW)
    public class SMSv3Class
    {
        /// <summary>
        /// Builds the same GET request as SMSClass.SendSMS, but deserialises the JSON body of a
        /// successful reply into SMSResponse with JavaScriptSerializer.
        /// </summary>
        public static SMSResponse SendSMS(string senderId, string numberTo, string message, string token, string apiUrl)
        {
            string parameterString = string.Format("sender={0}&to={1}&message={2}&token={3}", HttpUtility.UrlEncode(senderId), HttpUtility.UrlEncode(numberTo), HttpUtility.UrlEncode(message), HttpUtility.UrlEncode(token));

            var SMSrequest = (HttpWebRequest)WebRequest.Create(string.Format("{0}?{1}", apiUrl, parameterString));

            SMSrequest.ContentType = "application/x-www-form-urlencoded;";
            SMSrequest.Method = "GET";
            SMSrequest.Accept = "application/json";

            try
            {
                using (var SMSresponse = (HttpWebResponse)SMSrequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(SMSresponse.GetResponseStream()))
                    {
                        var js = new System.Web.Script.Serialization.JavaScriptSerializer();

                        var objText = streamReader.ReadToEnd();
                        var responseObject = (SMSResponse)js.Deserialize(objText, typeof(SMSResponse));

                        return responseObject;
                    }
                }
            }
            catch (WebException webEx)
            {
                SMSResponse sSMSResponse = new SMSResponse();
                // Only Response_Code is set on failure: the response object's ToString text when
                // the server answered, otherwise the WebExceptionStatus name such as Timeout or
                // ConnectFailure.
                sSMSResponse.Response_Code = webEx.Response != null ? webEx.Response.ToString() : webEx.Status.ToString();
                return sSMSResponse;
            }
        }
    }

    #endregion


    #region UpdateClass
    public class UpdateClass
    {
        /// <summary>
        /// Checks the version written on the script's first line against dbRunningVersion and runs
        /// the script only when it is newer by at most one. With a running version of 5, a file
        /// version of 5 or lower is refused as already applied, 7 asks for version 6 first, and 5.5
        /// or 6 is executed.
        /// </summary>
        public static string ExecuteQuery(string queryLocation, float dbRunningVersion)
        {
            string connectionString;

            string firstLine;

            string RetValue;

            float fileVersion;

            // If no connection string named IxtaBexConnectionString is configured, the indexer
            // returns null and reading ConnectionString throws.
            connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // A missing or empty file throws here, outside the try, so the caller sees the
            // exception rather than a message string.
            firstLine = File.ReadLines(queryLocation).First();

            // Hyphens are stripped so that a first line written as a SQL comment, such as "--5.1",
            // parses as 5.1.
            firstLine = firstLine.Replace("-", "");

            try
            {
                // float.Parse follows the current culture, and text that is not a number is caught
                // below as an invalid version file.
                fileVersion = float.Parse(firstLine);

                if (fileVersion <= dbRunningVersion)
                {
                    RetValue = "Database is already updated with this version number!";
                }
                else if (fileVersion > (dbRunningVersion + 1))
                {
                    RetValue = "Please first update version number " + (dbRunningVersion + 1) + ".";
                }
                else
                {
                    RetValue = ExecuteFile(connectionString, queryLocation);
                }
            }
            catch (FormatException)
            {
                RetValue = "Invalid database version number file!";
            }

            return RetValue;
        }

        /// <summary>
        /// Runs the whole script through SMO's ServerConnection inside one transaction. SMO's
        /// ExecuteNonQuery accepts batches separated by GO lines, which a plain SqlCommand rejects.
        /// Returns "OK" after commit, or the error message after rollback.
        /// </summary>
        private static string ExecuteFile(string connectionString, string queryLocation)
        {
            FileInfo fi = new FileInfo(queryLocation);
            StreamReader st = fi.OpenText();
            string script = st.ReadToEnd();

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                // The ServerConnection wraps the SqlConnection built from the configured string,
                // so the script runs against that database.
                Server server = new Server(new ServerConnection(con));

                // The transaction starts before the script so that a failing statement undoes
                // every earlier statement of the same script.
                server.ConnectionContext.BeginTransaction();

                try
                {
                    server.ConnectionContext.ExecuteNonQuery(script);
                    fi.OpenText().Close();

                }
                catch (SqlException sqlEx)
                {
                    // Rollback undoes the statements already run before the failure, and the error
                    // text becomes the return value.
                    server.ConnectionContext.RollBackTransaction();
                    st.Close();
                    return sqlEx.Message;
                }
                catch (Microsoft.SqlServer.Management.Common.ExecutionFailureException execEx)
                {
                    server.ConnectionContext.RollBackTransaction();
                    st.Close();
                    return execEx.Message;
                }

                // Commit is reached only when the whole script ran without either of the two
                // caught exception types.
                server.ConnectionContext.CommitTransaction();
                server.ConnectionContext.Disconnect();

                st.Close();
            }

            return "OK";
        }
    }
    #endregion

}
