using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
	public class DataPoiLineeProvider : DataProvider<PoiLinea>
	{
		protected PoiLineeDatabase DB
		{
			get;
			set;
		}

		public DataPoiLineeProvider ()
		{
			
			using (DB) {
				DB = new PoiLineeDatabase (dbLocation);
			}

		}

		/// <summary>
		/// 创建和更新 Linee
		/// </summary>
		/// <returns>创建更新的行数</returns>
		/// <param name="item">Item.</param>
		public override int Save (PoiLinea item)
		{
			using (DB) {
				return DB.SaveItem<PoiLinea> (item);
			}

		}

		public override PoiLinea GetByID (PoiLinea item)
		{
			using (DB) {
				return DB.GetItem<PoiLinea> (item.id);
			}
		}

		public IEnumerable<PoiLinea> GetItemsByType(int line_id)
		{
			using (DB) {
				var items = DB.GetItemsById<PoiLinea> (line_id);
				if (items == null)
					return null;

				return new List<PoiLinea> (items);
			}
		}

		public IEnumerable<PoiLinea> GetItemsByType(int[] line_ids)
		{
			using (DB) {
				var items = DB.GetItemsByIds<PoiLinea> (line_ids);
				if (items == null)
					return null;

				return new List<PoiLinea> (items);
			}
		}

		/// <summary>
		/// Looks up the row linking one line to one poi. It returns null when that pair is absent.
		/// </summary>
		public PoiLinea GetItemsByLinePoiId(int line_id, int poi_id)
		{
			using (DB) {
				var item = DB.GetItemsById<PoiLinea> (line_id, poi_id);
				return item ?? null;
			}
		}

		/// <summary>
		/// Filters on the PoiLinea row id column, not on lorradex_stop_id.
		/// </summary>
		public PoiLinea GetPoiLineaByStopID(int stopID)
		{
			using (DB)
			{
				string sql = string.Format("select * from PoiLinea where id= {0}", stopID.ToString());
				var item = DB.Query<PoiLinea>(sql).FirstOrDefault();
				return item ?? null;
			}
		}

		/// <summary>
		/// Lists the lines serving every poi that shares a lorradex_stop_id with poi_id, with one
		/// row per line. A line is dropped when this stop is its last one (sort equals the line's
		/// max sort). For example, a line with sorts 0..12 is skipped at sort 12. A sort 0 entry
		/// counts only when the line has no nonzero-sort entry at this stop. descr falls back to
		/// Linee.descr when name or veletta is null, because || yields null in SQLite.
		/// </summary>
		public IEnumerable<Stop> GetItemsByPoiId(int poi_id)
		{
			using (DB) {
				string sql = string.Format("select" +
											" distinct coalesce(Linee.name || ' - ' || Linee.veletta, Linee.descr) as descr" +
											" ,PoiLinea.line_id" +
											" ,PoiLinea.id from" +
											" Linee" +
											" inner join" +
											" (" +
											" select Poilinea.line_id, id as id from poilinea" +
											" inner join" +
											" (" +
											" select line_id, max(sort) totstops " +
											" from PoiLinea" +
											" group by line_id" +
											" ) L on L.line_id = Poilinea.line_id" +
											" where" +
											" poi_id in (select poi_id from poilinea where lorradex_stop_id = (select lorradex_stop_id from poilinea where poi_id = {0})) and" +
											" ((sort <> totstops and sort > 0) or (sort = 0 and not exists (select sort from PoiLinea where sort <> 0 and line_id = L.line_id and poi_id in (select poi_id from poilinea where lorradex_stop_id = (select lorradex_stop_id from poilinea where poi_id = {0}))))" +
											" )" +
											" group by Poilinea.line_id" +
											" )" +
											" PoiLinea on Linee.id = PoiLinea.line_id;"
											, poi_id.ToString());
				
				var items = DB.Query<Stop>(sql);

				// The ?? null has no effect, and the query result is returned as is.
				return items ?? null;
			}
		}

		public override IEnumerable<PoiLinea> GetAll ()
		{
			using (DB) {
				var items = DB.GetItems<PoiLinea> ();
				return items == null ? null : new List<PoiLinea> (items);
			}
		}

		public override int InsertAll (IEnumerable<PoiLinea> item)
		{
			using (DB) {
				return DB.InsertAllItem<PoiLinea> (item);
			}

		}

		public override int Insert (PoiLinea item)
		{
			using (DB) {
				return DB.InsertItem<PoiLinea> (item);
			}

		}

		public override bool Delete (int id)
		{
			using (DB) {
				return DB.DeleteItem<PoiLinea> (id) == 1;
			}
		}

		public override int DeleteAll ()
		{
			using (DB) {
				return DB.DeleteAll<PoiLinea> ();
			}
		}

		public override int InsertOrReplaceAll (IEnumerable<PoiLinea> list)
		{
			using (DB) {
				return DB.InsertOrReplaceAllExt(list);
			}
		}
	}
}
