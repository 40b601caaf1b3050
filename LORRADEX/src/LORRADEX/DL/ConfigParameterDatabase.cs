/*
 * Wraps a synchronous SQLite connection for the ConfigParameter table. The constructor sets the
 * shared busy timeout and creates the table. The generic helpers then read, insert, update and
 * delete rows, most of them inside a lock on one static object, so those calls are serialized
 * across every instance of this class.
 */
using System.Collections.Generic;
using SQLite;
using System.Linq;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class ConfigParameterDatabase : SQLiteConnection
    {
        /// <summary>
        /// Static, so it is shared by every ConfigParameterDatabase instance but not by the other
        /// database classes.
        /// </summary>
        static object locker = new object();

        public ConfigParameterDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<ConfigParameter>();
        }

        public IEnumerable<T> GetItems<T>() where T : ConfigParameter, new()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is still held; returning the lazy table
                // query would run it after the lock is released.
                return Table<T>().Select(i => i).ToList();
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
                return InsertAll(items,true);
            }
        }

        public int SaveItem<T>(T item) where T: ConfigParameter
        {
            int retValue = 0;

            lock (locker)
            {
                // A null or empty Key skips the write and returns 0; otherwise 1 is returned
                // whatever row count Update reports.
                if (!string.IsNullOrEmpty(item.Key))
                {
                    Update(item);
                    retValue = 1;
                }
         }

            return retValue;
        }

        public int DeleteItem<T>(string id) where T : ConfigParameter, new()
        {
            lock (locker)
            {
                var item = new T();
                item.Key = id;
                
                return Delete(item);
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
    }
}
