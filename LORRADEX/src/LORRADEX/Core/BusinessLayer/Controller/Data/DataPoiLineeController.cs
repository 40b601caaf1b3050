/*
 * Static facade over the POI-to-line links. Bulk writes and deletes can run on a caller's SQLite
 * connection or an async provider. Reads fetch links by stop, by line or lines, or by a line and
 * POI pair. They can also return the Stop entities served at a POI.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;
using SQLite;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataPoiLineeController
    {
        protected static DataPoiLineeProvider PoiLineaData => DataFactory.PoiLineeData();
        protected static DataPoiLineeAsyncProvider PoiLineaAsyncData => DataFactory.PoiLineeAsyncData();
        
        /// <summary>
        /// A null connection routes to the provider. A non-null one writes through
        /// InsertOrReplaceAllExt(item, true).
        /// </summary>
        public static int InsertOrReplaceAllPoiLinea(IEnumerable<PoiLinea> item, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return PoiLineaData.InsertOrReplaceAll(item);
            }
            return conn.InsertOrReplaceAllExt(item, true);
        }

        /// <summary>
        /// The connection, not the items argument, selects the branch. Either branch removes every
        /// PoiLinea row.
        /// </summary>
        public static int DeleteAllPoiLinea(IEnumerable<PoiLinea> items, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return PoiLineaData.DeleteAll();
            }
            return conn.DeleteAll<PoiLinea>();
        }
        
        public static IEnumerable<PoiLinea> GetPoiLineas()
        {
            return PoiLineaData.GetAll();
        }
        public static PoiLinea GetPoiLineaByStopID(int stop)
        {
            return PoiLineaData.GetPoiLineaByStopID(stop);
        }

        /// <summary>
        /// Returns Stop entities rather than PoiLinea records, one result set per POI id.
        /// </summary>
        public static IEnumerable<Stop> GetItemsByPoiId(int poi_id)
        {
            return PoiLineaData.GetItemsByPoiId(poi_id);
        }

        /// <summary>
        /// The single line id goes to the provider's GetItemsByType. The array overload below hands
        /// it several line ids in one call.
        /// </summary>
        public static IEnumerable<PoiLinea> GetPoisLinea(int line_id)
        {
            return PoiLineaData.GetItemsByType(line_id);
        }
        
        public static IEnumerable<PoiLinea> GetPoisLinee(int [] line_ids)
        {
            return PoiLineaData.GetItemsByType(line_ids);
        }

        /// <summary>
        /// Arguments are forwarded in the same order, line first and then POI, so callers must not
        /// swap them.
        /// </summary>
        public static PoiLinea GetPoiLinea(int line_id, int poi_id)
        {
            return PoiLineaData.GetItemsByLinePoiId(line_id,poi_id);
        }
        
        public static Task<int> InsertOrReplaceAllPoiLineaAsync(IEnumerable<PoiLinea> items)
        {
            return PoiLineaAsyncData.InsertOrReplaceAllItem(items);
        }

        public static Task<int> DeleteAllPoiLineaAsync(IEnumerable<PoiLinea> items)
        {
            return PoiLineaAsyncData.DeleteAllItem();
        }

        /// <summary>
        /// Same effect as DeleteAllPoiLinea with no connection, returning the provider's count.
        /// </summary>
        public static int DeleteAll() => PoiLineaData.DeleteAll();
    }
}
