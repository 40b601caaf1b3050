using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A kind of point (metro station 10, surface stop 11, radiobus stop 27, ...) with its map and
	/// home flags. url_provider is the service path of types whose points come from the server;
	/// url_detail is the format of their detail page.
	/// </summary>
	public class PoiType
	{
		[PrimaryKey]
		public int id { get; set; }
		public int sort { get; set; }
		public bool deleted { get; set; }
		public bool visible { get; set; }
		public bool enabled { get; set; }
		public bool bhomeflag { get; set; }
		public bool islayer { get; set; }
		public string layercolor { get; set; }
		public bool IndVisualizzaSuMappa { get; set; }
		public bool IndVisualizzaSuMappaAlternate { get; set; }
		public string url_provider { get; set; }
		public string url_detail { get; set; }
	}
}
