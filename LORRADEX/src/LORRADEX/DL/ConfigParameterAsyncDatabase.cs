using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class ConfigParameterAsyncDatabase : SQLiteAsyncConnection
    {
        public ConfigParameterAsyncDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            // Both calls are waited on, so the timeout is set and the table exists before the
            // constructor returns.
            SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).GetAwaiter().GetResult();
            CreateTableAsync<ConfigParameter>().GetAwaiter().GetResult();
        }

        public Task<List<T>> GetItems<T>() where T : ConfigParameter, new()
        {
            return Table<T>().ToListAsync();
        }

        public Task<T> GetItem<T>(int id) where T : ConfigParameter, new()
        {
            return GetAsync<T>(id);
        }

        public Task<int> InsertAllItem<T>(IEnumerable<T> items)
        {
            return InsertAllAsync(items);
        }

        public Task<int> UpdateAllItem<T>(IEnumerable<T> items)
        {
            return UpdateAllAsync(items);
        }

        public Task<int> InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            // Rows whose key already exists are replaced; a null sequence returns zero.
            return this.InsertOrReplaceAllAsyncExt(items);
        }

        public Task<int> InsertItem<T>(T item)
        {
            return InsertAsync(item);
        }

        public Task<int> SaveItem<T>(T item) where T : ConfigParameter
        {
            // Update matches on the primary key; a row that does not exist is not added, and zero
            // is returned.
            return UpdateAsync(item);
        }

        public Task<int> DeleteItem<T>(string id) where T : ConfigParameter, new()
        {
            // Only the key is needed for a delete, so a blank entity carrying just the key stands
            // in for the stored row.
            var item = new T();
            item.Key = id;
            return DeleteAsync(item);
        }

        /// <summary>
        /// Deletes all data of the table.
        /// <para>dbEntities.DeleteAllItem&lt;Route&gt;() </para>
        /// </summary>
        /// <typeparam name="T">Example: <c> &lt;Route&gt;. </c></typeparam>
        /// <returns>The number of data that have been removed.</returns>
        public Task<int> DeleteAllItem<T>()
        {
            return DeleteAllAsync<T>();
        }
    }
}
