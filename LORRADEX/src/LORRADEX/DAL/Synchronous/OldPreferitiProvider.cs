/*
 * Reads and writes Preferiti rows in the database at DataProvider's dbLocation, the
 * BaseDataProvider path rather than the user-data one, through the PreferitiDatabase held in DB.
 * Each data method makes one DB call inside a using block that calls Dispose on DB as the method
 * returns. GetItemByPoiId finds a single row by id_poi.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using SQLite;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class OldPreferitiProvider : DataProvider<Preferiti>
    {
        protected PreferitiDatabase DB {get;set;}
        /// <summary>
        /// DB is null when the using block captures it, so no Dispose runs and the new
        /// PreferitiDatabase stays in DB; dbLocation was set by the base constructor.
        /// </summary>
        public OldPreferitiProvider()
        {
            using (DB)
            {
                DB = new PreferitiDatabase(dbLocation);
            }
        }

        public override int Save(Preferiti item)
        {
            using (DB)
            {
                return DB.SaveItem(item);
            }
        }

        public override Preferiti GetByID(Preferiti item)
        {
            using (DB)
            {
                return DB.GetItem<Preferiti>(item.id);
            }
        }

        public Preferiti GetItemByPoiId(int id_poi)
        {
            using (DB)
            {
                return DB.GetItemByPoiId<Preferiti>(id_poi);
            }
        }
        /// <summary>
        /// Copies the rows into a new List; a null result from GetItems is passed on as null.
        /// </summary>
        public override IEnumerable<Preferiti> GetAll()
        {
            using (DB)
            {
                var items = DB.GetItems<Preferiti>();
                if (items == null) return null;
                return new List<Preferiti>(items);
            }
        }

        public override int InsertAll(IEnumerable<Preferiti> item)
        {
            using (DB)
            {
                return DB.InsertAllItem(item);
            }
        }

        public override int Insert(Preferiti item)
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
                return DB.DeleteItem<Preferiti>(id) == 1;
            }
        }

        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<Preferiti>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<Preferiti> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }
    }
}
