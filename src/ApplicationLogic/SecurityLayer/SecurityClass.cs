using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace IxtaBex.ApplicationLogic.SecurityLayer
{
    public class SecurityClass
    {
        public static class RandomPassword
        {
            // Define default min and max password lengths.
            private static int DEFAULT_MIN_PASSWORD_LENGTH = 8;
            private static int DEFAULT_MAX_PASSWORD_LENGTH = 10;

            // Define supported password characters divided into groups.
            // You can add (or remove) characters to (from) these groups.
            private static string PASSWORD_CHARS_LCASE = "abcdefgijkmnopqrstwxyz";
            private static string PASSWORD_CHARS_UCASE = "ABCDEFGHJKLMNPQRSTWXYZ";
            private static string PASSWORD_CHARS_NUMERIC = "23456789";
            private static string PASSWORD_CHARS_SPECIAL = "*$-+?_&=!%{}/";

            /// <summary>
            /// Generates a random password.
            /// </summary>
            /// <returns>
            /// Randomly generated password.
            /// </returns>
            /// <remarks>
            /// The length of the generated password will be determined at
            /// random. It will be no shorter than the minimum default and
            /// no longer than maximum default.
            /// </remarks>
            public static string Generate()
            {
                // With the defaults, the length is drawn from 8 to 10 inclusive.
                return Generate(DEFAULT_MIN_PASSWORD_LENGTH,
                                DEFAULT_MAX_PASSWORD_LENGTH);
            }

            /// <summary>
            /// Generates a random password of the exact length.
            /// </summary>
            /// <param name="length">
            /// Exact password length.
            /// </param>
            /// <returns>
            /// Randomly generated password.
            /// </returns>
            public static string Generate(int length)
            {
                // Equal bounds skip the random length draw and give exactly this many characters.
                return Generate(length, length);
            }

            /// <summary>
            /// Generates a random password.
            /// </summary>
            /// <param name="minLength">
            /// Minimum password length.
            /// </param>
            /// <param name="maxLength">
            /// Maximum password length.
            /// </param>
            /// <returns>
            /// Randomly generated password.
            /// </returns>
            /// <remarks>
            /// The length of the generated password will be determined at
            /// random and it will fall with the range determined by the
            /// function parameters.
            /// </remarks>
            public static string Generate(int minLength, int maxLength)
            {
                // Make sure that input parameters are valid.
                if (minLength <= 0 || maxLength <= 0 || minLength > maxLength)
                    return null;

                // Create a local array containing supported password characters
                // grouped by types. You can remove character groups from this
                // array, but doing so will weaken the password strength.
                char[][] charGroups = new char[][] 
            {
                PASSWORD_CHARS_LCASE.ToCharArray(),
                PASSWORD_CHARS_UCASE.ToCharArray(),
                PASSWORD_CHARS_NUMERIC.ToCharArray(),
                PASSWORD_CHARS_SPECIAL.ToCharArray()
            };

                // Use this array to track the number of unused characters in each
                // character group.
                int[] charsLeftInGroup = new int[charGroups.Length];

                // Initially, all characters in each group are not used.
                for (int i = 0; i < charsLeftInGroup.Length; i++)
                    charsLeftInGroup[i] = charGroups[i].Length;

                // Use this array to track (iterate through) unused character groups.
                int[] leftGroupsOrder = new int[charGroups.Length];

                // Initially, all character groups are not used.
                for (int i = 0; i < leftGroupsOrder.Length; i++)
                    leftGroupsOrder[i] = i;

                // All random numbers come from a cryptographic random number generator.
                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

                // This array will hold password characters.
                char[] password = null;

                // Allocate appropriate memory for the password.
                if (minLength < maxLength)
                    password = new char[NextRandom(rng, minLength, maxLength + 1)];
                else
                    password = new char[minLength];

                // Index of the next character to be added to password.
                int nextCharIdx;

                // Index of the next character group to be processed.
                int nextGroupIdx;

                // Index which will be used to track not processed character groups.
                int nextLeftGroupsOrderIdx;

                // Index of the last non-processed character in a group.
                int lastCharIdx;

                // Index of the last non-processed group.
                int lastLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;

                // Generate password characters one at a time.
                for (int i = 0; i < password.Length; i++)
                {
                    // If only one character group remained unprocessed, process it;
                    // otherwise, pick a random character group from the unprocessed
                    // group list. To allow a special character to appear in the
                    // first position, increment the second parameter of the Next
                    // function call by one, i.e. lastLeftGroupsOrderIdx + 1.
                    if (lastLeftGroupsOrderIdx == 0)
                        nextLeftGroupsOrderIdx = 0;
                    else
                        nextLeftGroupsOrderIdx = NextRandom(rng, 0,
                                                         lastLeftGroupsOrderIdx);

                    // Get the actual index of the character group, from which we will
                    // pick the next character.
                    nextGroupIdx = leftGroupsOrder[nextLeftGroupsOrderIdx];

                    // Get the index of the last unprocessed characters in this group.
                    lastCharIdx = charsLeftInGroup[nextGroupIdx] - 1;

                    // If only one unprocessed character is left, pick it; otherwise,
                    // get a random character from the unused character list.
                    if (lastCharIdx == 0)
                        nextCharIdx = 0;
                    else
                        nextCharIdx = NextRandom(rng, 0, lastCharIdx + 1);

                    // Add this character to the password.
                    password[i] = charGroups[nextGroupIdx][nextCharIdx];

                    // If we processed the last character in this group, start over.
                    if (lastCharIdx == 0)
                        charsLeftInGroup[nextGroupIdx] =
                                                  charGroups[nextGroupIdx].Length;
                    // There are more unprocessed characters left.
                    else
                    {
                        // Swap processed character with the last unprocessed character
                        // so that we don't pick it until we process all characters in
                        // this group.
                        if (lastCharIdx != nextCharIdx)
                        {
                            // ToCharArray returned a fresh array, so this swap reorders only the
                            // local copy. The static strings stay unchanged between calls.
                            char temp = charGroups[nextGroupIdx][lastCharIdx];
                            charGroups[nextGroupIdx][lastCharIdx] =
                                        charGroups[nextGroupIdx][nextCharIdx];
                            charGroups[nextGroupIdx][nextCharIdx] = temp;
                        }
                        // Decrement the number of unprocessed characters in
                        // this group.
                        charsLeftInGroup[nextGroupIdx]--;
                    }

                    // If we processed the last group, start all over.
                    if (lastLeftGroupsOrderIdx == 0)
                        lastLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;
                    // There are more unprocessed groups left.
                    else
                    {
                        // Swap processed group with the last unprocessed group
                        // so that we don't pick it until we process all groups.
                        if (lastLeftGroupsOrderIdx != nextLeftGroupsOrderIdx)
                        {
                            // Used groups are swapped behind lastLeftGroupsOrderIdx, so each run
                            // of four characters holds exactly one character from each group. The
                            // default 8 to 10 length therefore gives at least two of each kind.
                            int temp = leftGroupsOrder[lastLeftGroupsOrderIdx];
                            leftGroupsOrder[lastLeftGroupsOrderIdx] =
                                        leftGroupsOrder[nextLeftGroupsOrderIdx];
                            leftGroupsOrder[nextLeftGroupsOrderIdx] = temp;
                        }
                        // Decrement the number of unprocessed groups.
                        lastLeftGroupsOrderIdx--;
                    }
                }

                // Convert password characters into a string and return the result.
                return new string(password);
            }

            // Returns a random number from minValue (inclusive) to maxValue (exclusive).
            private static int NextRandom(RNGCryptoServiceProvider rng, int minValue, int maxValue)
            {
                // An empty or inverted range returns minValue without drawing any bytes.
                if (maxValue <= minValue)
                    return minValue;

                byte[] randomBytes = new byte[4];
                rng.GetBytes(randomBytes);
                uint value = BitConverter.ToUInt32(randomBytes, 0);
                // The result always lies in [minValue, maxValue). For example, Generate(8, 10)
                // calls NextRandom(rng, 8, 11), and value % 3 maps that to a length of 8, 9 or 10.
                return minValue + (int)(value % (uint)(maxValue - minValue));
            }
        }

        /// <summary>
        /// Hashes the UTF-16LE bytes of str, two bytes per char, and returns 32 uppercase hex
        /// characters. A null str throws.
        /// </summary>
        public static string GetMd5Sum(string str)
        {
            // First we need to convert the string into bytes, which
            // means using a text encoder.
            Encoder enc = Encoding.Unicode.GetEncoder();

            // Create a buffer large enough to hold the string
            byte[] unicodeText = new byte[str.Length * 2];
            // The buffer is exactly Length * 2 bytes because each UTF-16 code unit takes two
            // bytes. Surrogate pairs already count as two chars in Length.
            enc.GetBytes(str.ToCharArray(), 0, str.Length, unicodeText, 0, true);

            // Now that we have a byte array we can ask the CSP to hash it
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(unicodeText);

            // Build the final string by converting each byte
            // into hex and appending it to a StringBuilder
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                // "X2" gives two uppercase digits per byte. For example, 0x0A becomes "0A", so 16
                // bytes make 32 characters.
                sb.Append(result[i].ToString("X2"));
            }

            // And return it
            return sb.ToString();
        }

        /// <summary>
        /// The parts are joined as given, with no padding. "1/5/2067" and "01/05/2067" therefore
        /// hash to different passwords.
        /// </summary>
        public static string CreatePasswordFromDOBNep(string month, string date, string year)
        {
            //Sample format is- 11/27/2067 
            string dateString = string.Format("{0}/{1}/{2}", month, date, year);

            string password = GetMd5Sum(dateString);
            return password;
        }

        public static bool UpdatePassword(string userName, string generatedPassword)
        {
            string result = string.Empty;
            // Changing the password also marks the user as offline.
            string query = @"UPDATE Users Set Password=@Password, IsOnline=0 WHERE UserName=@UserName;";

            // Only the MD5 hex of the generated password is stored. IsUserVerified hashes its
            // input the same way before comparing.
            string enryptedPassword = GetMd5Sum(generatedPassword);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@UserName", userName);
                cmd.Parameters.AddWithValue("@Password", enryptedPassword);
                result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                // Only the exact string "1" counts as success. Any other returned text is passed
                // to the error message and gives false.
                if (result == "1")
                {
                    return true;
                }
                else
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                    return false;
                }

            }
        }

        public static void UpdateUserOnlineTimeStatus(string userId, int status)
        {
            // Both statements run in one batch. The caller's LastActivity is refreshed first, so
            // the second statement cannot clear the caller's own row in the same call. The second
            // statement marks as offline every user whose LastActivity is more than 10 minute
            // boundaries old.
            string selectQuery = @"UPDATE Users SET IsOnline=@IsOnline, LastActivity=GETDATE() 
                                WHERE UserId=@UserId;
                            UPDATE Users SET IsOnline=0 WHERE DATEDIFF(minute, LastActivity, GETDATE()) > 10;";
            using (SqlCommand cmdUpdateUserOnlineStatus = new SqlCommand(selectQuery))
            {
                cmdUpdateUserOnlineStatus.Parameters.AddWithValue("@IsOnline", status);
                cmdUpdateUserOnlineStatus.Parameters.AddWithValue("@UserId", userId);

                try
                {
                    // The returned text is ignored, so only a thrown SqlException is reported.
                    DatabaseOperationClass.ExecuteNonQuery(cmdUpdateUserOnlineStatus);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message);
                }
            }
        }

        public static bool IsUserStatusOnline(string userId)
        {
            bool isOnline;
            string selectQuery = @"SELECT IsOnline FROM Users WHERE UserId=@UserId;";
            SqlCommand cmdUpdateUserOnlineStatus = new SqlCommand(selectQuery);
            try
            {
                cmdUpdateUserOnlineStatus.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    // When the scalar is null, Convert.ToBoolean returns false.
                    isOnline = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmdUpdateUserOnlineStatus));
                    return isOnline;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message);
                    // A database error reports the user as online.
                    return true;
                }
            }
            finally
            {
                cmdUpdateUserOnlineStatus.Dispose();
            }
        }

        public static bool IsUserVerified(string userId, string password)
        {
            string sql = @"SELECT * FROM Users WHERE UserId=@UserId;";

            // This check runs before hashing because GetMd5Sum reads str.Length and cannot take
            // null.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(password))
            {
                return false;
            }
            string tempPassword = GetMd5Sum(password);
            SqlCommand cmd = new SqlCommand(sql);
            try
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // Only the first row returned for this UserId is used.
                    if (dt.Rows.Count > 0)
                    {
                        password = dt.Rows[0]["Password"].ToString();
                    }
                    // Stored passwords are compared as the uppercase hex text from GetMd5Sum using
                    // ordinal, case-sensitive string equality. A stored lowercase hash would never
                    // match.
                    if (password != tempPassword)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            finally
            {
                cmd.Dispose();
            }
        }
    }
}
