/*
 * Screen identifiers. The first 25 members take implicit values 0 to 24, from Home to
 * OrariPerViaggiare. The last six take DetailsActivity's values, so those must be compile-time
 * integer constants. Any of them that falls in 0 to 24 shares its number with an earlier member.
 */
namespace LorbeVo
{
    public enum FragmentID
    {
        Home,
        AroundMe,
        Favourites,
        Path,
        FindLines,
        FindStop,
        FindPlace,
        Tickets,
        TravelCards,
        LORRADEXPoint,
        News,
        Metro,
        About,
        Setup,
        Preference,
        NewsDetails,
        MetroDetails,
        BusDetails,
        DynamicDetails,
        FindPlaceFromAroundMe,
        FindLinesMap,
        NullFragment,
        Radiobus,
        AreaRiservata,
        OrariPerViaggiare,
        // Screens of DetailsActivity, with its FRAGMENT_ID values.
        PoiDetail = DetailsActivity.PoiDetailsLine,
        WebViewPoiDetail = DetailsActivity.PoiDetailsWebView,
        WebViewCustomPoiDetail = DetailsActivity.CustomPoiDetailsWebView,
        MapTitolo = DetailsActivity.BusDetailsLine,
        BusDetailsAlert = DetailsActivity.InfoTrafficoNewsLineFragment,
        walleSms = DetailsActivity.WalletSMSDetail

    }
}
