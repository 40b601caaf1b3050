/*
 * Fetches banner JSON from the banners web service, stores it locally through Inizializzazione and
 * returns a version number to the caller. A valid response is deserialized into Banners,
 * serialized again, stored, and its BannerVer is returned. A not-found response deletes the stored
 * JSON and returns -1. Not-modified, any other failed status, a token already cancelled before the
 * call, and any exception all return 0 and leave the stored data untouched.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.Core;
using LORRADEX.Core.BusinessLayer.Service;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsBannersController
    {
        
        /// <summary>
        /// Each access calls WsBannersProvider.GetService(); the property keeps no instance of its
        /// own.
        /// </summary>
        public static WsBannersProvider WsProvider => WsBannersProvider.GetService();

        public async Task<int> GetAsyncUpdateBanners(string lastUpdate, CancellationToken token)
        {
            try
            {
                if (!token.IsCancellationRequested)
                {
                    var myMessage = await WsProvider.GetAsyncBannersJson(lastUpdate, token);

                    if (myMessage.IsValid)
                    {
                        var banners = JsonConvert.DeserializeObject<Banners>(myMessage.Response);
                        // Serializing the Banners object again means the stored string holds the
                        // fields Banners maps, in Newtonsoft's output form, rather than the raw
                        // response text.
                        Inizializzazione.SetUpBannersJson( JsonConvert.SerializeObject(banners));
                        return banners.BannerVer;
                    }
                    else
                    {
                        if (myMessage.NotModified)
                        {
                            Console.WriteLine("GetUpdateBanners Returned NotModified - " + lastUpdate);
                        }
                        else if (myMessage.NotFound)
                        {
                            Inizializzazione.RemoveBannersJson();
                            Console.WriteLine("GetUpdateBanners Returned NotFound - " + lastUpdate);
                            // -1 lets the caller tell "banners removed" apart from 0, which covers
                            // every other outcome.
                            return -1;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the message, and execution falls through to
                // return 0.
                Console.WriteLine("GetUpdateBanners FAILED: " + ex.StackTrace);
            }

            return 0;
        }
    }
}
