/*
 * Asks the DB service for an UpdateStatus based on the last update time and returns its Location.
 * Every failure path (not found, another status, or an exception from the call or deserialization)
 * is logged to the console and returns string.Empty. Callers therefore have to treat an empty
 * string as meaning there is no URL.
 */
using System;
using System.Threading.Tasks;
using LORRADEX.Core;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.BL.Entity;
using Newtonsoft.Json;


namespace LORRADEX.CoreShared
{
    public class WsDBController
    {
        public static WsDbProvider WsProvider => WsDbProvider.GetService();

        public async Task<string> GetUrlAsync(DateTime lastUpdate)
        {
            var dbUrl = string.Empty;
            try
            {
                var myUpdateStatus = await WsProvider.GetDbProviderAsync(lastUpdate);

                if (myUpdateStatus.IsValid)
                {
                    var updateStatus = JsonConvert.DeserializeObject<UpdateStatus>(myUpdateStatus.Response);
                    dbUrl = updateStatus.Location;                 
                    Console.WriteLine("WsDBController - Db Url: " + dbUrl);
                }
                else
                {
                    if (myUpdateStatus.NotFound)
                    {
                       Console.WriteLine("WsDBController - GetDb Returned NotFound");
                    }
                       
                    else 
                        Console.WriteLine("WsDBController - GetUrl FAILED - TS: " + myUpdateStatus.statusCode.ToString());
                }
                
                
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. dbUrl is still string.Empty here, because
                // it is assigned only after deserialization succeeds.
                Console.WriteLine(ex.Message);
            }

            return dbUrl;
        }
    }
}
