/*
 * Asks the update endpoint for changes since a given time, using one shared instance that fills
 * {ts} and calls ServiceClient.
 */
using System;

namespace LORRADEX.Core
{
    public class WsUpdateDBProvider
    {
        private const string ActionGetUpdate = "/v4/{language}/update/{ts}";

        private static WsUpdateDBProvider _Instance = new WsUpdateDBProvider();

        public static WsUpdateDBProvider GetService()
        {
            return _Instance;
        }

        public System.Threading.Tasks.Task<BusinessLayer.Service.ServiceResponse> GetUpdateStatusJsonAsync(DateTime DateMinUpdate)
        {
            // The stamp has twelve digits, from year down to minute, so seconds and anything
            // smaller are dropped.
            var request = new BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetUpdate.Replace("{ts}", DateMinUpdate.ToString("yyyyMMddHHmm"))
            };

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }
    }
}
