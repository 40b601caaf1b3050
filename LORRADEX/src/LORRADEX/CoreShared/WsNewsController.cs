/*
 * Loads the news sections from the news service and deserializes them: home feed, alert detail,
 * traffic info, Lorradex news and Twitter items. The home feed sends the favorite-lines string
 * from FavouriteManager, or calls a parameterless variant when that string is empty. List and
 * detail methods share one provider call each: list methods pass string.Empty as the id and read a
 * list, while detail methods pass the item id and read one object. Throughout, a valid response is
 * deserialized, not-found gives null, and any other status throws with code and body.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using LORRADEX.CoreShared;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.CoreShared.Utils;
using LORRADEX.BL.Entity;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class WsNewsController
    {
        public static WsNewsProvider WsProvider => WsNewsProvider.GetService();
  
        public async Task<List<NewsHome>> GetAsyncNewsHome(CancellationToken cancellationToken)
        {
            // The favorites string is sent to the provider unchanged and decides which home-feed
            // request is made.
            var favoriteString = FavouriteManager.FavoritesLine();

            // Only an exact string.Empty takes the no-favorites path. A null from FavoritesLine
            // would go on to the keyed request instead.
            if (favoriteString == string.Empty) //NO PREFERENTI
            {
                return await GetAsyncNewsHomeEmpty(cancellationToken);
            }

            List<NewsHome> newsHomes = null;
            var myResponse = await WsProvider.GetAsyncNewsHomeJson(favoriteString, cancellationToken);

          
            
            // Cancellation is checked only after the request returns. If it is set, even a valid
            // response is ignored and null is returned without throwing, so a cancelled call never
            // reports an error status.
            if (!cancellationToken.IsCancellationRequested)
            {
                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<List<NewsHome>>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsyncNewsHome--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }
            
                        
            return newsHomes;
        }


        /// <summary>
        /// Reached from GetAsyncNewsHome when there are no favorites. It calls the provider
        /// overload that takes only the token and keeps the same check-after-request cancellation
        /// rule.
        /// </summary>
        internal async Task<List<NewsHome>> GetAsyncNewsHomeEmpty(CancellationToken cancellationToken)
        {
            List<NewsHome> newsHomes = null;
            var myResponse = await WsProvider.GetAsyncNewsHomeJson(cancellationToken);

            if (!cancellationToken.IsCancellationRequested)
            {
                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<List<NewsHome>>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    // The message reuses the GetAsyncNewsHome name, so errors from either
                    // home-feed path read the same in logs.
                    throw new Exception($"GetAsyncNewsHome--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }


            return newsHomes;
        }

        public async Task<Message> GetAsyncNewsAlertById(string id, CancellationToken cancellationToken)
        {
            Message newsHomes = null;
            // Unlike the home feed, cancellation here is checked before the request. A token
            // cancelled during the request does not stop deserialization or the throw.
            if (!cancellationToken.IsCancellationRequested)
            {
                var myResponse = await WsProvider.GetAsyncNewsAlertJson(id, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<Message>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsyncNewsAlertById--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return newsHomes;
        }


        public async Task<List<NewsInfoTraffico>> GetAsyncNewsInfoTraffic(CancellationToken cancellationToken)
        {
            List<NewsInfoTraffico> newsHomes = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                // Passing string.Empty makes this the list call. GetAsyncNewsInfoTrafficDett uses
                // the same provider method with a real id and reads a single NewsInfoTraffico.
                var myResponse = await WsProvider.GetAsyncNewsInfoTrafficoJson(string.Empty, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<List<NewsInfoTraffico>>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception(
                        $"GetAsyncNewsInfoTrafficoJson--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return newsHomes;
        }


        public async Task<NewsInfoTraffico> GetAsyncNewsInfoTrafficDett(string id, CancellationToken cancellationToken)
        {
            NewsInfoTraffico newsHomes = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                var myResponse = await WsProvider.GetAsyncNewsInfoTrafficoJson(id, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<NewsInfoTraffico>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsyncNewsInfoTrafficDett--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return newsHomes;
        }


        /// <summary>
        /// Takes no token and checks nothing before the request. It uses a separate by-line
        /// provider call and returns a list like the general traffic method.
        /// </summary>
        public async Task<List<NewsInfoTraffico>> GetAsyncNewsInfoTrafficoByIdLine(string id)
        {
            List<NewsInfoTraffico> newsHomes = null;
            var myResponse = await WsProvider.GetAsyncNewsInfoTrafficoByIdLineJson(id);

            if (myResponse.IsValid)
            {
                newsHomes = JsonConvert.DeserializeObject<List<NewsInfoTraffico>>(myResponse.Response);
            }
            else if (!myResponse.NotFound)
            {
                throw new Exception(
                    $"GetAsyncNewsInfoTrafficoByIdLine--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
            }

            return newsHomes;
        }


        
        public async Task<List<NewsLorradexInforma>> GetAsyncNewsLorradexInforma(CancellationToken cancellationToken)
        {
            List<NewsLorradexInforma> newsHomes = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                // string.Empty selects the list form. GetAsyncNewsLorradexInformaDett sends an id
                // through the same provider call and reads one item.
                var myResponse = await WsProvider.GetAsyncNewsLorradexInformaJson(string.Empty, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<List<NewsLorradexInforma>>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsincNewsLorradexInforma--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return newsHomes;
        }


        
        public async Task<NewsLorradexInforma> GetAsyncNewsLorradexInformaDett(string id, CancellationToken cancellationToken)
        {
            NewsLorradexInforma newsHomes = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                // Same provider call as the list method, but with the item id, and the body is
                // read as a single NewsLorradexInforma.
                var myResponse = await WsProvider.GetAsyncNewsLorradexInformaJson(id, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<NewsLorradexInforma>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsincNewsLorradexInformaDett--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return newsHomes;
        }


        public async Task<List<NewsTwitter>> GetAsyncNewsTwitter(CancellationToken cancellationToken)
        {
            List<NewsTwitter> newsHomes = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                // List form again: string.Empty goes to the shared Twitter call, which
                // GetAsyncNewsTwitterDett reuses with an id.
                var myResponse = await WsProvider.GetAsyncNewsTwitterJson(string.Empty, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<List<NewsTwitter>>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsyncNewsTwitter--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }

            return newsHomes;
        }


        public async Task<NewsTwitter> GetAsyncNewsTwitterDett(string id, CancellationToken cancellationToken)
        {
            NewsTwitter newsHomes = null;
            if (!cancellationToken.IsCancellationRequested)
            {
                // The id makes the shared Twitter call return one item, deserialized as a single
                // NewsTwitter.
                var myResponse = await WsProvider.GetAsyncNewsTwitterJson(id, cancellationToken);

                if (myResponse.IsValid)
                {
                    newsHomes = JsonConvert.DeserializeObject<NewsTwitter>(myResponse.Response);
                }
                else if (!myResponse.NotFound)
                {
                    throw new Exception($"GetAsyncNewsTwitterDett--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
                }
            }
            return newsHomes;

        }


    }
}
