/*
 * Reads and writes Poi rows through sqlite-net in two classes. One is an async connection whose
 * methods hand back the library's tasks. The other is a synchronous connection whose queries run
 * under a static lock. Both constructors set the busy timeout from SqliteExtensions and create the
 * Poi table before any call. In the synchronous class, several list queries go through the private
 * Where helper, which keeps only rows with deleted false and visible true, and then through Filter
 * for title text; single-row lookups skip both.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using SQLite;

namespace LORRADEX.DL
{
   public class PoiAsyncDatabase : SQLiteAsyncConnection
    {
        /// <summary>
        /// The second base argument is sqlite-net's storeDateTimeAsTicks flag.
        /// </summary>
        public PoiAsyncDatabase(string path) : base(path, true)
        {
            // Both calls are waited on, so the timeout is set and the table exists before the
            // first query runs.
            SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).Wait();
            CreateTableAsync<Poi>().Wait();
        }

        /// <summary>
        /// Returns all rows of T's table, deleted and hidden ones included, unlike the synchronous
        /// GetItems.
        /// </summary>
        public Task<List<T>> GetItems<T>()
            where T : Poi, new()
        {
            return Table<T>().ToListAsync();
        }

        /// <summary>
        /// GetAsync looks up the primary key, and the task fails when no row has that key.
        /// </summary>
        public Task<T> GetItem<T>(int id)
            where T : Poi, new()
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
        /// An id of 0 marks an item not yet stored: id 0 goes to InsertAsync and id 7 to
        /// UpdateAsync, and the task yields the row count.
        /// </summary>
        public Task<int> SaveItem<T>(T item)
            where T : Poi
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

        /// <summary>
        /// Only id is set on the new T; sqlite-net deletes by the object's primary key, so the
        /// other fields play no part.
        /// </summary>
        public Task<int> DeleteItem<T>(int id)
            where T : Poi, new()
        {
            return DeleteAsync(new T() { id = id });
        }

        public Task<int> DeleteAllItem<T>()
        {
            return DeleteAllAsync<T>();
        }
    }

    public class PoiDatabase : SQLiteConnection
    {
        /// <summary>
        /// Static, so every PoiDatabase instance shares it; InsertOrReplaceItem and DeleteAllItem
        /// run without it.
        /// </summary>
        static object locker = new object();

        public PoiDatabase(string path) : base(path, true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<Poi>();
        }

        /// <summary>
        /// ToList runs inside the lock because sqlite-net table queries are deferred; returning the
        /// bare query would run it after the lock is released.
        /// </summary>
        public IEnumerable<T> GetItems<T>()
            where T : Poi, new()
        {
            lock (locker)
            {
                return Table<T>().Where(i => (i.deleted == false && i.visible == true)).ToList();
            }
        }

        public IEnumerable<T> GetItemsByType<T>(int PoiType)
            where T : Poi, new()
        {
            lock (locker)
            {
                return Table<T>().Where(i => i.poi_type == PoiType && i.deleted == false && i.visible == true).ToList();
            }
        }

        /// <summary>
        /// No deleted or visible check here, and the result is null when no row has that id.
        /// </summary>
        public T GetItem<T>(int id)
            where T : Poi, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.id == id);
            }
        }

        /// <summary>
        /// Example: ids {3, 7} with strWhere "par" give the non-deleted, visible rows with id 3 or
        /// 7 whose title contains par in any case.
        /// </summary>
        public IEnumerable<T> GetItemsByIds<T>(int[] ids, string strWhere)
            where T : Poi, new()
        {
            var list = ids.ToList();
            return Filter(Where<T>(x => list.Contains(x.id)), strWhere);
        }

        public IEnumerable<T> GetItemsByPoiObjectIds<T>(int[] ids, string strWhere)
            where T : Poi, new()
        {
            // poi_object_id holds strings, so each int becomes its text: 42 becomes "42".
            return GetItemsByPoiObjectIds<T>(ids.Select(x => x.ToString()).ToArray(), strWhere);
        }

        public IEnumerable<T> GetItemsByPoiObjectIds<T>(string[] ids, string strWhere)
            where T : Poi, new()
        {
            var list = ids.ToList();
            return Filter(Where<T>(x => list.Contains(x.poi_object_id)), strWhere);
        }

        /// <summary>
        /// ids and poiType go in pairs: a poi matches when its object id and its type are those of
        /// one pair.
        /// </summary>
        public IEnumerable<T> GetItemsByPoiObjectIds<T>(string[] ids, string[] poiType)
            where T : Poi, new()
        {
            // Zip stops at the shorter array, so unpaired entries are dropped; ids {"A", "B"} with
            // types {"1", "2"} give the keys "A|1" and "B|2".
            var pairs = ids.Zip(poiType, (id, type) => id + "|" + type).ToList();
            var list = ids.ToList();
            // The first Where narrows by object id in the query and adds the deleted and visible
            // checks. The pair check then runs in memory on that list, so a row with object id A
            // and type 2 is dropped.
            return Where<T>(x => list.Contains(x.poi_object_id)).Where(x => pairs.Contains(x.poi_object_id + "|" + x.poi_type)).ToList();
        }

        List<T> Where<T>(System.Linq.Expressions.Expression<System.Func<T, bool>> predicate)
            where T : Poi, new()
        {
            lock (locker)
            {
                return Table<T>().Where(predicate).Where(i => i.deleted == false && i.visible == true).ToList();
            }
        }

        /// <summary>
        /// Static and without the lock, since it only works on a list already read. A null title
        /// counts as empty, so it never matches a non-empty search.
        /// </summary>
        static IEnumerable<T> Filter<T>(List<T> items, string strWhere)
            where T : Poi
        {
            // strWhere is a search text: the title must contain it, in any case.
            return string.IsNullOrEmpty(strWhere) ? items : items.Where(x => (x.title ?? "").ToLower().Contains(strWhere.ToLower())).ToList();
        }

        /// <summary>
        /// Matches poi_id instead of id, with no deleted or visible check, and returns null when no
        /// row matches.
        /// </summary>
        public T GetItemByPoiId<T>(int id)
          where T : Poi, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.poi_id == id);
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
        /// Unlike the async SaveItem, this only updates: id 12 is updated and 12 is returned, while
        /// id 0 writes nothing and returns 0.
        /// </summary>
        public int SaveItem<T>(T item)
            where T : Poi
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
            where T : Poi, new()
        {
            lock (locker)
            {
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
