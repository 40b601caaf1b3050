/*
 * Runs account operations against the membership web service and keeps the results in
 * AppPreferences, which acts as shared state across calls. A nonce is loaded from preferences,
 * refreshed from the service when possible, and passed to login and token refresh. A successful
 * login stores both tokens and the username, then saves the password, loads the user profile and
 * fetches any alert text in parallel before returning. Profile, password and user edits
 * deserialize JSON on success and mostly throw on failure, with a not-found response returning
 * null or leaving state unchanged.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace LORRADEX.CoreShared
{
	public class WsMembershipController
    {
        public static WsMembershipProvider WsProvider
        {
            get { return WsMembershipProvider.GetService(); }
        }

        /// <summary>
        /// The stored nonce is sent to the service; only a valid reply replaces it and writes it
        /// back. If the call fails, the old value, possibly null, is returned unchanged.
        /// </summary>
        public async Task<string> GetUserNonceAsync()
        {
            string nonce = await AppPreferences.GetNonce();
            var serviceResponse = await WsProvider.GetNonceAsyncJson(nonce);
            if (serviceResponse.IsValid)
            {
                var nonceResponse = JsonConvert.DeserializeObject<NonceResponse>(serviceResponse.Response);
                nonce = nonceResponse.Nonce;
                await AppPreferences.SetNonce(nonce);
            }

            return nonce;
        }

        public async Task<ValidateUserResult> GetValidateUserAsync(string email, string password)
        {
            string nonce = await AppPreferences.GetNonce();

            // With no stored nonce, one is requested; if the service also fails the nonce stays
            // null and login stops with GenericError before any credentials are sent.
            if (nonce == null)
            {
                nonce = await GetUserNonceAsync();
            }

            if (nonce == null)
            {
                return new ValidateUserResult() { LoginStatus = LoginStatus.GenericError };
            }

            var serviceResponse = await WsProvider.GetValidateUserAsyncJson(email, password, nonce);
            if (serviceResponse.IsValid)
            {
                ValidateUserResult result = JsonConvert.DeserializeObject<ValidateUserResult>(serviceResponse.Response);

                // Tokens and username are written to preferences before the parallel tasks start,
                // because GetUserAsync in t2 needs the new access token to fetch the profile.
                if (result.LoginStatus == LoginStatus.Success)
                {
                    AppPreferences.AccessToken = result.AccessToken;
                    AppPreferences.RefreshToken = result.RefreshToken;
                    AppPreferences.Username = email;

                    var t1 = Task.Run(async () =>
                    {
                        await AppPreferences.SetPassword(password);
                    });

                    var t2 = Task.Run(async () =>
                    {
                        await GetUserAsync();
                    });

                    var t3 = Task.Run(async () =>
                    {
                        await Task.Delay(0);
                    });

                    // A non-blank AlertId is resolved into alert text and written onto
                    // result.Message, so callers read the message from the same object that is
                    // returned.
                    var t4 = Task.Run(async () =>
                    {
                        if (result.AlertId != null && result.AlertId.Trim().Length > 0)
                        {
                            result.Message = await new WsNewsController().GetAsyncNewsAlertById(result.AlertId,default);
                        }


                    });


                    // Waiting on all four tasks means the profile, saved password and alert
                    // message are in place before return; an exception from any of them, such as a
                    // failing profile fetch, propagates to the caller even though the tokens are
                    // already stored.
                    await Task.WhenAll(t1, t2, t3, t4);
                }
                // The login status is sent as its integer value for every parsed reply, success or
                // not; invalid service responses skip this event.
                FirebaseAnalyticsManager.TrackEvent(null, "login", ((int)result.LoginStatus).ToString(), "");
                return result;
            }
            else
            {
                return new ValidateUserResult() { LoginStatus = LoginStatus.GenericError };
            }            
        }

        /// <summary>
        /// Uses the stored refresh token and nonce. The result stays GenericError unless the
        /// service replies validly, and a Forbidden reply also clears the session via Logout(true).
        /// </summary>
        public async Task<LoginStatus> GetRefreshUserAsync()
        {
            LoginStatus retLoginStatus = LoginStatus.GenericError;
            string nonce = await AppPreferences.GetNonce();
            string refreshToken = AppPreferences.RefreshToken;
            var serviceResponse = await WsProvider.GetRefreshUserAsyncJson(refreshToken, nonce);
            if (serviceResponse.IsValid)
            {
                ValidateUserResult result = JsonConvert.DeserializeObject<ValidateUserResult>(serviceResponse.Response);

                if (result.LoginStatus == LoginStatus.Success)
                {
                    AppPreferences.AccessToken = result.AccessToken;
                    AppPreferences.RefreshToken = result.RefreshToken;
                }

                retLoginStatus = result.LoginStatus;

            }
            else if (serviceResponse.Forbidden)
            {
                AppPreferences.Logout(true);
            }
            return retLoginStatus;
            
        }

        /// <summary>
        /// Both logouts run at once and both are awaited; the boolean from the membership call is
        /// discarded, so this method reports nothing about success.
        /// </summary>
        public async Task LogoutUserAsync()
        {
            var delTask = Task.Run(async () =>
            {
                await new WsRDQController().LogoutUserAsync();
            });

            var loginTask = Task.Run(async () =>
            {
                await new WsMembershipController().GetLogoutUserAsync();
            });

            await Task.WhenAll(delTask, loginTask);
        }
        

        /// <summary>
        /// Private, so it is reached here only through the new instance created in LogoutUserAsync.
        /// </summary>
        private async Task<bool> GetLogoutUserAsync()
        {

            var serviceResponse = await WsProvider.GetLogoutUserAsyncJson();
            return serviceResponse.IsValid;
        }

        /// <summary>
        /// A valid reply is deserialized; a not-found reply returns null; any other failure throws
        /// with the status code and raw body.
        /// </summary>
        public async Task<ResetPassword> RecoveryPasswordAsync(string email)
        {
            ResetPassword retValue = null;
            var serviceResponse = await WsProvider.RecoveryPasswordAsyncJson( email);
            if (serviceResponse.IsValid)
            {
                retValue = JsonConvert.DeserializeObject<ResetPassword>(serviceResponse.Response);
            }
            else if (!serviceResponse.NotFound)
            {
                throw new Exception(string.Format("RecoveryPasswordAsync--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
            }
            return retValue;
        }

        public async Task<SimpleResponse> ChangePasswordAsync(ChangePassword changePassword)
        {
            SimpleResponse retValue = null;
            var serviceResponse = await WsProvider.ChangePasswordAsyncJson( changePassword.CurrentPassword, changePassword.NewPassword);
            if (serviceResponse.IsValid)
            {
                retValue = JsonConvert.DeserializeObject<SimpleResponse>(serviceResponse.Response);

                // The saved password is replaced only after the server accepts the change, keeping
                // stored credentials in step with the account.
                await AppPreferences.SetPassword(changePassword.NewPassword);
            }
            else
            {
                // A 404 returns null; every other failure throws.
                if (serviceResponse.InternalServerError)
                {
                    // A server error body is parsed as a JSON object and its ExceptionMessage
                    // field becomes the thrown message.
                    JToken status = "";
                    JObject result = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);

                    result.TryGetValue("ExceptionMessage", out status);

                    throw new Exception(status.ToString());
                }
                else if (!serviceResponse.NotFound)
                {

                    throw new Exception(string.Format("ChangePasswordAsync--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
            }
            return retValue;
        }


        /// <summary>
        /// On success the whole AppPreferences.User is replaced; a not-found reply leaves it as it
        /// was and returns silently.
        /// </summary>
        public async Task GetUserAsync()
        {
            var serviceResponse = await WsProvider.GetUserAsyncJson();
            if (serviceResponse.IsValid)
            {
                AppPreferences.User = JsonConvert.DeserializeObject<User>(serviceResponse.Response);
            }
            else
            {
                if (serviceResponse.InternalServerError)
                {
                    JToken status = "";
                    JObject result = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);

                    result.TryGetValue("ExceptionMessage", out status);

                    throw new Exception(status.ToString());
                }
                else if (!serviceResponse.NotFound)
                {

                    throw new Exception(string.Format("GetUserAsync--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
               
            }
        }

        /// <summary>
        /// Only first name, last name and phone number are sent, with doSYNC passed through as
        /// given; other User fields are ignored.
        /// </summary>
        public async Task<SimpleResponse> SetUserAsync(User user, string doSYNC = "NOSYNC")
        {
            SimpleResponse retValue = null;
            var serviceResponse = await WsProvider.SetUserAsyncJson(user.FirstName, user.LastName, user.CellPhoneNumber, doSYNC);
            if (serviceResponse.IsValid)
            {
                retValue = JsonConvert.DeserializeObject<SimpleResponse>(serviceResponse.Response);
                
                // The profile is reloaded after a successful update so AppPreferences.User
                // reflects what the server stored.
                await GetUserAsync();
            }
            else
            {
                if (serviceResponse.InternalServerError)
                {
                    JToken status = "";
                    JObject result = (JObject)JsonConvert.DeserializeObject(serviceResponse.Response);

                    result.TryGetValue("ExceptionMessage", out status);

                    throw new Exception(status.ToString());
                }
                else if (!serviceResponse.NotFound)
                {

                    throw new Exception(string.Format("SetUserAsync--ResponseCode:{0}----{1}", serviceResponse.statusCode, serviceResponse.Response));
                }
               
            }
            return retValue;
        }

        /// <summary>
        /// Returns only whether the service reply was valid; no local state is cleared here.
        /// </summary>
        public async Task<bool> DeletUserAsync()
        {
            var serviceResponse = await WsProvider.DeletUserAsync();
            return serviceResponse.IsValid;
        }
    }
}
