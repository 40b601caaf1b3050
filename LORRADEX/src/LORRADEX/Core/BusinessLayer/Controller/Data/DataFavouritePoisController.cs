/*
 * Static facade over the favourite-POI data provider. It forwards each request in a single call
 * and returns the provider's result as is. It keeps no state, so call order does not matter.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataFavouritePoisController
    {
        /// <summary>
        /// This property is re-evaluated on each access, so every method asks DataFactory for the
        /// provider again.
        /// </summary>
        private static DataFavouritePoisProvider FavouritePois => DataFactory.FavouritePoisData();

        public static int InsertOrReplaceAllFavouritePois(IEnumerable<FavouritePois> item)
        {
            return FavouritePois.InsertOrReplaceAll(item);
        }

        public static int DeleteAllFavouritePois()
        {
            return FavouritePois.DeleteAll();
        }

        public static IEnumerable<FavouritePois> GetFavouritePois()
        {
            return FavouritePois.GetAll();
        }

        public static IEnumerable<FavouritePois> GetFavouritePoisInHome()
        {
            return FavouritePois.GetFavouritePoisInHome();
        }

        /// <summary>
        /// Lookup is keyed by the string poi_id. Deletion below takes the integer id instead, so
        /// the two methods address a record by different keys.
        /// </summary>
        public static FavouritePois GetFavouritePoiByPoiId(string poi_id) => FavouritePois.GetItemByPoiId(poi_id);

        public static int InsertFavouritePois(FavouritePois item)
        {
            return FavouritePois.Insert(item);
        }

        public static bool DeleteFavouritePois(int id)
        {
            return FavouritePois.Delete(id);
        }

        public static int UpdateFavouritePois(FavouritePois item)
        {
            // The update is sent as a one-item bulk insert-or-replace, so it uses the same path
            // and count as InsertOrReplaceAllFavouritePois.
            return FavouritePois.InsertOrReplaceAll(new List<FavouritePois> { item });
        }

        public static bool IsFavouritePoiInHome(string poi_id)
        {
            return FavouritePois.IsInHome(poi_id);
        }
    }
}
