/*
 * Requests banners for a timestamp by filling {ts} in a fixed path and sending the request through
 * ServiceClient, using one shared instance.
 */
using System;

namespace LORRADEX.Core
{
    public class WsBannersProvider
    {
        private const string ActionGetUpdate = "/v1/{language}/banners/{ts}";

        private static WsBannersProvider _Instance = new WsBannersProvider();

        public static WsBannersProvider GetService()
        {
            return _Instance;
        }

        public System.Threading.Tasks.Task<BusinessLayer.Service.ServiceResponse> GetAsyncBannersJson(string Ts, System.Threading.CancellationToken token)
        {
            var request = new BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetUpdate.Replace("{ts}", Ts)
            };

            // A token that is already cancelled yields null instead of a task, so callers must
            // check for null before awaiting.
            if (token.IsCancellationRequested)
                return null;

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }
    }
}
