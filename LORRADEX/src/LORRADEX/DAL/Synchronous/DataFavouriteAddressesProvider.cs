/*
 * Stores and reads the user's favourite addresses through a FavouriteAddressesDatabase opened from
 * the inherited DBLocation. Each method makes one database call inside using (DB), which disposes
 * the shared DB instance when that call ends. Besides the inherited save, insert, get and delete
 * operations, it adds a lookup by bare int id and the home-related queries IsInHome and
 * GetFavouriteAddressesInHome. All of these are delegated to the database class.
 */
using System.Collections.Generic;

using LORRADEX.DL;
using LORRADEX.BL.Entity;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
    public class DataFavouriteAddressesProvider : UserDataProvider<FavouriteAddresses>
    {
        protected FavouriteAddressesDatabase DB { get; set; }
        public DataFavouriteAddressesProvider()
        {
            // The using statement captures DB before the assignment, while it is still null. So
            // nothing is disposed here, and the database created inside stays available to the
            // other methods.
            using (DB)
            {
                DB = new FavouriteAddressesDatabase(DBLocation);
            }
        }

        public override int Save(FavouriteAddresses item)
        {
            using (DB)
            {
                return DB.SaveItem<FavouriteAddresses>(item);
            }
        }

        public override FavouriteAddresses GetByID(FavouriteAddresses item)
        {
            using (DB)
            {
                // Only the Id of the passed object is used as the key, so callers need to fill in
                // nothing else.
                return DB.GetItem<FavouriteAddresses>(item.Id);
            }
        }
        public override IEnumerable<FavouriteAddresses> GetAll()
        {
            using (DB)
            {
                var resp = DB.GetItems<FavouriteAddresses>();
                // A null result passes straight through. Otherwise the rows are copied into a new
                // List inside the using block, so the sequence is fully read before DB is
                // disposed.
                if (resp == null) return null;

                return new List<FavouriteAddresses>(resp);
            }
        }

        public override int InsertAll(IEnumerable<FavouriteAddresses> item)
        {
            using (DB)
            {
                return DB.InsertAllItem<FavouriteAddresses>(item);
            }
        }

        public override int Insert(FavouriteAddresses item)
        {
            using (DB)
            {
                return DB.InsertItem<FavouriteAddresses>(item);
            }
        }

        public override bool Delete(int id)
        {
            using (DB)
            {
                // Returns true only when exactly one row was deleted. An id with no matching row
                // gives false.
                return DB.DeleteItem<FavouriteAddresses>(id) == 1;
            }
        }
        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<FavouriteAddresses>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<FavouriteAddresses> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        public bool IsInHome(int item)
        {
            using(DB)
            {
                return DB.IsInHome<FavouriteAddresses>(item);
            }
        }

        /// <summary>
        /// Does the same lookup as GetByID but takes the int key directly instead of reading it
        /// from an object.
        /// </summary>
        public FavouriteAddresses GetFavouriteAddressByID(int id)
        {
            using (DB)
            {
                return DB.GetItem<FavouriteAddresses>(id);
            }
        }

        public IEnumerable<FavouriteAddresses> GetFavouriteAddressesInHome()
        {
            using (DB)
            {
                var resp = DB.GetItemsInHome<FavouriteAddresses>();
                if (resp == null)
                    return null;

                return new List<FavouriteAddresses>(resp);
            }
        }
    }
}
