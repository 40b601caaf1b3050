/*
 * JSON models for a bare boolean "result" reply and an error reply carrying a "message" string.
 */
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class SimpleResponse
    {
        [JsonProperty(PropertyName = "result")]
        public bool Result { get; set; }
    }

    public class ErrorResponse
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
