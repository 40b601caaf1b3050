using System;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Rappresenta un tiket di una zona.
    /// </summary>
    public class TicketInfo
    {
        /// <summary>
        /// Nullable fields stay null when the server omits them, so callers must check HasValue.
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public String Description { get; set; }
        [JsonProperty(PropertyName = "duration")]
        public int? Duration { get; set; }
        /// <summary>
        /// Price is kept as received text, with no numeric parsing.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public String Price { get; set; }
        [JsonProperty(PropertyName = "can_buy")]
        public Boolean? CanBuy { get; set; }
        [JsonProperty(PropertyName = "journey_id")]
        public int? JourneyID { get; set; }
        [JsonProperty(PropertyName = "tariff_id")]
        public int? TariffaID { get; set; }
    }
}
