/*
 * Builds ServiceRequests for travel-card operations: reading, adding and removing the card,
 * fetching a recharge key and a card photo, and calling a caller-given receipt path. No request
 * sets ConsumerKey, so ServiceClient signs them with the stored access token, or its own consumer
 * key when none is saved. Each call returns ServiceClient's task unawaited through a single shared
 * instance.
 */
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.CoreShared;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace LORRADEX.Core.ServiceLayer
{
    public class WsTravelCardProvider
    {
        private static WsTravelCardProvider _Instance = new WsTravelCardProvider();

        #region "path tessere"

        private const string ActionTravelCard = "/v1/{language}/card";
        private const string ActionRechargesKey = "/v1/{language}/recharges/key";

        private const string ActionTravelCardPhoto = "/v1/{language}/card/photo";
        #endregion

        public static WsTravelCardProvider GetService()
        {
            return _Instance;
        }

        #region token
        public Task<ServiceResponse> GetCard()
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionTravelCard
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> AddCard(SimpleCard card)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionTravelCard,
                Method = HttpMethod.Post,
                PostVariable = JsonConvert.SerializeObject(card)
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> RemoveCard(SimpleCard card)
        {
            // AddCard and RemoveCard share one path and differ by verb. The DELETE still carries
            // the card as a JSON body, which ServiceClient attaches for DELETE when PostVariable
            // is set.
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionTravelCard,
                Method = HttpMethod.Delete,
                PostVariable = JsonConvert.SerializeObject(card)
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetKey(ExtendedCard card)
        {
            // Sent as a POST with the ExtendedCard serialized as JSON; GetTravelCardPhoto follows
            // the same pattern on its own path.
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionRechargesKey,
                Method = HttpMethod.Post,
                PostVariable = JsonConvert.SerializeObject(card)
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetTravelCardPhoto(ExtendedCard card)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionTravelCardPhoto,
                Method = HttpMethod.Post,
                PostVariable = JsonConvert.SerializeObject(card)
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> GetReceiptUrlCard(string uriAction)
        {
            // uriAction is passed as given, so the caller supplies the whole path, including any
            // placeholders it needs.
            var serviceRequest = new ServiceRequest
            {
                UriAction = uriAction
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }
        #endregion
    }
}
