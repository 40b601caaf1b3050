/*
 * Reads and writes Ticket rows in the user database at UserDataProvider's DBLocation, through the
 * TicketDatabase held in DB. Each data method makes one DB call inside a using block, which calls
 * Dispose on DB as the method returns. Besides plain CRUD it can find a ticket by MobileTicketId
 * and can clear the stored validation time of every ticket at once.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer;
using SQLite;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataTicketProvider : UserDataProvider<Ticket>
    {
        protected TicketDatabase DB { get; set; }

        public DataTicketProvider()
        {
            // DB is still null when the using block captures it, so nothing is disposed here and
            // the new TicketDatabase stays in DB.
            using (DB)
            {
                DB = new TicketDatabase(UserDataProvider<Ticket>.DBLocation);
            }
        }

        public override int Save(Ticket item)
        {
            using (DB)
            {
                return DB.SaveItem(item);
            }
        }

        public override Ticket GetByID(Ticket item)
        {
            using (DB)
            {
                return DB.GetItem<Ticket>(item.id);
            }
        }

        /// <summary>
        /// Passes MobileTicketId, not id, to the same GetItem lookup that GetByID uses.
        /// </summary>
        public Ticket GetByMobileID(Ticket item)
        {
            using (DB)
            {
                return DB.GetItem<Ticket>(item.MobileTicketId);
            }
        }

        public override IEnumerable<Ticket> GetAll()
        {
            using (DB)
            {
                var items = DB.GetItems<Ticket>();
                if (items == null) return null;
                return new List<Ticket>(items);
            }
        }

        public override int InsertAll(IEnumerable<Ticket> item)
        {
            using (DB)
            {
                return DB.InsertAllItem(item);
            }
        }

        public override int Insert(Ticket item)
        {
            using (DB)
            {
                return DB.InsertItem(item);
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<Ticket> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        /// <summary>
        /// Runs a raw SQL UPDATE that sets LastValidationTimeStamp to null on every row of the
        /// Ticket table and leaves the other columns as they are.
        /// </summary>
        public void ClearAllQRCodeData()
        {
            using (DB)
            {
                var itemCount = DB.Query<Ticket>("UPDATE Ticket SET LastValidationTimeStamp= null");
            }
        }

        public override bool Delete(int id)
        {
            using (DB)
            {
                // True only when exactly one row was deleted.
                return DB.DeleteItem<Ticket>(id) == 1;
            }
        }

        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<Ticket>();
            }
        }
    }
}
