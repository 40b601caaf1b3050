/*
 * Keeps the journey-search history on one SQLite connection per instance. The constructor sets the
 * busy timeout and creates the RecentiPercorso table if it is missing. Every read and write takes
 * the same static lock, which all instances share, so their statements in one process never run at
 * the same time.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
    public class RecentiPercorsoDatabase : SQLiteConnection
    {
        static object locker = new object();

        /// <summary>
        /// The second argument of sqlite-net's SQLiteConnection is storeDateTimeAsTicks, so
        /// DataVisualizzazione is stored as ticks.
        /// </summary>
        public RecentiPercorsoDatabase(string path) : base(path, true)
        {
            BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<RecentiPercorso>();
        }

        public IEnumerable<T> GetItems<T>() where T : RecentiPercorso, new()
        {
            lock (locker)
            {
                // ToList runs the query inside the lock. Returning the lazy table would read the
                // database after the lock is released.
                return Table<T>().ToList();
            }
        }

        public T GetItem<T>(int id) where T : RecentiPercorso, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.id == id);
            }
        }

        public T GetItemByLatLon<T>(double latStart, double lonStart, double latEnd, double lonEnd) where T : RecentiPercorso, new()
        {
            lock (locker)
            {
                // Doubles are compared exactly, so the coordinates must match to the last bit. A
                // position that was rounded or parsed again finds no row.
                return Table<T>().FirstOrDefault(x => x.latStart == latStart && x.lonStart == lonStart && x.latEnd == latEnd && x.lonEnd == lonEnd);
            }
        }

        public T GetItemByPercorso<T>(string descStart, string descEnd, string option, string transportMean) where T : RecentiPercorso, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.descStart == descStart && x.descEnd == descEnd && x.option == option && x.transportMean == transportMean);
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

        public int SaveItem<T>(T item) where T : RecentiPercorso
        {
            lock (locker)
            {
                // Only a row that already has an id is updated. An item with id 0 is not inserted,
                // and the method returns 0.
                return item.id != 0 ? Update(item) : 0;
            }
        }

        public int DeleteItem<T>(int id) where T : RecentiPercorso, new()
        {
            lock (locker)
            {
                // Deletes by primary key and returns the number of rows removed, which is 0 when
                // no row has that id.
                return Delete<T>(id);
            }
        }
    }
}
