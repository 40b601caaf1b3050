/*
 * Line categories with explicit codes 1 to 3, so no member has the default value 0.
 */
namespace LORRADEX.BL.Entity
{
    public enum LineType
    {
        Line = 1,
        Alert = 2, 
        Network = 3
    }
}
