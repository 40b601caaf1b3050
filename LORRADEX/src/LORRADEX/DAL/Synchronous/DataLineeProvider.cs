/*
 * Reads and writes Linee rows through a LineeDatabase. Standard members forward to one generic DB
 * call each. List reads copy the results into a new List and turn a null database result into
 * null. Extra lookups select lines by one type, by a set of types, by a set of ids, or by a single
 * string key.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
	public class DataLineeProvider : DataProvider<Linee>
	{
		protected LineeDatabase DB
		{
			get;
			set;
		}

		public DataLineeProvider ()
		{
			
			using (DB) {
				DB = new LineeDatabase (dbLocation);
			}

		}

		/// <summary>
		/// 创建和更新 Linee
		/// </summary>
		/// <returns>创建更新的行数</returns>
		/// <param name="item">Item.</param>
		public override int Save (Linee item)
		{
			using (DB) {
				return DB.SaveItem<Linee> (item);
			}

		}

		public override Linee GetByID (Linee item)
		{
			using (DB) {
				return DB.GetItem<Linee> (item.id);
			}
		}

		/// <summary>
		/// The same id is bound to both placeholders, so it matches either line_id or name. When
		/// several rows match, the first row returned wins, and no match gives null.
		/// </summary>
		public Linee GetByID(string id)
		{
			using (DB) {
				string sql = "select * from Linee where Linee.line_id=? or Linee.name=?";

				return DB.Query<Linee> (sql, id, id).FirstOrDefault ();
			}
		}

		public override IEnumerable<Linee> GetAll ()
		{
			using (DB) {
				var items = DB.GetItems<Linee> ();
				return items == null ? null : new List<Linee> (items);
			}
		}

		/// <summary>
		/// strWhere is handed unchanged to the database call and defaults to an empty string.
		/// </summary>
		public IEnumerable<Linee> GetItemsByLineType (int typeId, string strWhere = "")
		{
			using (DB) {
				var items = DB.GetItemsByLineType<Linee> (typeId, strWhere);
				return items == null ? null : new List<Linee> (items);
			}
		}

		public IEnumerable<Linee> GetItemsByLineTypes (int[] typeIds)
		{
			using (DB) {
				var items = DB.GetItemsByLineTypes<Linee> (typeIds);
				return items == null ? null : new List<Linee> (items);
			}
		}

		public IEnumerable<Linee> GetItemsByLineIds (int[] lineIds)
		{
			using (DB) {
				var items = DB.GetItemsByLineIds<Linee> (lineIds);
				return items == null ? null : new List<Linee> (items);
			}
		}

		public override int InsertAll (IEnumerable<Linee> item)
		{
			using (DB) {
				return DB.InsertAllItem<Linee> (item);
			}

		}

		public override int Insert (Linee item)
		{
			using (DB) {
				return DB.InsertItem<Linee> (item);
			}

		}

		public override bool Delete (int id)
		{
			using (DB) {
				// True only when exactly one row was deleted; zero rows for an unknown id gives
				// false.
				return DB.DeleteItem<Linee> (id) == 1;
			}
		}

		public override int DeleteAll ()
		{
			using (DB) {
				return DB.DeleteAll<Linee> ();
			}
		}

		public override int InsertOrReplaceAll (IEnumerable<Linee> list)
		{
			using (DB) {
				return DB.InsertOrReplaceAllExt(list);
			}
		}

	}
}
