/*
 * Wraps one SQLite connection that holds the PoiType table and offers generic reads and writes on
 * it. The constructor sets the busy timeout and creates the table, so a new instance can be
 * queried at once. The read and write methods take a static lock that all instances of this class
 * share, so their calls on the database run one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class PoiTypeDatabase : SQLiteConnection
    {
        /// <summary>
        /// Static, so one lock covers every PoiTypeDatabase instance and not only this connection.
        /// </summary>
        static object locker = new object();

        public PoiTypeDatabase(string path) : base(path, true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<PoiType>();
        }

        public IEnumerable<T> GetItems<T>() where T : PoiType, new()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is held; returning the lazy table query
                // would run it later, after the lock is released.
                return (Table<T>().Select(i => i)).ToList();
            }
        }

        public T GetItem<T>(int id) where T : PoiType, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.id == id);
            }
        }

        public bool GetItemInHome<T>(int id) where T : PoiType, new()
        {
            lock (locker)
            {
                // True only when a row has this id and its home flag set; a missing row also gives
                // false.
                return Table<T>().FirstOrDefault(x => x.id == id && x.bhomeflag == true) != null;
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

        public int InsertOrReplaceAllItem<T>(IEnumerable<T> items)
        {
            lock (locker)
            {
                return this.InsertOrReplaceAllExt(items, true);
            }
        }

        public int SaveItem<T>(T item) where T : PoiType
        {
            lock (locker)
            {
                // A nonzero id is updated and returned, e.g. 42 gives 42; an id of 0 is inserted
                // and the insert's row count is returned instead of an id.
                if (item.id != 0)
                {
                    Update(item);
                    return item.id;
                }
                else
                {
                    return Insert(item);
                }
            }
        }

        public int DeleteItem<T>(int id) where T : PoiType, new()
        {
            lock (locker)
            {
                var item = new T { id = id };
                return Delete<T>(item);
            }
        }

        public int DeleteAllItem<T>()
        {
            return DeleteAll<T>();
        }
    }
}
