using System.Collections.Generic;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Newtonsoft.Json;
using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A point of the network database: a stop, a station or any other place on the map.
	/// terminal is filled by the queries that join PoiLinea.
	/// </summary>
	public class Poi
	{
		[PrimaryKey]
		public int id { get; set; }
		public int poi_id { get; set; }
		public string poi_object_id { get; set; }
		public int poi_type { get; set; }
		public string title { get; set; }
		public string descr { get; set; }
		public double lat { get; set; }
		public double lon { get; set; }
		public bool deleted { get; set; }
		public bool visible { get; set; }
		public bool terminal { get; set; }
		public string PoiJsonDetail { get; set; }

		/// <summary>
		/// PoiJsonDetail parsed again on every read; null when it is empty.
		/// </summary>
		[JsonIgnore]
		public Dictionary<string, string> Poidetail =>
			string.IsNullOrEmpty(PoiJsonDetail) ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(PoiJsonDetail);

		[JsonIgnore]
		public PoiType PoiType => DataPoiTypeController.GetPoiType(poi_type);

		public bool IsTerminal() => terminal;
	}
}
