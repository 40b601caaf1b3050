/*
 * Holds one time band read from JSON, with Since and Until as "HH:mm" strings and a message in
 * Italian and in English. GetStartTime and GetEndTime parse those strings into times of day, e.g.
 * "07:30" gives 07:30:00.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace LORRADEX.BL.Entity
{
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

        public TimeSpan GetStartTime() => 
            DateTime.ParseExact( Since, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;

        public TimeSpan GetEndTime() =>
         DateTime.ParseExact(Until, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
    }
}
