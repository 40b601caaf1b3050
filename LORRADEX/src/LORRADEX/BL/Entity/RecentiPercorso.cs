using System;
using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A recent journey search; indPreferito marks the ones kept as favourites. datQuando is the
	/// request date as text ("yyyy-MM-ddTHH:mm").
	/// </summary>
	public class RecentiPercorso
	{
		[PrimaryKey, AutoIncrement]
		public int id { get; set; }
		public double latStart { get; set; }
		public double lonStart { get; set; }
		public double latEnd { get; set; }
		public double lonEnd { get; set; }
		public string descStart { get; set; }
		public string descEnd { get; set; }
		public string datQuando { get; set; }
		public string option { get; set; }
		public string transportMean { get; set; }
		public bool indPreferito { get; set; }
		public DateTime DataVisualizzazione { get; set; }
	}
}
