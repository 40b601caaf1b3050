/*
 * Asynchronous provider for ConfigParameter rows that hands its operations to a
 * ConfigParameterAsyncDatabase and returns that database's task without awaiting it. The database
 * is opened once in the constructor at the inherited dbLocation and kept for the instance's
 * lifetime, so all calls on one provider share it. Rows are deleted by a string id, and the
 * integer-id delete required by the base class is refused.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.DL;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORRADEX.DAL.Synchronous
{
    public class DataConfigParameterAsyncProvider : DataAsyncProvider<ConfigParameter>
    {
        protected ConfigParameterAsyncDatabase DB { get; set; } = null;

        public DataConfigParameterAsyncProvider()
        {
            DB = new ConfigParameterAsyncDatabase(dbLocation);
        }

        public override Task<int> InsertOrReplaceAllItem(IEnumerable<ConfigParameter> items)
        {
            return DB.InsertOrReplaceItem(items);
        }

        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<ConfigParameter>();
        }

        public override Task<List<ConfigParameter>> GetItems()
        {
            return DB.GetItems<ConfigParameter>();
        }

        public override Task<ConfigParameter> GetItem(int id)
        {
            return DB.GetItem<ConfigParameter>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<ConfigParameter> items)
        {
            return DB.InsertAllItem(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<ConfigParameter> items)
        {
            return DB.UpdateAllItem(items);
        }

        public override Task<int> InsertItem(ConfigParameter item)
        {
            return DB.InsertItem(item);
        }

        public override Task<int> SaveItem(ConfigParameter item)
        {
            return DB.SaveItem(item);
        }

        public Task<int> DeleteItem(string id)
        {
            return DB.DeleteItem<ConfigParameter>(id);
        }

        public override Task<int> DeleteItem(int id)
        {
            // This overload is refused instead of being forwarded, so callers must use the
            // string-id overload above. The method is not async, so the exception is thrown at the
            // call itself, before any task is returned.
            throw new System.NotSupportedException();
        }
    }
}
