/*
 * Deserializing JSON fills Nonce from the object's "Nonce" field.
 */
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class NonceResponse
    {
        [JsonProperty("Nonce")]
        public string Nonce { get; set; }
    }
}
