/*
 * Reads and writes Recenti rows in the database at DataProvider's dbLocation, the BaseDataProvider
 * path, through the RecentiDatabase held in DB. Each data method makes one DB call inside a using
 * block, which calls Dispose on DB as the method returns. GetItemByPoiId and GetItemByDescr find a
 * single row by id_poi or by description.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using SQLite;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class OldRecentiProvider : DataProvider<Recenti>
    {
        protected RecentiDatabase DB { get; set; }

        /// <summary>
        /// Assigns DB directly, without the using block found in the other Old provider
        /// constructors; dbLocation is already set by the base constructor.
        /// </summary>
        public OldRecentiProvider()
        {
            DB = new RecentiDatabase(dbLocation);
        }

        public override int Save(Recenti item)
        {
            using (DB)
            {
                return DB.SaveItem(item);
            }
        }

        public override Recenti GetByID(Recenti item)
        {
            using (DB)
            {
                return DB.GetItem<Recenti>(item.id);
            }
        }

        /// <summary>
        /// Copies the rows into a new List; a null result from GetItems is passed on as null.
        /// </summary>
        public override IEnumerable<Recenti> GetAll()
        {
            using (DB)
            {
                var items = DB.GetItems<Recenti>();
                if (items == null) return null;
                return new List<Recenti>(items);
            }
        }

        public override int InsertAll(IEnumerable<Recenti> item)
        {
            using (DB)
            {
                return DB.InsertAllItem(item);
            }
        }

        public override int Insert(Recenti item)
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
                return DB.DeleteItem<Recenti>(id) == 1;
            }
        }

        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<Recenti>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<Recenti> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        public Recenti GetItemByPoiId(int id_poi)
        {
            using (DB)
            {
                return DB.GetItemByPoiId<Recenti>(id_poi);
            }
        }

        public Recenti GetItemByDescr(string descr)
        {
            using (DB)
            {
                return DB.GetItemByDescr<Recenti>(descr);
            }
        }
    }
}
