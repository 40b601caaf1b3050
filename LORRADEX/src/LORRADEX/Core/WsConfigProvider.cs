/*
 * Builds GET requests for the per-language config endpoint and passes them to ServiceClient,
 * either blocking or returning a Task. All four methods fill the same path template and send it
 * with the base Site URL. The overloads that take a date also set ModificeSince, and GetService
 * hands out the one static instance.
 */
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using Java.Util;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using static Android.Icu.Text.Transliterator;

namespace LORRADEX.Core
{
    /// <summary>
    /// Builds requests for the per-language config endpoint. It is a single shared instance.
    /// </summary>
    public class WsConfigProvider : BaseWsDataProvider
    {
        private static WsConfigProvider _Instance = new WsConfigProvider();
        /// <summary>
        /// The braces are replaced with string.Replace, not interpolation. A null language is
        /// treated as empty, giving "/v1//config".
        /// </summary>
        private const string ActionGetConfig = "/v1/{language}/config";

        public static WsConfigProvider GetService()
        {
            return _Instance;
        }

        public ServiceResponse GetConfigJson(string language)
        {
            // Language is inserted into the path as given, e.g. "it" gives "/v1/it/config".
            string UriAction = ActionGetConfig.Replace("{language}", language);
            // Url holds only the base Site, and the path travels separately in UriAction.
            return ServiceClient.GetService(new ServiceRequest(language)
            {
                Url = $"{Site}",
                UriAction = UriAction,
                Method = HttpMethod.Get
            });
        }

        /// <summary>
        /// ModificeSince asks the server only for data changed after the given date.
        /// </summary>
        public ServiceResponse GetConfigJson(string language, DateTime DateMinUpdate)
        {
            // Same path as the undated overload. Only ModificeSince below differs.
            string UriAction = ActionGetConfig.Replace("{language}", language);
            return ServiceClient.GetService(new ServiceRequest(language)
            {
                Url = $"{Site}",
                UriAction = UriAction,
                Method = HttpMethod.Get,
                ModificeSince = DateMinUpdate
            });
        }

        public Task<ServiceResponse> GetConfigAsyncJson(string language)
        {
            string UriAction = ActionGetConfig.Replace("{language}", language);
            // The Task from ServiceClient is returned without awaiting, so the caller awaits or
            // observes its failure.
            return ServiceClient.GetServiceAsync(new ServiceRequest(language)
            {
                Url = $"{Site}",
                UriAction = UriAction,
                Method = HttpMethod.Get
            });
        }

        public Task<ServiceResponse> GetConfigAsyncJson(string language, DateTime DateMinUpdate)
        {
            string UriAction = ActionGetConfig.Replace("{language}", language);
            // Async counterpart of the dated overload, building an identical request.
            return ServiceClient.GetServiceAsync(new ServiceRequest(language)
            {
                Url = $"{Site}",
                UriAction = UriAction,
                Method = HttpMethod.Get,
                ModificeSince = DateMinUpdate
            });
        }
    }
}
