/*
 * Status entry for a point of interest; its derived properties look up the line and stop in local
 * data controllers on every read, without caching.
 */
using System;
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class Status
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("alert")]
        public bool? Alert { get; set; }
        [JsonProperty("real_time")]
        public string RealTime { get; set; }
        [JsonProperty("line")]
        public int? Line { get; set; }
        [JsonProperty("stop")]
        public int? Stop { get; set; }
		public bool disabili { get; set; }
        [JsonProperty("EntryPoints", NullValueHandling = NullValueHandling.Ignore)]
        public List<EntryPoint> EntryPoints { get; set; }

        /// <summary>
        /// Gives 0 rather than throwing when the EntryPoints key was absent or null.
        /// </summary>
        public int CountEntryPoint
        {
            get
            {
                if (EntryPoints != null)
                    return EntryPoints.Count;
                
                return 0;
            }
        }

        /// <summary>
        /// Ignored by both JSON and SQLite, so this lookup never runs during serialization or
        /// storage.
        /// </summary>
        [JsonIgnore, SQLite.Ignore]
        public Linee PoiLinea
        {
            get
            {
                if (this.Line.HasValue)
                    return DataLineeController.GetLineaById(Convert.ToInt32(Line.Value));
                return null;
            }
        }

        /// <summary>
        /// Not ignored like PoiLinea, so serializing a Status runs this lookup; a null Stop
        /// converts to 0 through Convert.ToInt32(object).
        /// </summary>
        public bool IsTerminal
        {
            get
            {
                PoiLinea poiLinea = DataPoiLineeController.GetPoiLineaByStopID(Convert.ToInt32(Stop));
                return poiLinea != null && poiLinea.IsTerminal();
            }
        }
    }
}
