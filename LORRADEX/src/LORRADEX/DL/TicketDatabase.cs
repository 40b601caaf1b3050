/*
 * SQLite connection for Ticket rows. The constructor sets the busy timeout and creates the Ticket
 * table before any query can run, and generic helpers then read, insert, update and delete
 * tickets. Most helpers lock a static object, so they are serialised across all TicketDatabase
 * instances in the process. InsertOrReplaceItem and DeleteAllItem call straight through without
 * taking that lock.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DL
{
    public class TicketDatabase : SQLite.SQLiteConnection
    {
        public TicketDatabase(string path) : base(path, true)
        {
            BusyTimeout = SQLite.SqliteExtensions.BusyTimeout;
            CreateTable<Ticket>();
        }

        static object locker = new object();

        public IEnumerable<T> GetItems<T>() where T : Ticket, new()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is still held. Returning the deferred query
                // would execute it later, after the lock has been released.
                return (from i in Table<T>() select i).ToList();
            }
        }


        public T GetItem<T>(int id) where T : Ticket, new()
        {
            lock (locker)
            {
                return Table<T>().FirstOrDefault(x => x.id == id);
            }
        }


        public T GetItem<T>(string mobileTicketId) where T : Ticket, new()
        {
            lock (locker)
            {
                // The lookup is by MobileTicketId rather than the integer key. When no row
                // matches, FirstOrDefault yields the default for T, which is null for this class
                // type.
                return Table<T>().FirstOrDefault(x => x.MobileTicketId == mobileTicketId);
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

        public int SaveItem<T>(T item) where T : Ticket
        {
            lock (locker)
            {
                var result = 0;
                // Only existing rows are written here. An item with id 5 is updated and 5 is
                // returned, while an item with id 0 writes nothing and returns 0, so new tickets
                // must go through InsertItem.
                if (item.id != 0)
                {
                    Update(item);
                    result = item.id;
                }
                return result;
            }

        }


        public int DeleteItem<T>(int id) where T : Ticket, new()
        {
            lock (locker)
            {
                return Delete<T>(id);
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
