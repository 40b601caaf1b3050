/*
 * Holds the parts of one REST call and derives from them both the request URL and the string that
 * gets signed. The parts are the method, a path template, query parameters, a JSON body, a
 * timestamp and a language. The constructor fills defaults: GET, JSON content type, the current
 * UTC time, the app language, and a base URL from an environment variable. UriAction must be set
 * before Autentication or UrlComplete is read, since both call Replace on it and a null path
 * throws. Parameters added through AddParameter feed both strings, so the URL query and the signed
 * query are the same text.
 */
using LORRADEX.Core.ServiceLayer;
using LORRADEX.CoreShared.Utils;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace LORRADEX.Core.BusinessLayer.Service
{
    public class ServiceRequest
    {
        protected const string ContentJson = "application/json;charset=utf-8";

        public string Url
        {
            get;
            set;
        }

        public string UriAction
        {
            get;
            set;
        }

        public string DateUTC
        {
            get;
            set;
        }

        public string ContentType
        {
            get;
            set;
        }

        /// <summary>
        /// Kept in insertion order and may hold duplicate keys. Parameters sorts by key, so adding
        /// "b=2" then "a=1" yields "a=1&amp;b=2", and a duplicate key appears twice.
        /// </summary>
        protected List<KeyValuePair<string, string>> ListParameters
        {
            get;
            set;
        }
        public HttpMethod Method
        {
            get;
            set;
        }

        /// <summary>
        /// When set, ServiceClient sends it as an If-Modified-Since header; when null, no such
        /// header is sent.
        /// </summary>
        public DateTime? ModificeSince
        {
            get;
            set;
        }

        public string Language
        {
            get;
            set;
        }

        /// <summary>
        /// The JSON body; it is not part of the signed Autentication string, so changing it does
        /// not change the signature.
        /// </summary>
        public string PostVariable
        {
            get;
            set;
        }
        /// <summary>
        /// When non-empty, the async client puts this before the colon of the Authentication header
        /// instead of the access token or the app consumer key.
        /// </summary>
        public string ConsumerKey
        {
            get;
            set;
        }

        public ServiceRequest()
        {
            ListParameters = new List<KeyValuePair<string, string>>();
            // RFC 1123 time, e.g. "Sun, 06 Nov 1994 08:49:37 GMT"; the same string is sent and
            // signed.
            DateUTC = DateTime.UtcNow.ToString("R");
            Method = HttpMethod.Get;
            ContentType = ContentJson;
            Language = AppPreferences.LanguageApp;
            Url = Environment.GetEnvironmentVariable("LORRADEX_SERVICE_URL") ?? "https://backend.transit-app.example";
        }

        /// <summary>
        /// this() runs first, so the argument overrides the app language that the default
        /// constructor set.
        /// </summary>
        public ServiceRequest(string language) : this()
        {
            Language = language;
        }

        /// <summary>
        /// Rebuilt on every read, so parameters added later show up in both UrlComplete and
        /// Autentication.
        /// </summary>
        public string Parameters
        {
            get
            {
                return ServiceUtils.BuildParameterMessage(ListParameters);
            }
        }

        /// <summary>
        /// Signed string: method, date, lower-cased path with language filled in, sorted query, one
        /// per line.
        /// </summary>
        public string Autentication
        {
            get
            {
                return string.Format("{0}\n{1}\n{2}\n{3}", Method, DateUTC, UriAction.Replace("{language}", AppPreferences.LanguageApp).ToLower(), Parameters);
            }
        }

        public string UrlComplete
        {
            get
            {
                // Path case is kept here though the signed path is lower-cased; the server must
                // compare the same way.
                return string.Format("{0}{1}{2}", Url, UriAction.Replace("{language}", AppPreferences.LanguageApp), !string.IsNullOrEmpty(Parameters) ? "?" + Parameters : string.Empty);
            }
        }

        /// <summary>
        /// Adds the pair without de-duplication or URL encoding.
        /// </summary>
        public void AddParameter(string key, string value)
        {
            ListParameters.Add(new KeyValuePair<string, string>(key, value));
        }


    }
}
