/*
 * Plain mutable holder for a string status code, a string message and a float balance, each behind
 * a get/set property without checks.
 */
using System.Web;

namespace IxtaBex.ApplicationLogic.Utility
{
    public class SMSLabResponse
    {
        string strStatusCode;
        string strStatusMessage;
        /// <summary>
        /// A float keeps about seven significant digits, so balances with more digits get rounded.
        /// </summary>
        float flSMSBalance;

        public string StatusCode
        {
            get { return strStatusCode; }
            set { strStatusCode = value; }
        }
        public string StatusMessage
        {
            get { return strStatusMessage; }
            set { strStatusMessage = value; }
        }
        public float SMSBalance
        {
            get { return flSMSBalance; }
            set { flSMSBalance = value; }
        }
    }
}
