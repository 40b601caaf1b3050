/*
 * Builds requests for the on-demand bus reservation service: service status, user authentication
 * and logout, inserting, deleting and reading reservations, the lines served and service times.
 * All paths are built on BaseRDQUrl. The calls that act for a user read
 * AppPreferences.RadiobusToken at the moment they run and send it either in a JSON body or, for
 * service times, as a path segment. Every method returns the task from
 * ServiceClient.GetServiceAsync, and the shared instance is reached through GetProvider rather
 * than GetService.
 */
using System.Net.Http;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider on-demand bus reservations
    /// </summary>
    public class WsRDQProvider
    {

        /// <summary>
        /// Protected, so subclasses can see it; GetProvider hands back this one instance.
        /// </summary>
        protected static WsRDQProvider wsRDQProvider = new WsRDQProvider ();

        public static WsRDQProvider GetProvider ()
        {
            return wsRDQProvider;
        }

        #region Costanti

        /// <summary>
        /// Every action path below is this base plus a suffix, so changing it moves all of them
        /// together.
        /// </summary>
        protected const string BaseRDQUrl = "/v1/{language}/rdq";

        protected const string ActionService = BaseRDQUrl + "/status";
        protected const string ActionAuthUser = BaseRDQUrl + "/authuser";
        protected const string ActionLogoutUser = BaseRDQUrl + "/logoutuser";
        protected const string ActionInsertReservation = BaseRDQUrl + "/reservation";
        /// <summary>
        /// Same path as ActionInsertReservation; the two requests differ only by HTTP method, POST
        /// for insert and DELETE for removal.
        /// </summary>
        protected const string ActionDeleteReservation = BaseRDQUrl + "/reservation";
        protected const string ActionGetReservation = BaseRDQUrl + "/reservation/{tripid}";
        protected const string ActionGetReservations = BaseRDQUrl + "/reservations";
        protected const string ActionGetLines = BaseRDQUrl + "/lines";
        protected const string ActionGetServiceTime = BaseRDQUrl + "/servicetime/{serviceid}/{token}";

        #endregion

        #region GET & POST

        public Task<ServiceResponse> IsServiceActiveAsync()
        {
            // No body, parameters or token, so the answer cannot depend on who asks.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionService,
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> AuthUserAsync()
        {
            // Carries no body, parameters or token of its own, unlike the user calls that follow.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionAuthUser,
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> LogoutUserAsync()
        {
            // The token is read from preferences when the call runs, and the body becomes
            // {"token": ...}.
            var data = new { token = LORRADEX.CoreShared.Utils.AppPreferences.RadiobusToken };

            var jsonString = JsonConvert.SerializeObject(data);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionLogoutUser,
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> InsertReservationAsync(ReservationData reservationData)
        {
            // The reservation object is nested whole under reservationData beside the token, so
            // its JSON shape follows ReservationData's own properties.
            var data = new { token = LORRADEX.CoreShared.Utils.AppPreferences.RadiobusToken, reservationData = reservationData };
            var jsonString = JsonConvert.SerializeObject(data);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionInsertReservation,
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> DeleteReservationAsync(int tripID)
        {
            var data = new { token = LORRADEX.CoreShared.Utils.AppPreferences.RadiobusToken, tripID = tripID };
            string jsonString = JsonConvert.SerializeObject(data);


            // DELETE carries a JSON body holding the token and the numeric trip id, for example
            // {"token":...,"tripID":12}.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionDeleteReservation,
                Method = HttpMethod.Delete,
                PostVariable = jsonString
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetReservationAsync(string tripID)
        {
            var data = new { token = LORRADEX.CoreShared.Utils.AppPreferences.RadiobusToken };
            var jsonString = JsonConvert.SerializeObject(data);


            // Reading one reservation uses POST with the token in the body, while the trip id
            // fills the path, so "55" gives "/v1/{language}/rdq/reservation/55".
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetReservation.Replace("{tripid}", tripID),
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetReservationsAsync()
        {
            var data = new { token = LORRADEX.CoreShared.Utils.AppPreferences.RadiobusToken };
            var jsonString = JsonConvert.SerializeObject(data);

            // Same token-only body as LogoutUserAsync, sent to the reservations path.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetReservations,
                Method = HttpMethod.Post,
                PostVariable = jsonString
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetLinesAsync()
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetLines,
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetServiceTimeAsync(int serviceid)
        {
            // Here the token goes into the path rather than a body, so service 3 gives
            // ".../servicetime/3/" followed by the token; a null token removes the placeholder and
            // leaves the path ending in a slash.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetServiceTime.Replace("{serviceid}", serviceid.ToString()).Replace("{token}", LORRADEX.CoreShared.Utils.AppPreferences.RadiobusToken),
            };

            return ServiceClient.GetServiceAsync(req);
        }

        #endregion
    }
}
