/*
 * Reads and writes RecentiPercorso rows in the database at DataProvider's dbLocation, the
 * BaseDataProvider path, through the RecentiPercorsoDatabase held in DB. Each data method makes
 * one DB call inside a using block, which calls Dispose on DB as it returns. Apart from that path
 * it offers the same calls as DataRecentiPercorsoProvider: plain CRUD, the indPreferito filter,
 * and lookups by coordinates or by descriptions, option and transport mode.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using SQLite;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class OldRecentiPercorsoProvider : DataProvider<RecentiPercorso>
    {
        protected RecentiPercorsoDatabase DB { get; set; }

        /// <summary>
        /// DB is null when the using block captures it, so no Dispose runs and the new database
        /// stays in DB for later calls.
        /// </summary>
        public OldRecentiPercorsoProvider()
        {
            using (DB)
            {
                DB = new RecentiPercorsoDatabase(dbLocation);
            }
        }

        public override int Save(RecentiPercorso item)
        {
            using (DB)
            {
                return DB.SaveItem(item);
            }
        }

        public override RecentiPercorso GetByID(RecentiPercorso item)
        {
            using (DB)
            {
                return DB.GetItem<RecentiPercorso>(item.id);
            }
        }

        /// <summary>
        /// Copies the rows into a new List; a null result from GetItems is passed on as null.
        /// </summary>
        public override IEnumerable<RecentiPercorso> GetAll()
        {
            using (DB)
            {
                var items = DB.GetItems<RecentiPercorso>();
                if (items == null) return null;
                return new List<RecentiPercorso>(items);
            }
        }

        /// <summary>
        /// Keeps only the rows whose indPreferito is true and copies them into a new List.
        /// </summary>
        public IEnumerable<RecentiPercorso> GetAllPreferiti()
        {
            using (DB)
            {
                var items = DB.GetItems<RecentiPercorso>().Where(p => p.indPreferito);
                if (items == null) return null;
                return new List<RecentiPercorso>(items);
            }
        }

        public override int InsertAll(IEnumerable<RecentiPercorso> item)
        {
            using (DB)
            {
                return DB.InsertAllItem(item);
            }
        }

        public override int Insert(RecentiPercorso item)
        {
            using (DB)
            {
                return DB.InsertItem(item);
            }
        }

        /// <summary>
        /// True only when exactly one row was deleted; an id with no row gives false.
        /// </summary>
        public override bool Delete(int id)
        {
            using (DB)
            {
                return DB.DeleteItem<RecentiPercorso>(id) == 1;
            }
        }

        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<RecentiPercorso>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<RecentiPercorso> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        
        public RecentiPercorso GetItemByLatLon(double latStart, double lonStart, double latEnd, double lonEnd)
        {
            using (DB)
            {
                return DB.GetItemByLatLon<RecentiPercorso>(latStart, lonStart, latEnd, lonEnd);
            }
        }

        public RecentiPercorso GetItemByPercorso(string descStart, string descEnd, string option, string trasportMean)
        {
            using (DB)
            {
                return DB.GetItemByPercorso<RecentiPercorso>(descStart, descEnd, option, trasportMean);
            }
        }
    }
}
