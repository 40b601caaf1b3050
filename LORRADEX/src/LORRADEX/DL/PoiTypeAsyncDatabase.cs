/*
 * Gives async access to the PoiType table through sqlite-net: each method returns the library's
 * task without awaiting it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using SQLite;

namespace LORRADEX.DL
{
    public class PoiTypeAsyncDatabase : SQLiteAsyncConnection
    {
        public PoiTypeAsyncDatabase(string path) : base(path, true)
        {
            // Both calls are waited on, so the timeout is set and the table exists before the
            // constructor returns.
            SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).GetAwaiter().GetResult();
            CreateTableAsync<PoiType>().GetAwaiter().GetResult();
        }

        public Task<List<T>> GetItems<T>()
            where T : PoiType, new()
        {
            // Returns every row, with no filtering.
            return Table<T>().ToListAsync();
        }

        public Task<T> GetItem<T>(int id)
            where T : PoiType, new()
        {
            // The task fails when no row has that primary key.
            return GetAsync<T>(id);
        }

        public Task<int> InsertAllItem<T>(IEnumerable<T> items)
        {
            return this.InsertAllAsync(items);
        }

        public Task<int> UpdateAllItem<T>(IEnumerable<T> items)
        {
            return this.UpdateAllAsync(items);
        }

        public Task<int> InsertOrReplace<T>(IEnumerable<T> items)
        {
          return  SqliteExtensions.InsertOrReplaceAllAsyncExt(this, items);
        }

        public Task<int> InsertItem<T>(T item)
        {
            return InsertAsync(item);
        }

        /// <summary>
        /// id 0 goes to InsertAsync, so a new item gets stored, while id 3 goes to UpdateAsync.
        /// </summary>
        public Task<int> SaveItem<T>(T item)
            where T : PoiType
        {
            if (item.id != 0)
            {
                return UpdateAsync(item);
            }
            else
            {
                return InsertAsync(item);
            }
        }

        public Task<int> DeleteItem<T>(int id)
            where T : PoiType, new()
        {
            // Only id is set on the new T, since the delete goes by primary key.
            return DeleteAsync(new T() { id = id });
        }

        public Task<int> DeleteAllItem<T>()
        {
            return DeleteAllAsync<T>();
        }
    }
}
