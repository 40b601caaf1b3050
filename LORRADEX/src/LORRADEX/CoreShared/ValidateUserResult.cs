/*
 * Result of a user validation call; status and token bind to JSON keys of those names.
 */
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Validate User And Return CounsumerKey if success
    /// </summary>
    public class ValidateUserResult
    {
        [JsonProperty("status")]
        public int status { get; set; }

        [JsonProperty("token")]
        public string token { get; set; }

        /// <summary>
        /// The remaining properties carry no JsonProperty, so Newtonsoft matches them to JSON keys
        /// by property name, ignoring case.
        /// </summary>
        public LORRADEX.BL.Entity.LoginStatus LoginStatus { get; set; }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public string AlertId { get; set; }

        public LORRADEX.BL.Entity.Message Message { get; set; }
    }
}
