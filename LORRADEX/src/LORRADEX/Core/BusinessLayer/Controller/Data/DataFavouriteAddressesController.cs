/*
 * Thin static wrapper over the favourite-address data provider. Each public method makes one
 * provider call and returns that call's result as is, with no caching, checks or state of its own.
 * Reads return the provider's collection or entity. Writes return its count or success flag.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataFavouriteAddressesController
    {
        /// <summary>
        /// This property is expression-bodied, so DataFactory.FavouriteAddressesData() is called
        /// again on every access. Each method below therefore fetches its provider anew instead of
        /// sharing a stored one.
        /// </summary>
        static DataFavouriteAddressesProvider FavouriteAddresses => DataFactory.FavouriteAddressesData();
        
        public static int InsertOrReplaceAllFavouriteAddresses(IEnumerable<FavouriteAddresses> item)
        {
            return FavouriteAddresses.InsertOrReplaceAll(item);
        }

        public static int DeleteAllFavouriteAddresses()
        {
            return FavouriteAddresses.DeleteAll();
        }

        public static IEnumerable<FavouriteAddresses> GetFavouriteAddresses()
        {
            return FavouriteAddresses.GetAll();
        }

        public static IEnumerable<FavouriteAddresses> GetFavouriteAddressesInHome()
        {
            return FavouriteAddresses.GetFavouriteAddressesInHome();
        }

        public static FavouriteAddresses GetByIDAddresses(int id) => FavouriteAddresses.GetFavouriteAddressByID(id);

        public static int InsertFavouriteAddresses(FavouriteAddresses item)
        {
            return FavouriteAddresses.Insert(item);
        }

        public static bool DeleteFavouriteAddresses(int id)
        {
            return FavouriteAddresses.Delete(id);
        }

        public static bool IsFavouriteAddressesInHome(int id)
        {
            return FavouriteAddresses.IsInHome(id);
        }

        /// <summary>
        /// The single item is wrapped in a one-element list, so an update goes through the same
        /// bulk insert-or-replace call as InsertOrReplaceAllFavouriteAddresses and returns that
        /// call's count.
        /// </summary>
        public static int UpdateFavouriteAddresses(FavouriteAddresses item)
        {
            return FavouriteAddresses.InsertOrReplaceAll(new List<FavouriteAddresses>{item});
        }
    }
}
