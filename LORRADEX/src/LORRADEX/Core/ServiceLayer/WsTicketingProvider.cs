/*
 * Builds requests for ticketing: ticket validation, a shopping cart address, the wallet and its
 * history. Validation posts its four values as a JSON body, while the other three are bodiless
 * requests to fixed paths. Every method returns the task from ServiceClient.GetServiceAsync, and
 * the shared instance comes from GetService.
 */
using System.Net.Http;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.CoreShared;
using Newtonsoft.Json;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Provider ticketing
    /// </summary>
    public class WsTicketingProvider
    {
        private static WsTicketingProvider _Instance = new WsTicketingProvider ();

        public static WsTicketingProvider GetService ()
        {
            return _Instance;
        }

        #region Costanti

        private const string ActionGetwallet = "/v3/{language}/ticketing/wallet";
        private const string ActionGetwalletHistory = "/v3/{language}/ticketing/walletHistory";
        private const string ActionGetShoppingCartUrl = "/v4/{language}/ticketing/key";
        private const string ActionGetValidateTicket = "/v3/{language}/ticketing/validateticket";

        #endregion

        #region GET

        public Task<ServiceResponse> GetValidateTicketAsyncJson(string MobileTicketId, string ValidationGuid, string AppValidationGuid, string TariffType)
        {
            // The anonymous type's property names become the JSON keys, so the body reads
            // {"MobileTicketId":...,"ValidationGuid":...,"AppValidationGuid":...,"TariffType":...};
            // null arguments are written as JSON null.
            var d = new { MobileTicketId = MobileTicketId, ValidationGuid = ValidationGuid, AppValidationGuid = AppValidationGuid, TariffType = TariffType };

            string data = JsonConvert.SerializeObject(d);

            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetValidateTicket,
                Method = HttpMethod.Post,
                PostVariable = data
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetShoppingCartUrlAsync()
        {
            // A fixed path with no parameters, so every call asks for the same resource.
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetShoppingCartUrl
            };

            return ServiceClient.GetServiceAsync(req);
        }

        /// <summary>
        /// The wallet and history requests carry no id, parameters or body, so they name no user
        /// themselves.
        /// </summary>
        public Task<ServiceResponse> GetTicketingWalletAsyncJson()
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetwallet
            };

            return ServiceClient.GetServiceAsync(req);
        }

        public Task<ServiceResponse> GetTicketingWalletHistoryAsyncJson()
        {
            ServiceRequest req = new ServiceRequest
            {
                UriAction = ActionGetwalletHistory
            };

            return ServiceClient.GetServiceAsync(req);
        }

        #endregion
    }
}
