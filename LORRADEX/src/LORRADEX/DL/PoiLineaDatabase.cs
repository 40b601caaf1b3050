/*
 * Reads and writes PoiLinea rows, each holding a line_id, a poi_id and a sort value, through
 * sqlite-net. One class is an async connection that hands back the library's tasks. The other is a
 * synchronous connection whose reads and single-row writes run under a static lock. Both
 * constructors set the busy timeout from SqliteExtensions and create the PoiLinea table first.
 * Unlike the Poi classes, no query here filters on deleted or visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using SQLite;

namespace LORRADEX.DL
{
    public class PoiLineeAsyncDatabase : SQLiteAsyncConnection
    {
        public PoiLineeAsyncDatabase(string path) : base(path, true)
        {
            // GetAwaiter().GetResult() blocks until each step finishes and rethrows a failure
            // directly rather than wrapped in an AggregateException.
            SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).GetAwaiter().GetResult();
            CreateTableAsync<PoiLinea>().GetAwaiter().GetResult();
        }

        public Task<List<T>> GetItems<T>()
            where T : PoiLinea, new()
        {
            return Table<T>().ToListAsync();
        }

        public Task<T> GetItem<T>(int id)
            where T : PoiLinea, new()
        {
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
            return SqliteExtensions.InsertOrReplaceAllAsyncExt(this, items);
        }

        public Task<int> InsertItem<T>(T item)
        {
            return InsertAsync(item);
        }

        /// <summary>
        /// id 0 goes to InsertAsync and any other id to UpdateAsync.
        /// </summary>
        public Task<int> SaveItem<T>(T item)
            where T : PoiLinea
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
            where T : PoiLinea, new()
        {
            return DeleteAsync(new T() { id = id });
        }

        public Task<int> DeleteAllItem<T>()
        {
            return DeleteAllAsync<T>();
        }
    }
    public class PoiLineeDatabase : SQLiteConnection
    {
        /// <summary>
        /// Static and protected, so it is shared by every instance and open to subclasses, but
        /// separate from PoiDatabase's lock. InsertOrReplaceItem and DeleteAllItem do not take it.
        /// </summary>
        protected static object locker = new object();

        public PoiLineeDatabase(string path) : base(path, true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<PoiLinea>();
        }

        public IEnumerable<T> GetItems<T>()
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                // ToList inside the lock runs the deferred query before the lock is released.
                return (from i in Table<T>() select i).ToList();
            }
        }

        public IEnumerable<T> GetItemsById<T>(int line_id)
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                return Table<T>().Where(i => (i.line_id ==line_id)).ToList();
            }
        }
        public IEnumerable<T> GetItemsByIds<T>(int[] line_ids)
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                var list = line_ids.ToList();
                return Table<T>().Where(i => list.Contains(i.line_id)).OrderBy(x => x.line_id).ThenBy(x => x.sort).ToList();
            }
        }

        public IEnumerable<T> GetItemsByPoiId<T>(int poi_id)
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                return Table<T>().Where(i => (i.poi_id == poi_id)).ToList();
            }
        }

        /// <summary>
        /// Returns one row despite the name. If the poi appears several times in the line, the one
        /// with the highest sort wins, and the result is null if there is none.
        /// </summary>
        public T GetItemsById<T>(int line_id, int poi_id)
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                return Table<T>().Where(i => (i.line_id == line_id && i.poi_id == poi_id)).OrderByDescending(x => x.sort).FirstOrDefault();
            }
        }
        public T GetItem<T>(int id)
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                // The result is null when no row has that id.
                return Table<T>().FirstOrDefault(x => x.id == id);
            }
        }

        public int InsertItem<T>(T item)
        {
            lock (locker)
            {
                return Insert(item);
            }
        }

        public int InsertAllItem<T>(IEnumerable<T> items)
        {
            lock (locker)
            {
                return InsertAll(items);
            }
        }

        /// <summary>
        /// Only updates: a nonzero id is updated and returned, while id 0 writes nothing and
        /// returns 0.
        /// </summary>
        public int SaveItem<T>(T item)
            where T : PoiLinea
        {
            int retVal = 0;
            lock (locker)
            {
                if (item.id != 0)
                {
                    Update(item);
                    retVal = item.id;
                }
            }

            return retVal;
        }

        public int DeleteItem<T>(int id)
            where T : PoiLinea, new()
        {
            lock (locker)
            {
                // Only id is set, since the delete goes by primary key.
                return Delete(new T() { id = id });
            }
        }

        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            return this.InsertOrReplaceAllExt(items, false);
        }

        public int DeleteAllItem<T>()
        {
            return DeleteAll<T>();
        }
    }
}
