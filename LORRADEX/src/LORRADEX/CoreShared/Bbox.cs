/*
 * Maps a JSON bounding box made of two corner points under the keys sud_ovest and nord_est; both
 * corner types hold the same lon and lat doubles but stay separate classes.
 */
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class Bbox
    {
        [JsonProperty(PropertyName = "sud_ovest")]
        public SudOvest SudOvest { get; set; }
        [JsonProperty(PropertyName = "nord_est")]
        public NordEst NordEst { get; set; }
    }

    public class SudOvest
    {
        [JsonProperty(PropertyName = "lon")]
        public double Lon { get; set; }
        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }
    }

    public class NordEst
    {
        [JsonProperty(PropertyName = "lon")]
        public double Lon { get; set; }
        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }
    }

}
