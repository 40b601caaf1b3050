using System;
using System.Collections.Generic;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Rappresenta il poligono di disegno delle linee
    /// </summary>
    public class LineePolyline
    {
        #region Members

        /// <summary>
        /// The three lists are separate, so their entries are only paired by position or by id.
        /// </summary>
        public List<LineePolylineBbox> bbox { get; set; }
        /// <summary>
        /// Each entry gives a line id and its colour code.
        /// </summary>
        public List<Color> colors { get; set; }
        /// <summary>
        /// Polylines stay encoded strings and are decoded where they are drawn.
        /// </summary>
        public List<String> polylines { get; set; }

        #endregion
    }

    /// <summary>
    /// Rappresenta la singola linea di disegno
    /// </summary>
    public class Color
    {
        #region Members

        /// <summary>
        /// Id della linea
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Codice HTML del colore della linea
        /// </summary>
        public String icon { get; set; }

        #endregion
    }

    /// <summary>
    /// Rappresenta un Bounding Box
    /// </summary>
    public class LineePolylineBbox
    {
        /// <summary>
        /// Latitudine dell'estremit√† Top-Left
        /// </summary>
        public double tl_lat { get; set; }
        /// <summary>
        /// Longitudine dell'estremit√† Top-Left
        /// </summary>
        public double tl_lon { get; set; }
        /// <summary>
        /// Latitudine dell'estremit√† Bottom-Right
        /// </summary>
        public double br_lat { get; set; }
        /// <summary>
        /// Longitudine dell'estremit√† Bottom-Right
        /// </summary>
        public double br_lon { get; set; }
    }
}
