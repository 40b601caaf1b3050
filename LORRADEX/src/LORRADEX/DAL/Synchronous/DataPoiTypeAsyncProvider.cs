/*
 * Serves PoiType rows through the base provider's async contract, with each override delegating to
 * the single PoiTypeAsyncDatabase held in DB. Every result is the database layer's own task,
 * returned without awaiting, so callers see its counts and errors directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    /// <summary>
    /// Asynchronous provider for point-of-interest types; every call forwards to a
    /// PoiTypeAsyncDatabase opened on dbLocation.
    /// </summary>
    public class DataPoiTypeAsyncProvider : DataAsyncProvider<PoiType>
    {
        /// <summary>
        /// Protected and settable, so a subclass can swap in another database object after
        /// construction, and every method reads it at call time.
        /// </summary>
        protected PoiTypeAsyncDatabase DB { get; set; }
        public DataPoiTypeAsyncProvider()
        {
            DB = new PoiTypeAsyncDatabase(dbLocation);
        }

        public override Task<int> InsertOrReplaceAllItem(IEnumerable<PoiType> items)
        {
            // Non-generic call, unlike the other writes here, so the element type of items decides
            // the row type.
            return DB.InsertOrReplace(items);
        }
        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<PoiType>();
        }
        public override Task<List<PoiType>> GetItems()
        {
            return DB.GetItems<PoiType>();
        }
        public override Task<PoiType> GetItem(int id)
        {
            return DB.GetItem<PoiType>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<PoiType> items)
        {
            return DB.InsertAllItem<PoiType>(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<PoiType> items)
        {
            return DB.UpdateAllItem<PoiType>(items);
        }

        public override Task<int> InsertItem(PoiType item)
        {
            return DB.InsertItem<PoiType>(item);
        }

        public override Task<int> SaveItem(PoiType item)
        {
            return DB.SaveItem<PoiType>(item);
        }

        public override Task<int> DeleteItem(int id)
        {
            // Deletes by integer key, and unlike the table-info provider this class offers no
            // string overload.
            return DB.DeleteItem<PoiType>(id);
        }
    }
}
