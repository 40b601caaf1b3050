/*
 * Data classes for a GeoJSON-shaped collection of features, each pairing a geometry with a
 * free-form property map.
 */
using System;
using System.Collections.Generic;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Rappresenta un GeoJson per le zone tariffarie
    /// </summary>
    public class GeoJson
    {
        public String Type { get; set; }
        public List<Feature> Features { get; set; }

    }

    public class Feature
    {
        public String Type { get; set; }
        public Geometry Geometry { get; set; }
        public Dictionary<String, Object> Properties { get; set; }
    }

    public class Geometry
    {
        public const String Polygon = "Polygon";
        public const String ServiceID = "service_id";
        public String Type { get; set; }
        /// <summary>
        /// Typed as object because the nesting depth of GeoJSON coordinates varies with the
        /// geometry type.
        /// </summary>
        public Object Coordinates { get; set; }
    }
}
