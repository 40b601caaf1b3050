/*
 * Builds requests for news: the top news, a single alert, traffic news overall or for one line,
 * and two further feeds. Each method puts a path from the constants into a ServiceRequest and
 * returns the task from ServiceClient.GetServiceAsync; the top news can also be asked for by POST
 * with favourite lines in a JSON body. Most methods take a cancellation token that is checked
 * once, before the request is handed over, and give null when it is already cancelled. The shared
 * instance comes from GetService.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Service;
using Newtonsoft.Json;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider news
    /// </summary>
    public class WsNewsProvider
    {

        private static WsNewsProvider _Instance = new WsNewsProvider ();

        public static WsNewsProvider GetService ()
        {
            return _Instance;
        }

        #region Costanti

        private const string ActionGetNewsHome = "/v1/{language}/news/top";
        private const string ActionGetNewsAlert = "/v1/{language}/alert/{id}";
        private const string ActionGetNewsInfoTraffico = "/v1/{language}/news/infotraffico";
        private const string ActionGetNewsInfoTrafficoByLine = "/v1/{language}/news/infotraffico/linea-{line_id}";
        private const string ActionGetNewsLorradex = "/v1/{language}/news/atminforma";
        private const string ActionGetNewsTwitter = "/v1/{language}/news/twitter";

        #endregion

        #region GET

        public Task<ServiceResponse> GetAsyncNewsHomeJson(string favLines, CancellationToken cancellationToken)
        {
            // The favourite lines string is sent as the JSON body {"favlines": ...}; a null
            // favLines is written as JSON null, not left out.
            var data = new { favlines = favLines };

            var jsonString = JsonConvert.SerializeObject(data);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsHome,
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            // Gives null rather than a task when cancellation was requested before the call, so an
            // await on the result must be guarded; the token is not handed to ServiceClient, so
            // cancelling later does not stop the request.
            if (!cancellationToken.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        /// <summary>
        /// Same path as the POST overload, but sets no method and no body, so the request keeps the
        /// ServiceRequest defaults.
        /// </summary>
        public Task<ServiceResponse> GetAsyncNewsHomeJson(CancellationToken cancellationToken)
        {

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsHome
            };

            if (!cancellationToken.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        public Task<ServiceResponse> GetAsyncNewsAlertJson(string id, CancellationToken cancellationToken)
        {
            // The id fills {id} directly; unlike the feed methods below, a null or empty id gets
            // no special handling.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsAlert.Replace("{id}", id)
            };

            if (!cancellationToken.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        public Task<ServiceResponse> GetAsyncNewsInfoTrafficoJson(string id, CancellationToken cancellationToken)
        {
            // A null or empty id asks for the whole feed; any other id is appended as a segment,
            // so "42" gives "/v1/{language}/news/infotraffico/42". GetAsyncNewsLorradexInformaJson
            // and GetAsyncNewsTwitterJson build their paths the same way.
            var uri = string.IsNullOrEmpty(id) ? string.Empty : string.Format("/{0}",id);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsInfoTraffico + uri
            };

            if (!cancellationToken.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        /// <summary>
        /// Takes no token, so unlike the methods around it this one never returns null.
        /// </summary>
        public Task<ServiceResponse> GetAsyncNewsInfoTrafficoByIdLineJson(string id_line)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsInfoTrafficoByLine.Replace("{line_id}", id_line)
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetAsyncNewsLorradexInformaJson(string id, CancellationToken cancellationToken)
        {
            var uri = string.IsNullOrEmpty(id) ? string.Empty : string.Format("/{0}", id);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsLorradex + uri
            };

            if (!cancellationToken.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        public Task<ServiceResponse> GetAsyncNewsTwitterJson(string id, CancellationToken cancellationToken)
        {
            var uri = string.IsNullOrEmpty(id) ? string.Empty : string.Format("/{0}", id);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetNewsTwitter + uri
            };

            if (!cancellationToken.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        #endregion
    }
}
