/*
 * Runs the same update query as WsUpdateDBProvider but on the v1 path: the minimum update time
 * fills {ts} and ServiceClient sends the request.
 */
using System;

namespace LORRADEX.Core
{
    public class WsUpdateGiromilanoProvider
    {
        private const string ActionGetUpdate = "/v1/{language}/update/{ts}";

        private static WsUpdateGiromilanoProvider _Instance = new WsUpdateGiromilanoProvider();

        public static WsUpdateGiromilanoProvider GetService()
        {
            return _Instance;
        }

        public System.Threading.Tasks.Task<BusinessLayer.Service.ServiceResponse> GetUpdateStatusJsonAsync(DateTime DateMinUpdate)
        {
            // {language} stays in the URI untouched; only {ts} is replaced, with a twelve-digit
            // year-to-minute stamp.
            var request = new BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetUpdate.Replace("{ts}", DateMinUpdate.ToString("yyyyMMddHHmm"))
            };

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }
    }
}
