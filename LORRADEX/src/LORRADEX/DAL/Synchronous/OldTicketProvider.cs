/*
 * Reads and writes Ticket rows in the database at DataProvider's dbLocation, the BaseDataProvider
 * path, through the TicketDatabase held in DB. Each data method makes one DB call inside a using
 * block, which calls Dispose on DB as the method returns. Besides plain CRUD it can find a ticket
 * by MobileTicketId.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using SQLite;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class OldTicketProvider : DataProvider<Ticket>
    {
        protected TicketDatabase DB { get; set; }
        /// <summary>
        /// DB is null when the using block captures it, so nothing is disposed and the new
        /// TicketDatabase stays in DB.
        /// </summary>
        public OldTicketProvider()
        {
            using (DB)
            {
                DB = new TicketDatabase(dbLocation);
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

        /// <summary>
        /// True only when exactly one row was deleted.
        /// </summary>
        public override bool Delete(int id)
        {
            using (DB)
            {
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

        public override int InsertOrReplaceAll(IEnumerable<Ticket> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }
    }
}
