using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A favourite of the earlier app versions: a stop or place (indFermata) or an address. Kept
	/// to move old favourites to FavouriteStops, FavouritePois and FavouriteAddresses, and to carry
	/// a FavouriteAddresses (same JSON fields, Home included) to its details screen.
	/// </summary>
	public class Preferiti
	{
		[PrimaryKey]
		public int id { get; set; }
		public int idPoi { get; set; }
		public int id_Poi { get; set; }
		public int id_PoiType { get; set; }
		public bool indFermata { get; set; }
		public string descr { get; set; }
		public string descrUtente { get; set; }
		public double lat { get; set; }
		public double lon { get; set; }
		public bool Home { get; set; }
	}
}
