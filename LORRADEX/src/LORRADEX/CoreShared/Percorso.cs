/*
 * Defines the object graph that Newtonsoft.Json fills from a journey-planning response.
 * PercorsoData holds a message and a list of Percorso entries. Each entry pairs a description with
 * a Journey, which carries its actions, geometry, timing, distance, fare data, transport means and
 * bounding box. The JsonProperty names map the service's snake_case keys onto these properties.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class PercorsoData
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
        /// <summary>
        /// Despite its name, this is the list of Percorso entries read from the "journeys" key; the
        /// Journey objects sit one level down, in each entry's Journey property.
        /// </summary>
        [JsonProperty(PropertyName = "journeys")]
        public List<Percorso> Journey { get; set; }
    }

    public class Percorso
    {
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "journey")]
        public Journey Journey { get; set; }
    }

    public class Journey
    {
        /// <summary>
        /// These property key names are exposed as constants and are not used by this class's JSON
        /// mapping. Both "color" and "colore" are defined as distinct keys.
        /// </summary>
        public const string PROPERTIES_KEY_DETAILID = "detail_id";
        public const string PROPERTIES_KEY_ROW1 = "row1";
        public const string PROPERTIES_KEY_ROW2 = "row2";
        public const string PROPERTIES_KEY_ROW3 = "row3";
        public const string PROPERTIES_KEY_IDLINEA = "id_linea";
        public const string PROPERTIES_KEY_IDPOI = "id_poi";
        public const string PROPERTIES_KEY_IDPOITYPE = "id_poitype";
        public const string PROPERTIES_KEY_COLOR = "color";
        public const string PROPERTIES_KEY_COLORE = "colore";
        public const string PROPERTIES_KEY_LINEID = "line_id";
        public const string PROPERTIES_KEY_STOPID = "stop_id";
        public const string PROPERTIES_KEY_TERMINAL = "terminal";
        public const string PROPERTIES_KEY_SERVICE = "service_id";

        [JsonProperty(PropertyName = "actions")]
        public List<Action> Actions { get; set; }
        [JsonProperty(PropertyName = "geoJson")]
        public GeoJson GeoJson { get; set; }
        /// <summary>
        /// Time, distance and walking meters are kept as the strings the service sends, so any
        /// arithmetic on them needs parsing first.
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public string Time { get; set; }
        [JsonProperty(PropertyName = "distance")]
        public string Distance { get; set; }
        [JsonProperty(PropertyName = "total_walk_meters")]
        public string TotalWalkMeters { get; set; }
        [JsonProperty(PropertyName = "ticket_info")]
        public TicketInfo TicketInfo { get; set; }
        /// <summary>
        /// Kept as an open string-to-string map rather than a typed class, so whatever tariff keys
        /// arrive are preserved as they are.
        /// </summary>
        [JsonProperty(PropertyName = "tariff_info")]
        public Dictionary<string, string> TariffInfo { get; set; }
        [JsonProperty(PropertyName = "datetime_start")]
        public string DatetimeStart { get; set; }
        [JsonProperty(PropertyName = "segments_md5")]
        public string SegmentsMD5 { get; set; }
        [JsonProperty(PropertyName = "transport_mean")]
        public List<TransportMean> TransportMean { get; set; }
        [JsonProperty(PropertyName = "bbox")]
        public Bbox Bbox { get; set; }
        [JsonProperty(PropertyName = "information_message")]
        public string InformationMessage { get; set; }
    }

    /// <summary>
    /// Inside LORRADEX.CoreShared this type shadows System.Action, because names in the enclosing
    /// namespace are found before using directives. That is why List&lt;Action&gt; in Journey binds
    /// here.
    /// </summary>
    public class Action
    {
        /// <summary>
        /// The JSON key "action" is mapped to ActionF because C# does not allow a member to share
        /// its enclosing type's name.
        /// </summary>
        [JsonProperty(PropertyName = "action")]
        public string ActionF { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "detail")]
        public string Detail { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        /// <summary>
        /// Nullable elements let a JSON null inside the coordinate array deserialize instead of
        /// failing.
        /// </summary>
        [JsonProperty(PropertyName = "coordinates")]
        public List<double?> Coordinates { get; set; }
        [JsonProperty(PropertyName = "detail_id")]
        public string DetailID { get; set; }
        [JsonProperty(PropertyName = "real_time")]
        public string RealTime { get; set; }
        /// <summary>
        /// Null when the key is absent or null, which stays distinct from an explicit false.
        /// </summary>
        [JsonProperty(PropertyName = "alert")]
        public bool? Alert { get; set; }
        [JsonProperty(PropertyName = "line_id")]
        public string LineID { get; set; }
        [JsonProperty(PropertyName = "frequency")]
        public string Frequency { get; set; }
        [JsonProperty(PropertyName = "line_type")]
        public string LineType { get; set; }
    }
}
