/*
 * Builds ServiceRequests for the point endpoints (listing, detail, booking slots, bookings and
 * single bookings) and hands each to ServiceClient.GetServiceAsync through one shared instance.
 * Every request sets ConsumerKey to AppPreferences.AccodamiGuid, so its Authentication header uses
 * that value in place of the user's access token. Each method returns the client's task directly,
 * leaving status checks to the caller through the ServiceResponse flags.
 */
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace LORRADEX.Core.ServiceLayer
{
    public class WsLORRADEXPointProvider
    {
        #region LORRADEX Point

        private static WsLORRADEXPointProvider wsLORRADEXPointProvider = new WsLORRADEXPointProvider();

        /// <summary>
        /// These paths keep {language} unreplaced; only the id placeholders are filled in by this
        /// class. The booking-slot and booking paths are each shared by two calls that differ only
        /// in verb and body.
        /// </summary>
        private const string ActionGetPoints = "/v1/{language}/atmpoint";
        private const string ActionGetPointDetail = "/v1/{language}/atmpoint/{idLorradexPoint}";
        private const string ActionBookingSlot = "/v1/{language}/atmpoint/{idLorradexPoint}/service/{serviceId}/booking";
        private const string ActionGetTickets = "/v1/{language}/atmpoint/userbookings";
        private const string ActionGetTicket = "/v1/{language}/atmpoint/booking/{ticketId}";
        private const string ActionDeleteTicket = "/v1/{language}/atmpoint/booking/{ticketId}";


        public static WsLORRADEXPointProvider GetService()
        {
            return wsLORRADEXPointProvider;
        }

        /// <summary>
        /// No Method is set here or in the other read calls, so the verb is whatever ServiceRequest
        /// defaults to.
        /// </summary>
        public Task<ServiceResponse> GetLORRADEXPointAsync()
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetPoints,
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetLORRADEXPointDetailAsync(string idLorradexPoint)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetPointDetail.Replace("{idLorradexPoint}", idLorradexPoint),
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetBookingSlotAsync(string idLorradexPoint, string serviceId)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionBookingSlot.Replace("{idLorradexPoint}", idLorradexPoint).Replace("{serviceId}", serviceId),
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> PostBookingAsync(string idLorradexPoint, string serviceId, BookRequest bookRequest)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionBookingSlot.Replace("{idLorradexPoint}", idLorradexPoint).Replace("{serviceId}", serviceId),
                Method = HttpMethod.Post,
                PostVariable = JsonConvert.SerializeObject(bookRequest),
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetTicketsAsync()
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetTickets,
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetTicketAsync(string ticketId)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetTicket.Replace("{ticketId}", ticketId),
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> DeleteTicketAsync(string ticketId)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionDeleteTicket.Replace("{ticketId}", ticketId),
                Method = HttpMethod.Delete,
                ConsumerKey = AppPreferences.AccodamiGuid
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        #endregion

    }
}
