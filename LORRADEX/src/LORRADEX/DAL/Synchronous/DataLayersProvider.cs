/*
 * Reads and writes Layers rows through a LayersDatabase and adds a map-area lookup. Each standard
 * member forwards to one generic DB call for the Layers type. Reads copy the results into a new
 * List, and a null result from the database is passed on as null. GetLayersByCoords builds its own
 * SQL, filtering by a latitude/longitude window and a set of poi_type values, ordered by poi_type.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
	public class DataLayersProvider : DataProvider<Layers>
	{
		protected LayersDatabase DB
		{
			get;
			set;
		}

		public DataLayersProvider ()
		{
			using (DB) {
				DB = new LayersDatabase (dbLocation);
			}

		}

		/// <summary>
		/// 创建和更新 Layer
		/// </summary>
		/// <returns>创建更新的行数</returns>
		/// <param name="item">Item.</param>
		public override int Save (Layers item)
		{
			using (DB) {
				return DB.SaveItem<Layers> (item);
			}

		}

		public override Layers GetByID (Layers item)
		{
			using (DB) {
				return DB.GetItem<Layers> (item.id);
			}
		}

		public override IEnumerable<Layers> GetAll ()
		{
			using (DB) {
				var items = DB.GetItems<Layers> ();

				if (items == null)
					return null;

				return new List<Layers> (items);
			}
		}

		public override int InsertAll (IEnumerable<Layers> item)
		{
			using (DB) {
				return DB.InsertAllItem<Layers> (item);
			}

		}

		public override int Insert (Layers item)
		{
			using (DB) {
				return DB.InsertItem<Layers> (item);
			}

		}

		public override bool Delete (int id)
		{
			using (DB) {
				// Reports true only when exactly one row was removed, so an unknown id, which
				// deletes zero rows, gives false.
				return DB.DeleteItem<Layers> (id) == 1;
			}
		}

		public override int DeleteAll ()
		{
			using (DB) {
				return DB.DeleteAll<Layers> ();
			}
		}

		public override int InsertOrReplaceAll (IEnumerable<Layers> list)
		{
			using (DB) {
				return DB.InsertOrReplaceAllExt(list);
			}
		}

		/// <summary>
		/// range is read as [min_lat, max_lat, min_lng, max_lng] and so must hold at least four
		/// values. A null or empty types array returns null before any query runs.
		/// </summary>
		public IEnumerable<Layers> GetLayersByCoords (double[] range, int[] types)
		{
			if (types == null || types.Count () == 0)
				return null;

			double min_lat = range [0];
			double max_lat = range [1];
			double min_lng = range [2];
			double max_lng = range [3];

			// A layer matches when any of its four bounding-box corners (lat_min or lat_max paired
			// with lon_min or lon_max) falls inside the window. Replace(',', '.') turns a
			// culture-formatted "45,5" into "45.5" so SQLite reads a decimal. types is joined as a
			// plain list, so {3, 7} gives "poi_type in (3,7)".
			var items = DB.Query<Layers> (@"select * from Layers where " +
							"((lat_min >= " + min_lat.ToString().Replace(',','.') + " and lat_min <= " + max_lat.ToString().Replace(',','.') + " and lon_min >= " + min_lng.ToString().Replace(',','.') + " and lon_min <= " + max_lng.ToString().Replace(',','.') + ") or " +
							"(lat_max >= " + min_lat.ToString().Replace(',','.') + " and lat_max <= " + max_lat.ToString().Replace(',','.') + " and lon_min >= " + min_lng.ToString().Replace(',','.') + " and lon_min <= " + max_lng.ToString().Replace(',','.') + ") or " +
							"(lat_min >= " + min_lat.ToString().Replace(',','.') + " and lat_min <= " + max_lat.ToString().Replace(',','.') + " and lon_max >= " + min_lng.ToString().Replace(',','.') + " and lon_max <= " + max_lng.ToString().Replace(',','.') + ") or " +
							"(lat_max >= " + min_lat.ToString().Replace(',','.') + " and lat_max <= " + max_lat.ToString().Replace(',','.') + "  and lon_max >= " + min_lng.ToString().Replace(',','.') + " and lon_max <= " + max_lng.ToString().Replace(',','.') + ")) and poi_type in (" + string.Join(",", types) + ") order by poi_type ");

			if (items == null)
				return null;

			return new List<Layers> (items);
		}
	}
}
