/*
 * Static facade over the favourite-stops data provider. Its methods store, find, delete and test
 * favourite stops, keyed either by a POI id alone or by a POI and line pair. Every method is a
 * single forwarded call. The status query returns Stop entities rather than FavouriteStops.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataFavouriteStopsController
    {
        /// <summary>
        /// This property is protected, unlike the private providers in the sibling controllers, so
        /// derived classes can reach it. It is expression-bodied, so
        /// DataFactory.FavouriteStopsData() runs on every access.
        /// </summary>
        protected static DataFavouriteStopsProvider FavouriteStops => DataFactory.FavouriteStopsData();

        public static int InsertOrReplaceAllFavouriteStops(IEnumerable<FavouriteStops> item)
        {
            return FavouriteStops.InsertOrReplaceAll(item);
        }

        public static int DeleteAllFavouriteStops()
        {
            return FavouriteStops.DeleteAll();
        }

        public static IEnumerable<FavouriteStops> GetFavouriteStops()
        {
            return FavouriteStops.GetAll();
        }

        public static IEnumerable<FavouriteStops> GetFavouriteStopsInHome()
        {
            return FavouriteStops.GetFavouriteStopsInHome();
        }

        public static int InsertFavouriteStops(FavouriteStops item)
        {
            return FavouriteStops.Insert(item);
        }

        /// <summary>
        /// Looks up by POI alone, while the overload below narrows by both POI and line. Where a
        /// POI has several lines, this one relies on the provider to pick the entry.
        /// </summary>
        public static FavouriteStops GetFavouriteStopsByPoiId(int PoiID) => FavouriteStops.GetItemByPoiId(PoiID);

        public static FavouriteStops GetFavouriteStopsByPoiAndLineId(int poi_id, int line_id) =>
            FavouriteStops.GetItemByPoiAndLineId(poi_id, line_id);

        public static bool DeleteFavouriteStops(int id)
        {
            return FavouriteStops.Delete(id);
        }

        /// <summary>
        /// Deletes by POI id rather than by record id. The parameter name id is passed to
        /// DeleteByPoiId as is.
        /// </summary>
        public static bool DeleteFavouriteStopsByPoiId(int id)
        {
            return FavouriteStops.DeleteByPoiId(id);
        }

        /// <summary>
        /// Wrapped in a one-element list, so an update is a bulk insert-or-replace of one item.
        /// </summary>
        public static int UpdateFavouriteStops(FavouriteStops item)
        {
            return FavouriteStops.InsertOrReplaceAll(new List<FavouriteStops> { item });
        }

        /// <summary>
        /// There are two overloads. This one tests a specific POI and line pair, and the one below
        /// tests the POI alone. Each forwards to the provider overload with the same arguments.
        /// </summary>
        public static bool IsFavouriteStop(int poi_id, int line_id)
        {
            return FavouriteStops.IsFavouriteStop(poi_id,line_id);
        }

        public static bool IsFavouriteStop(int poi_id)
        {
            return FavouriteStops.IsFavouriteStop(poi_id);
        }

        public static bool IsFavouriteStopInHome(int poi_id, int line_id)
        {
            return FavouriteStops.IsInHome(poi_id, line_id);
        }

        /// <summary>
        /// Returns Stop entities from the favourites provider, not FavouriteStops, so callers
        /// receive a different entity type here.
        /// </summary>
        public static IEnumerable<Stop> GetStopsForStatus()
        {
            return FavouriteStops.GetStopsForStatus();
        }

    }
}
