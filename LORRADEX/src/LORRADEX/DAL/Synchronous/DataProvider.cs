/*
 * Abstract base for synchronous CRUD providers that work on the database path from
 * BaseDataProvider's DatabaseFilePath. Subclasses wrap a typed database object and implement each
 * abstract member.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.Core.DataAccessLayer;


namespace LORRADEX.DAL.Synchronous
{
    public abstract class DataProvider<T> : BaseDataProvider where T : class
    {
        /// <summary>
        /// Static, so there is one copy per closed type such as DataProvider&lt;Ticket&gt;; each
        /// constructor call overwrites it, and subclass constructors can read it because this base
        /// constructor runs first.
        /// </summary>
        protected static string dbLocation;
        public DataProvider()
        {
            dbLocation = DataProvider<T>.DatabaseFilePath;
        }
        abstract public T GetByID(T id);
        abstract public IEnumerable<T> GetAll();
        abstract public int Insert(T item);
        abstract public int InsertAll(IEnumerable<T> item);
        abstract public int Save(T item);
        abstract public bool Delete(int id);
        abstract public int DeleteAll();
        abstract public int InsertOrReplaceAll(IEnumerable<T> list);
    }
}
