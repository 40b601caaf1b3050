/*
 * Asks WsUpdateGiromilanoProvider for the server's last-modified time relative to lastUpdate and
 * returns it. It falls back to lastUpdate when the call fails or finds nothing, so callers can
 * compare timestamps to decide whether to refresh.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core;
using Newtonsoft.Json;
using System;

namespace LORRADEX.CoreShared
{
    public class WsUpdateGiromilanoController
    {
        public static WsUpdateGiromilanoProvider WsProvider => WsUpdateGiromilanoProvider.GetService();

        public DateTime GetUpdateStatus(string lang, DateTime lastUpdate)
        {
            var retTs = new DateTime(1997, 1, 1, 0, 0, 0);

            // .Result blocks the calling thread until the async request finishes, and exceptions
            // arrive wrapped in AggregateException.
            var myresponse = WsProvider.GetUpdateStatusJsonAsync(lastUpdate).Result;

            if (myresponse.IsValid)
            {

                var myupdatestatus = JsonConvert.DeserializeObject<UpdateStatus>(myresponse.Response);
                retTs = myupdatestatus.LastModified.ToDateTime();
                System.Console.WriteLine("WsUpdateGiromilanoController - GetUpdateStatus - ServerTS:" + retTs.ToString());
            }
            else
            {
                // Returning the caller's own timestamp means a failed or 404 check never looks
                // newer than the last update.
                retTs = lastUpdate;
                if (myresponse.NotFound)
                {
                    System.Console.WriteLine("WsUpdateGiromilanoController - GetUpdateStatus - ServerTS Returned notfound:" + retTs.ToString());
                }
                else
                {
                    System.Console.WriteLine("WsUpdateGiromilanoController - GetUpdateStatus - FAILED - TS:" + retTs.ToString() + " " +  myresponse.statusCode.ToString());
                }
                
            }

            return retTs;
        }
    }
}
