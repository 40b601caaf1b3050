/*
 * Action bar icons with implicit values 0 to 9, where Null is 6.
 */
namespace LorbeVo
{
    public enum ActionBarIcon
    {
        Home,
        Back,
        AroundMe,
        FindLines,
        Favourites,
        Wallet,
        Null,
        Line,
        LORRADEXPoint,
        PoiMap
    }
}
