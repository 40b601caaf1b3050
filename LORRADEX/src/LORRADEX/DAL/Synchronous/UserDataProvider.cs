/*
 * Abstract base for synchronous CRUD providers on the user database, whose path comes from
 * UserBaseDataProvider's DatabaseFilePath. Subclasses hold a typed database object and implement
 * each abstract member.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.Core.DataAccessLayer;
using SQLite;


namespace LORRADEX.DAL.Synchronous
{
    public abstract class UserDataProvider<T> : UserBaseDataProvider where T : class
    {
        /// <summary>
        /// Static, so there is one copy per closed type such as UserDataProvider&lt;Ticket&gt;;
        /// each constructor call overwrites it before the subclass constructor reads it.
        /// </summary>
        protected static string DBLocation;
        public UserDataProvider()
        {
            DBLocation = UserDataProvider<T>.DatabaseFilePath;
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
