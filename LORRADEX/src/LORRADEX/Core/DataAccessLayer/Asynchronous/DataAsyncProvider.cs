/*
 * Declares the asynchronous data-access contract for one entity type T: list and by-id reads, bulk
 * and single writes, and deletes, each returning a Task. Concrete providers supply the storage
 * behind it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.Core.DataAccessLayer;

namespace LORRADEX.Core.DataAccessLayer.Asynchronous
{
    public abstract class DataAsyncProvider<T> : BaseDataProvider where T : class
    {
        /// <summary>
        /// Static inside a generic class, so each closed type T keeps its own copy. Every
        /// construction overwrites it with the current database path.
        /// </summary>
        protected static string dbLocation;

        public abstract Task<List<T>> GetItems();
        public abstract Task<T> GetItem(int id);
        public abstract Task<int> InsertAllItem(IEnumerable<T> items);
        public abstract Task<int> UpdateAllItem(IEnumerable<T> items);
        public abstract Task<int> InsertOrReplaceAllItem(IEnumerable<T> items);
        public abstract Task<int> DeleteAllItem();
        public abstract Task<int> InsertItem(T item);
        public abstract Task<int> SaveItem(T item);
        public abstract Task<int> DeleteItem(int id);

        public DataAsyncProvider()
        {
            dbLocation = DatabaseFilePath;
        }
    }
}
