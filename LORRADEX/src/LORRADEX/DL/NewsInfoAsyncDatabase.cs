/*
 * Wraps an asynchronous sqlite-net connection for NewsInfoTraffico rows, setting the busy timeout
 * and creating the table in the constructor. Every method after the constructor returns the
 * library's task unchanged, so callers await the result and the connection queues the work. Unlike
 * the synchronous class, SaveItem here inserts when id is 0 instead of skipping the row.
 */
using LORRADEX.BL.Entity;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORRADEX.DL
{
    public  class NewsInfoAsyncDatabase: SQLiteAsyncConnection
    {

        public NewsInfoAsyncDatabase(string path): base (path, storeDateTimeAsTicks: true)
        {
            // Both setup tasks are waited on, so the table exists before any query is queued.
            SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).GetAwaiter().GetResult();
            CreateTableAsync<NewsInfoTraffico>().GetAwaiter().GetResult();
        }

        public Task<List<T>> GetItems<T >() where T : NewsInfoTraffico, new()
        {
            return Table<T>().ToListAsync();
        }

        public Task<T> GetItem<T>(int id) where T : NewsInfoTraffico, new()
        {
            // GetAsync looks the row up by primary key and faults the task, rather than returning
            // null, when no row matches.
            return GetAsync<T>(id);
        }

        public Task<int> InsertAllItem<T>(IEnumerable<T> items)
        {
            return base.InsertAllAsync(items);
        }
        public Task<int> UpdateAllItem<T>(IEnumerable<T> items)
        {
            // runInTransaction: true commits all the updates together or none of them.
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

        public Task<int> SaveItem<T >(T item) where T : NewsInfoTraffico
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

        public  Task<int> DeleteItem<T>(int id) where T :NewsInfoTraffico, new()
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
