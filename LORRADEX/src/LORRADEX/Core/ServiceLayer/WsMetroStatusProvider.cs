/*
 * Builds the single request for metro status and returns the task from
 * ServiceClient.GetServiceAsync unawaited; callers share one instance through GetService.
 */
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Service;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider metro states
    /// </summary>
    public class WsMetroStatusProvider
    {

        private static WsMetroStatusProvider _Instance = new WsMetroStatusProvider ();

        public static WsMetroStatusProvider GetService ()
        {
            return _Instance;
        }

        #region Costanti

        /// <summary>
        /// Ws Action Get Metro status
        /// </summary>
        private const string ActionGetStatusMetro = "/v3/{language}/status";


        #endregion

        #region GET

        /// <summary>
        /// Sends the fixed status path with no parameters or body, so every call asks for the same
        /// resource.
        /// </summary>
        public Task<ServiceResponse> GetAsyncStatusMetroJson()
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetStatusMetro
            };

            return ServiceClient.GetServiceAsync(req);
        }

        #endregion
    }
}
