using System;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Rappresenta una voce delle <c>Impostazioni</c>
    /// </summary>
    public class Impostazioni
    {
        #region Properties Public

        /// <summary>
        /// Lowercase names match the serialized keys of a settings entry.
        /// </summary>
        public String title { get; set; }
        public String tag { get; set; }

        #endregion
    }
}
