/*
 * Synchronous sqlite-net connection for NewsInfoTraffico rows, opened with a busy timeout and with
 * the table created in the constructor. Reads, single inserts, saves and deletes run under one
 * static lock shared by all instances. Reads build their list with ToList while that lock is held.
 * SaveItem updates existing rows and never inserts.
 */
using LORRADEX.BL.Entity;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace LORRADEX.DL
{
    public class NewsInfoDatabase: SQLiteConnection
    {
        static object locker = new object();

        public NewsInfoDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            this.BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<NewsInfoTraffico>();
        }

        public IEnumerable<T> GetItems<T>() where T : NewsInfoTraffico, new()
        {
            lock (locker)
            {
                return Table<T>().Select((i) => i).ToList();
            }
        }

        public T GetItem<T>(int id) where T : NewsInfoTraffico, new()
        {
            lock (locker)
            {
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
        /// For an id of 0 nothing is written and 0 is returned; otherwise the row is updated and
        /// its id is returned.
        /// </summary>
        public int SaveItem<T>(T item) where T : NewsInfoTraffico
        {
            var resultID = 0;
            lock (locker)
            {
                
                    if (item.id != 0)
                    {
                        Update(item);
                        resultID = item.id;
                    }

            }
            return resultID;
        }

        public int DeleteItem<T>(int id) where T : NewsInfoTraffico, new()
        {
            lock(locker)
            {
                // Delete finds the row by primary key value, so a blank T holding only the id is
                // enough.
                var itm = new T();
                itm.id = id;
                return Delete(itm);
            }
        }


        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            // With OR REPLACE, an item whose key is already stored replaces that row instead of
            // making the insert fail.
            return InsertAll(items, "OR REPLACE");
        }

        public int DeleteAllItem<T>()
        {
            return base.DeleteAll<T>();
        }


    }
}
