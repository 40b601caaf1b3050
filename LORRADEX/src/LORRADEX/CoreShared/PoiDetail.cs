/*
 * Plain holder for an alert flag and a realtime string value.
 */
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class PoiDetail
    {
        public bool alert { get; set; }
        public string realtime { get; set; }
    }
}
