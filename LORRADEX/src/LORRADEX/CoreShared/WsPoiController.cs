/*
 * Retrieves POI data from the POI service in five ways: a page of POIs, POI types since a date,
 * live status for one POI, status for a POI list, and status for a string of favourite stops. The
 * paged-POI and POI-type calls throw on any status other than valid or not-found. The three status
 * calls only log such statuses and return null, so error statuses there never become exceptions
 * from this class. Not-found always gives null, and the two bulk status calls also return null
 * when the token is already cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.Core;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
	public class WsPoiController
	{
        public static WsPoiDataProvider WsProvider => WsPoiDataProvider.GetService();

        /// <summary>
        /// ifModifiedSince is optional and forwarded as is. Any response that is neither valid nor
        /// not-found throws here, with no separate not-modified branch.
        /// </summary>
        public async Task<Pois> GetAsyncPoi(int page, DateTime? ifModifiedSince = null)
        {
            Pois myPois = null;
            var myResponse = await WsProvider.GetAsyncPoiJson(page, ifModifiedSince);

            if (myResponse.IsValid)
            {
                myPois = JsonConvert.DeserializeObject<Pois>(myResponse.Response);
            }
            else if (!myResponse.NotFound)
            {
                throw new Exception(
                    $"GetAsyncPoi--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
            }
            
            return myPois;
        }

        /// <summary>
        /// Mindate may be null and is passed to the provider unchanged; the result is a full
        /// PoiType list or null.
        /// </summary>
        public async Task<List<PoiType>> GetAsyncUpdatePoiType(DateTime? Mindate)
        {
            List<PoiType> myPois = null;
            var myResponse = await WsProvider.GetAsyncPoiTypeJson(Mindate);

            if (myResponse.IsValid)
            {
                myPois = JsonConvert.DeserializeObject<List<PoiType>>(myResponse.Response);
            }
            else if (!myResponse.NotFound)
            {
                throw new Exception(
                    $"GetAsyncUpdatePoiType--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
            }
            
            return myPois;
        }

        public async Task<List<Status>> GetAsyncPoiStatus(string idPoi)
        {
            // Null covers both not-found and logged error statuses, so callers cannot tell the two
            // apart from the return value.
            List<Status> myPoiStatus = null;
            var myResponse = await WsProvider.GetAsyncPoiStatusJson(idPoi);

            if (myResponse.IsValid)
            {
                myPoiStatus = JsonConvert.DeserializeObject<List<Status>>(myResponse.Response);
            }
            else if (!myResponse.NotFound)
            {
                    // GetAsyncPoiStatus may fail for various reasons: errors other than 404 are only logged,
                    // so that the app does not crash
                    Console.WriteLine(
                    $"GetAsyncPoiStatus - ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
            }
            
            return myPoiStatus;
        }

        
        /// <summary>
        /// Both the POI list and the ordered flag go to the provider in one request, which returns
        /// statuses for every listed POI together.
        /// </summary>
        public async Task<List<PoiStatus>> GetAsyncAllPoiStatus( List<LORRADEX.BL.Entity.Poi> idPoi, CancellationToken token, bool ordered = false )
        {
                List<PoiStatus> myPoiStatus = null;
                if (!token.IsCancellationRequested)
                {
                var myResponse = await WsProvider.GetAsyncAllPoiStatusJson( idPoi, token, ordered);

                    if (myResponse.IsValid)
                    {
                        myPoiStatus = JsonConvert.DeserializeObject<List<PoiStatus>>(myResponse.Response);
                    }
                    else if (!myResponse.NotFound)
                    {
                        // As with GetAsyncPoiStatus, error statuses are only logged and the method
                        // returns null.
                        Console.WriteLine($"GetAsyncAllPoiStatus - ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                    }
                }

                return myPoiStatus;
        }

        public async Task<List<PoiStatus>> GetAsyncAllFavouriteStopsStatus( string stopsArray, CancellationToken token, bool ordered = false )
        {
            List<PoiStatus> myPoiStatus = null;
            if (!token.IsCancellationRequested)
            {
                // stopsArray is passed to the provider unchanged, and the body is parsed as the
                // same PoiStatus list that GetAsyncAllPoiStatus uses.
                var myResponse = await WsProvider.GetAsyncAllFavouriteStopsStatusJson( stopsArray, token);

                if (myResponse.IsValid)
                {
                    myPoiStatus = JsonConvert.DeserializeObject<List<PoiStatus>>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    Console.WriteLine($"GetAsyncAllFavouriteStopsStatus - ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return myPoiStatus;
        }
    }
}
