using System;
using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A recently searched stop (indFermata) or place. idPoi is the Poi id, id_Poi its poi_id.
	/// A new one is seen now (FindStopFragment dates only the ones it updates; lists show the latest first).
	/// </summary>
	public class Recenti
	{
		[PrimaryKey, AutoIncrement]
		public int id { get; set; }
		public int idPoi { get; set; }
		public int id_Poi { get; set; }
		public int id_PoiType { get; set; }
		public string descr { get; set; }
		public double lat { get; set; }
		public double lon { get; set; }
		public bool indFermata { get; set; }
		public bool indSee { get; set; }
		public DateTime DataVisualizzazione { get; set; } = DateTime.Now;
	}
}
