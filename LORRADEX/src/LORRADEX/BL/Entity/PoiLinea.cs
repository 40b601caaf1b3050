using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A stop of a line: the id is the stop id the status service uses, sort its place along the
	/// line (0 for stops of the alternative route).
	/// </summary>
	public class PoiLinea
	{
		[PrimaryKey]
		public int id { get; set; }
		[Indexed]
		public int line_id { get; set; }
		[Indexed]
		public int poi_id { get; set; }
		public int sort { get; set; }
		public string lorradex_stop_id { get; set; }
		public bool terminal { get; set; }

		public bool IsTerminal() => terminal;
	}
}
