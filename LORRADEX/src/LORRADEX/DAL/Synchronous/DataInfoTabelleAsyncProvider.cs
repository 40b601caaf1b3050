/*
 * Gives task-based access to InfoTabelle rows through an InfoTabelleAsyncDatabase, which the
 * constructor builds once from the inherited dbLocation. Each method returns the database's Task
 * directly, without awaiting it or wrapping it in using. The database object therefore stays open
 * for the provider's lifetime, and any failure surfaces when the caller awaits.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataInfoTabelleAsyncProvider : DataAsyncProvider<InfoTabelle>
    {
        protected InfoTabelleAsyncDatabase DB { get; set; }
        public DataInfoTabelleAsyncProvider()
        {

            DB = new InfoTabelleAsyncDatabase(dbLocation);
        }

        public override Task<int> InsertOrReplaceAllItem(IEnumerable<InfoTabelle> items)
        {
            // Hands the whole sequence to the database in one call. The task yields the database's
            // count.
            return DB.InsertOrReplaceItem<InfoTabelle>(items);
        }
        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<InfoTabelle>();
        }
        public override Task<List<InfoTabelle>> GetItems()
        {
            return DB.GetItems<InfoTabelle>();
        }
        public override Task<InfoTabelle> GetItem(int id)
        {
            return DB.GetItem<InfoTabelle>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<InfoTabelle> items)
        {
            return DB.InsertAllItem<InfoTabelle>(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<InfoTabelle> items)
        {
            return DB.UpdateAllItem<InfoTabelle>(items);
        }

        public override Task<int> InsertItem(InfoTabelle item)
        {
            return DB.InsertItem<InfoTabelle>(item);
        }

        public override Task<int> SaveItem(InfoTabelle item)
        {
            return DB.SaveItem<InfoTabelle>(item);
        }

        /// <summary>
        /// Deletes by string key. The int overload below cannot delete.
        /// </summary>
        public Task<int> DeleteItem(string id)
        {
            return DB.DeleteItem<InfoTabelle>(id);
        }


        public override Task<int> DeleteItem(int id)
        {
            // Throws NotSupportedException on every call. Deleting by key goes through the string
            // overload instead.
            throw new System.NotSupportedException();
        }
    }
}
