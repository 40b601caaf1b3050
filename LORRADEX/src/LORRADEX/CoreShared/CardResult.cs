/*
 * Carries a user id and a status string, each mapped to a same-named JSON key for Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
	public class CardResult
    {
        [JsonProperty("UserId")]
        public Guid UserId { get; set; }

        [JsonProperty("Status")]
        public string Status { get; set; }
    }
}
