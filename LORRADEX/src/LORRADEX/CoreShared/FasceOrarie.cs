/*
 * Holds a time band read from JSON: since and until as "HH:mm" text plus Italian and English
 * messages, with helpers that turn the bounds into times of day.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace LORRADEX.CoreShared {
      
    public class FasceOrarie  
    {
        [JsonProperty("since")]
        public string Since { get; set; }
        [JsonProperty("until")]
        public string Until { get; set; }
        [JsonProperty("msg_it")]
        public string MessageIt { get; set; }
        [JsonProperty("msg_en")]
        public string MessageEn { get; set; }

        /// <summary>
        /// Parsed with invariant culture: "07:30" gives 07:30:00, while null or any other shape
        /// throws.
        /// </summary>
        public TimeSpan GetStartTime() 
            => DateTime.ParseExact(Since, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;

        public TimeSpan GetEndTime() => DateTime.ParseExact(Until, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
    }
}
