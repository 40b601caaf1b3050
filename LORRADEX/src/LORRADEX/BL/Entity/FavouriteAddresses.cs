using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A favourite address; Home shows it on the home page.
	/// </summary>
	public class FavouriteAddresses
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public string Descr { get; set; }
		public string DescrUtente { get; set; }
		public double Lat { get; set; }
		public double Lon { get; set; }
		public bool Home { get; set; }
	}
}
