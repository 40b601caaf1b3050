using System;
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Newtonsoft.Json;
using SQLite;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Rappresenta una Poi
    /// </summary>
    public class CustomPoi
    {
        #region Public Properties
        /// <summary>
        /// Id is both the SQLite primary key and an index, so it must be unique per poi.
        /// </summary>
        [PrimaryKey]
        [Indexed]
        public String Id { get; set; }
        /// <summary>
        /// Gets or sets the titolo del Poi.
        /// </summary>
        /// <value>The Title.</value>
        public String Title { get; set; }
        /// <summary>
        /// Gets or sets the brand del Poi.
        /// </summary>
        /// <value>The Brand.</value>
        public String Brand { get; set; }
        /// <summary>
        /// Gets or sets the Sotto Titolo
        /// </summary>
        /// <value>The Sotto titolo.</value>
        public String SubTitle { get; set; }

        /// <summary>
        /// Gets or sets the vlore latitudine.
        /// </summary>
        /// <value>The vlore latitudine.</value>
        public double Lat { get; set; }

        /// <summary>
        /// Gets or sets the vlore longitudine.
        /// </summary>
        /// <value>The vlore longitudine.</value>
        public double Lon { get; set; }

        /// <summary>
        /// Gets or sets the stato.
        /// </summary>
        /// <value>The stato.</value>
        public String Status { get; set; }

        /// <summary>
        /// Gets or sets the id del tipo di poi.
        /// </summary>
        /// <value>The poi type.</value>
        public int poi_type { get; set; }

        /// <summary>
        /// Gets or sets the dettaglio del Poi
        /// </summary>
        /// <value>The poi detail.</value>
        public String PoiJsonDetail { get; set; }

        /// <summary>
        /// Gets or sets the Dettaglio del tipo di poi
        /// </summary>
        /// <value>The tipo poi.</value>
        [JsonIgnore, Ignore]
        public Dictionary<string, string> Poidetail
        {
            // Each read parses PoiJsonDetail again, so cache the result when reading it
            // repeatedly.
            get
            {
                if (!string.IsNullOrEmpty(PoiJsonDetail))
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(PoiJsonDetail);

                // An empty or null PoiJsonDetail gives null, not an empty dictionary.
                return null;
            }
        }

        /// <summary>
        /// Tipos the poi.
        /// </summary>
        /// <value>The type of the poi.</value>
        [JsonIgnore, Ignore]
        public PoiType PoiType { get => DataPoiTypeController.GetPoiType(this.poi_type); }

        #endregion
    }
}
