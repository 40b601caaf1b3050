/*
 * Reads and writes RecentiPercorso rows in the user database at UserDataProvider's DBLocation,
 * through the RecentiPercorsoDatabase held in DB. Each data method makes one DB call inside a
 * using block, which calls Dispose on DB as the method returns, also when the call throws.
 * GetAllPreferiti keeps only rows marked indPreferito, and the two lookups find a route either by
 * its four coordinates or by its descriptions, option and transport mode.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer;
using SQLite;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataRecentiPercorsoProvider : UserDataProvider<RecentiPercorso>
    {
        protected RecentiPercorsoDatabase DB { get; set; }

        /// <summary>
        /// DB is still null when the using block captures it, so no Dispose runs here and the
        /// database created inside stays in DB; DBLocation is already set because the base
        /// constructor runs first.
        /// </summary>
        public DataRecentiPercorsoProvider()
        {
            using (DB)
            {
                DB = new RecentiPercorsoDatabase(UserDataProvider<RecentiPercorso>.DBLocation);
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
        /// Copies the rows into a new List so callers get their own list; a null result from
        /// GetItems is passed on as null.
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
        /// Loads the RecentiPercorso rows and keeps those whose indPreferito is true, then copies
        /// them into a new List.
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
        /// Reports success only when exactly one row was deleted, so an id with no row gives false.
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
