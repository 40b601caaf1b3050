namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A line serving a stop, as the PoiLinea queries return it: id is the PoiLinea id.
	/// </summary>
	public class Stop
	{
		public int id { get; set; }
		public int line_id { get; set; }
		public string descr { get; set; }
	}
}
