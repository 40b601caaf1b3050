/*
 * Static facade over the transport-lines data provider. Bulk writes and deletes can run on a
 * caller-supplied SQLite connection. Lookups accept a line type, a single id as an int or a
 * string, or an array of ids. Every method forwards a single call.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;
using SQLite;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataLineeController
    {
        protected static DataLineeProvider LineeData => DataFactory.LineeData();

        /// <summary>
        /// The null check comes first. With no connection, the provider writes the lines. With a
        /// connection, InsertOrReplaceAllExt(item, true) writes them through it.
        /// </summary>
        public static int InsertOrReplaceAllLinee(IEnumerable<Linee> item, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return LineeData.InsertOrReplaceAll(item);
            }
            return conn.InsertOrReplaceAllExt(item, true);
        }

        /// <summary>
        /// With a connection, all Linee rows are deleted through it. Without one, the provider
        /// clears the table. The parameterless overload below always uses the provider.
        /// </summary>
        public static int DeleteAllLinee(IEnumerable<Linee> items, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return LineeData.DeleteAll();
            }
            return conn.DeleteAll<Linee>();
        }
        public static int DeleteAllLinee()
        {
            return LineeData.DeleteAll();
        }
        public static IEnumerable<Linee> GetLinees()
        {
            return LineeData.GetAll();
        }
         
        /// <summary>
        /// Both typeId and the strWhere text are passed to the provider untouched. The default
        /// empty string is simply forwarded.
        /// </summary>
        public static IEnumerable<Linee> GetItemsByLineType(int typeId, string strWhere = "")
        {
            return LineeData.GetItemsByLineType(typeId, strWhere); 
        }

        public static Linee GetLineaById(int id)
        {
            // The int overload wraps the id in a new Linee to act as the key. The string overload
            // below hands the raw string to a different GetByID overload.
            return LineeData.GetByID(new Linee{id = id});
        }

        public static Linee GetLineaById(string id)
        {
            return LineeData.GetByID(id);
        }

        public static IEnumerable<Linee> GetLineeByIds(int[] ids)
        {
            return LineeData.GetItemsByLineIds(ids);
        }
        /// <summary>
        /// Selects lines by their ids, as GetLineeByIds does.
        /// </summary>
        public static IEnumerable<Linee> GetLineaByIds(int[] ids)
        {
            return GetLineeByIds(ids);
        }
    }
}
