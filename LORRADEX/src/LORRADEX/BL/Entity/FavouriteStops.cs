using System;
using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A favourite stop on one line (Line_id 0: the stop with all its lines). Poi_id is the
	/// poi_object_id of the stop's Poi, which is numeric.
	/// </summary>
	public class FavouriteStops
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public int Poi_id { get; set; }
		public int Line_id { get; set; }
		public int Poi_type { get; set; }
		public bool Home { get; set; }

		public FavouriteStops() { }

		public FavouriteStops(string poi_id, int line_id, int poi_type, bool home)
		{
			Poi_id = Convert.ToInt32(poi_id);
			Line_id = line_id;
			Poi_type = poi_type;
			Home = home;
		}
	}
}
