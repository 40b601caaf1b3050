/*
 * Stores NewsInfoTraffico records through a NewsInfoDatabase that is created once in the
 * constructor and reused by every call. Each member forwards to one generic DB call. GetAll copies
 * the rows into a new List, or returns null when the database returned null.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
	public class DataNewsInfoProvider : DataProvider<NewsInfoTraffico>
	{
		protected NewsInfoDatabase DB
		{
			get;
			set;
		}

		public DataNewsInfoProvider ()
		{
			DB = new NewsInfoDatabase (dbLocation);
		}

		/// <summary>
		/// 创建和更新 News
		/// </summary>
		/// <returns>创建更新的行数</returns>
		/// <param name="item">Item.</param>
		public override int Save (NewsInfoTraffico item)
		{
			return DB.SaveItem<NewsInfoTraffico> (item);

		}

		public override NewsInfoTraffico GetByID (NewsInfoTraffico item)
		{
			return DB.GetItem<NewsInfoTraffico> (item.id);
		}


		public override IEnumerable<NewsInfoTraffico> GetAll ()
		{
			var items = DB.GetItems<NewsInfoTraffico> ();

			if (items == null)
				return null;

			return new List<NewsInfoTraffico> (items);
		}

		public override int InsertAll (IEnumerable<NewsInfoTraffico> item)
		{
			return DB.InsertAllItem<NewsInfoTraffico> (item);

		}

		public override int Insert (NewsInfoTraffico item)
		{
			return DB.InsertItem<NewsInfoTraffico> (item);

		}

		public override bool Delete (int id)
		{
			// Any count other than one, such as zero for an unknown id, yields false.
			return DB.DeleteItem<NewsInfoTraffico> (id) == 1;
		}

		public override int DeleteAll ()
		{
			return DB.DeleteAll<NewsInfoTraffico> ();
		}

		public override int InsertOrReplaceAll (IEnumerable<NewsInfoTraffico> list)
		{
			return DB.InsertOrReplaceAllExt(list);
		}
	}
}
