/*
 * Synchronous sqlite-net connection for NewsTwitter rows, which sets a busy timeout and creates
 * the table when opened. Reads, single inserts, saves and deletes share one static lock across all
 * instances, and reads copy their rows to a list before the lock is released. SaveItem only
 * updates rows with an id and never inserts.
 */
using LORRADEX.BL.Entity;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace LORRADEX.DL
{
    public class NewsTwitterDatabase: SQLiteConnection
    {
        static object locker = new object();

        public NewsTwitterDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            this.BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<NewsTwitter>();
        }

        public IEnumerable<T> GetItems<T>() where T : NewsTwitter, new()
        {
            lock (locker)
            {
                return Table<T>().Select((i) => i).ToList();
            }
        }

        public T GetItem<T>(int id) where T : NewsTwitter, new()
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
        /// Only a non-zero id leads to an Update, and that id is returned; for id 0 the method
        /// writes nothing and returns 0.
        /// </summary>
        public int SaveItem<T>(T item) where T : NewsTwitter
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

        public int DeleteItem<T>(int id) where T : NewsTwitter, new()
        {
            lock(locker)
            {
                // A fresh T with just the id set is passed to Delete, which matches the row by its
                // primary key.
                var itm = new T();
                itm.id = id;
                return Delete(itm);
            }
        }


        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            // OR REPLACE lets an item with an existing key overwrite the stored row instead of
            // failing.
            return InsertAll(items, "OR REPLACE");
        }

        public int DeleteAllItem<T>()
        {
            return base.DeleteAll<T>();
        }


    }
}
