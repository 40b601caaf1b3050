using System.Web;

namespace LORRADEX.Core
{
    /// <summary>
    /// Base class for all web service providers
    /// Contains base URL
    /// </summary>
    public abstract class BaseWsDataProvider
    {
        /// <summary>
        /// Host shared by all providers; action paths are appended to it.
        /// </summary>
        public const string Site = "https://api.backend.example";
    }
}
