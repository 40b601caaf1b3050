using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class LinesResultData
    {

        /// <summary>
        /// ServiceId is nullable because only some lines carry it; LineId alone is not unique
        /// across sources.
        /// </summary>
        [JsonProperty("serviceId")]
        public int? ServiceId { get; set; } //campo deciso da noi = line_source + line_id sar√† quello univoco da utilizzare nei vari displaybus realizzati solo per fermate attive at/at

        [JsonProperty("line_id")]
        public int LineId { get; set; }
        [JsonProperty("line_source")]
        public string LineSource { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("descr")]
        public string Descr { get; set; }
        [JsonProperty("polyline")]
        public string Polyline { get; set; }
        [JsonProperty("polyline_alt")]
        public string PolylineAlternative { get; set; }
        [JsonProperty("descrHTML")]
        public string DescrHTML { get; set; }

    }
}
