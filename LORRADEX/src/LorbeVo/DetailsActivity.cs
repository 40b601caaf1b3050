/*
 * Hosts one detail screen whose content fragment is chosen by an integer FRAGMENT_ID read from the
 * launching intent. OnCreate first runs GetIntent, which copies plain extras and deserializes JSON
 * extras into fields. It then passes the id to SetFragmentToShow, which swaps the matching
 * fragment into the mainActivity container and records whether the toolbar Up button should finish
 * the activity or pop the back stack. Map callbacks open nested DetailsActivity instances with
 * request code 1, and OnActivityResult forwards their Ok results up the chain. A static list of
 * live instances lets CloseAllActivityOpenFragment finish them all at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Fragments;
using Newtonsoft.Json;
using Android.Util;
using Android.Gms.Maps.Model;
using LorbeVo.MobileTicketing;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using AndroidX.AppCompat.App;

namespace LorbeVo
{
    /// <summary>
    /// Portrait-only activity that implements the map, bus, metro and footer callback interfaces,
    /// so fragments hosted in it can call back into it through them.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DetailsActivity : AndroidX.AppCompat.App.AppCompatActivity,
        GoogleMapPoiFragment.IGoogleMap,
        BusDetailsBusStopFragment.IBusDetailsBusStop,
        BusDetailsFragment.IBusDetails,
        MetroDetailsFragment.IMetroDetails,
        IFooter
    {
        /// <summary>
        /// Ids that callers put in the FRAGMENT_ID extra and that SetFragmentToShow switches on.
        /// The stop type ids 10, 11 and 27 declared below are accepted there as well.
        /// </summary>
        public const int MetroDetailsLine = 100;

        public const int BusDetailsBusStop = 110;
        public const int BusDetailsLine = 120;
        public const int BusDetailsLineByLineId = 125;
        public const int PoiDetailsLine = 130;
        public const int FavouritesDetailsLine = 140;
        public const int InfoTrafficoNewsLineFragment = 150;
        public const int InfoTrafficoNewsDetailsFragment = 160;
        public const int FindLinesMap = 170;
        public const int TicketDett = 180;
        public const int TravelCardDetail = 181;
        public const int VirtualTravelCardDetail = 182;
        public const int LorradexPointBranchDetail = 190;
        public const int LorradexPointServiceDetail = 191;
        public const int LorradexPointTicketDetail = 192;
        public const int PoiDetailsWebView = 200;
        public const int CustomPoiDetailsWebView = 210;
        public const int WalletSMSDetail = 220;
        public const int SetupFragment = 230;

        // The callers' names for the extras and for the FRAGMENT_ID values above.
        public const string DETAILS_INTENT_FRAGMENT_ID = "FRAGMENT_ID";
        public const string DETAILS_INTENT_DETAILS_TITLE = "DETAILS_TITLE";
        public const string DETAILS_INTENT_DETAILS_TICKET = "DETAILS_TICKET";
        public const string DETAILS_INTENT_POI = "POI";
        public const string DETAILS_INTENT_LINE_STATUS = "LINE_STATUS";
        /// <summary>
        /// The enums only give other names to some of the integer ids above; SetFragmentToShow
        /// switches on the plain ints.
        /// </summary>
        public enum FragmentType { BusDetailsLine = BusDetailsLineByLineId, WebUrlLine = InfoTrafficoNewsLineFragment }
        public enum Fragments { WalletTicketFragment = TicketDett, BuyTicketSMSFragment = WalletSMSDetail }
        public enum eDetailsType { DetailGenericContent = PoiDetailsLine, DetailWebPoi = PoiDetailsWebView, DetailCustomPoi = CustomPoiDetailsWebView }

        /// <summary>
        /// Poi type ids for stops. ShowDetailsOfPoi passes a stop's type id straight through as
        /// FRAGMENT_ID, so these values double as fragment ids and must not collide with the
        /// constants above.
        /// </summary>
        private const int PoiTypeMetroStop = 10;
        private const int PoiTypeBusStop = 11;
        private const int PoiTypeRadiobusStop = 27;

        /// <summary>
        /// Public values filled by GetIntent; the line id and HTML are handed to the line, news and
        /// web view fragments.
        /// </summary>
        public string lineId;
        public string lineDescr;
        public string lineDescHTML;
        public Branch lorradexPointDetail;
        public LORRADEX.CoreShared.Service lorradexPointService;
        public Subservice lorradexPointSubservice;
        public Reservation lorradexPointReservation;
        /// <summary>
        /// Copied onto the BusDetailsLineFragment built from a line id.
        /// </summary>
        public bool lineIsNotCanonicalPath;
        /// <summary>
        /// Set through SetAlert and passed to each BusDetailsLineFragment, so it has to be set
        /// before the matching SetFragmentToShow call.
        /// </summary>
        public bool m_isAlert;
        /// <summary>
        /// Static and never read from the intent: a caller must assign it before launching with
        /// FindLinesMap, or building that fragment dereferences null.
        /// </summary>
        public static FindLinesParameters linesParam;

        /// <summary>
        /// Id from the intent that OnCreate shows first; 0 when the extra is missing, which matches
        /// no case and leaves the container empty.
        /// </summary>
        private int fragment_Id;
        private string title;
        /// <summary>
        /// True when the current fragment is the screen's root, so Up finishes the activity instead
        /// of popping the back stack. Every SetFragmentToShow call resets it.
        /// </summary>
        private bool m_closeActivityOnBackPressed;
        /// <summary>
        /// Chooses POI_FROM or POI_TO for a stop picked while shouldCallback is set.
        /// </summary>
        private bool isFrom;
        /// <summary>
        /// When set, picking a stop on the map returns it to the caller instead of opening its
        /// details.
        /// </summary>
        private bool shouldCallback;
        private List<NewsInfoTraffico> listNews;
        private Dictionary<string, string> poiDetails;
        private Preferiti favDetails;
        private Ticket ticketDetails;
        private Status m_lineStatus;
        private Poi m_poi;
        private LORRADEX.CoreShared.CustomPoi m_customPoi;
        /// <summary>
        /// Every DetailsActivity that is alive, shared across instances. OnCreate adds to it and
        /// OnDestroy removes from it, and CloseAllActivityOpenFragment finishes each entry.
        /// </summary>
        private static List<Android.App.Activity> activities = new List<Android.App.Activity>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Log.Info("DetailsActivity", "OnCreate");
            // Passing null to the base means the framework restores no saved fragments, so after a
            // recreation the screen is rebuilt only from the intent.
            savedInstanceState = null;
            base.OnCreate(savedInstanceState);
            activities.Add(this);

            SetContentView(Resource.Layout.layout_details);

            // Must run before the title is set and the fragment is chosen, because both read
            // fields it fills.
            GetIntent();

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            // The toolbar's own title is hidden; the title text goes into a custom TextView and
            // the logo is hidden instead.
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            ImageView imgViewLogo = FindViewById<ImageView>(Resource.Id.imgViewLogoActionbar);
            TextView txtTitle = FindViewById<TextView>(Resource.Id.txtDetailsTitleActionbar);

            imgViewLogo.Visibility = ViewStates.Gone;
            txtTitle.Visibility = ViewStates.Visible;

            txtTitle.Text = title;

            SetFragmentToShow(fragment_Id);
        }

        /// <summary>
        /// Reads every extra the activity understands. Each JSON extra is deserialized only when
        /// present, so any field whose extra is missing keeps its previous value, null on a fresh
        /// instance.
        /// </summary>
        private void GetIntent()
        {
            // Literal keys here must match the DETAILS_INTENT_* constants and the keys callers
            // write.
            this.fragment_Id = this.Intent.GetIntExtra("FRAGMENT_ID", 0);
            this.title = this.Intent.GetStringExtra("DETAILS_TITLE");
            this.lineId = this.Intent.GetStringExtra("LINE_ID");
            this.lineDescr = this.Intent.GetStringExtra("LINE_DESC");
            this.lineDescHTML = this.Intent.GetStringExtra("LINE_DESC_HTML");
            this.lineIsNotCanonicalPath = this.Intent.GetBooleanExtra("LINE_IS_NOT_CANONICAL_PATH", false);
            this.isFrom = this.Intent.GetBooleanExtra("ISFROM", false);
            this.shouldCallback = Intent.GetBooleanExtra("SHOULD_CALLBACK", false);

            string poiDetail = this.Intent.GetStringExtra("DETAILS_POI");
            if (poiDetail != null)
                poiDetails = JsonConvert.DeserializeObject<Dictionary<string, string>>(poiDetail);

            string favDetail = this.Intent.GetStringExtra("DETAILS_FAVOURITES");
            if (favDetail != null)
                favDetails = JsonConvert.DeserializeObject<Preferiti>(favDetail);

            string newsInfoTraffico = this.Intent.GetStringExtra("LIST_NEWS");
            if (newsInfoTraffico != null)
                listNews = JsonConvert.DeserializeObject<List<NewsInfoTraffico>>(newsInfoTraffico);

            string status = this.Intent.GetStringExtra("LINE_STATUS");
            if (status != null)
                m_lineStatus = JsonConvert.DeserializeObject<Status>(status);

            string poi = this.Intent.GetStringExtra("POI");
            if (poi != null)
                m_poi = JsonConvert.DeserializeObject<Poi>(poi);

            string customPoi = this.Intent.GetStringExtra("CUSTOM_POI");
            if (customPoi != null)
                m_customPoi = JsonConvert.DeserializeObject<LORRADEX.CoreShared.CustomPoi>(customPoi);

            string details_ticket = this.Intent.GetStringExtra("DETAILS_TICKET");
            if (details_ticket != null)
                ticketDetails = JsonConvert.DeserializeObject<Ticket>(details_ticket);

            string branch = this.Intent.GetStringExtra("LORRADEX_POINT");
            if (branch != null)
                lorradexPointDetail = JsonConvert.DeserializeObject<LORRADEX.CoreShared.Branch>(branch);

            string branchService = this.Intent.GetStringExtra("LORRADEX_POINT_SERVICE");
            if (branchService != null)
                lorradexPointService = JsonConvert.DeserializeObject<LORRADEX.CoreShared.Service>(branchService);

            string branchSubservice = this.Intent.GetStringExtra("LORRADEX_POINT_SUBSERVICE");
            if (branchSubservice != null)
                lorradexPointSubservice = JsonConvert.DeserializeObject<LORRADEX.CoreShared.Subservice>(branchSubservice);

            // This key has a different prefix from the other point extras; senders must use it
            // exactly as written.
            string reservation = this.Intent.GetStringExtra("ATMPOINT_RESERVATION");
            if (reservation != null)
                lorradexPointReservation = JsonConvert.DeserializeObject<LORRADEX.CoreShared.Reservation>(reservation);
        }

        public void SetAlert(bool alert)
        {
            m_isAlert = alert;
        }

        /// <summary>
        /// The shorter overloads fill the missing view, status and poi arguments with null and
        /// forward to the four-argument version.
        /// </summary>
        public void SetFragmentToShow(int id)
        {
            SetFragmentToShow(id, null, null, null);
        }

        public void SetFragmentToShow(int id, Status status)
        {
            SetFragmentToShow(id, null, status, null);
        }

        public void SetFragmentToShow(int id, LORRADEX.CoreShared.Status status, LORRADEX.BL.Entity.Poi poi)
        {
            SetFragmentToShow(id, null, status, poi);
        }

        public void SetFragmentToShow(int id, View view)
        {
            SetFragmentToShow(id, view, null, null);
        }

        public void SetFragmentToShow(int id, View view, Status status)
        {
            SetFragmentToShow(id, view, status, null);
        }

        /// <summary>
        /// Replaces whatever is in the mainActivity container with the fragment for id; an id with
        /// no case does nothing. Each fragment is added under a tag that RefreshObject,
        /// OnOptionsItemSelected and IsFragmentVisible look up, so renaming a tag changes refresh
        /// and Up behaviour. Cases that leave the flag false also add to the back stack, so Up pops
        /// back to the previous fragment; cases that set it true are roots, and Up finishes the
        /// activity.
        /// </summary>
        public void SetFragmentToShow(int id, View view, LORRADEX.CoreShared.Status status, LORRADEX.BL.Entity.Poi poi)
        {
            // Reset first so only a case that shows a root fragment turns it back on.
            m_closeActivityOnBackPressed = false;
            switch (id)
            {
                case PoiTypeMetroStop:
                    // A poi passed in replaces the one from the intent; otherwise the intent's POI
                    // extra is used.
                    if (poi != null)
                        m_poi = poi;
                    MetroDetailsFragment metroDetF = MetroDetailsFragment.NewInstance(m_poi);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, metroDetF, "MetroDetailsFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case SetupFragment:
                    SetupFragment setupFragment = new SetupFragment();
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, setupFragment, "SetupFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                // Both bus stops and radiobus stops show the bus stop fragment.
                case PoiTypeBusStop:
                case PoiTypeRadiobusStop:
                    if (poi != null)
                        m_poi = poi;
                    BusDetailsFragment busDetF = BusDetailsFragment.NewInstance(m_poi);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, busDetF, "BusDetailsFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case MetroDetailsLine:
                    // With no view the line is the entry screen and closes the activity on Up.
                    // With a view it is pushed onto the back stack, so Up returns to the previous
                    // fragment.
                    if (view == null)
                    {
                        MetroDetailsLineFragment metroDetLineF = MetroDetailsLineFragment.NewInstance(lineId, lineDescHTML);
                        this.SupportFragmentManager
                            .BeginTransaction()
                            .Replace(Resource.Id.mainActivity, metroDetLineF, "MetroDetailsLineFragment")
                            .CommitAllowingStateLoss();
                        m_closeActivityOnBackPressed = true;
                    }
                    else
                    {
                        MetroDetailsLineFragment metroDetLineF = MetroDetailsLineFragment.NewInstance(lineId, lineDescHTML);
                        this.SupportFragmentManager
                            .BeginTransaction()
                            .Replace(Resource.Id.mainActivity, metroDetLineF, "MetroDetailsLineFragment")
                            .AddToBackStack(null)
                            .CommitAllowingStateLoss();
                    }
                    break;
                case BusDetailsBusStop:
                    // m_lineStatus comes only from the intent and is never cleared here. When
                    // LINE_STATUS was supplied, every call with this id takes this branch and
                    // ignores the status and poi arguments.
                    if (m_lineStatus != null)
                    {
                        BusDetailsBusStopFragment busDetailsBusStopF = BusDetailsBusStopFragment.NewInstance(m_lineStatus, m_poi);
                        this.SupportFragmentManager
                            .BeginTransaction()
                            .Replace(Resource.Id.mainActivity, busDetailsBusStopF, "firstBusDetailsBusStopFragment")
                            .CommitAllowingStateLoss();
                        m_closeActivityOnBackPressed = true;
                    }
                    else
                    {
                        // Uses the arguments instead: a pushed stop screen whose Up returns to the
                        // previous fragment.
                        BusDetailsBusStopFragment busDetailsBusStopF = BusDetailsBusStopFragment.NewInstance(status, poi);
                        this.SupportFragmentManager
                            .BeginTransaction()
                            .Replace(Resource.Id.mainActivity, busDetailsBusStopF, "BusDetailsBusStopFragment")
                            .AddToBackStack(null)
                            .CommitAllowingStateLoss();
                    }
                    break;
                case BusDetailsLine:
                    // Built from the passed status, which the single-argument overload leaves
                    // null.
                    BusDetailsLineFragment busDetailsLineF = BusDetailsLineFragment.NewInstance(status, m_isAlert);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, busDetailsLineF, "BusDetailsLineFragment")
                        .AddToBackStack(null)
                        .Commit();
                    break;
                case BusDetailsLineByLineId:
                    // Convert.ToInt32 turns a null lineId into 0 and throws FormatException for
                    // text that is not an integer.
                    BusDetailsLineFragment busDetailsLFbyLineId = BusDetailsLineFragment.NewInstance(Convert.ToInt32(lineId), m_isAlert);
                    busDetailsLFbyLineId.isNotCanonicalPath = lineIsNotCanonicalPath;
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, busDetailsLFbyLineId, "BusDetailsLineByLineId")
                        .AddToBackStack(null)
                        .Commit();
                    // Although it is on the back stack, this screen is treated as a root: Up
                    // finishes the activity.
                    m_closeActivityOnBackPressed = true;
                    break;
                case PoiDetailsWebView:
                    PoiDetailsWebViewFragment poiDetailsWebViewFragment = PoiDetailsWebViewFragment.NewInstance(m_poi);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, poiDetailsWebViewFragment, "PoiDetailsWebViewFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case CustomPoiDetailsWebView:
                    CustomPoiDetailsWebViewFragment customPoiDetailsWebViewFragment = CustomPoiDetailsWebViewFragment.NewInstance(m_customPoi);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, customPoiDetailsWebViewFragment, "CustomPoiDetailsWebView")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case PoiDetailsLine:
                    PoiDetailsFragment poiDetailsF = PoiDetailsFragment.NewInstance(m_poi);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, poiDetailsF, "PoiDetailsLine")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case FavouritesDetailsLine:
                    FavouritesDetailsFragment favouritesDetF = FavouritesDetailsFragment.NewInstance(favDetails);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, favouritesDetF, "FavouritesDetailsFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case InfoTrafficoNewsLineFragment:
                    InfoTrafficoNewsLineFragment infoTrafficoNewsLineFragment = LorbeVo.Fragments.InfoTrafficoNewsLineFragment.NewInstance(lineId);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, infoTrafficoNewsLineFragment, "InfoTrafficoNewsLineFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case InfoTrafficoNewsDetailsFragment:
                    // Shows the news HTML from lineDescHTML and pushes it onto the back stack.
                    WebViewFragment webViewFragment = WebViewFragment.NewInstance(lineDescHTML, null, true, false, null);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, webViewFragment, "InfoTrafficoNewsDetailsFragment")
                        .AddToBackStack(null)
                        .Commit();
                    break;
                case FindLinesMap:
                    // Reads the static linesParam; see that field.
                    FindLinesMapFragment findLFragment = FindLinesMapFragment.NewInstance(linesParam.lines);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, findLFragment, "FindLinesMap")
                        .CommitAllowingStateLoss();
                    m_closeActivityOnBackPressed = true;
                    break;
                case TicketDett:
                    TicketDettFragment ticketDettFragment = TicketDettFragment.NewInstance(ticketDetails);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, ticketDettFragment, "TicketDettFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case VirtualTravelCardDetail:
                    // Same fragment and tag as TicketDett, but built with no ticket.
                    TicketDettFragment travelCardVirtualDettFragment = TicketDettFragment.NewInstance(null);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, travelCardVirtualDettFragment, "TicketDettFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case TravelCardDetail:
                    TravelCardDetailFragment travelCardDetailFragment = TravelCardDetailFragment.NewInstance();
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, travelCardDetailFragment, "TravelCardDetailFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case LorradexPointBranchDetail:
                    LORRADEXPointDetailFragment lorradexPointDetailFragment = LORRADEXPointDetailFragment.NewInstance(lorradexPointDetail);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, lorradexPointDetailFragment, "LORRADEXPointHomeFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case LorradexPointServiceDetail:
                    LORRADEXPointDetailDateFragment lorradexPointCalendarDetailFragment = LORRADEXPointDetailDateFragment.NewInstance(lorradexPointDetail, lorradexPointService, lorradexPointSubservice);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, lorradexPointCalendarDetailFragment, "LORRADEXPointDetailDateFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case LorradexPointTicketDetail:
                    LORRADEXPointTicketFragment lorradexPointTicketFragment = LORRADEXPointTicketFragment.NewInstance(lorradexPointReservation);
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, lorradexPointTicketFragment, "LORRADEXPointTicketFragment")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
                case WalletSMSDetail:
                    WalletSms walletSmsDetailFragment = WalletSms.NewInstance();
                    this.SupportFragmentManager
                        .BeginTransaction()
                        .Replace(Resource.Id.mainActivity, walletSmsDetailFragment, "WalletSMSDetail")
                        .Commit();
                    m_closeActivityOnBackPressed = true;
                    break;
            }
        }

        /// <summary>
        /// Swaps the refresh icon for a progress indicator, reloads whichever refreshable fragments
        /// are found by tag, then swaps back. The lookups and awaited loads run one after another
        /// inside Task.Run, so bus stop data loads before bus and metro data. The final 500 ms
        /// sleep happens on that worker thread and makes the spinner show for at least that long.
        /// The icons are restored after the awaited task finishes.
        /// </summary>
        public async void RefreshObject(IMenuItem imageRefresh, IMenuItem progressBarRefresh)
        {
            SetProgressBarRefresh(true, imageRefresh, progressBarRefresh);

            await Task.Run(async () =>
            {
                var busDetails = (BusDetailsBusStopFragment)this.SupportFragmentManager.FindFragmentByTag("BusDetailsBusStopFragment");
                if (busDetails != null)
                    await busDetails.RunTaskLoadData();

                var firstBusDetails = (BusDetailsBusStopFragment)this.SupportFragmentManager.FindFragmentByTag("firstBusDetailsBusStopFragment");
                if (firstBusDetails != null)
                    await firstBusDetails.RunTaskLoadData();

                var busDetailsF = (BusDetailsFragment)this.SupportFragmentManager.FindFragmentByTag("BusDetailsFragment");
                if (busDetailsF != null)
                    await busDetailsF.RunTaskLoadDataFromWS();

                var metroDetailsF = (MetroDetailsFragment)this.SupportFragmentManager.FindFragmentByTag("MetroDetailsFragment");
                if (metroDetailsF != null)
                    await metroDetailsF.RunTaskLoadDataFromWS(false);

                System.Threading.Thread.Sleep(500);

            });

            SetProgressBarRefresh(false, imageRefresh, progressBarRefresh);
        }

        /// <summary>
        /// Does nothing unless both menu items are given. For example, visible = true hides the
        /// image and shows the progress item.
        /// </summary>
        protected void SetProgressBarRefresh(bool visible, IMenuItem imageRefresh, IMenuItem progressBarRefresh)
        {
            if (imageRefresh != null && progressBarRefresh != null)
            {
                imageRefresh.SetVisible(!visible);
                progressBarRefresh.SetVisible(visible);
            }
        }

        /// <summary>
        /// Opens the help page in WebViewActivity. The Italian link is chosen when the app language
        /// is "it", otherwise the English one. A failure reading the links is only written to the
        /// console and leaves url empty, and then no page opens.
        /// </summary>
        private void ImageInfoAccodami_Click(object sender, EventArgs e)
        {
            var url = string.Empty;

            try
            {
                url = AppPreferences.LanguageApp == "it"
                     ? SharedUtility.Instance().AccodamiHelpIT
                     : SharedUtility.Instance().AccodamiHelpEN;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            if (string.IsNullOrEmpty(url))
                return;

            var intent = new Intent(this, typeof(WebViewActivity));

            intent.PutExtra("TITLE_Data", LocalizedString.Info);
            intent.PutExtra("URL_Data", url);

            this.StartActivity(intent);
        }

        /// <summary>
        /// Handles only the toolbar Up item, checking in order: a visible Preference fragment is
        /// popped; a visible point ticket finishes every DetailsActivity and shows the point
        /// section in MainActivity; a root screen or one of four tagged root fragments finishes
        /// this activity; otherwise the back stack is popped. Any other item goes to the base
        /// class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Android.Util.Log.Debug("DetailsActivity", "OnOptionsItemSelected");
            if (item.ItemId == Android.Resource.Id.Home)
            {
                if (IsFragmentVisible("Preference"))
                {
                    SupportFragmentManager.PopBackStack();
                }
                else if (IsFragmentVisible("LORRADEXPointTicketFragment"))
                {
                    CloseAllActivityOpenFragment(FragmentID.LORRADEXPoint);
                }
                else if (m_closeActivityOnBackPressed ||
                    IsFragmentVisible("MetroDetailsFragment") ||
                    IsFragmentVisible("BusDetailsFragment") ||
                    IsFragmentVisible("firstBusDetailsBusStopFragment") ||
                    IsFragmentVisible("InfoTrafficoNewsLineFragment"))
                    {
                    Finish();
                }
                else
                {
                    SupportFragmentManager.PopBackStack();
                }
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The system Back button follows a shorter rule than Up: apart from the Preference and
        /// point ticket cases it always finishes the activity, even when fragments are on the back
        /// stack.
        /// </summary>
        public override void OnBackPressed()
        {
            Android.Util.Log.Debug("DetailsActivity", "OnBackPressed");
            if (IsFragmentVisible("Preference"))
            {
                SupportFragmentManager.PopBackStack();
                return;
            }

            if (IsFragmentVisible("LORRADEXPointTicketFragment"))
            {
                CloseAllActivityOpenFragment(FragmentID.LORRADEXPoint);
                return;
            }

            Finish();
        }

        /// <summary>
        /// True only when a fragment with the tag exists, is visible and has a created view. A
        /// fragment that is only on the back stack counts as hidden.
        /// </summary>
        private bool IsFragmentVisible(string tag)
        {
            var fragment = SupportFragmentManager.FindFragmentByTag(tag);
            if (fragment != null && fragment.IsVisible && fragment.View != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks MainActivity's static context to show the given section, then finishes every
        /// DetailsActivity in the shared list, this one included. Finish only requests destruction,
        /// so OnDestroy removes entries later and does not change the list while it is being
        /// iterated.
        /// </summary>
        public void CloseAllActivityOpenFragment(FragmentID fragmentID)
        {
            MainActivity.mainActivityContext.SetFragmentToShow(fragmentID);

            //close all activity
            foreach (var activity in DetailsActivity.activities)
            {
                activity.Finish();
            }
        }

        protected override void OnDestroy()
        {
            Android.Util.Log.Info("DetailsActivity", "OnDestroy");
            // Removing this instance from the static list lets the finished activity be released
            // and keeps CloseAllActivityOpenFragment from finishing it again.
            base.OnDestroy();
            DetailsActivity.activities.Remove(this);
            if (listNews != null)
            {
                listNews.Clear();
                listNews = null;
            }

            if (poiDetails != null)
            {
                poiDetails.Clear();
                poiDetails = null;
            }
        }

        #region GoogleMapPoiFragment.IGoogleMap

        // Panel Map Poi
        public void OnMarkerInfoClicked(int idPoi)
        {            
            Console.WriteLine("OnMarkerInfoClicked" + idPoi.ToString());
            ShowDetailsOfPoi(idPoi);
        }
        /// <summary>
        /// This overload only logs; it opens no details.
        /// </summary>
        public void OnMarkerInfoClicked(string idPoi)
        {
            Console.WriteLine("OnMarkerInfoClicked" + idPoi);
        }

        /// <summary>
        /// Opens a nested DetailsActivity with the custom poi web view under request code 1, so an
        /// Ok result from it is forwarded by OnActivityResult.
        /// </summary>
        public void OnMarkerInfoClicked(LORRADEX.CoreShared.CustomPoi customPoi)
        {
            Intent intent = IntentOfWebViewCustomPoiDetail(customPoi);
            this.StartActivityForResult(intent, 1);
            FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
        }


        // Panel Map Poi
        private void ShowDetailsOfPoi(int id_poi)
        {
            // Cleared while a nested screen may open; OnActivityResult sets it back to true when
            // that screen returns.
            Utility.ShowMapLink = false;

            // Three outcomes: a stop is returned to the caller or opened as a stop screen; another
            // poi with a detail URL or JSON detail opens a web or generic detail screen; an
            // unknown id or a poi without details does nothing.
            var poi = DataPoiController.GetPoiById(id_poi);
            if (poi?.PoiType?.id == PoiTypeMetroStop ||
               poi?.PoiType?.id == PoiTypeBusStop ||
               poi?.PoiType?.id == PoiTypeRadiobusStop)
            {
                // In callback mode the chosen stop goes back as a result and this screen closes.
                // For example, with isFrom true the caller receives the serialized poi under
                // POI_FROM.
                if (shouldCallback)
                { 
                    // The intent only carries the result extras; SetResult does not start the
                    // activity class named in it.
                    var itemIntent = new Intent(this, typeof(PercorsoRadiobusActivity));
                    if (isFrom)
                    {
                        itemIntent.PutExtra("POI_FROM", JsonConvert.SerializeObject(poi));
                    }
                    else
                    {
                        itemIntent.PutExtra("POI_TO", JsonConvert.SerializeObject(poi));
                    }

                    SetResult(Result.Ok, itemIntent);
                    Finish();
                }
                else
                {
                    var itemIntent = new Intent(this, typeof(DetailsActivity));
                    // The type id, 10, 11 or 27, becomes the FRAGMENT_ID, which SetFragmentToShow
                    // maps to the metro or bus stop fragment.
                    itemIntent.PutExtra("FRAGMENT_ID", poi.PoiType.id);
                    itemIntent.PutExtra("POI", JsonConvert.SerializeObject(poi));
                    itemIntent.PutExtra("DETAILS_TITLE", poi.title);
                    StartActivityForResult(itemIntent, 1);
                }
            }
            else if (poi != null && poi.PoiType != null && (!string.IsNullOrEmpty(poi.PoiType.url_detail) || !string.IsNullOrEmpty(poi.PoiJsonDetail)))
            {
                // A non-empty url_detail wins and opens the web view detail; otherwise the poi has
                // JSON detail and gets the generic detail screen.
                var itemIntent = !string.IsNullOrEmpty(poi?.PoiType.url_detail)
                               ? IntentOfWebViewPoiDetail(poi)
                               : IntentOfGenericPoiDetail(poi);
                StartActivityForResult(itemIntent, 1);
                FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
            }
        }

        /// <summary>
        /// Both poi intent builders open a nested DetailsActivity, and each sends the poi as JSON
        /// under POI with its title as the toolbar title.
        /// </summary>
        private Intent IntentOfWebViewPoiDetail(Poi poi)
        {
            var itemIntent = new Intent(this, typeof(DetailsActivity));

            itemIntent.PutExtra("FRAGMENT_ID", PoiDetailsWebView);
            itemIntent.PutExtra("POI", JsonConvert.SerializeObject(poi));
            itemIntent.PutExtra("DETAILS_TITLE", poi.title);
            return itemIntent;
        }
        private Intent IntentOfGenericPoiDetail(Poi poi)
        {
            var itemIntent = new Intent(this, typeof(DetailsActivity));
            itemIntent.PutExtra("DETAILS_TITLE", poi.title);
            itemIntent.PutExtra("FRAGMENT_ID", PoiDetailsLine);
            itemIntent.PutExtra("POI", JsonConvert.SerializeObject(poi));
            return itemIntent;
        }

        /// <summary>
        /// Map camera and polyline callbacks are accepted and ignored on this screen.
        /// </summary>
        public void OnMapCameraChange(LatLngBounds bbox, double zoom)
        {
            
        }

        public void OnPolylineClicked(WsLineeParameter param)
        {            
        }
        #endregion

        /// <summary>
        /// Returns a path request to the caller: EXTRA_DATA holds the Path section id and REQ the
        /// serialized request. Then this screen closes.
        /// </summary>
        public void SetResultActivityForPath(RequestPercorso request)
        {
            Log.Info("DetailsActivity", "SetResultActivityForPath");
            var itemIntent = new Intent(this, typeof(MainActivity));
            itemIntent.PutExtra("EXTRA_DATA", (int)FragmentID.Path);
            itemIntent.PutExtra("REQ", JsonConvert.SerializeObject(request));

            SetResult(Result.Ok, itemIntent);
            Finish();
        }

        /// <summary>
        /// Re-enables the map link whenever any child returns. A child started with request code 1
        /// that returns Ok has its result passed on unchanged and this screen also closes. Because
        /// nested screens all use code 1, one Ok result, such as a path request, closes the whole
        /// chain back to the first caller.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            Log.Info("DetailsActivity", "OnActivityResult");
            Log.Debug("DetailsActivity", "OnActivityResult - ResultCode " + resultCode.ToString());
            Log.Debug("DetailsActivity", "OnActivityResult - requestCode " + requestCode.ToString());

            base.OnActivityResult(requestCode, resultCode, data);
            Utility.ShowMapLink = true;
            if (requestCode == 1)
            {
                // Make sure the request was successful
                if (resultCode == Result.Ok)
                {
                    SetResult(resultCode, data);
                    Finish();
                }
            }
        }

        /// <summary>
        /// Builds the nested launch for a custom poi: the web view id, the poi as JSON under
        /// CUSTOM_POI, and its Title as the toolbar title.
        /// </summary>
        private Intent IntentOfWebViewCustomPoiDetail(LORRADEX.CoreShared.CustomPoi customPoi)
        {
            var itemIntent = new Intent(this, typeof(DetailsActivity));

            itemIntent.PutExtra("FRAGMENT_ID", CustomPoiDetailsWebView);
            itemIntent.PutExtra("CUSTOM_POI", JsonConvert.SerializeObject(customPoi));
            itemIntent.PutExtra("DETAILS_TITLE", customPoi.Title);
            return itemIntent;
        }
    }
}
