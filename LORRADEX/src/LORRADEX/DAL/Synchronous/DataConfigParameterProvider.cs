/*
 * Gives synchronous access to ConfigParameter rows. Each DataProvider<ConfigParameter> operation
 * is forwarded to a ConfigParameterDatabase, which the constructor builds once from the inherited
 * dbLocation. Every method that reaches the database wraps its single call in using (DB). That
 * runs Dispose on the shared DB instance as the call returns, whether it returned normally or
 * threw. The database's own result is handed back unchanged.
 */
using System.Collections.Generic;

using LORRADEX.BL.Entity;
using LORRADEX.DL;

namespace LORRADEX.DAL.Synchronous
{
    public class DataConfigParameterProvider : DataProvider<ConfigParameter>
    {
        protected ConfigParameterDatabase DB { get; set; }
        public DataConfigParameterProvider()
        {
            // Built once per provider instance and shared by every method below. There is no using
            // here, so this object is not disposed until a method's using block ends.
            DB = new ConfigParameterDatabase(dbLocation);
        }
        public override int InsertAll(IEnumerable<ConfigParameter> item)
        {
            using (DB)
            {
                return DB.InsertAllItem<ConfigParameter>(item);
            }
        }

        public override ConfigParameter GetByID(ConfigParameter id)
        {
            return null;
        }

        public override IEnumerable<ConfigParameter> GetAll()
        {
            using (DB)
            {
                return DB.GetItems<ConfigParameter>();
            }
        }

        public override int Insert(ConfigParameter item)
        {
            using (DB)
            {
                return DB.InsertItem<ConfigParameter>(item);
            }
        }

        public override int Save(ConfigParameter item)
        {
            using (DB)
            {
                return DB.SaveItem<ConfigParameter>(item);
            }
        }
        public bool Delete(string id)
        {
            using (DB)
            {
                // Returns true only when the database reports exactly one deleted row. Zero rows,
                // or any other count, gives false.
                return DB.DeleteItem<ConfigParameter>(id) == 1;
            }
        }
        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAllItem<ConfigParameter>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<ConfigParameter> list)
        {
            using (DB)
            {
                // The whole sequence goes to the database in one call, and the returned count is
                // passed through as is.
                return DB.InsertOrReplaceItem<ConfigParameter>(list);
            }
        }

        public override bool Delete(int id)
        {
            return true;
        }
    }
}
