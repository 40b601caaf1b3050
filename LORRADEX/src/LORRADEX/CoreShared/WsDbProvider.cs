/*
 * Single shared provider that requests database updates since a given moment from the web service
 * through ServiceClient.
 */
using System;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Provider per l'accesso ai WS
    /// </summary>
    public class WsDbProvider
    {
        /// <summary>
        /// Built once at type initialization; GetService always hands back this same instance.
        /// </summary>
        private static WsDbProvider _Instance = new WsDbProvider();

        public static WsDbProvider GetService()
        {
            return _Instance;
        }

        #region [ Constants ]
        private const string ActionGetUpdate = "/v3/{language}/update/db/{ts}";
        #endregion

        #region [ Interfaces ]

        /// <summary>
        /// Gets the database updates asynchronous.
        /// </summary>
        /// <returns>The database updates asynchronous.</returns>
        /// <param name="DateMinUpdate">Date minimum update.</param>
        public async Task<ServiceResponse> GetDbProviderAsync(DateTime DateMinUpdate)
        {
            // Only {ts} is filled in, as a 12-digit yyyyMMddHHmm stamp with seconds dropped;
            // {language} stays in the path passed to ServiceClient.
            string uriAction = ActionGetUpdate.Replace("{ts}", DateMinUpdate.ToString("yyyyMMddHHmm"));
            return await ServiceClient.GetServiceAsync(
                new ServiceRequest
                {
                    UriAction = uriAction,
                }, true);
        }
        #endregion
    }
}
