/*
 * Turns ticketing service responses into values for callers. Each method makes one provider call,
 * deserializes the JSON body when the response is valid, and maps failure codes to exceptions. A
 * 401 always becomes UnauthorizedAccessException, checked before the other codes. A 404 makes each
 * method return an empty default (null, or "" for the cart link) instead of throwing. No state is
 * kept between calls.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORRADEX.CoreShared
{
	/// <summary>
	/// Wraps the ticketing service: ticket validation, shopping cart link, and the current and past
	/// ticket wallets.
	/// </summary>
	public class WsTicketingController
    {
        /// <summary>
        /// Looked up through GetService on every access rather than kept in a field.
        /// </summary>
        public static WsTicketingProvider WsProvider
        {
            get { return WsTicketingProvider.GetService(); }
        }

        /// <summary>
        /// Returns null on 404. A 403 carries a validation error body whose description is raised
        /// as a ValidationException.
        /// </summary>
        public async Task<ValidateTicket> GetValidateTicketAsync(string MobileTicketId, string ValidationGuid, string AppValidationGuid, string TariffType)
        {
            ValidateTicket MyValidateTicket = null;
            // The four identifiers go to the provider unchanged; none is checked for null or empty
            // here.
            var serviceResponse = await WsProvider.GetValidateTicketAsyncJson(MobileTicketId, ValidationGuid, AppValidationGuid, TariffType);

            if (serviceResponse.IsValid)
            {
                MyValidateTicket = JsonConvert.DeserializeObject<ValidateTicket>(serviceResponse.Response);

            }
            else
            {

                if (serviceResponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                else if (serviceResponse.Forbidden)
                {
                    // A 403 body is parsed as TicketValidationError, and its ErrorDescription
                    // becomes the exception message the caller sees.
                    throw new ValidationException(JsonConvert.DeserializeObject<TicketValidationError>(serviceResponse.Response).ErrorDescription);
                }
                else if (!serviceResponse.NotFound)
                {

                    // Any other failure except 404 throws, 500 included. The message carries the
                    // code and the raw body, for example
                    // "GetValidateTicketAsync--ResponseCode:500----" followed by the body.
                    throw new Exception(string.Format("GetValidateTicketAsync--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
            }
            return MyValidateTicket;
        }

        public async Task<string> GetShoppingCartUrlAsync()
        {

            // Stays empty on 404, so callers get "" rather than null when no cart link exists.
            string returnValue = "";
            var serviceResponse = await WsProvider.GetShoppingCartUrlAsync();

            if (serviceResponse.IsValid)
            {
                JObject json = JObject.Parse(serviceResponse.Response);
                // Only the Url field is read. If it is absent, the cast gives null, so even a
                // valid response can return null here.
                returnValue = (string)json["Url"];
            }
            else
            {

                if (serviceResponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                else if (!serviceResponse.NotFound)
                {

                    // The message holds the status code and raw body. Its prefix is the text in
                    // this format string, not the method name.
                    throw new Exception(string.Format("GetShoppingCartKey--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
            }
            return returnValue;
        }

        public async Task<List<Ticket>> GetTicketingWalletAsync()
        {
            List<Ticket> listTicket = null;
            var serviceResponse = await WsProvider.GetTicketingWalletAsyncJson();

            if (serviceResponse.IsValid)
            {
                // The body must be a JSON array of Ticket. An empty array gives an empty list,
                // which differs from the null returned on 404.
                listTicket = JsonConvert.DeserializeObject<List<Ticket>>(serviceResponse.Response);                
            }
            else
            {

                if (serviceResponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                else if (!serviceResponse.NotFound)
                {

                    // Every failure other than 401 and 404 throws here, with the status code and
                    // raw body in the message.
                    throw new Exception(string.Format("GetTicketingWallet--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
                else if (serviceResponse.InternalServerError)
                {

                    throw new Exception(string.Format("GetTicketingWallet--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
            }
            // Null means the service answered 404; callers must tell this apart from an empty
            // list.
            return listTicket;
        }

        public async Task<List<Ticket>> GetTicketingWalletHistoryAsync()
        {
            List<Ticket> listTicket = null;
            // Same flow as the current wallet, but it asks the provider for past tickets.
            var serviceResponse = await WsProvider.GetTicketingWalletHistoryAsyncJson();

            if (serviceResponse.IsValid)
            {
                // As with the current wallet, an empty array here gives an empty list, not null.
                listTicket = JsonConvert.DeserializeObject<List<Ticket>>(serviceResponse.Response);
            }
            else
            {

                if (serviceResponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                else if (!serviceResponse.NotFound)
                {

                    // Every failure other than 401 and 404 throws here, with the status code and
                    // raw body.
                    throw new Exception(string.Format("GetTicketingWalletHistory--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
                else if (serviceResponse.InternalServerError)
                {

                    // The message says GetTicketingWallet, not GetTicketingWalletHistory, so logs
                    // cannot tell the two calls apart here.
                    throw new Exception(string.Format("GetTicketingWallet--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
            }
            // Null only after a 404; a valid response gives a deserialized list, possibly empty.
            return listTicket;

        }
    }
}
