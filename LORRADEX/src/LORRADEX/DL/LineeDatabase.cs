/*
 * Reads and writes Linee rows through a synchronous sqlite-net connection that creates the table
 * on open. Query methods run under one static lock, turn their rows into a list with ToList inside
 * it, and pass them through OrderByName. Callers therefore get number-named lines first in numeric
 * order, then the rest by name. SaveItem only updates rows that already exist.
 */
using LORRADEX.BL.Entity;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRADEX.DL
{
    public class LineeDatabase :SQLiteConnection
    {
        /// <summary>
        /// Static, so every instance shares this one lock, and the locked calls run one at a time
        /// even across separate connections.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// storeDateTimeAsTicks stores DateTime columns as tick counts, and CreateTable makes the
        /// Linee table before any query can run.
        /// </summary>
        public LineeDatabase(string path) : base(path, storeDateTimeAsTicks: true)
        {
            this.BusyTimeout = SqliteExtensions.BusyTimeout;
            CreateTable<Linee>();
        }


        public IEnumerable<T> GetItems<T>() where T : Linee, new()
        {
            lock (locker)
            {
                return  OrderByName(Table<T>().Select((i) => i).ToList());
            }

        }

        public IEnumerable<T> GetItemsByLineType<T>(int typeId, string strWhere = "") where T : Linee, new()
        {
            lock (locker)
            {
                if (string.IsNullOrEmpty(strWhere))
                {
                        return OrderByName(Table<T>().Where(x => x.line_type == typeId).Select((i) => i).ToList());
                }
                else
                {
                    // Both sides are lowered, so a row of typeId is kept when descr, name, line_id
                    // or veletta contains the text in any case; strWhere "Nord" matches a name of
                    // "nord 5".
                    return OrderByName(Table<T>().Where(x => (x.line_type == typeId) & (x.descr.ToLower().Contains(strWhere.ToLower()) || x.name.ToLower().Contains(strWhere.ToLower()) || x.line_id.ToLower().Contains(strWhere.ToLower()) || x.veletta.ToLower().Contains(strWhere.ToLower()))).Select((i) => i).ToList());

                }
            }
        }

        public IEnumerable<T> GetItemsByLineTypes<T>(int[] typeIds) where T : Linee, new()
        {
            lock (locker)
            {
                // Copied to a list so the Contains call can become an SQL IN test on line_type.
                var list = typeIds.ToList();
                return OrderByName(Table<T>().Where(x => list.Contains(x.line_type)).ToList());
            }
        }

        public IEnumerable<T> GetItemsByLineIds<T>(int[] lineIds) where T : Linee, new()
        {
            lock (locker)
            {
                var list = lineIds.ToList();
                return OrderByName(Table<T>().Where(x => list.Contains(x.id)).ToList());
            }
        }

        /// <summary>
        /// Returns names that parse to a non-zero integer, ordered by that number, followed by
        /// every other name, including "0" and plain text, ordered as strings. For example, names
        /// "10", "2", "B" and "0" come back as "2", "10", then "0" and "B" in string order.
        /// </summary>
        protected static IEnumerable<T> OrderByName<T>(IEnumerable<T> items) where T : Linee, new()
        {
            int tmpNumber;

            return items.Where(x =>
            {
                Int32.TryParse(x.name, out tmpNumber);
                return (tmpNumber != 0);
            }).OrderBy(xx =>
            {
                // Parse cannot fail here, because the filter above only passed names that TryParse
                // read as a non-zero value.
                return Int32.Parse(xx.name);

            }).ToList().
                Concat(items.Where(xx =>
                {
                    Int32.TryParse(xx.name, out tmpNumber);
                    return (tmpNumber == 0);
                }).ToList().
                OrderBy(xx =>
                {
                    return xx.name;
                })).ToList();
        }


        public T GetItem<T>(int id) where T : Linee, new()
        {
            lock (locker)
            {
                // Gives null when no row has this id.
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
        /// For an id of 0 nothing is stored and 0 is returned, so new rows must go through
        /// InsertItem or InsertAllItem.
        /// </summary>
        public int SaveItem<T>(T item) where T : Linee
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

        public int DeleteItem<T>(int id) where T : Linee, new()
        {
            lock (locker)
            {
                var itm = new T();
                itm.id = id;
                return Delete(itm);
            }
        }


        public int InsertOrReplaceItem<T>(IEnumerable<T> items)
        {
            // OR REPLACE overwrites a row whose key already exists instead of failing the insert.
            return InsertAll(items, "OR REPLACE");
        }

        public int DeleteAllItem<T>()
        {
            return base.DeleteAll<T>();
        }

    }

}
