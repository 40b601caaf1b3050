/*
 * Reads the JSON "result" boolean into IsEmailSent.
 */
using Newtonsoft.Json;


namespace LORRADEX.CoreShared
{
    public class ResetPassword
    {
        [JsonProperty("result")]
        public bool IsEmailSent { get; set; }
    }
}
