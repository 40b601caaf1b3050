/*
 * Gives task-based access to NewsInfoTraffico rows through a NewsInfoAsyncDatabase, which the
 * constructor builds once from the inherited dbLocation. Each method forwards to one database call
 * and returns its Task without awaiting. No using block is involved, so the database object stays
 * open for the provider's lifetime, and errors appear when the caller awaits the task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataNewsInfoAsyncProvider : DataAsyncProvider<NewsInfoTraffico>
    {
        protected NewsInfoAsyncDatabase DB { get; set; }

        public DataNewsInfoAsyncProvider()
        {
            DB = new NewsInfoAsyncDatabase(dbLocation);
        }

        #region DataAsyncProvider<NewsInfoTraffico>
        public override Task<int> InsertOrReplaceAllItem(IEnumerable<NewsInfoTraffico> items)
        {
            // Calls the database's InsertOrReplace with the whole sequence, not a generic per-type
            // method. The task yields its count.
            return DB.InsertOrReplace(items);
        }
        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<NewsInfoTraffico>();
        }
        public override Task<List<NewsInfoTraffico>> GetItems()
        {
            return DB.GetItems<NewsInfoTraffico>();
        }
        public override Task<NewsInfoTraffico> GetItem(int id)
        {
            return DB.GetItem<NewsInfoTraffico>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<NewsInfoTraffico> items)
        {
            return DB.InsertAllItem<NewsInfoTraffico>(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<NewsInfoTraffico> items)
        {
            return DB.UpdateAllItem<NewsInfoTraffico>(items);
        }

        public override Task<int> InsertItem(NewsInfoTraffico item)
        {
            return DB.InsertItem<NewsInfoTraffico>(item);
        }

        public override Task<int> SaveItem(NewsInfoTraffico item)
        {
            return DB.SaveItem(item);
        }

        public override Task<int> DeleteItem(int id)
        {
            // Deletes by int key. Unlike the InfoTabelle provider, this overload is supported
            // here.
            return DB.DeleteItem<NewsInfoTraffico>(id);
        }
        #endregion
    }
}
