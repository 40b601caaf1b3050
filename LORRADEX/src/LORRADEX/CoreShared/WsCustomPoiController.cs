/*
 * Queries the custom-POI service for one POI type inside a box given by north-west and south-east
 * latitude and longitude strings, and turns the JSON into a CustomPoi list. A valid response is
 * deserialized, not-found returns null, and any other status throws with the code and body in the
 * message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using LORRADEX.CoreShared;
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsCustomPoiController
    {
        public static WsCustomPoiProvider WsProvider => WsCustomPoiProvider.GetService();

        public async Task<List<CustomPoi>> GetAsyncCustomPoisJson(string urlProvider, int IdPoiType, string NWLat, string NWLon, string SELat, string SELon, CancellationToken token)
        {
            List<CustomPoi> myCustomPois = null;
            // The token is only passed to the provider; this method checks no cancellation itself.
            var myResponse = await WsProvider.GetAsyncCustomPoisJson(urlProvider, IdPoiType, NWLat, NWLon, SELat, SELon, token);

             if (myResponse.IsValid)
             {
                 myCustomPois = JsonConvert.DeserializeObject<List<CustomPoi>>(myResponse.Response);
             }
             else if (!myResponse.NotFound)
             {
                throw new Exception($"GetCustomPois--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
             }

    
            return myCustomPois;
        }
        
    }
}
