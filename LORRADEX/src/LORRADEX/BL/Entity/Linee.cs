using SQLite;

namespace LORRADEX.BL.Entity
{
	public class Linee
	{
		/// <summary>
		/// Values of line_type. Urban lines are listed with the trams and interurban lines with the
		/// buses, so they share their values.
		/// </summary>
		public enum LineType
		{
			Metro = 1,
			Tram = 2,
			Bus = 3,
			Urbane = Tram,
			Interurbane = Bus,
			Turistica = 4,
			Battello = 5,
			Funivia = 6,
			Radiobus = 7
		}

		[PrimaryKey]
		public int id { get; set; }
		public string line_id { get; set; }
		public string name { get; set; }
		public string descr { get; set; }
		public string veletta { get; set; }
		public string descrHTML { get; set; }
		public int line_type { get; set; }

		/// <summary>
		/// Checked in the line list; not stored.
		/// </summary>
		[Ignore]
		public bool Selected { get; set; }
	}
}
