/*
 * Fetches the configuration parameter list from WsConfigProvider, either synchronously or
 * asynchronously, and optionally only the entries updated after a given date. Each path
 * deserializes a valid body into ConfigParameter items and calls RawToString on each. A 404 yields
 * null, and any other failure throws with the status code and body. The synchronous and
 * asynchronous methods mirror each other apart from awaiting.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORRADEX.CoreShared
{
    public class WsConfigController
    {
        /// <summary>
        /// Both properties call GetService on every access; no instance is held in this class.
        /// </summary>
        public static WsConfigProvider WsProvider => WsConfigProvider.GetService();
        public static WsConfigProvider WsProviderAsync => WsConfigProvider.GetService();


        public async Task<List<ConfigParameter>> GetAsincConfigParameter(string lang)
        {
            // For a one-argument call the compiler prefers this overload over the one with an
            // optional date, so it forwards null, which selects the undated provider call.
            return await GetAsincConfigParameter(lang, null);
        }

        public async Task<List<ConfigParameter>> GetAsincConfigParameter(string lang, DateTime? dateMinUpate = null)
        {
            List<ConfigParameter> myConfigParameter = null;

            var myresponse = dateMinUpate != null ? await WsProvider.GetConfigAsyncJson(lang, dateMinUpate.Value) : await WsProvider.GetConfigAsyncJson(lang);

            if (myresponse.IsValid)
            {
                myConfigParameter = JsonConvert.DeserializeObject<List<ConfigParameter>>(myresponse.Response);
                //Aggiorno il campo _RawOptions       
                foreach (var item in myConfigParameter)
                    item.RawToString();
            }
            else
            {
                // Not found counts as no configuration: the method returns null instead of
                // throwing, so callers must check for null.
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetAsincConfigParameter--ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }

            }
            return myConfigParameter;
        }

        public List<ConfigParameter> GetConfigParameter(string lang)
        {
            return GetConfigParameter(lang, null);
        }

        public List<ConfigParameter> GetConfigParameter(string lang, DateTime? dateMinUpate = null)
        {
            List<ConfigParameter> myConfigParameter = null;
            // Same choice between dated and undated provider calls as the async version, without
            // awaiting.
            var myresponse = dateMinUpate != null ? WsProvider.GetConfigJson(lang, dateMinUpate.Value) : WsProvider.GetConfigJson(lang);
            if (myresponse.IsValid)
            {
                myConfigParameter = JsonConvert.DeserializeObject<List<ConfigParameter>>(myresponse.Response);
                //Aggiorno il campo _RawOptions       
                foreach (var item in myConfigParameter)
                    item.RawToString();
            }
            else
            {
                if (!myresponse.NotFound)
                {
                    throw new Exception($"GetConfigParameter --- ResponseCode:{myresponse.statusCode}----{myresponse.Response}");
                }

            }
            return myConfigParameter;
        }
    }
}
