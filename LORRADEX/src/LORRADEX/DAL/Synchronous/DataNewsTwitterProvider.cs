/*
 * Stores NewsTwitter records through a NewsTwitterDatabase that is created once in the constructor
 * and reused by every call. Each member forwards to one generic DB call. GetAll copies the rows
 * into a new List, or returns null when the database returned null.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
	public class DataNewsTwitterProvider : DataProvider<NewsTwitter>
	{
		protected NewsTwitterDatabase DB
		{
			get;
			set;
		}

		public DataNewsTwitterProvider()
		{
			DB = new NewsTwitterDatabase(dbLocation);
		}

		/// <summary>
		/// 创建和更新 News
		/// </summary>
		/// <returns>创建更新的行数</returns>
		/// <param name="item">Item.</param>
		public override int Save(NewsTwitter item)
		{
			return DB.SaveItem<NewsTwitter>(item);

		}

		public override NewsTwitter GetByID(NewsTwitter item)
		{
			return DB.GetItem<NewsTwitter>(item.id);
		}


		public override IEnumerable<NewsTwitter> GetAll()
		{
			var items = DB.GetItems<NewsTwitter>();

			if (items == null)
				return null;

			return new List<NewsTwitter>(items);
		}

		public override int InsertAll(IEnumerable<NewsTwitter> item)
		{
			return DB.InsertAllItem<NewsTwitter>(item);

		}

		public override int Insert(NewsTwitter item)
		{
			return DB.InsertItem<NewsTwitter>(item);

		}

		public override bool Delete(int id)
		{
			// True only when exactly one row was deleted; an unknown id yields false.
			return DB.DeleteItem<NewsTwitter>(id) == 1;
		}

		public override int DeleteAll()
		{
			return DB.DeleteAll<NewsTwitter>();
		}

		public override int InsertOrReplaceAll(IEnumerable<NewsTwitter> list)
		{
			return DB.InsertOrReplaceAllExt(list);
		}
	}
}
