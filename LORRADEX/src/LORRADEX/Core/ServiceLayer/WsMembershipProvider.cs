/*
 * Builds one ServiceRequest per account operation and returns the task from
 * ServiceClient.GetServiceAsync, so callers await the raw status and body. Each request starts
 * from the ServiceRequest defaults (GET, JSON, current timestamp), and its path template has
 * {language} filled in when the URL and signature are built. Bodies are anonymous or DeviceRequest
 * objects serialized with Newtonsoft.Json. GetService hands out one shared instance. Every call
 * here uses the default retry flag, so a 401 on any of them goes through the client's
 * token-refresh-and-resend path.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LORRADEX.Core.ServiceLayer
{
    /// <summary>
    /// Account endpoints: nonce registration, login, token refresh, logout, profile and password.
    /// </summary>
    public class WsMembershipProvider
    {
        /// <summary>
        /// Created when the type is first used; the class has no instance fields, so every caller
        /// of GetService shares the same object.
        /// </summary>
        private static WsMembershipProvider _Instance = new WsMembershipProvider();

        #region path access
        /// <summary>
        /// Paths are relative to ServiceRequest.Url, and the version prefix (v1, v2, v4) differs
        /// per endpoint, so each path must be changed on its own.
        /// </summary>
        private const string ActionGetNonce = "/v1/{language}/membership/nonce";
        private const string ActionGetUserNonce = "/v1/{language}/membership/nonce/auth";
        private const string ActionGetValidateUser = "/v4/{language}/membership/validateuser";
        private const string ActionGetRefreshUser = "/v4/{language}/membership/refreshtoken";
        private const string ActionGetLogoutUser = "/v1/{language}/membership/logout";
        private const string ActionDeleteUser = "/v1/{language}/membership/user";
        private const string ActionResetPassword = "/v2/{language}/membership/resetpassword";

        #endregion

        #region utente aggiornaro

        /// <summary>
        /// The {sync} segment is filled by the caller. GetUserAsyncJson drops "/{sync}" to get
        /// "/v1/{language}/membership/user", while SetUserAsyncJson inserts doSYNC, so "true" gives
        /// ".../membership/user/true".
        /// </summary>
        private const string ActionUser = "/v1/{language}/membership/user/{sync}";
        private const string ActionChangePassword = "/v1/{language}/membership/changepassword";
        #endregion

        public static WsMembershipProvider GetService()
        {
            return _Instance;
        }

        #region Nonce
        /// <summary>
        /// Registers the device nonce, using the authenticated endpoint when a user is logged in.
        /// </summary>
        public Task<ServiceResponse> GetNonceAsyncJson(string nonce)
        {
            // IsNullOrWhiteSpace also treats a blank stored id as missing, so a new GUID replaces
            // it.
            if (string.IsNullOrWhiteSpace(AppPreferences.IdentifierForVendor))
            {
                // A vendor id is created once and kept, so later registrations report the same
                // device.
                AppPreferences.IdentifierForVendor = Guid.NewGuid().ToString();
            }
            // The body describes the device (model, maker, name, platform, idiom, display, vendor
            // id, build) along with the nonce.
            string json = JsonConvert.SerializeObject(new DeviceRequest()
            {
                Nonce = nonce,
                Model = DeviceInfo.Model,
                Manufacturer = DeviceInfo.Manufacturer,
                Name = DeviceInfo.Name,
                Platform = DeviceInfo.Platform.ToString(),
                Idiom = DeviceInfo.Idiom.ToString(),
                Display = AppPreferences.DisplayInfo,
                VendorId = AppPreferences.IdentifierForVendor,
                Build = VersionTracking.CurrentBuild
            });
            // Login state picks the endpoint. Both branches POST the same JSON body.
            if (AppPreferences.IsUserLogged)
                return GetUserNonceJson(json);
            return GetNonceJson(json);
        }

        /// <summary>
        /// Used before login, so the Authentication header carries the app consumer key unless an
        /// access token is already stored.
        /// </summary>
        private Task<ServiceResponse> GetNonceJson(string json)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetNonce,
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }
        private Task<ServiceResponse> GetUserNonceJson(string json)
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetUserNonce,
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }


        #endregion

        #region LORRADEX User Access

        /// <summary>
        /// The response body is returned as-is, and reading any token out of it is left to the
        /// caller.
        /// </summary>
        public Task<ServiceResponse> GetValidateUserAsyncJson(string username, string password, string nonce)
        {
            // Credentials go only in the JSON body; the signature covers method, date, path and
            // query only.
            string json = JsonConvert.SerializeObject(new { Username = username, Password = password, Nonce = nonce });

            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetValidateUser,
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        /// <summary>
        /// The refresh request is sent with retry enabled, so a 401 here re-enters the refresh path
        /// under the same semaphore.
        /// </summary>
        public Task<ServiceResponse> GetRefreshUserAsyncJson(string token, string nonce)
        {
            // The current token and a nonce travel in the body.
            string json = JsonConvert.SerializeObject(new { AccessToken = token, Nonce = nonce });

            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetRefreshUser,
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        /// <summary>
        /// A POST with no body; the client still sends an empty JSON body, so a Content-Type is
        /// present.
        /// </summary>
        public Task<ServiceResponse> GetLogoutUserAsyncJson()
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionGetLogoutUser,
                Method = HttpMethod.Post
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        /// <summary>
        /// invia la mail di recupero password
        /// </summary>
        public Task<ServiceResponse> RecoveryPasswordAsyncJson(string email)
        {
            // The body holds only the email address.
            string json = JsonConvert.SerializeObject(new { Email = email });

            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionResetPassword,
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        public Task<ServiceResponse> ChangePasswordAsyncJson(string CurrentPassword, string NewPassword)
        {
            // The JSON property names follow the parameter names, CurrentPassword and NewPassword.
            string json = JsonConvert.SerializeObject(new { CurrentPassword = CurrentPassword, NewPassword = NewPassword });

            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionChangePassword,
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        /// <summary>
        /// Uses the constructor defaults, a GET with no body.
        /// </summary>
        public Task<ServiceResponse> GetUserAsyncJson()
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionUser.Replace("/{sync}", "") //"sync" non esiste quindi bisogna toglierlo
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        /// <summary>
        /// doSYNC is inserted into the path verbatim. A null value is treated by Replace as empty,
        /// which leaves the path ending in "/user/".
        /// </summary>
        public Task<ServiceResponse> SetUserAsyncJson(string FirstName, string LastName, string CellPhoneNumber, string doSYNC)
        {
            string json = JsonConvert.SerializeObject(new { FirstName = FirstName, LastName = LastName, CellPhoneNumber = CellPhoneNumber });
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionUser.Replace("{sync}", doSYNC),
                Method = HttpMethod.Post,
                PostVariable = json
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        /// <summary>
        /// The path equals the profile GET path once {sync} is removed, so only the DELETE method
        /// tells removal apart from fetching.
        /// </summary>
        public Task<ServiceResponse> DeletUserAsync()
        {
            var serviceRequest = new ServiceRequest
            {
                UriAction = ActionDeleteUser,
                Method = HttpMethod.Delete
            };
            return ServiceClient.GetServiceAsync(serviceRequest);
        }

        #endregion
    }
}
