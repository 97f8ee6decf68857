/*
 * Exposes three web methods that return autocomplete suggestions for customer codes, customer
 * names and categorization names. Each returns null for null or empty input and otherwise passes
 * the typed text to the matching DataExtractionClass lookup.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.SecurityLayer;
using System.Web.Services.Protocols;
using System.Web.Script.Serialization;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using System.Web.Script.Services;


namespace IxtaBex.ApplicationLogic.WebServices
{
    /// <summary>
    /// ScriptService makes these methods callable from client script with JSON requests and
    /// replies.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [ScriptService]
    public class AutoCompleteWebServices : System.Web.Services.WebService
    {
        [WebMethod]
        public List<string> GetAutoCompleteDataForCustomerCode(string customerCode)
        {
            // Null or empty input returns null without a database lookup; the other two methods
            // follow the same rule.
            if (string.IsNullOrEmpty(customerCode))
            {
                return null;
            }

            return DataExtractionClass.GetAutoCompleteCustomerCode(customerCode);
        }

        [WebMethod]
        public List<string> GetAutoCompleteDataForCustomerName(string customerName)
        {
            if (string.IsNullOrEmpty(customerName))
            {
                return null;
            }

            return DataExtractionClass.GetAutoCompleteCustomerName(customerName);
        }

        [WebMethod]
        public List<string> GetAutoCompleteDataForCategorizationName(string categorizationName)
        {
            if (string.IsNullOrEmpty(categorizationName))
            {
                return null;
            }

            return DataExtractionClass.GetAutoCompleteCategorizationName(categorizationName);
        }
    }
}
