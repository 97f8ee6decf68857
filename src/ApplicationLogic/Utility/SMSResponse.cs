/*
 * Plain mutable holder for eight string values, each kept in a private field behind a get/set
 * property that returns it unchanged. Nothing is parsed or validated, so counts and balances stay
 * as text, and converting them or handling null or malformed values falls to the reader.
 */
namespace IxtaBex.ApplicationLogic.Utility
{
    public class SMSResponse
    {
        string strResponse_Code;
        string strBody;
        string strMessage_Id;
        string strMessage_Count;
        string strTotal_Numbers;
        string strBalance_Deducted;
        string strMessage_Type;
        /// <summary>
        /// Stored independently of Balance_Deducted; nothing here keeps the two balance fields
        /// consistent or derives one from the other.
        /// </summary>
        string strCurrent_Balance;

        public string Response_Code
        {
            get { return strResponse_Code; }
            set { strResponse_Code = value; }
        }
        public string Body
        {
            get { return strBody; }
            set { strBody = value; }
        }
        public string Message_Id
        {
            get { return strMessage_Id; }
            set { strMessage_Id = value; }
        }
        public string Message_Count
        {
            get { return strMessage_Count; }
            set { strMessage_Count = value; }
        }
        public string Total_Numbers
        {
            get { return strTotal_Numbers; }
            set { strTotal_Numbers = value; }
        }
        public string Balance_Deducted
        {
            get { return strBalance_Deducted; }
            set { strBalance_Deducted = value; }
        }
        public string Message_Type
        {
            get { return strMessage_Type; }
            set { strMessage_Type = value; }
        }
        public string Current_Balance
        {
            get { return strCurrent_Balance; }
            set { strCurrent_Balance = value; }
        }
    }
}
