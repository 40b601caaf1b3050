/*
 * Keeps the Preferiti table in one SQLite connection and offers generic lookups by row id or POI
 * id, plus insert, update and delete helpers. The constructor sets the busy timeout and creates
 * the table before any other call. Reads and single-row writes share a static lock across all
 * instances of this class. Reads copy their results into memory before the lock is released.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class PreferitiDatabase : SQLiteConnection
    {
        static object locker = new object();

        public PreferitiDatabase(string path) : base(path, true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<Preferiti>();
        }

        public IEnumerable<T> GetItems<T>() where T : Preferiti, new()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is held, so no lazy query outlives it.
                return (Table<T>().Select(i => i)).ToList();
            }
        }

        public T GetItem<T>(int id) where T : Preferiti, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.id == id);
            }
        }

        public T GetItemByPoiId<T>(int idPoi) where T : Preferiti, new()
        {
            lock (locker)
            {
                // Gives the first row for that POI, or null when there is none.
                return Table<T>().FirstOrDefault(x => x.idPoi == idPoi);
            }
        }

        //***************ins/upd/del*****************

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

        public int SaveItem<T>(T item) where T : Preferiti
        {
            var id = 0;
            lock (locker)
            {
                // Only rows that already have an id are updated. An id of 0 writes nothing and
                // returns 0, so this method never inserts.
                if (item.id != 0)
                {
                    Update(item);
                    id = item.id;
                }
            }
            return id;
        }

        public int DeleteItem<T>(int id) where T : Preferiti, new()
        {
            lock (locker)
            {
                return Delete<T>(id);
            }
        }

        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            if (items == null)
                return 0;
            var count = 0;
            // Each item gets its own InsertOrReplace call, and the returned row counts are summed.
            foreach (var item in items)
                count += InsertOrReplace(item);
            return count;
        }

        public int DeleteAllItem<T>()
        {
            return DeleteAll<T>();
        }
    }
}
