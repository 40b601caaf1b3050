/*
 * Wraps a synchronous SQLite connection for the FavouritePois table. Rows are looked up either by
 * integer Id or by the string Poi_id, and the Home flag marks a subset of them. The constructor
 * sets the shared busy timeout and creates the table. Most helpers then run under a static lock
 * shared by every instance of this class and materialize their results before the lock is
 * released.
 */
using System.Collections.Generic;
using SQLite;
using System.Linq;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class FavouritePoisDatabase : SQLiteConnection
    {
        static object locker = new object();

        public FavouritePoisDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<FavouritePois>();
        }

        public IEnumerable<T> GetItems<T>() where T : FavouritePois, new()
        {
            lock (locker)
            {
                return Table<T>().Select(i => i).ToList();
            }
        }

        public IEnumerable<T> GetItemsInHome<T>() where T : FavouritePois, new()
        {
            lock (locker)
            {
                // Only rows with Home set to true are returned; ToList runs the query before the
                // lock is released.
                return Table<T>().Where(t => t.Home == true).ToList();
            }
        }

        public T GetItem<T>(int id) where T : FavouritePois, new()
        {
            lock (locker)
            {
                return Table<T>().Where(x => x.Id == id).FirstOrDefault();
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
                // The second argument wraps all the inserts in one transaction, so the batch is
                // committed together.
                return InsertAll(items, true);
            }
        }

        public int SaveItem<T>(T item) where T: FavouritePois
        {
            int retValue = 0;

            lock (locker)
            {
                // Id 0 writes nothing and returns 0. A nonzero Id updates the row and returns that
                // Id rather than Update's row count.
                if (item.Id != 0)
                {
                    
                   Update(item);
                    retValue = item.Id;
                }
            }

            return retValue;
        }

        public int DeleteItem<T>(int id) where T : FavouritePois, new()
        {
            lock (locker)
            {
              return Delete<T>(id);
            }
        }

        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            return this.InsertOrReplaceAllExt(items);
        }

        /// <summary>
        /// Deletes all data of the table.
        /// <para>dbEntities.DeleteAllItem&lt;Route&gt;() </para>
        /// </summary>
        /// <typeparam name="T">Example: <c> &lt;Route&gt;. </c></typeparam>
        /// <returns>The number of data that have been removed.</returns>
        public int DeleteAllItem<T>()
        {
            return DeleteAll<T>();
        }

        public T GetItemByPoiId<T>(string id) where T : FavouritePois, new()
        {
            lock (locker)
            {
                // Matches on Poi_id, not on Id. Returns null when no row matches, and the first
                // match if several rows share the value.
                return Table<T>().Where(x => x.Poi_id == id).FirstOrDefault();
            }
        }

        public bool IsInHome<T>(string id) where T : FavouritePois, new()
        {
            lock (locker)
            {
                // True only if some row with this Poi_id has Home set.
                return Table<T>().Where(x => x.Poi_id == id && x.Home == true).FirstOrDefault()!=null;
            }
        }
    }
}
