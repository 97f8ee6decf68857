/*
 * Reports whether the network is reachable by requesting a fixed web address with a ten-second
 * timeout. Any response counts as reachable, while any WebException, including timeouts and HTTP
 * error statuses, yields false.
 */
using System.Net;
namespace IxtaBex.ApplicationLogic.Utility
{
    public class NetworkClass
    {
        public static bool IsInternetAvailable()
        {
            string url = "http://www.normenix.com";
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 10000;  // 10 secs

                using (WebResponse response = request.GetResponse())
                {
                }
            }
            catch (WebException)
            {
                return false;
            }
            return true;
        }
    }
}
