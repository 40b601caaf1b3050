using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A traffic news item. descr is HTML; lines lists the line names it concerns, each in single
	/// quotes ("'M1','90'").
	/// </summary>
	public class NewsInfoTraffico
	{
		[PrimaryKey]
		public int id { get; set; }
		public string title { get; set; }
		public string descr { get; set; }
		public string lines { get; set; }
		public string tsdatepublish { get; set; }
	}
}
