/*
 * Fetches metro status JSON through WsMetroStatusProvider and deserializes it into MetroStatus. A
 * not-found response returns null, and any other failure throws an Exception carrying the status
 * code and response body.
 */
using System;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsStatusMetroController
    {
        public static WsMetroStatusProvider WsProvider => WsMetroStatusProvider.GetService();

        public async Task<MetroStatus> GetAsyncStatusMetro()
        {
            MetroStatus metroStatus = null;

            var response = await WsProvider.GetAsyncStatusMetroJson();
            if (response.IsValid)
            {
                metroStatus = JsonConvert.DeserializeObject<MetroStatus>(response.Response);
            }
            else if (!response.NotFound)
            {
                throw new Exception(string.Format("GetAsyncStatusMetro--ResponseCode:{0}----{1}", response.statusCode, response.Response));
            }
            return metroStatus;
        }
    }
}
