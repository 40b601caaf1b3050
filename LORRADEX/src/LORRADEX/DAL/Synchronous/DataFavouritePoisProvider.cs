/*
 * Stores and reads the user's favourite points of interest through a FavouritePoisDatabase opened
 * from the inherited DBLocation. Each method wraps a single database call in using (DB), which
 * disposes the shared instance when the call ends. Besides the inherited operations, it offers a
 * home filter, a home check and a lookup by the string POI id. The int Id serves as the key for
 * delete, while GetByID reads its key from the passed object.
 */
using System.Collections.Generic;

using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
    public class DataFavouritePoisProvider : UserDataProvider<FavouritePois>
    {
        protected FavouritePoisDatabase DB { get; set; }
        public DataFavouritePoisProvider()
        {
            // DB is still null when using captures it, so the new database object is not disposed
            // by this block.
            using (DB)
            {
                DB = new FavouritePoisDatabase(DBLocation);
            }
        }

        public override int Save(FavouritePois item)
        {
            using (DB)
            {
                return DB.SaveItem<FavouritePois>(item);
            }
        }

        public override FavouritePois GetByID(FavouritePois item)
        {
            using (DB)
            {
                return DB.GetItem<FavouritePois>(item.Id);
            }
        }
        public override IEnumerable<FavouritePois> GetAll()
        {
            using (DB)
            {
                var resp = DB.GetItems<FavouritePois>();
                // A null result passes through. Otherwise the rows are copied inside the using
                // block, so they are read before DB is disposed.
                if (resp == null) return null;

                return new List<FavouritePois>(resp);
            }
        }

        public IEnumerable<FavouritePois> GetFavouritePoisInHome()
        {
            using (DB)
            {
                var resp = DB.GetItemsInHome<FavouritePois>();
                // Same null-or-copy handling as GetAll, applied to the database's home subset.
                if (resp == null) return null;

                return new List<FavouritePois>(resp);
            }
        }

        public FavouritePois GetItemByPoiId(string poi_id)
        {
            using (DB)
            {
                // Keyed by the string POI id, not by the int Id used by GetByID and Delete.
                return DB.GetItemByPoiId<FavouritePois>(poi_id);
            }
        }

        public override int InsertAll(IEnumerable<FavouritePois> item)
        {
            using (DB)
            {
                return DB.InsertAllItem<FavouritePois>(item);
            }
        }

        public override int Insert(FavouritePois item)
        {
            using (DB)
            {
                return DB.InsertItem<FavouritePois>(item);
            }
        }

        public override bool Delete(int id)
        {
            using (DB)
            {
                // Returns true only for exactly one deleted row.
                return DB.DeleteItem<FavouritePois>(id) == 1;
            }
        }
        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<FavouritePois>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<FavouritePois> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        public bool IsInHome(string item)
        {
            using (DB)
            {
                return DB.IsInHome<FavouritePois>(item);
            }
        }
    }
}
