/*
 * Carries source, line id and stop id for polyline lookups; the constructor presets the source.
 */
namespace LORRADEX.CoreShared
{
    public class WsLineeParameter
    {
        public WsLineeParameter()
        {
            line_source = "lorradex";
        }

        public string line_source { get; set; }
        public string line_id { get; set; }
        public string stop_id { get; set; }

    }
}
