/*
 * Gives task-based access to PoiLinea rows through a PoiLineeAsyncDatabase, which the constructor
 * builds once from the inherited dbLocation. Each method forwards to one database call and returns
 * its Task directly, without awaiting it or disposing anything. Exceptions from the database
 * therefore reach the caller when it awaits.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LORRADEX.Core.DataAccessLayer.Asynchronous;
using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataPoiLineeAsyncProvider : DataAsyncProvider<PoiLinea>
    {
        protected PoiLineeAsyncDatabase DB { get; set; }
        public DataPoiLineeAsyncProvider()
        {

            DB = new PoiLineeAsyncDatabase(dbLocation);
        }

        public override Task<int> InsertOrReplaceAllItem(IEnumerable<PoiLinea> items)
        {
            // Calls the database's InsertOrReplace with the whole sequence, and the task yields
            // its count.
            return DB.InsertOrReplace(items);
        }
        public override Task<int> DeleteAllItem()
        {
            return DB.DeleteAllItem<PoiLinea>();
        }
        public override Task<List<PoiLinea>> GetItems()
        {
            return DB.GetItems<PoiLinea>();
        }
        public override Task<PoiLinea> GetItem(int id)
        {
            return DB.GetItem<PoiLinea>(id);
        }

        /// <summary>
        /// All rows of the sequence are inserted in one transaction.
        /// </summary>
        public override Task<int> InsertAllItem(IEnumerable<PoiLinea> items)
        {
            return DB.InsertAllItem<PoiLinea>(items);
        }

        public override Task<int> UpdateAllItem(IEnumerable<PoiLinea> items)
        {
            return DB.UpdateAllItem<PoiLinea>(items);
        }

        public override Task<int> InsertItem(PoiLinea item)
        {
            return DB.InsertItem<PoiLinea>(item);
        }

        public override Task<int> SaveItem(PoiLinea item)
        {
            return DB.SaveItem<PoiLinea>(item);
        }

        public override Task<int> DeleteItem(int id)
        {
            // Deletes by int key, and the task yields the database's delete count.
            return DB.DeleteItem<PoiLinea>(id);
        }
    }
}
