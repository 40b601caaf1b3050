/*
 * JSON model of an entry point whose text getter strips escape leftovers from the stored value on
 * every read.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class EntryPoint
    {
        private string _Text;

        [JsonProperty("entryPointId")]
        public int EntryPointId { get; set; }
        [JsonProperty("entryPointDesc")]
        public string EntryPointDesc { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("svg")]
        public string Svg { get; set; }
        [JsonProperty("entryPointStatus")]
        public string EntryPointStatus { get; set; }
        [JsonProperty("text")]
        public string Text { 
            get
            {
                // Removes each literal backslash-n pair first, then one CRLF at the very end; a
                // stored A\nB plus CRLF reads back as AB.
                return new Regex("\r\n$").Replace(this._Text.Replace("\\n", ""), "");
            } 
            set{ this._Text = value; }
        }
    }
}
