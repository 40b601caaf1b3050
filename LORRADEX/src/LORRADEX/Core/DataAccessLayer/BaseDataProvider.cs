/*
 * Two base classes expose database file paths, re-read from Inizializzazione on every access.
 * BaseDataProvider gives the main database and UserBaseDataProvider the user database; neither
 * derives from the other.
 */
using LORRADEX.CoreShared;

namespace LORRADEX.Core.DataAccessLayer
{
    public abstract class BaseDataProvider
    {
        public static string DatabaseFilePath
        {
            get
            {
                return Inizializzazione.DatabaseFilePath;
            }
        }
    }
    public abstract class UserBaseDataProvider
    {
        public static string DatabaseFilePath
        {
            get
            {
                return Inizializzazione.UserDatabaseFilePath;
            }
        }
    }
}
