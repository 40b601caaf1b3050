/*
 * Loads a stop's timetable JSON through WsStopProvider and deserializes it into Timetable. The two
 * overloads differ only in taking a CancellationToken. Both return null on not-found and throw
 * with the status code and body on any other failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsStopController
    {
        public static WsStopProvider WsProvider => WsStopProvider.GetService();

        public async Task<Timetable> GetAsyncTimetable(string idStop)
        {
            Timetable timetable = null;

            var response = await WsProvider.GetAsyncTimetableJson(idStop);
            if (response.IsValid)
            {
                timetable = JsonConvert.DeserializeObject<Timetable>(response.Response);
            }
            else if (!response.NotFound)
            {
                throw new Exception(string.Format("GetAsyncTimetable--ResponseCode:{0}----{1}", response.statusCode, response.Response));
            }
            return timetable;
        }

        public async Task<Timetable> GetAsyncTimetable(string idStop, CancellationToken token)
        {
            Timetable timetable = null;

            //recover the cancellation already occurred
            if (token.IsCancellationRequested)
            {
                return timetable;
            }

            // The token also goes to the provider, so a cancellation arriving during the request
            // is handled there.
            var response = await WsProvider.GetAsyncTimetableJson(idStop, token);
            if (response.IsValid)
            {
                timetable = JsonConvert.DeserializeObject<Timetable>(response.Response);
            }
            else if (!response.NotFound)
            {
                throw new Exception(string.Format("GetAsyncTimetable--ResponseCode:{0}----{1}", response.statusCode, response.Response));
            }
            return timetable;
        }
    }
}
