/*
 * POI type ids 10, 11 and 27, declared out of numeric order.
 */
namespace LORRADEX.CoreShared.Utils
{
    public enum PoiTypeID
    {
        FermateSup = 11,
        Metro = 10,
        Radiobus = 27,
    }
}
