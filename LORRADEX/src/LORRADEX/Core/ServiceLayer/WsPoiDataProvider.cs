/*
 * Builds requests for points of interest: the paged list, their types, the status of one point,
 * and the status of many points or of favourite stops sent as JSON bodies by POST. Each method
 * fills a ServiceRequest and returns the task from ServiceClient.GetServiceAsync. The list and
 * type requests also set ModificeSince from the caller's date, which may be null. The constants
 * and instance field are protected, so subclasses can reach them as well as the shared instance
 * from GetService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Service;
using Newtonsoft.Json;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider Data POI
    /// </summary>
    public class WsPoiDataProvider
    {
        protected static WsPoiDataProvider _Instance = new WsPoiDataProvider ();

        public static WsPoiDataProvider GetService ()
        {
            return _Instance;
        }

        #region Costanti

        protected const string ActionGetPoi = "/v2/{language}/poi";
        protected const string ActionGetPoiType = "/v4/{language}/poi/types";
        protected const string ActionGetPoiStatus = "/v2/{language}/poi/status/{id}";
        protected const string ActionGetAroundMeStatus = "/v1/{language}/poi/aroundme/status";
        protected const string ActionGetAroundMeStatusOrdered = "/v1/{language}/poi/aroundme/status/ordered";
        protected const string ActionGetBookmarksStatus = "/v1/{language}/poi/bookmarks/status";

        #endregion

        #region GET

        public Task<ServiceResponse> GetAsyncPoiJson(int page, DateTime? DateMinUpdate)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetPoi.Replace("{page}", page.ToString())
                , ModificeSince = DateMinUpdate
            };
            // The page number travels as a parameter named page, so page 2 adds the value "2".
            req.AddParameter("page", page.ToString());

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetAsyncPoiTypeJson(DateTime? DateMin)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetPoiType
                , ModificeSince = DateMin
            };

            return ServiceClient.GetServiceAsync(req);
        }

        /// <summary>
        /// The id replaces {id}, so "17" gives "/v2/{language}/poi/status/17".
        /// </summary>
        public Task<ServiceResponse> GetAsyncPoiStatusJson(string idPoi)
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetPoiStatus.Replace("{id}", idPoi)
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetAsyncAllPoiStatusJson(List<Poi> idPoi, CancellationToken token, bool ordered = false)
        {
            // Only the id of each Poi goes into the body, in list order, as an ids array; a list
            // of three points gives three values, and a null list makes Select throw before any
            // request is built.
            var ids = idPoi.Select(w => w.id).ToArray();
            var data = new { ids = ids };

            var jsonString = JsonConvert.SerializeObject(data);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ordered ? ActionGetAroundMeStatusOrdered : ActionGetAroundMeStatus,
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            // As in the other token-taking methods, a token already cancelled yields null instead
            // of a task; the token is checked only here and is not passed on.
            if (!token.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        /// <summary>
        /// Status of the favourite stops, given as a comma separated list (e.g. "7574-0,7603-0")
        /// </summary>
        /// <param name="stopsArray"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public Task<ServiceResponse> GetAsyncAllFavouriteStopsStatusJson(string stopsArray, CancellationToken token)
        {
            // The stops string is sent unchanged as one JSON string, {"stops":"7574-0,7603-0"},
            // not split into an array.
            var data = new { stops = stopsArray };

            var jsonString = JsonConvert.SerializeObject(data);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetBookmarksStatus,
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            if (!token.IsCancellationRequested)
                return ServiceClient.GetServiceAsync(req);
            else
                return null;
        }

        #endregion
    }
}
