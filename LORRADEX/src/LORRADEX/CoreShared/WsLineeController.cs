/*
 * Fetches line polylines from the lines service in four ways: by line id, for several lines at
 * once, a non-canonical variant by line id, and a raw string keyed by source, line and stop id.
 * Each method returns the result for a valid response and null on not-found, and throws with the
 * status code and body otherwise. The single-line methods take a WsLineeParameter and read only
 * the fields each needs.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using LORRADEX.Core;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.BL.Entity;
using Newtonsoft.Json;


namespace LORRADEX.CoreShared
{
    public class WsLineeController
    {
        public static WsLineeProvider WsProvider => WsLineeProvider.GetService();
        
        public async Task<LineaPolyline> GetAsyncLineaPolyLine( WsLineeParameter param )
        {
            LineaPolyline lineaPolyline = null;
            // param must not be null, because line_id is read before any request is made.
            var response = await WsProvider.GetAsyncLineaPolylineJson(param.line_id);

            if (response.IsValid)
            {
                lineaPolyline = JsonConvert.DeserializeObject<LineaPolyline>(response.Response);
                return lineaPolyline;
            }
            if (!response.NotFound)
            {
                throw new Exception($"GetAsyncLineaPolyLine--ResponseCode:{response.statusCode}----{response.Response}");
            }
            return null;
        }


        /// <summary>
        /// The whole list goes to the provider in a single request, and one LineePolyline comes
        /// back for all of the lines.
        /// </summary>
        public async Task<LineePolyline> GetAsyncMultipleLineePolyline(List<Linee> listLinee) 
        {
          
            var response = await WsProvider.GetAsyncMultipleLineePolylineJson(listLinee);

            if (response.IsValid)
            {
                return JsonConvert.DeserializeObject<LineePolyline>(response.Response);
                
            }
            if (!response.NotFound)
            {
                throw new Exception($"GetAsyncMultipleLineePolyline--ResponseCode:{response.statusCode}----{response.Response}");
                
            }
            return null;
        }
      

        /// <summary>
        /// Same flow as GetAsyncLineaPolyLine, but it calls the provider's non-canonical endpoint
        /// with the same line_id.
        /// </summary>
        public async Task<LineaPolyline> GetAsyncLineaPolyLineNonCanonico( WsLineeParameter param )
        {
            LineaPolyline lineaPolyline = null;
            var response = await WsProvider.GetAsyncLineaPolylineNonCanonicoJson(param.line_id);

            if (response.IsValid)
            {
                lineaPolyline = JsonConvert.DeserializeObject<LineaPolyline>(response.Response);
                return lineaPolyline;
            }
            if (!response.NotFound)
            {
                throw new Exception($"GetAsyncLineaPolyLineNonCanonico--ResponseCode:{response.statusCode}----{response.Response}");
            }
            return null;
        }
        
        
        /// <summary>
        /// Returns the response body unparsed, so any deserialization is left to the caller. It
        /// uses all three parameter fields, and line_source falls back to the constructor's default
        /// unless the caller overrides it.
        /// </summary>
        public async Task<string> GetAsyncLineaPolyLineByIdLineAndStopIdAsString( WsLineeParameter param )
        {
            var response = await WsProvider.GetAsyncLineaPolylineByLineIdJson(param.line_source, param.line_id, param.stop_id);

            if (response.IsValid)
            {
                return response.Response;
            }
            if (!response.NotFound)
            {
                throw new Exception($"GetAsyncLineaPolyLineByIdLineAndStopIdAsString--ResponseCode:{response.statusCode}----{response.Response}");
            }
            return null;
        }
    }
}
