/*
 * Geometry kinds: 0 for LineString, 1 for Point, so LineString is the default.
 */
namespace LORRADEX.CoreShared
{
    public enum GeometryType
    {
        LineString = 0,
        Point = 1,
    }
}
