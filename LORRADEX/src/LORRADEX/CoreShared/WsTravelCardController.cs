/*
 * Calls the travel card web service and turns its replies into strings, card lists or exceptions.
 * Most methods share one pattern: a valid reply yields one field of a JSON body, a bad request
 * throws ArgumentException carrying the body's error text, an unauthorized reply throws
 * UnauthorizedAccessException, and anything else throws with the status code and raw body. The
 * purchase URL and receipt URL methods instead log and return an empty string on failures outside
 * that pattern, and the card list returns null on not-found.
 */
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace LORRADEX.CoreShared
{
	public class WsTravelCardController
    {
        /// <summary>
        /// The JSON key read from bad-request bodies to build the ArgumentException message.
        /// </summary>
        private readonly string ErrorNameField = "error_description";
        public static WsTravelCardProvider WsProvider
        {
            get { return WsTravelCardProvider.GetService(); }
        }

        /// <summary>
        /// On success returns the body's Status field; AddCard and RemoveCard share the same reply
        /// handling.
        /// </summary>
        public async Task<string> AddCard(SimpleCard simpleCard)
        {
            var serviceResponse = await WsProvider.AddCard( simpleCard);
            if (serviceResponse.IsValid)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                return json["Status"].Value<string>();
            }
           
            else if (serviceResponse.BadRequest)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                throw new ArgumentException(json[ErrorNameField].Value<string>());
            }
            else if (serviceResponse.Unauthorized)
            {
                throw new UnauthorizedAccessException("Unauthorized");
            }
            else
            {
                throw new Exception(string.Format("AddCard--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
            }
        }

        public async Task<string> RemoveCard(SimpleCard simpleCard)
        {
            var serviceResponse = await WsProvider.RemoveCard(simpleCard);
            if (serviceResponse.IsValid)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                return json["Status"].Value<string>();
            }
            else if (serviceResponse.BadRequest)
            {

                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                throw new ArgumentException(json[ErrorNameField].Value<string>());

            }
            else if (serviceResponse.Unauthorized)
            {
                throw new UnauthorizedAccessException("Unauthorized");
            }
            else
            {
                throw new Exception(string.Format("RemoveCard--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
            }
        }

        /// <summary>
        /// Differs from its siblings: unexpected status codes are written to the console and an
        /// empty string is returned, so callers must treat empty as failure.
        /// </summary>
        public async Task<string> GetUrlPurchase(ExtendedCard card)
        {
            var serviceResponse = await WsProvider.GetKey(card);
            if (serviceResponse.IsValid)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                
                return json["Url"].Value<string>();
            }
            else if (serviceResponse.BadRequest)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                throw new ArgumentException(json[ErrorNameField].Value<string>());
            }
            else if (serviceResponse.Unauthorized)
            {
                throw new UnauthorizedAccessException("Unauthorized");
            }
            else
            {
                Console.WriteLine(string.Format("GetUrlPurchase--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                return string.Empty;
            }
        }

        /// <summary>
        /// The virtualCard argument is not sent to the provider; the same card request is made
        /// either way. A not-found reply returns null rather than an empty list.
        /// </summary>
        public async Task<CardsList> GetCards(bool virtualCard)
        {
            var serviceResponse = await WsProvider.GetCard();
            if (serviceResponse.IsValid)
            {
                return JsonConvert.DeserializeObject<CardsList>(serviceResponse.Response);
            }
            else if (serviceResponse.BadRequest)
             {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                throw new ArgumentException(json[ErrorNameField].Value<string>());

            }
            else if (serviceResponse.NotFound)
            {
                return null;
            }
            else if (serviceResponse.Unauthorized)
            {
                throw new UnauthorizedAccessException("Unauthorized");
            }
            else if (serviceResponse.statusCode == default)
            {
                // A status code still at its type's default is reported as cancellation rather
                // than as a general error.
                throw new TaskCanceledException();
            }
            else
            {
                throw new Exception(string.Format("GetCards--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
            }
        }

        /// <summary>
        /// On success returns the TravelCard field of the body as a string.
        /// </summary>
        public async Task<string> GetTravelCardPhoto(ExtendedCard card)
        {
            var serviceResponse = await WsProvider.GetTravelCardPhoto(card);
            if (serviceResponse.IsValid)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                return json["TravelCard"].Value<string>();
            }
            else if (serviceResponse.BadRequest)
            {
                var json = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);
                throw new ArgumentException(json[ErrorNameField].Value<string>());
            }
            else if (serviceResponse.Unauthorized)
            {
                throw new UnauthorizedAccessException("Unauthorized");
            }
            else
            {
                throw new Exception(string.Format("GetTravelCardPhoto--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
            }
        }

        public async Task<string> GetReceiptUrlCard(string receiptUrl)
        {
            // The provider call sits outside the try block, so exceptions it raises reach the
            // caller; only parsing of the reply is guarded.
            var serviceResponse = await WsProvider.GetReceiptUrlCard(receiptUrl);


            try
            {
                if (serviceResponse.IsValid)
                {
                    JObject response = JObject.Parse(serviceResponse.Response);
                    // The service returns a relative Url, which is appended to a fixed backend
                    // base address; a null Url yields just the base address.
                    return "https://backend.transit.example/" + (string)response["Url"];
                }
            }
            catch
            {
                // A body that fails to parse is logged and mapped to an empty string, the same
                // result as an invalid reply, so callers cannot tell the two apart.
                Console.WriteLine(string.Format("GetReceiptUrlVirtualCard--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                return string.Empty;
            }

            return string.Empty;
        }
    }
}
