using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Validate User And Return CounsumerKey if success
    /// </summary>
    public class ValidateUserResult
    {
        /// <summary>
        /// The token is the consumer key used by later wallet calls.
        /// </summary>
        [JsonProperty("status")]
        public int status { get; set; }

        [JsonProperty("token")]
        public string token { get; set; }
    }
}
