/*
 * Holds a device's description as nine settable string properties, with no logic or checks, so
 * every value stays null until a caller assigns it.
 */
namespace LORRADEX.CoreShared
{
    /// <summary>
    /// The device's description sent with a nonce request.
    /// </summary>
    public class DeviceRequest
    {
        public string Nonce { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string Display { get; set; }
        public string VendorId { get; set; }
        public string Build { get; set; }
    }
}
