namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A company news item; descr is HTML.
	/// </summary>
	public class NewsLorradexInforma
	{
		public int id { get; set; }
		public string title { get; set; }
		public string descr { get; set; }
	}
}
