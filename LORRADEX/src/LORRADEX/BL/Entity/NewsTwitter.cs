using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A short news post; title holds its whole text.
	/// </summary>
	public class NewsTwitter
	{
		[PrimaryKey]
		public int id { get; set; }
		public string title { get; set; }
		public string tsdatepublish { get; set; }
	}
}
