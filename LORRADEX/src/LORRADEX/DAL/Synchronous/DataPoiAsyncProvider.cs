/*
 * Gives the Poi entity the base provider's async read and write operations by handing each call to
 * one database object built in the constructor. No method awaits or changes anything, and each
 * returns the database layer's task as is, so counts, rows and failures reach the caller
 * unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    /// <summary>
    /// Asynchronous provider for points of interest; every call forwards to a PoiAsyncDatabase
    /// opened on dbLocation.
    /// </summary>
    public class DataPoiAsyncProvider : DataAsyncProvider<Poi>
    {
        protected PoiAsyncDatabase DB { get; set; }
        public DataPoiAsyncProvider()
        {

            // dbLocation is read once here, so assigning it a new value later does not move this
            // provider; only replacing DB would.
            DB = new PoiAsyncDatabase(dbLocation);
        }

        public override Task<int> InsertOrReplaceAllItem(IEnumerable<Poi> items)
        {
            // Uses the non-generic InsertOrReplace, so the row type comes from the sequence's
            // element type rather than from an explicit type argument.
            return DB.InsertOrReplace(items);
        }
        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<Poi>();
        }
        public override Task<List<Poi>> GetItems()
        {
            return DB.GetItems<Poi>();
        }
        public override Task<Poi> GetItem(int id)
        {
            return DB.GetItem<Poi>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<Poi> items)
        {
            return DB.InsertAllItem<Poi>(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<Poi> items)
        {
            return DB.UpdateAllItem<Poi>(items);
        }

        public override Task<int> InsertItem(Poi item)
        {
            return DB.InsertItem<Poi>(item);
        }

        public override Task<int> SaveItem(Poi item)
        {
            return DB.SaveItem<Poi>(item);
        }

        public override Task<int> DeleteItem(int id)
        {
            return DB.DeleteItem<Poi>(id);
        }
    }
}
