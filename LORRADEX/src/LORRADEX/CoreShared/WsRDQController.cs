/*
 * Wraps WsRDQProvider calls in async methods that turn each ServiceResponse into either a
 * deserialized result or an exception. On a valid response the body is parsed with
 * Newtonsoft.Json. Where the result carries a non-null Token, that token overwrites
 * AppPreferences.RadiobusToken, so later calls run with the newest one. Failures raise
 * UnauthorizedAccessException when the response is flagged unauthorized, an Exception holding the
 * server's ExceptionMessage on an internal server error, or an Exception with the status code and
 * body otherwise. A not-found response instead returns the method's default value.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LORRADEX.CoreShared
{
    public class WsRDQController
    {
        /// <summary>
        /// Expression-bodied, so GetProvider() is evaluated on every access rather than stored in
        /// this class.
        /// </summary>
        public static WsRDQProvider WsProvider => WsRDQProvider.GetProvider();

        #region LogUser

        /// <summary>
        /// True only for a valid response. A not-found response returns false, and every other
        /// failure throws through the same three branches used by the methods below.
        /// </summary>
        public async Task<bool> ServiceActiveAsync()
        {
            bool isServiceActive = false;

            var response = await WsProvider.IsServiceActiveAsync();
            if (response.IsValid)
            {
                isServiceActive = true;
                System.Console.WriteLine("ServiceActiveAsync: {0}", isServiceActive);
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    // Starting from an empty message means a body without an ExceptionMessage
                    // element still throws, just with an empty message. JToken is used here only
                    // through its implicit conversion from string and ToString().
                    JToken errorMsg = "";
                    // Takes the text of the first ExceptionMessage element in the XML error body,
                    // case-insensitively; [^<]* stops at the next tag. A body containing
                    // <ExceptionMessage>Trip not found</ExceptionMessage> yields "Trip not found".
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    // Reached for any failure that is neither unauthorized, a server error nor
                    // not-found, so it carries the raw status code and body for diagnosis.
                    throw new Exception(string.Format("AuthUserAsync--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return isServiceActive;
        }

        //Autenticazione e login utente
        public async Task AuthUserAsync()
        {
            // The body is expected to be a bare JSON integer. It is parsed as an int and stored
            // back as its decimal string, so a body of 12345 becomes the token "12345". A
            // non-integer body makes DeserializeObject throw.
            ServiceResponse responseInsert = await WsProvider.AuthUserAsync();
            if (responseInsert.IsValid)
            {
                AppPreferences.RadiobusToken = JsonConvert.DeserializeObject<int>(responseInsert.Response).ToString();
            }
            else
            {
                if (responseInsert.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (responseInsert.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(responseInsert.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!responseInsert.NotFound)
                {
                    throw new Exception(string.Format("AuthUserAsync--ResponseCode:{0}----{1}", responseInsert.statusCode, responseInsert.Response));
                }
            }
        }

        /// <summary>
        /// Unlike the other calls, any invalid response, unauthorized or server error included,
        /// yields false without throwing, and the stored token is left unchanged.
        /// </summary>
        public async Task<bool> LogoutUserAsync()
        {
            bool logoutOk = false;

            var response = await WsProvider.LogoutUserAsync();
            if (response.IsValid)
            {
                logoutOk = true;
            }
            return logoutOk;
        }

        #endregion LogUser

        /// <summary>
        /// Sends the reservation and returns the parsed ReservationDataResult. The result is null
        /// when the service answers not-found or when the body deserializes to null.
        /// </summary>
        public async Task<ReservationDataResult> InsertReservationAsync(ReservationData ReservationData)
        {
            ReservationDataResult reservationDataResult = null;

            var response = await WsProvider.InsertReservationAsync(ReservationData);
            if (response.IsValid)
            {
                reservationDataResult = JsonConvert.DeserializeObject<ReservationDataResult>(response.Response);
                // The stored token is replaced only when the parsed result exists and carries a
                // non-null Token, so a reply without one keeps the previous token in place.
                if (reservationDataResult != null && reservationDataResult.Token != null)
                {
                    AppPreferences.RadiobusToken = reservationDataResult.Token;
                }
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    throw new Exception(string.Format("InsertReservationAsync--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return reservationDataResult;
        }

        /// <summary>
        /// Takes the trip id as an int, while GetReservationAsync takes it as a string. Callers
        /// must pass the form each provider method expects.
        /// </summary>
        public async Task<SimpleResult> DeleteReservationAsync(int TripID)
        {
            SimpleResult simpleResult = null;

            var response = await WsProvider.DeleteReservationAsync(TripID);
            if (response.IsValid)
            {
                simpleResult = JsonConvert.DeserializeObject<SimpleResult>(response.Response);
                if (simpleResult != null && simpleResult.Token != null)
                {
                    AppPreferences.RadiobusToken = simpleResult.Token;
                }
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    throw new Exception(string.Format("DeleteReservationAsync--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return simpleResult;
        }

        /// <summary>
        /// Returns the same ReservationResult shape as GetReservationsAsync, narrowed by the trip
        /// id passed to the provider.
        /// </summary>
        public async Task<ReservationResult> GetReservationAsync(string TripID)
        {
            ReservationResult reservationResults = null;

            var response = await WsProvider.GetReservationAsync(TripID);
            if (response.IsValid)
            {
                reservationResults = JsonConvert.DeserializeObject<ReservationResult>(response.Response);
                if (reservationResults != null && reservationResults.Token != null)
                {
                    AppPreferences.RadiobusToken = reservationResults.Token;
                }
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    throw new Exception(string.Format("GetReservationsAsync--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return reservationResults;
        }

        public async Task<ReservationResult> GetReservationsAsync()
        {
            ReservationResult reservationResults = null;

            var response = await WsProvider.GetReservationsAsync();
            if (response.IsValid)
            {
                reservationResults = JsonConvert.DeserializeObject<ReservationResult>(response.Response);
                if (reservationResults != null && reservationResults.Token != null)
                {
                    AppPreferences.RadiobusToken = reservationResults.Token;
                }
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    throw new Exception(string.Format("GetReservationsAsync--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return reservationResults;
        }

        /// <summary>
        /// The result is a plain list with no Token, so this call never refreshes the stored token.
        /// A not-found response returns null rather than an empty list.
        /// </summary>
        public async Task<System.Collections.Generic.List<LinesResultData>> GetLinesAsync()
        {
            System.Collections.Generic.List<LinesResultData> reservationResults = null;

            var response = await WsProvider.GetLinesAsync();
            if (response.IsValid)
            {
                reservationResults = JsonConvert.DeserializeObject<System.Collections.Generic.List<LinesResultData>>(response.Response);
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    throw new Exception(string.Format("GetLines--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return reservationResults;
        }

        /// <summary>
        /// Follows the shared pattern: on success a non-null Token in the ServiceTimeResult
        /// overwrites the stored token.
        /// </summary>
        public async Task<ServiceTimeResult> GetServiceTimeAsync(int serviceId)
        {
            ServiceTimeResult reservationResults = null;

            var response = await WsProvider.GetServiceTimeAsync(serviceId);
            if (response.IsValid)
            {
                reservationResults = JsonConvert.DeserializeObject<ServiceTimeResult>(response.Response);
                if (reservationResults != null && reservationResults.Token != null)
                {
                    AppPreferences.RadiobusToken = reservationResults.Token;
                }
            }
            else
            {
                if (response.Unauthorized)
                {
                    throw new System.UnauthorizedAccessException("Unauthorized");
                }
                else if (response.InternalServerError)
                {
                    JToken errorMsg = "";
                    Match m = Regex.Match(response.Response, @"<ExceptionMessage>([^<]*)<\/ExceptionMessage>", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        errorMsg = m.Groups[1].Value;
                    }
                    throw new Exception(errorMsg.ToString());
                }
                else if (!response.NotFound)
                {
                    throw new Exception(string.Format("GetServiceTime--ResponseCode:{0}----{1}", response.statusCode, response.Response));
                }
            }
            return reservationResults;
        }
    }
}
