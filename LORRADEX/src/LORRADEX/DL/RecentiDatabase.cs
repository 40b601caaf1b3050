/*
 * Stores Recenti rows in one SQLite connection and looks them up by row id, POI id or description
 * text. The constructor sets the busy timeout and creates the table. Lookups and single-row writes
 * share a static lock across all instances of this class, and reads copy their results into lists
 * inside that lock. SaveItem only updates rows that already have an id; new rows go through
 * InsertItem, InsertAllItem or InsertOrReplaceItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class RecentiDatabase : SQLiteConnection
    {
        static object locker = new object();

        public RecentiDatabase(string path) : base(path, true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<Recenti>();
        }

        public IEnumerable<T> GetItems<T>() where T : Recenti, new()
        {
            lock (locker)
            {
                // ToList runs the query inside the lock instead of handing back a query that would
                // run later.
                return (Table<T>().Select(i => i)).ToList();
            }
        }

        public T GetItemByPoiId<T>(int Poi_id) where T : Recenti, new()
        {
            lock (locker)
            {
                // First row stored for that POI, or null when there is none.
                return Table<T>().FirstOrDefault(x => x.idPoi == Poi_id);
            }
        }

        public T GetItemByDescr<T>(string descr) where T : Recenti, new()
        {
            lock (locker)
            {
                // Both sides are upper-cased, so "Roma" matches "ROMA"; the first match is
                // returned, or null.
                return Table<T>().FirstOrDefault(x => x.descr.ToUpper() == descr.ToUpper());
            }
        }

        public T GetItem<T>(int id) where T : Recenti, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.id == id);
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

        public int SaveItem<T>(T item) where T : Recenti
        {
            var id = 0;
            // An id of 0 leaves the table unchanged and returns 0; otherwise the row is updated
            // and its id is returned.
            lock (locker)
            {
                if (item.id != 0)
                {
                    Update(item);
                    id = item.id;
                }
            }
            return id;
        }

        public int DeleteItem<T>(int ID) where T : Recenti, new()
        {
            lock (locker)
            {
                return Delete<T>(ID);
            }
        }

        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            // A null sequence returns 0. Otherwise each item's InsertOrReplace count is added to
            // the total.
            if (items == null)
                return 0;
            var count = 0;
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
