/*
 * Holds map layer data: LayerPolyline and LineaPolyline carry a shape with south-west and
 * north-east bounding-box corners. Layers is a SQLite row keyed by id that stores its GeoJSON as
 * text, with latitude and longitude bounds and a poi_type number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace LORRADEX.BL.Entity
{
    public class LayerPolyline
    {
        [JsonProperty("geojson")]
        public string geojson { get; set; }

        public System.Collections.Generic.List<double> bbox_sud_ovest { get; set; }

        public System.Collections.Generic.List<double> bbox_nord_est { get; set; }
    }

    public class Layers
    {
        [SQLite.PrimaryKey, SQLite.Indexed]
        public int id { get; set; }

        public int poi_type { get; set; }

        public string geojson { get; set; }

        public double lat_min { get; set; }
        public double lat_max { get; set; }
        public double lon_min { get; set; }
        public double lon_max { get; set; }

        [JsonIgnore]
        public JObject geoJson
        {
            get
            {
                // Parses the stored text anew on every read, so each access returns a separate
                // JObject and edits to it do not change geojson.
                return JsonConvert.DeserializeObject<JObject>(geojson);
            }
        }

        /// <summary>
        /// Looked up through DataPoiTypeController on each read rather than stored in the row.
        /// </summary>
        public PoiType PoiType =>LORRADEX.Core.BusinessLayer.Controller.Data.DataPoiTypeController.GetPoiType(poi_type);
    }

    public class LineaPolyline
    {
        [JsonProperty("polyline")]
        public JObject polyline { get; set; }
        public System.Collections.Generic.List<double> bbox_sud_ovest { get; set; }
        public System.Collections.Generic.List<double> bbox_nord_est { get; set; }
    }
}
