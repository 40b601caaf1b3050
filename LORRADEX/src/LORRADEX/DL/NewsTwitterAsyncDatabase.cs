/*
 * Asynchronous sqlite-net connection for NewsTwitter rows, whose constructor sets the busy timeout
 * and creates the table. The remaining methods pass the library's tasks straight back to the
 * caller, leaving awaiting and ordering to the caller and the connection. SaveItem picks
 * UpdateAsync for a non-zero id and InsertAsync for id 0.
 */
using LORRADEX.BL.Entity;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORRADEX.DL
{
    public  class NewsTwitterAsyncDatabase: SQLiteAsyncConnection
    {

        public NewsTwitterAsyncDatabase(string path): base (path, storeDateTimeAsTicks: true)
        {
            // Both setup tasks are waited on, so the table exists before any query is queued.
            SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).GetAwaiter().GetResult();
            CreateTableAsync<NewsTwitter>().GetAwaiter().GetResult();
        }

        public Task<List<T>> GetItems<T >() where T : NewsTwitter, new()
        {
            return Table<T>().ToListAsync();
        }

        public Task<T> GetItem<T>(int id) where T : NewsTwitter, new()
        {
            // Looks the row up by primary key; when nothing matches, the task faults instead of
            // yielding null.
            return GetAsync<T>(id);
        }

        public Task<int> InsertAllItem<T>(IEnumerable<T> items)
        {
            return base.InsertAllAsync(items);
        }
        public Task<int> UpdateAllItem<T>(IEnumerable<T> items)
        {
            // Running in one transaction means either every item is updated or none is.
            return base.UpdateAllAsync(items, runInTransaction: true );
        }

        public Task<int> InsertOrReplace<T>(IEnumerable<T> items)
        {
            return base.InsertAllAsync(items, "OR REPLACE");
        }
        public Task<int> InsertItem<T>(T item)
        {
            return InsertAsync(item);
        }

        public Task<int> SaveItem<T >(T item) where T : NewsTwitter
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

        public  Task<int> DeleteItem<T>(int id) where T :NewsTwitter, new()
        {
            var item = new T();
            item.id = id;
            return DeleteAsync(item);
        }

        public Task<int> DeleteAllItem<T>()
        {
            return base.DeleteAllAsync<T>();
        }

    }

}
