/*
 * Line kinds: 1 for Metro and 2 for Other, so no member is 0.
 */
namespace LORRADEX.CoreShared.Utils
{
    public enum Type_line
    {
        Metro = 1,
        Other = 2,
    }
}
