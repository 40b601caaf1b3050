/*
 * Wraps four geocoder-service calls, each turning the provider's JSON into an entity: a term
 * search, a route request, a place/address/civic-number search and a POI coordinate lookup. They
 * share one rule: a valid response is deserialized, and any status other than not-found throws an
 * Exception carrying the response details. On not-found, three methods return null and
 * GetAsyncGeoSearch returns an unfilled Search. GetAsyncGeoSearch also tries two JSON shapes in
 * turn instead of one.
 */
using System;
using System.Threading.Tasks;
using LORRADEX.Core;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.CoreShared.ServiceLayer;
using LORRADEX.BL.Entity;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsGeoCoderController
    {
        public static WsGeocoderProvider WsProvider => WsGeocoderProvider.GetService();
        
        public async Task<GiroMilano> GetAsyncGeoGiromilano(string searchterm)
        {
            GiroMilano giroMilano = null;
            var response = await WsProvider.GetAsyncGeoGiromilanoJson(searchterm);

            if (response.IsValid)
            {
                giroMilano = JsonConvert.DeserializeObject<GiroMilano>(response.Response);
            }
            else if (!response.NotFound)
            {
                throw new Exception($"GetAsyncGeoGiromilano--ResponseCode:{response.statusCode}----{response.Response}");
            }


            return giroMilano;
        }


        public async Task<PercorsoData> GetAsyncPercorso(RequestPercorso requestPercorso)
        {
            PercorsoData percorsoData = null;
            var response = await WsProvider.GetAsyncPercorsoJson(requestPercorso);

            if (response.IsValid)
            {
                percorsoData =  JsonConvert.DeserializeObject<PercorsoData>(response.Response);
            }
            else if (!response.NotFound)
            {
                throw new Exception($"GetAsyncPercorso--ResponseCode:{response}----{response.Response}");
            }

            return percorsoData;
        }


        /// <summary>
        /// Never returns null. On not-found, the new Search is returned with ListPois and
        /// poiCoordinates left as its constructor set them.
        /// </summary>
        public async Task<Search> GetAsyncGeoSearch(string place, string address, string civicAddress)
        {
            var MYsearch = new Search();
            var response =  await WsProvider.GetAsyncGeoSearchJson(place, address, civicAddress);

            if (response.IsValid)
            {
                // The flag records whether the body failed to parse as Disambiguazione. Only a
                // successful first parse goes on to try Coordinates, so a body that parses both
                // ways fills both fields. A body that fails the first parse fills neither, and no
                // error is logged.
                bool flag = false;

                try
                {
                    MYsearch.ListPois = JsonConvert.DeserializeObject<Disambiguazione>(response.Response);


                }
                catch (Exception)
                {

                    flag = true;
                }

                if (!flag)
                {

                    try
                    {
                        MYsearch.poiCoordinates = JsonConvert.DeserializeObject<Coordinates>(response.Response);
                    }
                    catch (Exception)
                    {
                        // A failed Coordinates parse is only logged. ListPois keeps its parsed
                        // value and the method still returns normally.
                        Console.WriteLine($"GetAsyncGeoSearch--ResponseCode:{response.statusCode}----{response.Response}");
                    }
                }
            }
            else if (!response.NotFound)
            {
                throw new Exception($"GetAsyncGeoSearch--ResponseCode:{response.statusCode}----{response.Response}");
            }


            return MYsearch;
        }

        /// <summary>
        /// Takes a POI id and returns its Coordinates, or null on not-found.
        /// </summary>
        public async Task<Coordinates> GetAsyncLatLonPoi(string idPoi)
        {
            Coordinates coordinates = null;
            var response = await WsProvider.GetAsynclatlonPoiJson(idPoi);

            if (response.IsValid)
            {
                coordinates = JsonConvert.DeserializeObject<Coordinates>(response.Response);
            }
            else if (!response.NotFound)
            {
                throw new Exception($"GetAsynclatlonPoi--ResponseCode:{response.statusCode}----{response.Response}");
            }


            return coordinates;
        }
    }
}
