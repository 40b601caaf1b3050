/*
 * Builds geocoder and journey requests through one shared instance. Each method creates a
 * ServiceRequest on one of the fixed versioned paths. It then either fills a placeholder in that
 * path or adds named parameters, and hands the request to ServiceClient. The two methods that do
 * not return a Task use the blocking GetService; the rest return the task from GetServiceAsync. No
 * state is kept between calls apart from the shared instance.
 */
using System;

namespace LORRADEX.CoreShared.ServiceLayer
{
    public class WsGeocoderProvider
    {
        /// <summary>
        /// {language} in these paths is never replaced in this class; only {id} in the lat/lon path
        /// is filled.
        /// </summary>
        protected const string ActionGetSearch = "/v1/{language}/geocoder/search";
        protected const string ActionGetGiromilano = "/v2/{language}/geocoder/giromilano";
        protected const string ActionGetReverse = "/v1/{language}/geocoder/reverse";
        protected const string ActionGetLatLon = "/v1/{language}/geocoder/getlatlon/{id}";
        protected const string ActionGetPercorso = "/v3/{language}/journey/index";

        static WsGeocoderProvider _Instance = new WsGeocoderProvider();

        public static WsGeocoderProvider GetService()
        {
            return _Instance;
        }

        /// <summary>
        /// Blocking form of GetAsyncGeoSearchJson: the same three parameters go on the unchanged
        /// search path, with address added first.
        /// </summary>
        public Core.BusinessLayer.Service.ServiceResponse GetGeoSearchJson(string place, string address, string civicAddress)
        {
            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetSearch
            };

            request.AddParameter("address", address);
            request.AddParameter("place", place);
            request.AddParameter("civicAddress", civicAddress);

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetService(request);
        }

        /// <summary>
        /// The POI id is spliced into the path rather than sent as a parameter, so an id of 42
        /// gives /v1/{language}/geocoder/getlatlon/42.
        /// </summary>
        public Core.BusinessLayer.Service.ServiceResponse GetlatlonPoiJson(string idPoi)
        {
            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetLatLon.Replace("{id}", idPoi)
            };
            return LORRADEX.Core.ServiceLayer.ServiceClient.GetService(request);
        }

        public System.Threading.Tasks.Task<Core.BusinessLayer.Service.ServiceResponse> GetAsyncGeoSearchJson(string place, string address, string civicAddress)
        {
            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetSearch
            };

            request.AddParameter("address", address);
            request.AddParameter("place", place);
            request.AddParameter("civicAddress", civicAddress);

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }

        /// <summary>
        /// Trailing whitespace is trimmed from the term, so "via " and "via" send the same request;
        /// a null term throws at TrimEnd before anything is sent.
        /// </summary>
        public System.Threading.Tasks.Task<Core.BusinessLayer.Service.ServiceResponse> GetAsyncGeoGiromilanoJson(string searchterm)
        {
            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetGiromilano
            };

            request.AddParameter("searchterm", searchterm.TrimEnd());

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }

        public System.Threading.Tasks.Task<Core.BusinessLayer.Service.ServiceResponse> GetAsyncGeoGiromilanoJson(string searchterm, System.Threading.CancellationToken token)
        {
            // A cancelled token throws OperationCanceledException here, synchronously, before any
            // request is built; otherwise the token also goes to ServiceClient.
            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetGiromilano
            };

            request.AddParameter("searchterm", searchterm.TrimEnd());

            // The true flag and the token are passed on as given, whereas the overload without a
            // token calls the one-argument form.
            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request, true, token);
        }

        /// <summary>
        /// Async twin of GetlatlonPoiJson, building the same path.
        /// </summary>
        public System.Threading.Tasks.Task<Core.BusinessLayer.Service.ServiceResponse> GetAsynclatlonPoiJson(string idPoi)
        {
            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetLatLon.Replace("{id}", idPoi)
            };
            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }

        /// <summary>
        /// Copies nine fields of the journey request into parameters; the entity's Date property is
        /// sent under the name datetime.
        /// </summary>
        public System.Threading.Tasks.Task<Core.BusinessLayer.Service.ServiceResponse> GetAsyncPercorsoJson(BL.Entity.RequestPercorso requestPercorso)
        {
            var request = new Core.BusinessLayer.Service.ServiceRequest
            {
                UriAction = ActionGetPercorso
            };
            request.AddParameter("latEnd", requestPercorso.latEnd);
            request.AddParameter("latStart", requestPercorso.latStart);
            request.AddParameter("lonEnd", requestPercorso.lonEnd);
            request.AddParameter("lonStart", requestPercorso.lonStart);
            request.AddParameter("option", requestPercorso.option);
            request.AddParameter("startDescr", requestPercorso.startDescr);
            request.AddParameter("transportMean", requestPercorso.transportMean);
            request.AddParameter("endDescr", requestPercorso.endDescr);
            request.AddParameter("datetime", requestPercorso.Date);

            return LORRADEX.Core.ServiceLayer.ServiceClient.GetServiceAsync(request);
        }

    }
}
