/*
 * Static entry points for reading, replacing and deleting stored configuration parameters, each
 * forwarding to a synchronous or asynchronous provider from DataFactory. Only
 * InsertOrReplaceAllConfigParameter can instead write through an SQLiteConnection that the caller
 * supplies.
 */
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataConfigController
    {
        /// <summary>
        /// Resolved through DataFactory on every access, so this class holds no provider instance
        /// of its own.
        /// </summary>
        protected static DataConfigParameterProvider ConfigParameterData => DataFactory.ConfigData();
        /// <summary>
        /// Asynchronous counterpart, used only by the two Task-returning methods at the end of the
        /// class.
        /// </summary>
        protected static DataConfigParameterAsyncProvider ConfigParameterAsyncData => DataFactory.ConfigAsincData();

        public static int InsertAllConfigParameter(IEnumerable<ConfigParameter> items)
        {
            return ConfigParameterData.InsertOrReplaceAll(items);
        }

        /// <summary>
        /// With conn left null this behaves exactly like InsertAllConfigParameter. Otherwise the
        /// rows go through the InsertOrReplaceAllExt extension on the given connection, so they
        /// land wherever that connection points.
        /// </summary>
        public static int InsertOrReplaceAllConfigParameter(IEnumerable<ConfigParameter> items, SQLiteConnection conn = null)
        {
            if (conn == null)
            {
                return ConfigParameterData.InsertOrReplaceAll(items);
            }
            else
            {
                return conn.InsertOrReplaceAllExt(items, true);
            }
        }

        public static int DeleteAllConfigParameter()
        {
            return ConfigParameterData.DeleteAll();
        }

        public static IEnumerable<ConfigParameter> GetConfigParameters()
        {
            return ConfigParameterData.GetAll();
        }

        public static Task<int> InsertOrReplaceAllConfigParameterAsync(IEnumerable<ConfigParameter> items)
        {
            return ConfigParameterAsyncData.InsertOrReplaceAllItem(items);
        }

        public static Task<int> DeleteAllConfigParameterAsync()
        {
            return ConfigParameterAsyncData.DeleteAllItem();
        }

    }
}
