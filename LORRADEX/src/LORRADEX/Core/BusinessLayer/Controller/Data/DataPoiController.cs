/*
 * Static facade over the POI data. It gives synchronous and asynchronous bulk writes, an optional
 * connection override for loading, and many lookups. POIs can be matched by coordinate range,
 * optionally with types, or found by their own id, by record id or by object id. Object ids may be
 * given as ints or strings, optionally with a where-clause string or a type filter. Every method
 * forwards once, and only GetAllPois reshapes the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;
using SQLite;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataPoiController
    {
        static DataPoiProvider PoiData => DataFactory.PoiData();
        static DataPoiAsyncProvider PoiAsyncData => DataFactory.PoiDataAsync();
        
        
        /// <summary>
        /// With no connection, the provider inserts or replaces. With one,
        /// InsertOrReplaceAllExt(item, true) runs on that connection.
        /// </summary>
        public static int InsertOrReplaceAllPoi(IEnumerable<Poi> item, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return PoiData.InsertOrReplaceAll(item);
            }
            return conn.InsertOrReplaceAllExt(item, true);
        }

        /// <summary>
        /// Only the conn argument chooses the path. A non-null connection deletes all Poi rows
        /// through it, otherwise the provider clears the table.
        /// </summary>
        public static int DeleteAllPoi(IEnumerable<Poi> items, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return PoiData.DeleteAll();
            }
            return conn.DeleteAll<Poi>();
        }

        public static IEnumerable<Poi> GetPois()
        {
            return PoiData.GetAll();
        }

        public static List<Poi> GetAllPois()
        {
            // The null-conditional ?.ToList() turns a null result from GetAll into null, not an
            // exception. Any other result is copied into a new list, so the caller can index or
            // modify it.
            return PoiData.GetAll()?.ToList();
        }

        public static IEnumerable<Poi> GetPoisByType(int Type)
        {
            return PoiData.GetItemsByType(Type);
        }

        public static void DeleteAll()
        {
            // The provider's return value is discarded. Callers that need the deleted count should
            // use DeleteAllPoi instead.
            PoiData.DeleteAll();
        }

        public static Task<int> InsertOrReplaceAllPoiAsync(IEnumerable<Poi> items)
        {
            return PoiAsyncData.InsertOrReplaceAllItem(items);
        }

        public static Task<int> DeleteAllPoiAsync()
        {
            return PoiAsyncData.DeleteAllItem();
        }

        /// <summary>
        /// There are two overloads. This one limits matches to the given type ids, and the next
        /// passes only the range and leaves filtering to the provider's range-only overload.
        /// </summary>
        public static IEnumerable<Poi> MatchPois(double[] range, int[] types)
        {
            return PoiData.MatchPois( range, types);
        }

        public static IEnumerable<Poi> MatchPois(double[] range)
        {
            return PoiData.MatchPois( range);
        }


        public static IEnumerable<Poi> GetPoiByPoiIds(int[] ids, string strWhere = "")
        {
            return PoiData.GetPoisByIds(ids,strWhere);
        }

        public static IEnumerable<Poi> GetPoisByPoiObjectIds(int[] ids, string strWhere = "")
        {
            return PoiData.GetPoisByPoiObjectIds(ids, strWhere);
        }

        /// <summary>
        /// The string[] overload mirrors the int[] one above. Overload resolution picks by the
        /// array's element type.
        /// </summary>
        public static IEnumerable<Poi> GetPoisByPoiObjectIds(string[] ids, string strWhere = "")
        {
            return PoiData.GetPoisByPoiObjectIds(ids, strWhere);
        }

        public static IEnumerable<Poi> GetPoisByPoiObjectIdsFiltered(string[] ids, string[] poiType )
        {
            // Passes the type names as a second string array. This selects the provider's filtered
            // overload, not the where-clause one.
            return PoiData.GetPoisByPoiObjectIds(ids, poiType);
        }

        public static Poi GetPoisByPoiObject(string id, string strWhere = "")
        {
            return PoiData.GetPoiByPoiObjectId(id, strWhere);
        }

        public static IEnumerable<Poi> GetPoisFermate(string ids, string strWhere = "") => PoiData.GetPoisFermate(ids, strWhere);

        /// <summary>
        /// GetPoiByPoiId queries the provider's POI-id key with GetByPoiId. GetPoiById below
        /// instead builds a Poi carrying only id and uses it as the record key for GetByID.
        /// </summary>
        public static Poi GetPoiByPoiId(int id)
        {
            return PoiData.GetByPoiId(id);
        }

        public static Poi GetPoiById(int id)
        {
            return PoiData.GetByID(new Poi
            {
                id = id
            });
        }
    }
}
