/*
 * Static facade over POI types. Lists come back sorted by each type's sort field. Types can be
 * written in bulk, singly or asynchronously, with an optional connection override. The class also
 * answers whether a type is shown in home and can reset a visibility flag across types.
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
    public class DataPoiTypeController
    {
        private static DataPoiTypeProvider PoiTData => DataFactory.PoiTypeData();
        private static DataPoiTypeAsyncProvider PoiTAsyncData => DataFactory.PoiTypeAsincData();

        /// <summary>
        /// A non-null conn writes through InsertOrReplaceAllExt(item, true). Otherwise the provider
        /// handles the insert or replace.
        /// </summary>
        public static int InsertOrReplaceAllPoiType(IEnumerable<PoiType> item, SQLiteConnection conn = null)
        {
            if (conn != null)
            {
                return conn.InsertOrReplaceAllExt(item, true);
            }
            return PoiTData.InsertOrReplaceAll(item);
        }

        /// <summary>
        /// Wraps one type in a list and reuses the bulk call, so it returns the bulk count.
        /// </summary>
        public static int InsertOrReplacePoiType(PoiType item) => PoiTData.InsertOrReplaceAll(new List<PoiType>(){item});

        public static int DeleteAllPoiType(IEnumerable<PoiType> items, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return PoiTData.DeleteAll();
            }
            return conn.DeleteAll<PoiType>();
        }
        
        public static IEnumerable<PoiType> GetPoiTypes()
        {
            // GetAll runs when this method is called, but the ascending OrderBy on sort is
            // deferred and reapplied on each enumeration. Ties keep provider order because LINQ
            // ordering is stable. For example, types with sort 3, 1, 3 come back as 1, 3, 3, and
            // the two 3s keep their original order.
            return PoiTData.GetAll().OrderBy(t => t.sort);
        }

        public static PoiType GetPoiType(int poiTypeId) => PoiTData.GetByID(poiTypeId);

        public static Task<int> InsertOrReplaceAllPoiTypeAsync(IEnumerable<PoiType> items)
        {
            return PoiTAsyncData.InsertOrReplaceAllItem(items);
        }

        public static Task<int> DeleteAllPoiTypeAsync(IEnumerable<PoiType> items)
        {
            return PoiTAsyncData.DeleteAllItem();
        }

        /// <summary>
        /// Despite the Get prefix, this returns a bool from the provider's in-home check for that
        /// type id.
        /// </summary>
        public static bool GetPoiTypeInHome(int poiTypeId) => PoiTData.PoiTypeInHomeByID(poiTypeId);

        public static int ResetPoiTypeAltVisibility()
        {
            return PoiTData.ResetPoiTypeAltVisibility();
        }
    }
}
