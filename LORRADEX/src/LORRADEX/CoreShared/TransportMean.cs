using System;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Rappresenta un mezzo di Trasporto per una Zona Tariffaria
    /// </summary>
    public class TransportMean
    {
        /// <summary>
        /// Line carries the line name as received for this fare zone.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "line")]
        public String Line { get; set; }
        /// <summary>
        /// Type is the already translated name of the transport mean.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
        public String Type { get; set; } //Mezzo tradotto
    }
}
