using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web.Hosting;

namespace IxtaBex.ApplicationLogic.Utility
{
    /// <summary>
    /// Form helpers: Bikram Sambat (BS) dates, month names, text case, time check and image
    /// resizing. A BS date is the text "yyyy/MM/dd" (e.g. "2080/05/12"), the form in which it is
    /// stored and searched with LIKE '%/05/%'. A month serial (MonthSN) counts from Baisakh = 1, a
    /// MonthId in fiscal order from Shrawan = 1 (table NepaliMonths). AD dates are returned as
    /// "yyyy/MM/dd", which Convert.ToDateTime and SQL Server both read.
    /// </summary>
    public static class FormProcessingClass
    {
        private static readonly string[] NepaliMonthNames = { "बैशाख", "जेठ", "असार", "साउन", "भदौ", "असोज", "कार्तिक", "मंसिर", "पुस", "माघ", "फागुन", "चैत" };
        private static readonly string[] EnglishMonthNames = { "Baisakh", "Jestha", "Asar", "Shrawan", "Bhadra", "Asoj", "Kartik", "Mangsir", "Poush", "Magh", "Falgun", "Chaitra" };
        private static readonly string[] NepaliDayNames = { "आइतबार", "सोमबार", "मंगलबार", "बुधबार", "बिहिबार", "शुक्रबार", "शनिबार" };

        /// <summary>
        /// The month lengths of each BS year, read from BSCalendar.txt (embedded in this assembly).
        /// Kept apart so that only the date members depend on the table.
        /// </summary>
        private static class Calendar
        {
            internal const int FirstYear = 2000;
            internal static readonly DateTime FirstDayAD = new DateTime(1943, 4, 14);
            internal static readonly int[][] MonthDays = Load();

            private static int[][] Load()
            {
                List<int[]> years = new List<int[]>();
                using (Stream stream = typeof(FormProcessingClass).Assembly.GetManifestResourceStream("BSCalendar.txt"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim() == "" || line.StartsWith("#"))
                        {
                            continue;
                        }
                        string[] parts = line.Split(',');
                        if (int.Parse(parts[0], CultureInfo.InvariantCulture) != FirstYear + years.Count)
                        {
                            throw new InvalidDataException("BSCalendar.txt: year " + parts[0] + " is out of order.");
                        }
                        int[] days = new int[12];
                        for (int i = 0; i < 12; i++)
                        {
                            days[i] = int.Parse(parts[i + 1], CultureInfo.InvariantCulture);
                        }
                        years.Add(days);
                    }
                }
                return years.ToArray();
            }
        }

        private static bool TryToBS(DateTime englishDate, out int year, out int month, out int day)
        {
            int days = (int)(englishDate.Date - Calendar.FirstDayAD).TotalDays;
            year = month = day = 0;
            for (int y = 0; days >= 0 && y < Calendar.MonthDays.Length; y++)
            {
                for (int m = 0; m < 12; m++)
                {
                    if (days < Calendar.MonthDays[y][m])
                    {
                        year = Calendar.FirstYear + y;
                        month = m + 1;
                        day = days + 1;
                        return true;
                    }
                    days -= Calendar.MonthDays[y][m];
                }
            }
            return false;
        }

        private static bool TryToAD(int year, int month, int day, out DateTime englishDate)
        {
            int y = year - Calendar.FirstYear;
            englishDate = DateTime.MinValue;
            if (y < 0 || y >= Calendar.MonthDays.Length || month < 1 || month > 12 || day < 1 || day > Calendar.MonthDays[y][month - 1])
            {
                return false;
            }
            int days = day - 1;
            for (int i = 0; i < y * 12 + month - 1; i++)
            {
                days += Calendar.MonthDays[i / 12][i % 12];
            }
            englishDate = Calendar.FirstDayAD.AddDays(days);
            return true;
        }

        private static bool TryParseNumber(string text, out int number)
        {
            return int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
        }

        private static string FormatBS(int year, int month, int day)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0000}/{1:00}/{2:00}", year, month, day);
        }

        /// <summary>AD date → BS "yyyy/MM/dd"; "" outside the calendar table.</summary>
        public static string ConvertToNepaliDate(DateTime englishDate)
        {
            int year, month, day;
            return TryToBS(englishDate, out year, out month, out day) ? FormatBS(year, month, day) : "";
        }

        /// <summary>BS month, day and year as typed → AD "yyyy/MM/dd"; "" when they are no BS date.</summary>
        public static string ConvertToEnglishDate(string month, string day, string year)
        {
            int m, d, y;
            DateTime englishDate;
            if (TryParseNumber(month, out m) && TryParseNumber(day, out d) && TryParseNumber(year, out y) && TryToAD(y, m, d, out englishDate))
            {
                return englishDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            }
            return "";
        }

        /// <summary>BS month, day and year as typed → the stored form "yyyy/MM/dd"; "" when not numbers.</summary>
        public static string FormatedDate(string month, string day, string year)
        {
            int m, d, y;
            if (TryParseNumber(month, out m) && TryParseNumber(day, out d) && TryParseNumber(year, out y))
            {
                return FormatBS(y, m, d);
            }
            return "";
        }

        /// <summary>The BS month (MonthSN, "01".."12") of an AD date; "" outside the table.</summary>
        public static string GetNepaliMonth(DateTime englishDate)
        {
            int year, month, day;
            return TryToBS(englishDate, out year, out month, out day) ? month.ToString("00", CultureInfo.InvariantCulture) : "";
        }

        public static string GetCurrentNepaliMonth()
        {
            return GetNepaliMonth(DateTime.Now);
        }

        /// <summary>MonthSN (1 = Baisakh) → Nepali month name; "" for another number.</summary>
        public static string ChangeNepMonthNumberToText(int monthSN)
        {
            return monthSN >= 1 && monthSN <= 12 ? NepaliMonthNames[monthSN - 1] : "";
        }

        /// <summary>MonthSN (1 = Baisakh) → month name in Latin letters.</summary>
        public static string ChangeNepMonthNumberToTextEng(int monthSN)
        {
            return monthSN >= 1 && monthSN <= 12 ? EnglishMonthNames[monthSN - 1] : "";
        }

        public static string ChangeMonthSNToMonthName(string monthSN)
        {
            int number;
            return TryParseNumber(monthSN, out number) ? ChangeNepMonthNumberToText(number) : "";
        }

        /// <summary>MonthId (fiscal order, 1 = Shrawan) → Nepali month name.</summary>
        public static string ChangeProperNepMonthNumberToText(int monthId)
        {
            return monthId >= 1 && monthId <= 12 ? ChangeNepMonthNumberToText((monthId + 2) % 12 + 1) : "";
        }

        /// <summary>MonthId (1 = Shrawan) → MonthSN as it stands in BS dates ("04"); "" for another number.</summary>
        public static string ChangeToMonthSN(string monthId)
        {
            int number;
            return TryParseNumber(monthId, out number) && number >= 1 && number <= 12 ? ((number + 2) % 12 + 1).ToString("00", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>MonthSN ("04" or "4", 4 = Shrawan) → MonthId ("1"); "0" for another number.</summary>
        public static string ChangeToMonthId(string monthSN)
        {
            int number;
            return TryParseNumber(monthSN, out number) && number >= 1 && number <= 12 ? ((number + 8) % 12 + 1).ToString(CultureInfo.InvariantCulture) : "0";
        }

        /// <summary>An English day name (DayOfWeek.ToString()) → Nepali day name.</summary>
        public static string ChangeEnglishDayToNepali(string dayName)
        {
            DayOfWeek dayOfWeek;
            return Enum.TryParse(dayName, true, out dayOfWeek) ? NepaliDayNames[(int)dayOfWeek] : dayName;
        }

        /// <summary>True when TimeSpan.Parse reads the text as a time of day (e.g. "09:30").</summary>
        public static bool IsValidTime(string time)
        {
            TimeSpan value;
            return TimeSpan.TryParse(time, out value) && value >= TimeSpan.Zero && value < TimeSpan.FromDays(1);
        }

        /// <summary>Upper-cases the first letter of every word; the other letters stay as typed.</summary>
        public static string UpperCaseWords(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (i == 0 || char.IsWhiteSpace(chars[i - 1]))
                {
                    chars[i] = char.ToUpper(chars[i]);
                }
            }
            return new string(chars);
        }

        /// <summary>Upper-cases the first letter of the text (a sentence).</summary>
        public static string UpperCaseFirstWord(string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>A photo made to fit 400 × 400 pixels, as JPEG bytes for an image column.</summary>
        public static byte[] ResizeImage(Image image)
        {
            using (Bitmap bitmap = Resize(image, 400, 400))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the upload tempFileName from /Resources/TempFiles, makes it fit width × height
        /// (0 = follow the other side) and saves it as JPEG at targetPath.
        /// </summary>
        public static void ResizeAndSaveImage(string tempFileName, string targetPath, int width, int height)
        {
            string tempPath = HostingEnvironment.MapPath("~/Resources/TempFiles/" + tempFileName)
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "TempFiles", tempFileName);
            using (Image image = Image.FromFile(tempPath))
            using (Bitmap bitmap = Resize(image, width, height))
            {
                bitmap.Save(targetPath, ImageFormat.Jpeg);
            }
        }

        /// <summary>Scales to fit the box, keeping the aspect; never enlarges.</summary>
        private static Bitmap Resize(Image image, int width, int height)
        {
            double scale = Math.Min(width > 0 ? (double)width / image.Width : 1, height > 0 ? (double)height / image.Height : 1);
            scale = Math.Min(scale, 1);
            int newWidth = Math.Max(1, (int)Math.Round(image.Width * scale));
            int newHeight = Math.Max(1, (int)Math.Round(image.Height * scale));
            Bitmap bitmap = new Bitmap(newWidth, newHeight);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);
            }
            return bitmap;
        }
    }
}
