using System.Collections;
using System.Threading.Tasks;
using System;

namespace SQLite
{
    /// <summary>
    /// Shared helpers for the connection classes below, which all read BusyTimeout from here so
    /// every database waits equally long on a lock.
    /// </summary>
    public static class SqliteExtensions
    {
        /// <summary>
        ///  Busy timeout applied to the database connections while the database is locked.
        ///  Default is 4.5 seconds.
        /// </summary>
		public static TimeSpan BusyTimeout = new TimeSpan(0, 0, 0, 4, 500);
		/// <summary>
		/// Inserts or updates all specified objects.
		/// </summary>
		/// <param name="connection">
		/// The SQLite connection.
		/// </param>
		/// <param name="objects">
		/// An <see cref="IEnumerable"/> of the objects to insert.
		/// </param>
		/// <param name="runInTransaction">
		/// A boolean indicating if the inserts should be wrapped in a transaction.
		/// </param>
		/// <returns>
		/// The number of rows added to the table.
		/// </returns>
		public static int InsertOrReplaceAllExt(this SQLiteConnection connection, IEnumerable objects, bool runInTransaction = true)
        {
            var c = 0;
            // A null sequence is treated as nothing to write and returns zero without opening a
            // transaction.
            if (objects == null)
            {
                return c;
            }
            if (runInTransaction)
            {
                // In the transaction, a failing row rolls back every row written before it;
                // without it, earlier rows stay.
                connection.RunInTransaction(() =>
                {
                    foreach (var r in objects)
                    {
                        // The table is taken from each object's own runtime type, so one call can
                        // mix entity types.
                        c += connection.Insert(r, "OR REPLACE", Orm.GetType(r));
                    }
                });
            }
            else
            {
                foreach (var r in objects)
                {
                    c += connection.Insert(r, "OR REPLACE", Orm.GetType(r));
                }
            }
            return c;
        }

        /// <summary>
        /// Inserts or updates all specified objects.
        /// </summary>
        /// <param name="connection">
        /// The SQLiteAsyncConnection connection.
        /// </param>
        /// <param name="objects">
        /// An <see cref="IEnumerable"/> of the objects to insert.
        /// </param>
        /// <param name="runInTransaction">
        /// A boolean indicating if the inserts should be wrapped in a transaction.
        /// </param>
        /// <returns>
        /// The number of rows added to the table.
        /// </returns>
        public static async Task<int> InsertOrReplaceAllAsyncExt(this SQLiteAsyncConnection connection, IEnumerable objects, bool runInTransaction = true)
        {
            var c = 0;
            if (objects == null)
            {
                return c;
            }
            if (runInTransaction)
            {
                // The rows are written on the synchronous connection handed to the callback,
                // inside the same transaction.
                await connection.RunInTransactionAsync(nonAsyncConnection =>
                {
                    foreach (var r in objects)
                    {
                        c += nonAsyncConnection.Insert(r, "OR REPLACE", Orm.GetType(r));
                    }
                });
            }
            else
            {
                foreach (var r in objects)
                {
                    // Without a transaction each row is awaited and committed on its own, so a
                    // failure midway leaves the earlier rows saved.
                    c += await connection.InsertAsync(r, "OR REPLACE", Orm.GetType(r));
                }
            }
            return c;
        }
    }
}
