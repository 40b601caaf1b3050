/*
 * Stores Preferiti records through a PreferitiDatabase opened at DBLocation from UserDataProvider,
 * not at the dbLocation the DataProvider-based classes use. Each member forwards to one generic DB
 * call. GetItemByPoiId looks a record up by its poi id, and GetAll copies the rows into a new List
 * or returns null when the database returned null.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
	public class DataPreferitiProvider : UserDataProvider<Preferiti>
	{
		protected PreferitiDatabase DB
		{
			get;
			set;
		}

		public DataPreferitiProvider ()
		{
			
			using (DB) {
				DB = new PreferitiDatabase (DBLocation);
			}

		}

		/// <summary>
		/// 创建和更新 Preferiti
		/// </summary>
		/// <returns>创建更新的行数</returns>
		/// <param name="item">Item.</param>
		public override int Save (Preferiti item)
		{
			using (DB) {
				return DB.SaveItem<Preferiti> (item);
			}

		}

		public override Preferiti GetByID (Preferiti item)
		{
			using (DB) {
				return DB.GetItem<Preferiti> (item.id);
			}
		}

		public Preferiti GetItemByPoiId(int id_poi)
		{
			using (DB)
			{
				return DB.GetItemByPoiId<Preferiti>(id_poi);
			}
		}

		public override IEnumerable<Preferiti> GetAll ()
		{
			using (DB) {
				var items = DB.GetItems<Preferiti> ();
				if (items == null)
					return null;

				return new List<Preferiti> (items);
			}
		}

		public override int InsertAll (IEnumerable<Preferiti> item)
		{
			using (DB) {
				return DB.InsertAllItem<Preferiti> (item);
			}

		}

		public override int Insert (Preferiti item)
		{
			using (DB) {
				return DB.InsertItem<Preferiti> (item);
			}

		}

		public override bool Delete (int id)
		{
			using (DB) {
				// True only when exactly one row was deleted; an unknown id, which deletes zero
				// rows, gives false.
				return DB.DeleteItem<Preferiti> (id) == 1;
			}
		}

		public override int DeleteAll ()
		{
			using (DB) {
				return DB.DeleteAll<Preferiti> ();
			}
		}

		public override int InsertOrReplaceAll (IEnumerable<Preferiti> list)
		{
			using (DB) {
				return DB.InsertOrReplaceAllExt(list);
			}
		}
	}
}
