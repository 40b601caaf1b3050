/*
 * Builds requests for line data: the line types, the route polyline of one line, of one line at a
 * stop, an alternative polyline, and the polylines of several lines at once. Each method puts a
 * path from the constants below into a ServiceRequest and returns the task from
 * ServiceClient.GetServiceAsync without awaiting it. The class keeps no state, so the single
 * instance from GetService is only a handle. None of these methods fills the {language}
 * placeholder, which stays in every path they build.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Service;
using Newtonsoft.Json;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider lines and polylines
    /// </summary>
    public class WsLineeProvider
    {
        /// <summary>
        /// Created once, when the type is first used, and handed back by every GetService call.
        /// </summary>
        private static WsLineeProvider _Instance = new WsLineeProvider ();

        public static WsLineeProvider GetService ()
        {
            return _Instance;
        }

        #region Costanti

        /// <summary>
        /// Ws Action Get line types
        /// </summary>
        private const string ActionGetLineeTipo = "/v1/{language}/line/types";
        private const string ActionGetLineaByIdLineAndStopId = "/v1/{language}/line/{line_source}/{line_id}/{stop_id}/polyline";
        private const string ActionGetLineaPolyline = "/v1/{language}/line/{line_id}/polyline";
        /// <summary>
        /// Same line path as ActionGetLineaPolyline with a different last segment; only
        /// GetAsyncLineaPolylineNonCanonicoJson uses it.
        /// </summary>
        private const string ActionGetLineaPolylineNonCanonico = "/v1/{language}/line/{line_id}/polyline-alt";
        private const string ActionGetMultipleLineePolyline = "/v1/{language}/polyline";



        #endregion

        #region GET

        public Task<ServiceResponse> GetAsyncLineeByTypeJson(string id)
        {

            // A null or empty id leaves the bare types path; any other id is appended as one more
            // segment, so id "3" gives "/v1/{language}/line/types/3".
            string requestUri = ActionGetLineeTipo + (!string.IsNullOrEmpty(id) ? "/" + id : "");
            ServiceRequest req = new ServiceRequest
            {
                UriAction = requestUri
            };

            return ServiceClient.GetServiceAsync(req);
        }


        public Task<ServiceResponse> GetAsyncLineaPolylineJson(string line_id)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetLineaPolyline.Replace("{line_id}", line_id)
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetAsyncMultipleLineePolylineJson(List<Linee> Listlinee)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetMultipleLineePolyline
            };
            // The ids travel as one parameter, joined by commas: lines with ids 12 and 15 give
            // "12,15", an empty list gives an empty value, and a null list makes Select throw
            // before any request is sent.
            req.AddParameter("ids", string.Join(",", Listlinee.Select(w => w.id)));

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetAsyncLineaPolylineByLineIdJson(string line_source, string line_id, string stop_id)
        {
            // Each placeholder is replaced in turn by the matching argument, so "a", "5" and
            // "1234" give "/v1/{language}/line/a/5/1234/polyline".
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetLineaByIdLineAndStopId
                                .Replace("{line_source}", line_source)
                                .Replace("{line_id}", line_id)
                                .Replace("{stop_id}", stop_id)
            };

            return ServiceClient.GetServiceAsync(req);
        }
        public Task<ServiceResponse> GetAsyncLineaPolylineNonCanonicoJson(string line_id)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetLineaPolylineNonCanonico.Replace("{line_id}", line_id)
            };

            return ServiceClient.GetServiceAsync(req);
        }

        #endregion
    }
}
