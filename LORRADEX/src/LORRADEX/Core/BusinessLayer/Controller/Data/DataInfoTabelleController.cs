/*
 * Static facade over the table-info data, with both synchronous and asynchronous providers. Write
 * methods accept an optional SQLite connection. When one is given, the rows are written through it
 * with InsertOrReplaceAllExt. When it is null, the write goes through the provider. The async
 * methods return the provider's task directly, without awaiting it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;
using SQLite;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataInfoTabelleController
    {
        static DataInfoTabelleProvider InfoTabelleData => DataFactory.InfoTabelleData();
        /// <summary>
        /// Both provider properties are re-evaluated on every access, so each call fetches its
        /// provider from DataFactory anew.
        /// </summary>
        static DataInfoTabelleAsyncProvider InfoTabelleAsyncData => DataFactory.InfoTabelleAsincData();

        
        /// <summary>
        /// A non-null conn takes precedence. The rows are written through that connection with
        /// InsertOrReplaceAllExt(item, true), and the provider is not touched. Passing null, the
        /// default, falls back to the provider's own InsertOrReplaceAll.
        /// </summary>
        public static int InsertOrReplaceAllInfoTabelle(IEnumerable<InfoTabelle> item, SQLiteConnection conn = null)
        {
            if (conn != null)
            {
                return conn.InsertOrReplaceAllExt(item, true);
            }

            return InfoTabelleData.InsertOrReplaceAll(item);
        }



        public static int InsertOrReplaceInfoTabelle(InfoTabelle item, SQLiteConnection conn = null)
        {
            // The single item is wrapped in a list of capacity 1, so both branches can reuse the
            // bulk insert-or-replace calls.
            List<InfoTabelle> items = new List<InfoTabelle>(1) {item}; 

            if (conn != null)
            {
                return conn.InsertOrReplaceAllExt(items, true);
            }

            return InfoTabelleData.InsertOrReplaceAll(items);
        }


        public static int DeleteAllInfoTabelle()
        {
            return InfoTabelleData.DeleteAll();
        }

        public static bool DeleteInfoTabelle(string tableName)
        {
            // This needs two provider calls. GetByName first resolves the table name to its
            // record, and that record's Id is then passed to Delete.
            return InfoTabelleData.Delete(InfoTabelleData.GetByName(tableName).Id);
        }

        public static IEnumerable<InfoTabelle> GetInfoTabelles()
        {
            return InfoTabelleData.GetAll();
        }

        /// <summary>
        /// The provider's task is returned without async/await, so no extra state machine is
        /// created. Anything the provider throws before producing the task reaches the caller at
        /// the call itself.
        /// </summary>
        public static Task<int> InsertOrReplaceAllInfoTabelleAsync(IEnumerable<InfoTabelle> items)
        {
            return InfoTabelleAsyncData.InsertOrReplaceAllItem(items);
        }

        public static Task<int> DeleteAllInfoTabelleAsync(IEnumerable<InfoTabelle> items)
        {
            return InfoTabelleAsyncData.DeleteAllItem();
        }
    }
}
