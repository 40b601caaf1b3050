/*
 * Wraps a synchronous SQLite connection for the FavouriteAddresses table, whose rows are looked up
 * by an integer Id and marked by a Home flag. The constructor sets the shared busy timeout and
 * creates the table. Most helpers then query, insert, update and delete rows under a static lock
 * shared by all instances of this class.
 */
using System.Collections.Generic;
using SQLite;
using System.Linq;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class FavouriteAddressesDatabase : SQLiteConnection
    {
        static object locker = new object();

        public FavouriteAddressesDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<FavouriteAddresses>();
        }

        public IEnumerable<T> GetItems<T>() where T : FavouriteAddresses, new()
        {
            lock (locker)
            {
                return Table<T>().Select(i => i).ToList();
            }
        }

        public T GetItem<T>(int id) where T : FavouriteAddresses, new()
        {
            lock (locker)
            {
                // FirstOrDefault yields null when no row has this Id.
                return Table<T>().Where(x => x.Id == id).FirstOrDefault();
            }
        }

        public IEnumerable<T> GetItemsInHome<T>() where T : FavouriteAddresses, new()
        {
            lock (locker)
            {
                // Only rows whose Home flag is true are returned, materialized inside the lock.
                return Table<T>().Where(t => t.Home == true).ToList();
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

        public int SaveItem<T>(T item) where T: FavouriteAddresses
        {
            int retValue = 0;

            lock (locker)
            {
                // Id 0 is treated as not yet stored, so nothing is written and 0 is returned. For
                // Id 7 the row is updated and 7 is returned, not Update's row count.
                if (item.Id != 0)
                {
                   Update(item);
                    retValue = item.Id;
                }
            }

            return retValue;
        }

        public int DeleteItem<T>(int id) where T : FavouriteAddresses, new()
        {
            lock (locker)
            {              
                // Removes the row by primary key and returns the number of rows deleted, which is
                // 0 when none matched.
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

        public bool IsInHome<T>(int id) where T : FavouriteAddresses, new()
        {
            lock (locker)
            {
                // True only when a row with this Id exists and its Home flag is set; an existing
                // row with Home false gives false.
                return Table<T>().Where(x => x.Id == id && x.Home == true).FirstOrDefault()!=null;
            }
        }
    }
}
