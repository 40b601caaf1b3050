/*
 * Reads and writes Poi rows through a PoiDatabase and answers map and search queries. Generic
 * members forward to one DB call each, and list results are copied into a new List, with a null
 * database result kept as null. Most handwritten queries return only rows with deleted = 0 and
 * visible = 1. Area queries take range as [min_lat, max_lat, min_lng, max_lng] and order by
 * poi_type, then title.
 */
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;


namespace LORRADEX.DAL.Synchronous
{
	public class DataPoiProvider : DataProvider<Poi>
	{
		protected PoiDatabase DB { get; set; }

		public DataPoiProvider()
		{
			DB = new PoiDatabase(dbLocation);
		}

		public override int Save(Poi item)
		{
			using (DB)
			{
				return DB.SaveItem(item);
			}
		}

		public override Poi GetByID(Poi id)
		{
			using (DB)
			{
				// The left join keeps a Poi that has no PoiLinea row, with terminal then null. If
				// the Poi has several PoiLinea rows, only the first row returned is kept. Only the
				// id of the passed Poi is used.
				string sql = string.Format("select Poi.*, PoiLinea.terminal from Poi left join PoiLinea on Poi.id = PoiLinea.poi_id where Poi.id = {0} and deleted = 0 and visible = 1", id.id);
				return DB.Query<Poi>(sql).FirstOrDefault();
			}
		}

		public Poi GetByPoiId(int id)
		{
			using (DB)
			{
				// Matches the poi_id column, not the row id, and does not filter on deleted or
				// visible.
				string sql = string.Format("Select * From Poi where Poi.poi_id = {0}", id);
				return DB.Query<Poi>(sql).FirstOrDefault();
			}
		}

		public IEnumerable<Poi> GetItemsByType(int type)
		{
			using (DB)
			{
				var items = DB.GetItemsByType<Poi>(type);

				return items == null ? null : new List<Poi>(items);
			}
		}

		public override IEnumerable<Poi> GetAll()
		{
			using (DB)
			{
				var items = DB.GetItems<Poi>();

				return items == null ? null : new List<Poi>(items);
			}
		}


		public IEnumerable<Poi> MatchPois(double[] range, int[] types)
		{
			using (DB)
			{
				// A null or empty types array returns null before any query runs.
				if (types == null || !types.Any())
					return null;
				// Replacing ',' with '.' keeps a number valid in SQL under cultures that format
				// 45.5 as "45,5".
				string min_lat = range[0].ToString().Replace(',', '.');
				string max_lat = range[1].ToString().Replace(',', '.');
				string min_lng = range[2].ToString().Replace(',', '.');
				string max_lng = range[3].ToString().Replace(',', '.');

				// Both joins are left joins, so a Poi without a matching stop still appears.
				// distinct collapses rows that the joins repeat with identical selected columns,
				// terminal included.
				string sql = string.Format("select distinct poi.id, poi.poi_id, poi.lat, poi.lon, poi.descr, poi.poi_type, poi.title, poi.poi_object_id, s.terminal" +
					" from poi " +
					"left join poilinea s on poi.poi_object_id = s.lorradex_stop_id " +
					"left join linee l on l.id = s.line_id and l.line_type = 7 " +
					"where (lat >= {0} and lat <= {1}  and lon >= {2} and lon <= {3}) " +
					"and poi_type in ({4}) " +
					"and poi.deleted = 0 and visible = 1 " +
					"order by poi_type, title", min_lat, max_lat, min_lng, max_lng, string.Join(",", types));

				var items = DB.Query<Poi>(sql);
				return items == null ? null : new List<Poi>(items);
			}
		}

		public IEnumerable<Poi> MatchPois(double[] range)
		{
			using (DB)
			{
				string min_lat = range[0].ToString().Replace(',', '.');
				string max_lat = range[1].ToString().Replace(',', '.');
				string min_lng = range[2].ToString().Replace(',', '.');
				string max_lng = range[3].ToString().Replace(',', '.');
				// The inner join keeps only Pois whose type exists in PoiType and has
				// IndVisualizzaSuMappa = 1.
				string sql = string.Format("select poi.id, poi.poi_id, poi.lat, poi.lon, poi.descr, poi.poi_type, poi.title" +
					" from poi" +
					" inner join poitype on poi.poi_type = poitype.id" +
					" where (lat >= {0} and lat <= {1}  and lon >= {2} and lon <= {3}) " +
					" and poitype.IndVisualizzaSuMappa = 1 and poi.deleted = 0 and poi.visible = 1" +
					" order by poi_type, title", min_lat, max_lat, min_lng, max_lng);

				var items = DB.Query<Poi>(sql);
				return items == null ? null : new List<Poi>(items);
			}
		}

		public IEnumerable<Poi> GetPoisByIds(int[] ids, string strWhere = "")
		{
			using (DB)
			{
				var items = DB.GetItemsByIds<Poi>(ids, strWhere);
				return items == null ? null : new List<Poi>(items);
			}
		}

		public IEnumerable<Poi> GetPoisByPoiObjectIds(int[] ids, string strWhere = "")
		{
			using (DB)
			{
				var items = DB.GetItemsByPoiObjectIds<Poi>(ids, strWhere);
				return items == null ? null : new List<Poi>(items);
			}
		}

		public IEnumerable<Poi> GetPoisByPoiObjectIds(string[] ids, string strWhere = "")
		{
			using (DB)
			{
				var items = DB.GetItemsByPoiObjectIds<Poi>(ids, strWhere);
				return items == null ? null : new List<Poi>(items);
			}
		}

		public IEnumerable<Poi> GetPoisByPoiObjectIds(string[] ids, string[] poiType)
		{
			using (DB)
			{
				var items = DB.GetItemsByPoiObjectIds<Poi>(ids, poiType);
				return items == null ? null : new List<Poi>(items);
			}
		}

		public Poi GetPoiByPoiObjectId(string id, string strWhere = "")
		{
			using (DB)
			{
				string sql = "select * From Poi where Poi.poi_object_id = ? and deleted = 0 and visible = 1";
				return DB.Query<Poi>(sql, id).FirstOrDefault();
			}
		}

		public IEnumerable<Poi> GetPoisFermate(string ids_Type, string strWhere)
		{
			using (DB)
			{
				// A null or empty search text returns null.
				if (string.IsNullOrEmpty(strWhere))
					return null;

				// ids_Type is a comma-separated list. Blank entries are dropped and the rest are
				// trimmed, so " 3, 5,," becomes ["3", "5"].
				string[] typeIds = (ids_Type ?? string.Empty)
					.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(t => t.Trim())
					.ToArray();

				// Parameters follow the placeholder order: the search text three times, then one
				// value per type id. The text matches an exact poi_object_id, text anywhere in
				// title, or the start of title.
				var args = new List<object> { strWhere, strWhere, strWhere };
				args.AddRange(typeIds);

				// Each type id gets its own "?", so ["3", "5"] produces "poi_type in (?,?)".
				var items = DB.Query<Poi>(string.Format("select * from poi where (poi_object_id = ? or title like '%' || ? || '%' or title like ? || '%') and poi_type in ({0}) and deleted = 0 and visible = 1 order by poi_type, title",
					string.Join(",", typeIds.Select(t => "?"))), args.ToArray());

				return items == null ? null : new List<Poi>(items);
			}

		}

		public override int InsertAll(IEnumerable<Poi> item)
		{
			using (DB)
			{
				return DB.InsertAllItem<Poi>(item);
			}
		}

		public override int Insert(Poi item)
		{
			using (DB)
			{
				return DB.InsertItem<Poi>(item);
			}
		}

		public override bool Delete(int id)
		{
			using (DB)
			{
				return DB.DeleteItem<Poi>(id) == 1;
			}
		}

		public override int DeleteAll()
		{
			using (DB)
			{
				return DB.DeleteAll<Poi>();
			}
		}

		public override int InsertOrReplaceAll(IEnumerable<Poi> list)
		{
			using (DB)
			{
				return DB.InsertOrReplaceAllExt(list);
			}
		}
	}
}
