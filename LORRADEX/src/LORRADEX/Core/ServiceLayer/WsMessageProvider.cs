/*
 * Builds requests for alert messages, either the general list or the alerts of one line, and
 * passes them to ServiceClient through the one shared instance from GetService. The alerts of a
 * line are offered two ways on the same path: a direct call through ServiceClient.GetService and a
 * task through GetServiceAsync.
 */
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Service;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider Message
    /// </summary>
    public class WsMessageProvider
    {
        private static WsMessageProvider _Instance = new WsMessageProvider ();

        public static WsMessageProvider GetService ()
        {
            return _Instance;
        }

        #region Costanti

        private const string ActionGetAlertHome = "/v2/{language}/alert/";
        private const string ActionGetAlertLinea = "/v1/{language}/news/alert/linea-{line_id}";

        #endregion

        #region GET

        /// <summary>
        /// Returns the response itself rather than a task; GetAsyncMessageLineaJson builds the
        /// identical request for callers that await.
        /// </summary>
        public ServiceResponse GetMessageLineaJson(string line_id)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetAlertLinea.Replace("{line_id}", line_id)
            };

            return ServiceClient.GetService(req);
        }

        public Task<ServiceResponse> GetAsyncMessageJson(CancellationToken token)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetAlertHome
            };

            // When the token is already cancelled this returns null instead of a task, so callers
            // must check for null before awaiting; the token is not passed on, so a later
            // cancellation does not stop the request.
            if (token.IsCancellationRequested)
                return null;

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetAsyncMessageLineaJson(string line_id)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetAlertLinea.Replace("{line_id}", line_id)
            };

            return ServiceClient.GetServiceAsync(req);
        }
        #endregion
    }
}
