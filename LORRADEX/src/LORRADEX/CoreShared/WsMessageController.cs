/*
 * Reads general and per-line messages from the message service. GetAsyncMessage returns a
 * deserialized Message. It returns null when the token is already cancelled or the service answers
 * not-found, and it throws on any other status. The two line methods, one blocking and one async,
 * only report whether the service gave a valid response for the line id, and they discard the
 * body.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.Core;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.BL.Entity;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
	public class WsMessageController
	{
        public static WsMessageProvider WsProvider => WsMessageProvider.GetService();

        /***************************
         *     SINCRONO            *
         ***************************/

		public bool GetMessageLinea(string line_id)
        {
			var myResponse = WsProvider.GetMessageLineaJson(line_id);
            // Only validity is returned, so both not-found and other error statuses come back as
            // false; this method throws nothing of its own.
            return myResponse.IsValid;
        }

        /***************************
         *     ASINCRONO           *
         ***************************/

        public async Task<Message> GetAsyncMessage(CancellationToken token)
        {

            Message message = null;

            // Cancellation is checked once, before the request. After this point the token is only
            // seen by the provider.
            if (token.IsCancellationRequested) return message;

            
            var myResponse = await WsProvider.GetAsyncMessageJson(token);

            if (myResponse.IsValid)
            {
                message = JsonConvert.DeserializeObject<Message>(myResponse.Response);
            }
            else if (!myResponse.NotFound)
            {
                throw new Exception($"GetAsyncMessage--ResponseCode:{myResponse.statusCode}----{myResponse.Response}");
            }


            return message;
        }
        
        
        /// <summary>
        /// Async twin of GetMessageLinea. It awaits the provider's async call and applies the same
        /// validity-only rule.
        /// </summary>
        public async Task<bool> GetAsyncMessageLinea(string line_id)
        {
            var myResponse = await WsProvider.GetAsyncMessageLineaJson(line_id);
            return myResponse.IsValid;
        }
        
    }
}
