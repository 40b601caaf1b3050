using LorbeVo.GlobalItems;

namespace LorbeVo
{
    // The screens' names for the FRAGMENT_ID extras and request codes they send. Each value is the
    // one that DetailsActivity.SetFragmentToShow, SearchViewActivity or MainActivity.OnActivityResult
    // switches on, so the screen named is the one shown.

    public enum DetailsPageID
    {
        FindStop = DetailsActivity.BusDetailsBusStop,
        Ticket = DetailsActivity.TicketDett,
        VirtualTravelCards = DetailsActivity.VirtualTravelCardDetail
    }

    public enum DetailsFragmentType
    {
        LineDetailsFragment = DetailsActivity.BusDetailsBusStop,
        FavouritesDetailsFragment = DetailsActivity.FavouritesDetailsLine,
        LORRADEXPointBookng = DetailsActivity.LorradexPointTicketDetail
    }

    public enum EnumFragment
    {
        DetailsMapBusFragment = DetailsActivity.MetroDetailsLine,
        LinesNewsFragment = DetailsActivity.InfoTrafficoNewsLineFragment,
        LinesNewsDetFragment = DetailsActivity.InfoTrafficoNewsDetailsFragment
    }

    public enum FragmentId
    {
        TravelCardsMyCards = DetailsActivity.TravelCardDetail,
        VirtualCardsMyQR = DetailsActivity.VirtualTravelCardDetail,
        LORRADEXPointDetailFragment = DetailsActivity.LorradexPointServiceDetail
    }

    public static class AppUtility
    {
        public enum FragmentIds
        {
            LorradexPointDetails = DetailsActivity.LorradexPointBranchDetail,
            LorradexPointTicket = DetailsActivity.LorradexPointTicketDetail
        }
    }

    public static class FragmentsUtils
    {
        public enum FragmentEnum
        {
            LineDetailsFragment = DetailsActivity.InfoTrafficoNewsLineFragment
        }
    }

    public static class TransizioneStatusFragment
    {
        public const int TransizioneViewFragment = DetailsActivity.BusDetailsBusStop;
    }

    /// <summary>
    /// Request codes; DetailsActivity treats only 1 as special.
    /// </summary>
    public enum MainRequestCode
    {
        LorradexPointDetailBooking = DetailsActivity.LorradexPointServiceDetail
    }

    public static class AttraversamentoActivity
    {
        public const int eResultCodeDetails = (int)OnActivityResultRequestCode.DettaglioPOI;
    }

    /// <summary>
    /// FRAGMENT_ID values that SearchViewActivity receives from its callers.
    /// </summary>
    public static class SelectPlaceFragment
    {
        public enum eTypeFragment
        {
            eTFPercorsoArrivo = (int)FragmentID.Path,
            eTFHome = (int)FragmentID.FindPlace
        }
    }

    /// <summary>
    /// EXTRA_DATA values of the results that MainActivity.OnActivityResult switches on.
    /// </summary>
    public enum eTypeAttraversamento
    {
        eAroundMe = (int)FragmentID.AroundMe
    }

    /// <summary>
    /// News source passed to MainActivity.SetFragmentToShow(NewsDetails, ...): 0 news, 1 informa,
    /// 2 Twitter.
    /// </summary>
    public enum EnumNewsResource
    {
        NEWSMENU = 0,
        ATMINFORMA = 1,
        TWITTER = 2
    }

    public enum ActionFooterDetails
    {
        FromHere,
        ToHere,
        Favourite,
        RadioBus
    }
}
