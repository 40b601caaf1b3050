using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A favourite place, by the poi_object_id of its Poi; Home shows it on the home page.
	/// </summary>
	public class FavouritePois
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public string Poi_id { get; set; }
		public int Poi_type { get; set; }
		public bool Home { get; set; }

		public FavouritePois() { }

		public FavouritePois(string poi_id, int poi_type, bool home)
		{
			Poi_id = poi_id;
			Poi_type = poi_type;
			Home = home;
		}
	}
}
