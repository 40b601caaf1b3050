/*
 * Asks the update service whether data changed since lastUpdate and turns the answer into a
 * nullable timestamp. Success gives the parsed LastModified time and a 409 status gives
 * DateTime.MinValue. A not-found response, any other status and any exception give null;
 * exceptions are logged and swallowed, so this method does not throw.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsUpdateDBController
    {
        public static WsUpdateDBProvider WsProvider => WsUpdateDBProvider.GetService();

        public async Task<DateTime?> GetUpdateStatusAsync(DateTime lastUpdate)
        {
            DateTime? serverTs = null;

            try
            {
                var response = await WsProvider.GetUpdateStatusJsonAsync(lastUpdate);
                if (response.IsValid)
                {
                    var status = JsonConvert.DeserializeObject<UpdateStatus>(response.Response);
                    // ParseExact accepts only the "yyyy-MM-dd HH:mm" layout under the invariant
                    // culture. A value with seconds or another layout throws FormatException,
                    // which the catch below turns into a null result.
                    serverTs = DateTime.ParseExact(status.LastModified, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    System.Console.WriteLine("WsUpdateDBController ServerTS: " + serverTs);
                }
                else if (response.NotFound)
                {
                    System.Console.WriteLine("WsUpdateDBController ServerTS Returned 404: " + lastUpdate);
                }
                else if ((int)response.statusCode == 409)
                {
                    System.Console.WriteLine("WsUpdateDBController THROTTLED!");
                    // MinValue marks a throttled request, setting it apart from the null returned
                    // for not-found, other statuses and exceptions.
                    serverTs = DateTime.MinValue;
                }
                else
                {
                    System.Console.WriteLine("WsUpdateDBController FAILED - TS: " + lastUpdate + " " + response.statusCode);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("UpdateStatusDBV3 FAILED: " + ex.Message);
            }

            return serverTs;
        }
    }
}
