/*
 * Gives synchronous access to InfoTabelle rows through an InfoTabelleDatabase, which the
 * constructor builds once from the inherited dbLocation. Rows are looked up by their Name string,
 * either from a passed object or from a bare table name. Deletes can go by string key or by int
 * Id. Each method makes one database call inside using (DB), which disposes the shared instance
 * when the call ends.
 */
using System.Collections.Generic;

using LORRADEX.BL.Entity;
using LORRADEX.DL;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
    public class DataInfoTabelleProvider : DataProvider<InfoTabelle>
    {
        protected InfoTabelleDatabase DB { get; set; }
        public DataInfoTabelleProvider()
        {
            DB = new InfoTabelleDatabase(dbLocation);
        }

        public override int Save(InfoTabelle item)
        {
            using (DB)
            {
                return DB.SaveItem(item);
            }
        }

        public override InfoTabelle GetByID(InfoTabelle item)
        {
            using (DB)
            {
                // Uses item.Name as the key, which is the same lookup GetByName does with a bare
                // string.
                return DB.GetItem<InfoTabelle>(item.Name);
            }
        }
        public InfoTabelle GetByName(string tableName)
        {
            using (DB)
            {
                return DB.GetItem<InfoTabelle>(tableName);
            }
        }

        public override IEnumerable<InfoTabelle> GetAll()
        {
            using (DB)
            {
                var resp = DB.GetItems<InfoTabelle>();
                // A null result passes through. Otherwise the rows are copied inside the using
                // block, so they are read before DB is disposed.
                if (resp == null) return null;
                
                return new List<InfoTabelle>(resp);
            }
        }

        public override int InsertAll(IEnumerable<InfoTabelle> item)
        {
            using (DB)
            {
                return DB.InsertAllItem<InfoTabelle>(item);
            }
        }

        public override int Insert(InfoTabelle item)
        {
            using (DB)
            {
                return DB.InsertItem<InfoTabelle>(item);
            }
        }

        public bool Delete(string id)
        {
            using (DB)
            {
                // Returns true only when exactly one row was deleted.
                return DB.DeleteItem<InfoTabelle>(id) == 1;
            }
        }
        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<InfoTabelle>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<InfoTabelle> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        public override bool Delete(int id)
        {
            using (DB)
            {
                // A new InfoTabelle is built just to carry the Id for DB.Delete. Name and
                // last_Update are given empty strings. As in the string overload, only a count of
                // exactly one gives true.
                return DB.Delete(new InfoTabelle() { Name = string.Empty,last_Update = string.Empty ,Id = id }) == 1;
            }
        }
    }
}
