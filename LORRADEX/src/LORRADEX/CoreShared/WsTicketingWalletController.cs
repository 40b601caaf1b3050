/*
 * Calls WsTicketingProvider for ticket validation, wallet and history lists, the shopping cart
 * URL, login, password recovery and change, and user profile reads and writes, then maps each HTTP
 * outcome. A valid response is deserialized with Newtonsoft into the return type. On failure, 401
 * becomes UnauthorizedAccessException in the ticket, cart and wallet methods, and 500 in the
 * password-change and user methods surfaces the server's ExceptionMessage. A 404 returns null, or
 * an empty string for the cart URL, and other codes throw a generic Exception carrying the status
 * code and body. No state is kept between calls.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORRADEX.CoreShared
{
    public class WsTicketingWalletController
    {
        /// <summary>
        /// GetService is called on each access; nothing is cached here.
        /// </summary>
        public static WsTicketingProvider WsProvider => WsTicketingProvider.GetService();

        /// <summary>
        /// Returns true for every response that is not 401, including 404, 500 and other failures,
        /// so true only means "not rejected".
        /// </summary>
        public bool GetValidateUsername(string language, string userviceResponse)
        {
            var myresponse = WsProvider.GetValidateUsernameJson(language, userviceResponse);
            return !myresponse.Unauthorized;
        }

        /// <summary>
        /// Order matters: 401 is checked first, then 403, then 404, which returns null; anything
        /// else throws.
        /// </summary>
        public async Task<ValidateTicket> GetValidateTicketAsync(string language, string ConsumerKey, string MobileTicketId, string ValidationGuid, string AppValidationGuid, string TariffType)
        {
            ValidateTicket MyValidateTicket = null;
            var myresponse = await WsProvider.GetValidateTicketAsyncJson(language, ConsumerKey, MobileTicketId, ValidationGuid, AppValidationGuid, TariffType);
            if (myresponse.IsValid)
            {
                MyValidateTicket = JsonConvert.DeserializeObject<ValidateTicket>(myresponse.Response);
            }
            else
            {
                if (myresponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                if (myresponse.Forbidden)
                {
                    // A 403 body is read as a TicketValidationError, so the exception message is
                    // the server's own ErrorDescription text.
                    TicketValidationError validationError = JsonConvert.DeserializeObject<TicketValidationError>(myresponse.Response);
                    throw new ValidationException(validationError.ErrorDescription);
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetValidateTicketAsync--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return MyValidateTicket;
        }
        public async Task<string> GetShoppingCartUrlAsync(string language, string ConsumerKey)
        {
            // Starts as an empty string, so a 404 returns "" rather than null.
            string returnValue = "";
            var myresponse = await WsProvider.GetShoppingCartUrlAsync(language, ConsumerKey);
            if (myresponse.IsValid)
            {
                // The body must be a JSON object; a missing Url key yields null, because the
                // indexer returns null and the string cast passes it through.
                var jsonResult = JObject.Parse(myresponse.Response);
                //restituisco l'url del carrello
                returnValue = (string)jsonResult["Url"];
            }
            else
            {
                if (myresponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetShoppingCartKey--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return returnValue;
        }
        /// <summary>
        /// A 404 returns null, while an empty JSON array returns an empty list, so callers can tell
        /// "no answer" from "no tickets".
        /// </summary>
        public async Task<List<Ticket>> GetTicketingWalletAsync(string language, string email)
        {
            List<Ticket> listTicket = null;
            var myresponse = await WsProvider.GetTicketingWalletAsyncJson(language, email);
            if (myresponse.IsValid)
            {
                listTicket = JsonConvert.DeserializeObject<List<Ticket>>(myresponse.Response);
            }
            else
            {
                if (myresponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetTicketingWallet--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
                if (myresponse.InternalServerError)
                {
                    throw new Exception($"GetTicketingWallet--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return listTicket;
        }
        /// <summary>
        /// Same outcome mapping as GetTicketingWalletAsync, against the history call.
        /// </summary>
        public async Task<List<Ticket>> GetTicketingWalletHistoryAsync(string language, string email)
        {
            List<Ticket> listTicket = null;
            var myresponse = await WsProvider.GetTicketingWalletHistoryAsyncJson(language, email);
            if (myresponse.IsValid)
            {
                listTicket = JsonConvert.DeserializeObject<List<Ticket>>(myresponse.Response);
            }
            else
            {
                if (myresponse.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Unauthorized");
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetTicketingWalletHistory--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
                if (myresponse.InternalServerError)
                {
                    throw new Exception($"GetTicketingWallet--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return listTicket;
        }
        /// <summary>
        /// Validate User And Return CounsumerKey if success
        /// </summary>
        /// <param name="language"></param>
        /// <param name="userviceResponse"></param>
        /// <param name="pwd"></param>
        public async Task<ValidateUserResult> GetValidateUserAsync(string language, string userviceResponse, string pwd)
        {
            // Unlike the ticket methods there is no 401 branch, so rejected credentials with any
            // code but 404 surface as a generic Exception.
            ValidateUserResult myValidateUserResult = null;
            var myresponse = await WsProvider.GetValidateUserAsyncJson(language, userviceResponse, pwd);
            if (myresponse.IsValid)
            {
                myValidateUserResult = JsonConvert.DeserializeObject<ValidateUserResult>(myresponse.Response);
            }
            else
            {
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetValidateUserAsync--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return myValidateUserResult;
        }
        /// <summary>
        /// Async twin of GetValidateUsername with the same rule: anything but 401 counts as valid.
        /// </summary>
        public async Task<bool> GetValidateUsernameAsync(string language, string userviceResponse)
        {
            var myresponse = await WsProvider.GetValidateUsernameAsyncJson(language, userviceResponse);
            return !myresponse.Unauthorized;
        }
        public async Task<ResetPassword> RecoveryPasswordAsync(string language, string email)
        {
            // 404 returns null; every other failure, 401 included, throws a generic Exception.
            ResetPassword result = null;
            var myresponse = await WsProvider.RecoveryPasswordAsyncJson(language, email);
            if (myresponse.IsValid)
            {
                result = JsonConvert.DeserializeObject<ResetPassword>(myresponse.Response);
            }
            else
            {
                if (!myresponse.NotFound)
                {
                    throw new Exception($"RecoveryPasswordAsync--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return result;
        }
        /// <summary>
        /// A 500 throws with the server's ExceptionMessage text. Other non-404 failures throw a
        /// generic error; 404 returns null.
        /// </summary>
        public async Task<SimpleResponse> ChangePasswordAsync(string language, string ConsumerKey, ChangePassword changePassword)
        {
            SimpleResponse result = null;
            // Only the two password fields of changePassword are sent.
            var myresponse = await WsProvider.ChangePasswordAsyncJson(language, ConsumerKey, changePassword.CurrentPassword, changePassword.NewPassword);
            if (myresponse.IsValid)
            {
                result = JsonConvert.DeserializeObject<SimpleResponse>(myresponse.Response);
            }
            else
            {
                if (myresponse.InternalServerError)
                {
                    JToken value = "";
                    // The body is deserialized to a token and parsed again from its ToString. An
                    // object body round-trips as JSON text, while a body that is a JSON string
                    // holding an object, such as "{\"ExceptionMessage\":\"x\"}" in quotes, unwraps
                    // to that inner object, so ExceptionMessage is found in both shapes.
                    JObject.Parse(JsonConvert.DeserializeObject(myresponse.Response).ToString()).TryGetValue("ExceptionMessage", out value);
                    throw new Exception(value.ToString());
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"ChangePasswordAsync--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return result;
        }
        public async Task<User> GetUserAsync(string language, string ConsumerKey)
        {
            // Shares the 500 handling of ChangePasswordAsync; 401 has no branch of its own and
            // throws the generic Exception.
            User result = null;
            var myresponse = await WsProvider.GetUserAsyncJson(language, ConsumerKey);
            if (myresponse.IsValid)
            {
                result = JsonConvert.DeserializeObject<User>(myresponse.Response);
            }
            else
            {
                if (myresponse.InternalServerError)
                {
                    JToken value = "";
                    JObject.Parse(JsonConvert.DeserializeObject(myresponse.Response).ToString()).TryGetValue("ExceptionMessage", out value);
                    throw new Exception(value.ToString());
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetUserAsync--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return result;
        }
        public async Task<SimpleResponse> SetUserAsync(string language, string ConsumerKey, User user, string doSYNC = "NOSYNC")
        {
            SimpleResponse result = null;
            // Only FirstName, LastName and CellPhoneNumber are taken from user, and doSYNC is
            // passed through unchanged, defaulting to "NOSYNC".
            var myresponse = await WsProvider.SetUserAsyncJson(language, ConsumerKey, user.FirstName, user.LastName, user.CellPhoneNumber, doSYNC);
            if (myresponse.IsValid)
            {
                result = JsonConvert.DeserializeObject<SimpleResponse>(myresponse.Response);
            }
            else
            {
                if (myresponse.InternalServerError)
                {
                    JToken value = "";
                    JObject.Parse(JsonConvert.DeserializeObject(myresponse.Response).ToString()).TryGetValue("ExceptionMessage", out value);
                    throw new Exception(value.ToString());
                }
                if (!myresponse.NotFound)
                {
                    throw new Exception($"SetUserAsync--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }
            }
            return result;
        }
    }
}
