/*
 * Static facade over the map-layers data provider. Writes and deletes can take an optional SQLite
 * connection that bypasses the provider. Reads fetch all layers, one layer by id, or layers
 * filtered by a coordinate range and type ids.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;
using SQLite;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataLayersController
    {
        static DataLayersProvider layersData => DataFactory.LayersData();

        public static int InsertOrReplaceAllLayers(IEnumerable<Layers> item, SQLiteConnection conn = null)
        {
            if (conn != null)
            {
                return conn.InsertOrReplaceAllExt(item, true);
            }
            return layersData.InsertOrReplaceAll(item);
        }

        /// <summary>
        /// When conn is non-null, all Layers rows are deleted through that connection. Otherwise
        /// the provider does the delete. A call with no arguments binds to the parameterless
        /// overload below rather than to this one, because C# prefers the candidate that needs no
        /// default values filled in.
        /// </summary>
        public static int DeleteAllLayers(SQLiteConnection conn = null)
        {
            if (conn != null)
            {
                return conn.DeleteAll<Layers>();
            }
            return layersData.DeleteAll();
        }

        public static int DeleteAllLayers()
        {
            return layersData.DeleteAll();
        }
        public static IEnumerable<Layers> GetLayers()
        {
            return layersData.GetAll();
        }

        /// <summary>
        /// Builds a throwaway Layers with only id set and passes it to GetByID as the lookup key.
        /// </summary>
        public static Layers GetLayerById(int id)
        {
            return layersData.GetByID(new Layers
            {
                id=id,
            });
        }

        /// <summary>
        /// The range and types arrays are passed through untouched. How they are read is up to the
        /// provider.
        /// </summary>
        public static IEnumerable<Layers> GetLayersByCoords(double[] range, int[]types)
        {
            return layersData.GetLayersByCoords(range,types);
        }
    }
}
