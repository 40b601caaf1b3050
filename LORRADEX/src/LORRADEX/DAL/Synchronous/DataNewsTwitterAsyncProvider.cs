/*
 * Gives task-based access to NewsTwitter rows through a NewsTwitterAsyncDatabase, which the
 * constructor builds once from the inherited dbLocation. Every method forwards to a single
 * database call and returns that Task as is, without awaiting it. No using block is involved, so
 * the shared database object is never disposed by this class, and failures surface only when the
 * caller awaits.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataNewsTwitterAsyncProvider : DataAsyncProvider<NewsTwitter>
    {
        protected NewsTwitterAsyncDatabase DB { get; set; }

        public DataNewsTwitterAsyncProvider()
        {
            DB = new NewsTwitterAsyncDatabase(dbLocation);
        }

        #region DataAsyncProvider<NewsTwitter>
        public override Task<int> InsertOrReplaceAllItem(IEnumerable<NewsTwitter> items)
        {
            // Calls the database's InsertOrReplace with the whole sequence. The task yields the
            // database's count.
            return DB.InsertOrReplace(items);
        }
        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<NewsTwitter>();
        }
        public override Task<List<NewsTwitter>> GetItems()
        {
            return DB.GetItems<NewsTwitter>();
        }
        public override Task<NewsTwitter> GetItem(int id)
        {
            return DB.GetItem<NewsTwitter>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<NewsTwitter> items)
        {
            return DB.InsertAllItem<NewsTwitter>(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<NewsTwitter> items)
        {
            return DB.UpdateAllItem<NewsTwitter>(items);
        }

        public override Task<int> InsertItem(NewsTwitter item)
        {
            return DB.InsertItem<NewsTwitter>(item);
        }

        public override Task<int> SaveItem(NewsTwitter item)
        {
            return DB.SaveItem<NewsTwitter>(item);
        }

        public override Task<int> DeleteItem(int id)
        {
            // Deletes by int key, and the task yields the database's delete count.
            return DB.DeleteItem<NewsTwitter>(id);
        }
        #endregion
    }
}
