/*
 * Builds the home screen as a vertical stack of section views, lets the user move sections up one
 * slot at a time, and stores the resulting order in preferences. OnCreateView inflates each
 * section once, keeps it in a field, and re-adds it after the home section in the stored order.
 * OnViewCreated hides one move-up arrow and starts the first refresh. HandleRefresh runs the local
 * loaders at once and starts the network loaders in parallel once a connection exists, and each
 * loader posts its view changes back to the main thread. The loaders share one
 * CancellationTokenSource, which is created on demand and cancelled in OnStop, so results that
 * arrive after the fragment stops are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using Action = System.Action;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using LorbeVo.Fragments;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using Newtonsoft.Json;
using Xamarin.Essentials;


using Fragment = AndroidX.Fragment.App.Fragment;

namespace LorbeVo
{
    public partial class HomeFragment : Fragment
    {
        /// <summary>
        /// Roots of the cached sections. MoveSectionUp, RemoveArrowAtFirtsIndex and SaveNewOrder
        /// compare container children against these fields by reference to tell which section a
        /// child is, so each field must keep pointing at the view that is actually in the
        /// container.
        /// </summary>
        protected View homeSection, layoutAlert, banner1Section, virtualCardsSection, ticketsSection, undergroundStateSection, favPoisSection, favAddressesSection, newsSection, banner2Section, undergroundSection;
        /// <summary>
        /// Set by LoadBannersHome on each banner load. It decides whether the tablet or the
        /// smartphone image URL of a banner is used.
        /// </summary>
        protected bool isTabletDevice;

        /// <summary>
        /// Set in OnAttach and cleared in OnDetach. Ticket and favourite-stop row clicks build
        /// their intents from it, and the icon lookups read its ApplicationContext, so those paths
        /// need the fragment to be attached when they run.
        /// </summary>
        private Context mContext;
        private View rootView;
        /// <summary>
        /// CallGetAlert fills alertTitle and alertDetails from the latest backend message. Only the
        /// title is put on screen there. The details are just kept in the field.
        /// </summary>
        protected string m_locationProvider, alertDetails, alertTitle;
        protected FrameLayout layoutMap;
        protected ImageView imageViewArrowUpFavAddress, imageViewArrowUpFavPois, imageViewArrowUpNews, imageViewArrowUpTravelCard, imageViewArrowUpTickets, imageViewArrowUpUnderground, imageViewArrowUpUndergroundStatus, imageViewBanner1, imageViewBanner2, imageViewMap, imageViewPosition, imageViewUnderground;
        /// <summary>
        /// These handlers are stored so LoadBannersHome can unsubscribe the previous one before it
        /// adds a new one. Without this, every refresh would add another handler to the same
        /// ImageView, and one tap would open the banner target several times.
        /// </summary>
        private EventHandler banner1Click, banner2Click;
        protected LinearLayout fascetta, layoutAllnews, layoutAround, layoutLorradexPoint, layoutButtonNews, layoutBuy, layoutCellsRoot, layoutFavAddressesBuy, layoutFavAddressesRoot, layoutFavPoisBuy, layoutFavPoisRoot, layoutFavStopsRoot, layoutNewsRoot, layoutRadiobus, layoutRootContainer, layoutRout, layoutSearchAddress, layoutSearchLines, layoutStops, layoutTicketsRoot, layoutTravelWithLorradex, layoutVirtualTravelCardRoot;

        /// <summary>
        /// Tickets that are valid at the moment of the last refresh. CallGetBiglietti resets it to
        /// null and rebuilds it on the main thread on every refresh.
        /// </summary>
        protected List<Ticket> mTickets;
        protected ProgressBar progressBarBanner1, progressBarBanner2, progressBarFavPois, progressBarStatus;

        protected TextView fase, textPreferiti, textPreferitiPois, textViewAlertDetails, textViewAlertTime, textViewAround, textViewLorradexPoint, textViewCredits, textViewFavAddress, textViewFavAddressesHeader, textViewFavPoi, textViewFavPoisHeader, textViewNewsHeader, textViewRadiobus, textViewReteMetropolitana, textViewRout, textViewSearchAddress, textViewSearchLines, textViewStatoMetro, textViewStops, textViewTicketsHeader, textViewTravelWithLorradex, textViewVediTutti, textViewDescrVirtualCardItem, textViewValidityVirtualCardItem;

        /// <summary>
        /// LoadNewsHome overwrites this on every call, including with null when the backend returns
        /// null. The news rows on screen are rebuilt only for a non-empty list.
        /// </summary>
        public List<NewsHome> myListNews;
        public List<FavouriteAddresses> myListFavAddresses;
        public List<FavouriteStops> myListFavPois;
        /// <summary>
        /// A copy of the token taken from tokenUpdateSource when the source is created. Because a
        /// token is a value bound to its source, this field keeps reporting the old source's
        /// cancellation after OnStop clears the source, until UpdateCancellationToken replaces it.
        /// </summary>
        protected CancellationToken tokenUpdate;
        protected CancellationTokenSource tokenUpdateSource;
        /// <summary>
        /// Guards against overlapping pull-to-refresh runs. It is set and cleared only when
        /// HandleRefresh gets a non-null sender, and it is cleared in the main-thread continuation
        /// after the refresh work.
        /// </summary>
        private bool refreshRunning;

        /// <summary>
        /// The host activity, cast to IFavourites in OnAttach. Favourite rows call
        /// ShowAroundMeFragment and OnPoiSelected on it.
        /// </summary>
        private IFavourites mCallback;
        /// <summary>
        /// A plain bool shared by every refresh. CallGetFavStops reads it and writes it without any
        /// lock.
        /// </summary>
        protected bool flagFavStops = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag the framework does not call OnCreateOptionsMenu, and the home menu
            // would not be inflated.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            rootView = inflater.Inflate(Resource.Layout.home_frag, container, false);

            // The container is looked up again on every call because a new root layout is inflated
            // each time. The cached sections are then moved into this new container.
            layoutRootContainer = rootView.FindViewById<LinearLayout>(Resource.Id.layout_root_container);

            // Each section view is inflated only once and kept in a field, so state and click
            // handlers survive when the view is rebuilt. They are re-added to the new container
            // below.
            if (homeSection == null)
            {
                // The section is inflated with no parent, so the layout_ attributes on its root
                // element are not applied. The container supplies default layout parameters when
                // the section is added.
                homeSection = inflater.Inflate(Resource.Layout.home_section_frag, null, false);
                BindHomeSection();
            }

            if (banner1Section == null)
            {
                banner1Section = inflater.Inflate(Resource.Layout.banner1_section, null, false);
                imageViewBanner1 = banner1Section.FindViewById<ImageView>(Resource.Id.ImageView_Banner1);
                // Both banner sections start hidden, and LoadBannersHome shows one only when the
                // banner file has a current home banner for it. A hidden banner still takes up a
                // child index, and the index checks in MoveSectionUp and RemoveArrowAtFirtsIndex
                // count it.
                banner1Section.Visibility = ViewStates.Gone;

            }

            if (virtualCardsSection == null)
            {
                virtualCardsSection = inflater.Inflate(Resource.Layout.virtual_travel_card_section, null, false);
                imageViewArrowUpTravelCard = virtualCardsSection.FindViewById<ImageView>(Resource.Id.ImageView_arrowUp_travelCard);
                // Each arrow handler captures the cached section view, not an index. A tap still
                // moves the right section after the section has been reordered or placed in a new
                // container.
                imageViewArrowUpTravelCard.Click += (sender, e) => MoveSectionUp(virtualCardsSection);
                textViewDescrVirtualCardItem = virtualCardsSection.FindViewById<TextView>(Resource.Id.textViewDescrVirtualCardItem);
                textViewValidityVirtualCardItem = virtualCardsSection.FindViewById<TextView>(Resource.Id.textViewValidityVirtualCardItem);
                // The bind methods run only when the section is first inflated, so each click
                // handler they attach is added once and not again on every view rebuild.
                BindVirtualTravelCardSection();
            }

            if (ticketsSection == null)
            {
                ticketsSection = inflater.Inflate(Resource.Layout.tickets_section, null, false);
                imageViewArrowUpTickets = ticketsSection.FindViewById<ImageView>(Resource.Id.imageViewArrowUpTickets);
                imageViewArrowUpTickets.Click += (sender, e) => MoveSectionUp(ticketsSection);
                BindTicketsSection();
            }

            if (undergroundStateSection == null)
            {
                undergroundStateSection = inflater.Inflate(Resource.Layout.home_underground_section_frag, null, false);
                imageViewArrowUpUndergroundStatus = undergroundStateSection.FindViewById<ImageView>(Resource.Id.ImageView_arrowUpUndergroundStatus);
                imageViewArrowUpUndergroundStatus.Click += (sender, e) => MoveSectionUp(undergroundStateSection);
                BindUndergroundStatusSection();
            }

            if (favPoisSection == null)
            {
                favPoisSection = inflater.Inflate(Resource.Layout.home_favourites_poi_section_frag, null, false);
                imageViewArrowUpFavPois = favPoisSection.FindViewById<ImageView>(Resource.Id.arrowDown01Image);
                imageViewArrowUpFavPois.Click += (sender, e) => MoveSectionUp(favPoisSection);
                BindFavPoisSection();
            }

            if (favAddressesSection == null)
            {
                favAddressesSection = inflater.Inflate(Resource.Layout.home_favourites_address_section_frag, null, false);
                imageViewArrowUpFavAddress = favAddressesSection.FindViewById<ImageView>(Resource.Id.arrowDown0Image);
                imageViewArrowUpFavAddress.Click += (sender, e) => MoveSectionUp(favAddressesSection);
                BindFavAddressesSection();
            }

            if (newsSection == null)
            {

                newsSection = inflater.Inflate(Resource.Layout.home_news_section_frag, null, false);
                textViewNewsHeader = newsSection.FindViewById<TextView>(Resource.Id.TextView_News);
                // The header text is set here, and MoveSectionUp later gives focus to this header
                // so the news section stays on screen after it moves.
                textViewNewsHeader.Text = LocalizedString.NewsMenu;
                imageViewArrowUpNews = newsSection.FindViewById<ImageView>(Resource.Id.ImageView_arrowUpNews);
                imageViewArrowUpNews.Click += (sender, e) => MoveSectionUp(newsSection);
                BindNewsSection();
            }

            if (banner2Section == null)
            {
                banner2Section = inflater.Inflate(Resource.Layout.banner2_section, null, false);
                imageViewBanner2 = banner2Section.FindViewById<ImageView>(Resource.Id.ImageView_Banner2);
                banner2Section.Visibility = ViewStates.Gone;
            }

            if (undergroundSection == null)
            {
                undergroundSection = inflater.Inflate(Resource.Layout.home_network_section_frag, null, false);
                imageViewArrowUpUnderground = undergroundSection.FindViewById<ImageView>(Resource.Id.imageViewArrowUpUndergroundNetwork);
                imageViewArrowUpUnderground.Click += (sender, e) => MoveSectionUp(undergroundSection);
                BindUndergroundSection();
            }

            // The home section always goes first (index 0). The move, arrow and save logic all
            // depend on that index.
            AddView(layoutRootContainer, homeSection);

            // Sections are added in the saved order. The virtual travel card section has no case
            // here, so it is never placed in the container.
            foreach (string element in GetLayoutOrder())
            {
                // A stored value that matches no case, such as the empty string SaveNewOrder
                // writes for an unrecognised child, adds nothing. If the same value is stored
                // under two keys, AddView detaches the section and adds it again, so it shows
                // once, at the later position.
                switch (element)
                {
                    case LAYOUT_BANNER1:
                        AddView(layoutRootContainer, banner1Section);
                        break;
                    case LAYOUT_TICKETS:
                        AddView(layoutRootContainer, ticketsSection);
                        break;
                    case LAYOUT_UNDERGROUND_STATUS:
                        AddView(layoutRootContainer, undergroundStateSection);
                        break;
                    case LAYOUT_FAV_POIS:
                        AddView(layoutRootContainer, favPoisSection);
                        break;
                    case LAYOUT_FAV_ADDRESSES:
                        AddView(layoutRootContainer, favAddressesSection);
                        break;
                    case LAYOUT_NEWS:
                        AddView(layoutRootContainer, newsSection);
                        break;
                    case LAYOUT_BANNER2:
                        AddView(layoutRootContainer, banner2Section);
                        break;
                    case LAYOUT_UNDERGROUND:
                        AddView(layoutRootContainer, undergroundSection);
                        break;
                }
            }

            // rootView now holds the container with all placed sections. The arrows are adjusted
            // afterwards in OnViewCreated.
            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Must run after OnCreateView has filled the container, since it reads children by
            // index.
            RemoveArrowAtFirtsIndex();

            // The Refresh handler is attached to the SwipeRefreshLayout of the newly inflated
            // root. Each view rebuild has its own instance, so handlers from an earlier view do
            // not fire here.
            var swipeRefresh = rootView.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefresh);
            swipeRefresh.SetColorSchemeResources(Resource.Color.colorAccent);
            swipeRefresh.Refresh += HandleRefresh;

            // The search runs through the container's whole subtree, so the bar has to be inside
            // one of the added sections. UpdateFascetta writes to these two views, so they must be
            // set before the first refresh below.
            fascetta = layoutRootContainer.FindViewById<LinearLayout>(Resource.Id.layout_fascetta);
            fase = (TextView)fascetta.FindViewById(Resource.Id.fase);
            // First load on view creation goes through the same path as pull-to-refresh.
            HandleRefresh(swipeRefresh, new EventArgs());
        }

        public override void OnStart()
        {
            base.OnStart();

            // Records a screen view on every start, including a return from another activity, and
            // clears the activity's MustLoadNewsMain flag.
            FirebaseAnalyticsManager.TrackView(RequireContext(), "home");
            ((MainActivity)RequireActivity()).MustLoadNewsMain = false;
        }

        /// <summary>
        /// Cancelling and clearing the token source here makes pending loads skip their UI updates.
        /// UpdateCancellationToken creates a fresh source on the next refresh.
        /// </summary>
        public override void OnStop()
        {
            if (tokenUpdateSource != null)
            {
                tokenUpdateSource.Cancel();
                tokenUpdateSource.Dispose();
            }
            // The field is cleared even when it was already null, so the next
            // UpdateCancellationToken always creates a new source. tokenUpdate is left as it is
            // and still holds the cancelled token until then.
            tokenUpdateSource = null;

            base.OnStop();
        }

        public override void OnDetach()
        {
            base.OnDetach();

            // After detach, any handler or loader that reads mContext gets null, for example the
            // ticket row click or the favourite-row icon lookup.
            mContext = null;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The home menu items are added before the base call.
            inflater.Inflate(Resource.Menu.home_menu_frag, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Contract the host activity must implement. OnAttach enforces it with a cast. Of its
        /// members, only OnPoiSelected and ShowAroundMeFragment are called in this file, both from
        /// favourite row taps.
        /// </summary>
        public interface IFavourites
        {
            void OnPoiSelected(int poi);

            void ShowWebviewDetail(string url, string title);

            void ShowAroundMeFragment(Poi poi);

            void ShowPathFragment(RequestPercorso request);
        }

        public const int POSITION_BANNER_1 = 1, POSITION_BANNER_2 = 8;

        /// <summary>
        /// Preference keys for the slots below the home section. SaveNewOrder builds the same names
        /// with string interpolation, so renaming one of these breaks the link between the keys
        /// written and the keys read.
        /// </summary>
        public const string KEY_POSITION_1 = "home_position_1", KEY_POSITION_2 = "home_position_2", KEY_POSITION_3 = "home_position_3", KEY_POSITION_4 = "home_position_4", KEY_POSITION_5 = "home_position_5", KEY_POSITION_6 = "home_position_6", KEY_POSITION_7 = "home_position_7", KEY_POSITION_8 = "home_position_8", KEY_POSITION_9 = "home_position_9";

        /// <summary>
        /// These values are what is stored in the position keys. GetLayoutOrder uses them as
        /// defaults and OnCreateView switches on them. Orders already saved on a device hold these
        /// exact strings, including the status value as written, so changing a value makes those
        /// stored entries match no case.
        /// </summary>
        public const string LAYOUT_BANNER1 = "layout_banner1", LAYOUT_VIRTUAL_TRAVEL_CARDS = "layout_virtual_travel_cards", LAYOUT_TICKETS = "layout_tickets", LAYOUT_UNDERGROUND_STATUS = "layout_undreground_status", LAYOUT_FAV_POIS = "layout_fav_pois", LAYOUT_FAV_ADDRESSES = "layout_fav_addresses", LAYOUT_NEWS = "layout_news", LAYOUT_BANNER2 = "layout_banner2", LAYOUT_UNDERGROUND = "layout_underground";
        /// <summary>
        /// The host activity must implement IFavourites. Otherwise attaching fails with an
        /// InvalidCastException that names the context.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                if (context is Activity)
                {
                    Activity activity = (Activity)context;
                    mContext = activity;
                }
                else
                    mContext = context;

                // The direct cast throws InvalidCastException when the host does not implement the
                // interface. mContext is already set by the time it throws.
                mCallback = (IFavourites)context;
            }
            catch (InvalidCastException castException)
            {
                throw new InvalidCastException(context + " must implement IFavourites" + castException.Message);
            }
        }

        /// <summary>
        /// Creates a token source only when none exists, so every loader of one refresh shares the
        /// same token. OnStop cancels all of them together.
        /// </summary>
        public void UpdateCancellationToken()
        {
            if (tokenUpdateSource == null)
            {
                tokenUpdateSource = new CancellationTokenSource();
                // Every loader that calls this during one refresh passes the same token to its web
                // call, and checks it after the await to decide whether to touch the views.
                tokenUpdate = tokenUpdateSource.Token;
            }
        }

        /// <summary>
        /// A cached section may still be attached to this container or to the one of an earlier
        /// view. It is detached first so AddView does not fail for a child that already has a
        /// parent, and it ends up at the end in order.
        /// </summary>
        private void AddView(LinearLayout root, View child)
        {
            try
            {

                if (child.Parent != null)
                {
                    (child.Parent as ViewGroup).RemoveView(child);
                }

                root.AddView(child);
            }
            catch (Exception e)
            {
                // A failure is only written to the console. The section is then absent from the
                // container, and the index-based move logic counts one child fewer.
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Moves a section one visible slot up. Index 0 holds the home section and is never a
        /// target. Banner slots 1 and 8 never move; the sections on either side of them jump over
        /// them instead.
        /// </summary>
        protected void MoveSectionUp(View selectedView)
        {
            // IndexOfChild returns -1 for a view that is not in the container, so the check below
            // fails and the call does nothing.
            int currentPosition = layoutRootContainer.IndexOfChild(selectedView);
            View secondchild;

            // Index 0 is the home section and index 1 the first ordered slot, so only children at
            // index 2 or above can move up.
            if (currentPosition > 1)
            {

                // With a visible banner at index 1, the section at index 2 swaps with child 0
                // instead of the banner. This keeps the banner fixed at index 1.
                if (currentPosition == 2 && layoutRootContainer.GetChildAt(1).Visibility == ViewStates.Visible)
                {
                    secondchild = layoutRootContainer.GetChildAt(2);

                    View firstchild = layoutRootContainer.GetChildAt(0);

                    layoutRootContainer.RemoveView(secondchild);
                    layoutRootContainer.RemoveView(firstchild);

                    layoutRootContainer.AddView(secondchild, 0);
                    // The first child is re-added at index 2 after the section was inserted at 0.
                    // Both removals happen first so the indices count on a list two items shorter.
                    layoutRootContainer.AddView(firstchild, 2);
                }
                else if (currentPosition == 9 && layoutRootContainer.GetChildAt(8).Visibility == ViewStates.Visible)
                {
                    // Child 9 trades places with child 7 while child 8 stays in place, but only
                    // when child 8 is visible. Removing both first lets the two inserts use the
                    // indices of the shortened list.
                    secondchild = layoutRootContainer.GetChildAt(9);

                    View firstchild = layoutRootContainer.GetChildAt(7);

                    layoutRootContainer.RemoveView(secondchild);
                    layoutRootContainer.RemoveView(firstchild);

                    layoutRootContainer.AddView(secondchild, 7);
                    layoutRootContainer.AddView(firstchild, 9);
                }
                else if (layoutRootContainer.GetChildAt(currentPosition - 1).Visibility == ViewStates.Visible)
                {

                    // The previous child is visible, so the section moves up one index and that
                    // child shifts down one. For example, a section at index 4 goes to 3 and the
                    // former child 3 becomes 4.
                    layoutRootContainer.RemoveView(selectedView);
                    layoutRootContainer.AddView(selectedView, currentPosition - 1);
                }
                else
                {

                    // The previous child is hidden, so the section swaps with the child two places
                    // up and the hidden one stays in the middle. For example, with A at 3, hidden
                    // H at 4 and S at 5: removing S and A leaves H at 3, S is inserted at 3, and A
                    // is inserted at 5, giving S, H, A.
                    secondchild = layoutRootContainer.GetChildAt(currentPosition);

                    View firstchild = layoutRootContainer.GetChildAt(currentPosition - 2);

                    layoutRootContainer.RemoveView(secondchild);
                    layoutRootContainer.RemoveView(firstchild);

                    layoutRootContainer.AddView(secondchild, currentPosition - 2);
                    layoutRootContainer.AddView(firstchild, currentPosition);
                }

                // The arrow on the new top visible section must be hidden before the order is
                // saved, because a tap on it would do nothing useful.
                RemoveArrowAtFirtsIndex();
                SaveNewOrder();

                // Only sections with a header field get focus. Banner sections have none, so
                // nothing is focused when one of them is the moved view.
                View viewToFocus = null;

                if (selectedView == newsSection)
                {
                    viewToFocus = textViewNewsHeader;
                }
                else if (selectedView == ticketsSection)
                {
                    viewToFocus = textViewTicketsHeader;
                }
                else if (selectedView == undergroundSection)
                {
                    viewToFocus = textViewReteMetropolitana;
                }
                else if (selectedView == undergroundStateSection)
                {
                    viewToFocus = textViewStatoMetro;
                }
                else if (selectedView == favAddressesSection)
                {
                    viewToFocus = textViewFavAddress;
                }
                else if (selectedView == favPoisSection)
                {
                    viewToFocus = textViewFavPoi;
                }

                // RequestChildFocus scrolls the parent so the moved section's header stays on
                // screen after the reorder.
                if (viewToFocus != null)
                {
                    // The container asks its parent to bring the header into view. A scrolling
                    // ancestor then scrolls so the header stays visible after the move.
                    selectedView.Parent.RequestChildFocus(viewToFocus, viewToFocus);
                }
            }

        }

        /// <summary>
        /// Reads the saved order of the sections below the home section. Each stored key falls back
        /// to the default layout when unset. KEY_POSITION_2 is not read, so the virtual travel card
        /// section is never placed by this list.
        /// </summary>
        protected List<string> GetLayoutOrder()
        {
            return new List<string>
            {
                AppPreferences.GetPreference(KEY_POSITION_1,LAYOUT_BANNER1),
                AppPreferences.GetPreference(KEY_POSITION_3,LAYOUT_TICKETS),
                AppPreferences.GetPreference(KEY_POSITION_4,LAYOUT_UNDERGROUND_STATUS),
                AppPreferences.GetPreference(KEY_POSITION_5,LAYOUT_FAV_POIS),
                AppPreferences.GetPreference(KEY_POSITION_6,LAYOUT_FAV_ADDRESSES),
                AppPreferences.GetPreference(KEY_POSITION_7,LAYOUT_NEWS),
                AppPreferences.GetPreference(KEY_POSITION_8,LAYOUT_BANNER2),
                AppPreferences.GetPreference(KEY_POSITION_9,LAYOUT_UNDERGROUND),
            };
        }

        /// <summary>
        /// Hides the move-up arrow of the first visible movable section. All arrows are first reset
        /// to visible, so only one arrow is hidden after each call.
        /// </summary>
        protected void RemoveArrowAtFirtsIndex()
        {
            // The variable starts as child 0, the home section, which matches none of the branches
            // below. If no child in the loop range is visible, it ends as the last child checked,
            // visible or not.
            View banner1 = layoutRootContainer.GetChildAt(0);

            // All six section arrows are reset first, so the arrow hidden by an earlier call comes
            // back when its section is no longer first. The virtual travel card arrow is not part
            // of this reset.
            imageViewArrowUpTickets.Visibility
                = imageViewArrowUpUndergroundStatus.Visibility
                = imageViewArrowUpNews.Visibility
                = imageViewArrowUpFavAddress.Visibility
                = imageViewArrowUpFavPois.Visibility
                = imageViewArrowUpUnderground.Visibility = ViewStates.Visible;

            // The loop bound comes from the order list, which has 8 entries. Children 2 to 7 are
            // checked, and the first visible one among them is the one whose arrow is hidden.
            List<string> layoutOrder = GetLayoutOrder();

            // Starts at 2 because child 0 is the home section and child 1 is the first banner
            // slot, and neither has an arrow.
            for (int i = 2; i < layoutOrder.Count; i++)
            {
                banner1 = layoutRootContainer.GetChildAt(i);
                if (banner1.Visibility == ViewStates.Visible)
                {
                    break;
                }
            }

            // At most one branch runs. When the first visible child is a banner, none matches, and
            // every section arrow stays visible.
            if (banner1 == ticketsSection)
            {
                imageViewArrowUpTickets.Visibility = ViewStates.Gone;
            }
            else if (banner1 == undergroundStateSection)
            {
                imageViewArrowUpUndergroundStatus.Visibility = ViewStates.Gone;
            }
            else if (banner1 == favPoisSection)
            {
                imageViewArrowUpFavPois.Visibility = ViewStates.Gone;
            }
            else if (banner1 == favAddressesSection)
            {
                imageViewArrowUpFavAddress.Visibility = ViewStates.Gone;
            }
            else if (banner1 == newsSection)
            {
                imageViewArrowUpNews.Visibility = ViewStates.Gone;
            }
            else if (banner1 == undergroundSection)
            {
                imageViewArrowUpUnderground.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Writes the current child order back into preferences, skipping child 0, the home
        /// section. The order survives restarts and is read again by GetLayoutOrder.
        /// </summary>
        protected void SaveNewOrder()
        {
            // Counts every child, including hidden banners, so their slot is saved along with the
            // sections.
            int childCount = layoutRootContainer.ChildCount;

            // With the nine children OnCreateView adds, i runs from 1 to 8, and the keys written
            // are home_position_1 and home_position_3 to home_position_9, which are the eight keys
            // GetLayoutOrder reads.
            for (int i = 1; i <= childCount - 1; i++)
            {
                View childView = layoutRootContainer.GetChildAt(i);
                // An unrecognised child is saved as an empty string, which matches no case when
                // the order is rebuilt.
                string view = "";
                // The checks are separate ifs, but at most one can match because each field holds
                // a different view.
                if (childView == banner1Section)
                {
                    view = LAYOUT_BANNER1;
                }

                if (childView == ticketsSection)
                {
                    view = LAYOUT_TICKETS;
                }

                if (childView == undergroundStateSection)
                {
                    view = LAYOUT_UNDERGROUND_STATUS;
                }

                if (childView == favPoisSection)
                {
                    view = LAYOUT_FAV_POIS;
                }

                if (childView == favAddressesSection)
                {
                    view = LAYOUT_FAV_ADDRESSES;
                }

                if (childView == newsSection)
                {
                    view = LAYOUT_NEWS;
                }

                if (childView == banner2Section)
                {
                    view = LAYOUT_BANNER2;
                }

                if (childView == undergroundSection)
                {
                    view = LAYOUT_UNDERGROUND;
                }

                // Skips key 2, matching GetLayoutOrder. For example, child 1 goes to
                // home_position_1 and child 2 goes to home_position_3, so the keys line up with
                // the read order.
                AppPreferences.SetPreference($"home_position_{(i < 2 ? i : i + 1)}", view);
            }
        }

        /// <summary>
        /// Decides the status bar text in a fixed order. No connection wins, then a running update
        /// service shows its message or, when the message is empty, a generic text. In every other
        /// case the bar is hidden. HandleRefresh calls this, and UpdateDBService is given it as a
        /// callback.
        /// </summary>
        private void UpdateFascetta()
        {
            // Posted to the main thread because callers run on worker threads.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (SharedUtility.IsConnectionAvailable() == false)
                {
                    fascetta.Visibility = ViewStates.Visible;
                    fase.Text = LocalizedString.ConnAss;
                }
                else if (AppPreferences.UpdateServiceIsRunning)
                {
                    fascetta.Visibility = ViewStates.Visible;
                    fase.Text = AppPreferences.UpdateServiceMessage.Length > 0 ? AppPreferences.UpdateServiceMessage : LocalizedString.UpdateServiceRunning;
                }
                else
                {
                    fascetta.Visibility = ViewStates.Gone;
                }
            });
        }

        protected void BindUndergroundStatusSection()
        {
            layoutCellsRoot = (LinearLayout)undergroundStateSection.FindViewById(Resource.Id.layout_cells_root);
            progressBarStatus = (ProgressBar)undergroundStateSection.FindViewById(Resource.Id.progressBarStatus);
            textViewStatoMetro = (TextView)undergroundStateSection.FindViewById(Resource.Id.textViewStatoMetro);
            // A tap switches fragments through MainActivity. The cast throws if the host is
            // another activity type, which OnAttach does not check.
            layoutCellsRoot.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.Metro);
                return;
            };
            textViewStatoMetro.Text = LocalizedString.StatoMetroHome;
        }

        protected void BindVirtualTravelCardSection()
        {
            TextView textViewVirtualCardHeader = virtualCardsSection.FindViewById<TextView>(Resource.Id.textViewVirtualCardHeader);
            textViewVirtualCardHeader.Text = LocalizedString.AbbonamentiVirtualiQR;

            layoutVirtualTravelCardRoot = virtualCardsSection.FindViewById<LinearLayout>(Resource.Id.layout_virtual_travel_card_root);

            // Opens DetailsActivity on the virtual travel cards page. The page id is passed as an
            // int and the localized title as a string extra.
            layoutVirtualTravelCardRoot.Click += (sender, e) =>
            {
                var intent = new Intent(RequireActivity(), typeof(DetailsActivity));
                intent.PutExtra(DetailsActivity.DETAILS_INTENT_FRAGMENT_ID, (int)DetailsPageID.VirtualTravelCards);
                intent.PutExtra(DetailsActivity.DETAILS_INTENT_DETAILS_TITLE, LocalizedString.AbbonamentiVirtualiQR);
                RequireActivity().StartActivity(intent);
            };
        }

        protected void BindTicketsSection()
        {
            layoutTicketsRoot = ticketsSection.FindViewById<LinearLayout>(Resource.Id.layout_tickets_root);
            textViewTicketsHeader = ticketsSection.FindViewById<TextView>(Resource.Id.textViewInUsoLabel);
            // This header is also the focus target that MoveSectionUp uses when the tickets
            // section moves.
            textViewTicketsHeader.Text = LocalizedString.TicketInUsoLabel;
        }

        protected void BindFavAddressesSection()
        {
            layoutFavAddressesRoot = (LinearLayout)favAddressesSection.FindViewById(Resource.Id.layout_favourites_address_row_container);
            layoutFavAddressesBuy = (LinearLayout)favAddressesSection.FindViewById(Resource.Id.layout_favourites_address_buy);
            // The button opens the favourites fragment. The favourite POIs section wires the same
            // action on its own copy of the button.
            layoutFavAddressesBuy.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.Favourites);
                return;
            };
            textPreferiti = (TextView)favAddressesSection.FindViewById(Resource.Id.textView_Preferiti);
            textViewFavAddressesHeader = (TextView)favAddressesSection.FindViewById(Resource.Id.textView_favourites_address_label);
            textPreferiti.Text = LocalizedString.VediTuttiIPreferiti;
            textViewFavAddressesHeader.Text = LocalizedString.IndirizziPreferiti;
        }

        protected void BindFavPoisSection()
        {
            layoutFavStopsRoot = (LinearLayout)favPoisSection.FindViewById(Resource.Id.layout_favourites_stop_row_container);
            layoutFavPoisRoot = (LinearLayout)favPoisSection.FindViewById(Resource.Id.layout_favourites_poi_row_container);
            progressBarFavPois = (ProgressBar)favPoisSection.FindViewById(Resource.Id.progressBarFavPois);
            // The id is the same as the one in the favourite addresses section. FindViewById runs
            // inside this section's own view tree, so it resolves to this section's button.
            layoutFavPoisBuy = (LinearLayout)favPoisSection.FindViewById(Resource.Id.layout_favourites_address_buy);
            layoutFavPoisBuy.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.Favourites);
                return;
            };
            // The same id is looked up separately in each section's tree, so the two fields point
            // at different TextViews.
            textPreferitiPois = (TextView)favPoisSection.FindViewById(Resource.Id.textView_Preferiti);
            textViewFavPoisHeader = (TextView)favPoisSection.FindViewById(Resource.Id.textView_favuorites_stop_label);
            textPreferitiPois.Text = LocalizedString.VediTuttiIPreferiti;
            textViewFavPoisHeader.Text = LocalizedString.FermatePreferiti;
        }

        protected void BindNewsSection()
        {
            // layoutNewsRoot receives one row per news item from LoadNewsHome. layoutAllnews opens
            // the full news list.
            layoutNewsRoot = (LinearLayout)newsSection.FindViewById(Resource.Id.layout_news_container);
            layoutAllnews = (LinearLayout)newsSection.FindViewById(Resource.Id.layout_allnews);
            layoutAllnews.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.News);
                return;
            };
            textViewVediTutti = (TextView)newsSection.FindViewById(Resource.Id.TextView_VediTutti);
            textViewVediTutti.Text = LocalizedString.VediTutti;
        }

        protected void BindUndergroundSection()
        {
            textViewReteMetropolitana = (TextView)undergroundSection.FindViewById(Resource.Id.textViewReteMetropolitana);
            textViewReteMetropolitana.Text = LocalizedString.SchemaReteMetropolitana;
            imageViewUnderground = (ImageView)undergroundSection.FindViewById(Resource.Id.imageViewUnderground);
            imageViewUnderground.Click += delegate
            {
                // The tap does nothing until CallGetStatoMetro has cached a status with at least
                // one network line. A failed load keeps any earlier cached status.
                if ((MetroStatusFragment.MetroStatus == null) || (MetroStatusFragment.MetroStatus.NetworkLines == null) || MetroStatusFragment.MetroStatus.NetworkLines.Count == 0)
                {
                    return;
                }

                // The page embeds the image of the first network line, scaled to full width. The
                // random GUID in the query string makes each URL unique, so a cached copy of the
                // image is not reused.
                string html = $"<html><head></head><body><img src=\"{AppSettings.ServerUrl}" + MetroStatusFragment.MetroStatus.NetworkLines.FirstOrDefault().ImageUrl + "?" + Guid.NewGuid().ToString() + "\" width=\"100%\" /></body></html>";
                Intent intent_webview = new Intent(Activity, typeof(WebViewActivity));
                intent_webview.PutExtra("TITLE_Data", LocalizedString.SchemaReteMetropolitana);
                intent_webview.PutExtra("HTML_Data", html);
                // The extras are keyed by plain strings, so these names must match the keys the
                // web view activity reads.
                intent_webview.PutExtra("ZOOM_OUT_CONTENT", true);
                FirebaseAnalyticsManager.TrackView(RequireContext(), "schemi_di_rete");
                StartActivity(intent_webview);
            };
            textViewRadiobus = (TextView)undergroundSection.FindViewById(Resource.Id.textViewRadiobus);
            textViewRadiobus.Text = LocalizedString.RadiobusClaim;
            layoutRadiobus = (LinearLayout)undergroundSection.FindViewById(Resource.Id.layout_radiobus);
            // Each link in this section switches fragments through MainActivity, each with its own
            // FragmentID.
            layoutRadiobus.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.Radiobus);
                return;
            };
            textViewLorradexPoint = (TextView)undergroundSection.FindViewById(Resource.Id.textViewLorradexPoint);
            textViewLorradexPoint.Text = LocalizedString.LorradexPointEInfopoint;
            layoutLorradexPoint = (LinearLayout)undergroundSection.FindViewById(Resource.Id.layout_lorradex_point);
            layoutLorradexPoint.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.LORRADEXPoint);
                return;
            };
            textViewTravelWithLorradex = (TextView)undergroundSection.FindViewById(Resource.Id.textViewTravelWithLorradex);
            textViewTravelWithLorradex.Text = LocalizedString.Informazioni;
            layoutTravelWithLorradex = (LinearLayout)undergroundSection.FindViewById(Resource.Id.layout_travel_with_lorradex);
            layoutTravelWithLorradex.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.About);
                return;
            };
        }

        /// <summary>
        /// Reloads every section. A call with the spinner while an earlier one is still running
        /// returns at once, which blocks overlapping refreshes from a gesture; the gesture shows
        /// the spinner itself before it calls here, so the spinner alone does not tell.
        /// </summary>
        public void HandleRefresh(object sender, EventArgs e)
        {
            // A null sender skips the guard, the spinner and the flag reset, so a call made that
            // way can overlap a refresh already running.
            if (sender != null)
            {
                if (refreshRunning)
                {
                    return;
                }
                refreshRunning = true;
            }

            // Runs on a worker thread. Every UI change inside is posted back to the main thread.
            Action action_AND_forget = () =>
            {

                // The spinner is turned on from the worker. A swipe has already shown it, but the
                // first call from OnViewCreated has not.
                MainThread.BeginInvokeOnMainThread(() => {

                    if (sender != null)
                    {
                        (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = true;
                    }
                });

                try
                {
                    // Registration is repeated on every refresh. A failure is only logged, so the
                    // loaders below still run.
                    PushNotificationsManager.Register(RequireContext());
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }

                // Runs on the worker thread. The lock inside makes sure two refreshes cannot both
                // decide to ask.
                RequestTrackingAuthorization();

                UpdateFascetta();

                // CallGetBiglietti and LoadBannersHome only queue work on the main thread and
                // return at once. They read local data, so they run even with no connection.
                CallGetBiglietti();

                CallGetFavAddresses();

                LoadBannersHome();

                // Network loaders start only once a connection is there. Parallel.Invoke with
                // async lambdas does not wait for the awaited work, so the continuation below can
                // run before the data arrives.
                SharedUtility.DoWhenIsConnectionAvailable(() =>
                {
                    Parallel.Invoke
                            (
                                async () => await CallGetAlert(),
                                async () => await CallGetStatoMetro(),
                                async () => await LoadNewsHome(),
                                async () => await CallGetBanners(),
                                async () => await CallGetFavPois(),
                                async () => await CallGetFavStops(),
                                async () => await Inizializzazione.UpdateDBService(() => UpdateFascetta())
                            );
                });
            };

            // Runs after the work above and hides the spinner. The arrows are recomputed because
            // banners or tickets may have changed which section is shown first.
            Task.Run(action_AND_forget)
                .ContinueWith(prev =>
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // ContinueWith without options runs when the first task ends in any state, so
                    // the spinner is hidden and the flag cleared even if the worker threw.
                    RemoveArrowAtFirtsIndex();

                    if (sender != null)
                    {
                        refreshRunning = false;
                        (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = false;
                    }

                }));

        }

        /// <summary>
        /// Static, so the lock is shared by every instance of the fragment, matching the one stored
        /// preference it guards.
        /// </summary>
        private static readonly object trackingLock = new object();

        /// <summary>
        /// Asks only once, when no choice is stored yet. The value is set to true before the
        /// dialog, so a dismissed dialog is not shown again.
        /// </summary>
        private void RequestTrackingAuthorization()
        {
            // Two refreshes (view created, activity resumed) run this on two worker threads, so
            // the check and the set go together.
            lock (trackingLock)
            {
                // The nullable preference has a value once any choice is stored, true or false, so
                // the question is asked at most once per install.
                if (AppPreferences.CanTrackActivity.HasValue)
                {
                    return;
                }

                AppPreferences.CanTrackActivity = true;
            }

            // Yes stores true, which is the value already set above, and No stores false.
            LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert
              (RequireActivity(),
              LocalizedString.Attenzione, LocalizedString.TracciamentoAlert,
              LocalizedString.Si, LocalizedString.No, () =>
              {
                  AppPreferences.CanTrackActivity = true;

              }, () =>
              {
                  AppPreferences.CanTrackActivity = false;
              });
        }

        /// <summary>
        /// Shows the alert bar when the backend returns a message and hides it when there is none.
        /// A failed request also hides the bar.
        /// </summary>
        protected async Task CallGetAlert()
        {
            UpdateCancellationToken();
            try
            {
                var getAlert = new WsMessageController();
                // The shared token is passed to the web call and checked again after it, so a
                // fragment stopped during the request skips the view update.
                var alarmMessage = await getAlert.GetAsyncMessage(tokenUpdate);

                // A cancelled token means the fragment stopped. The result is then dropped instead
                // of touching detached views.
                if (!tokenUpdate.IsCancellationRequested)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (alarmMessage != null)
                        {
                            // The shared alert flag is set together with the bar, so it follows
                            // the last result this method received.
                            SharedUtility.IsAlertActive = true;

                            layoutAlert.Visibility = ViewStates.Visible;

                            alertTitle = alarmMessage.AlertTitle;
                            textViewAlertDetails.Text = alarmMessage.AlertTitle;

                            // Only the title is shown in the bar. The details are kept in
                            // alertDetails.
                            alertDetails = alarmMessage.AlertText;

                            if (alarmMessage.AlertPublishedDate != null)
                            {
                                textViewAlertTime.Visibility = ViewStates.Visible;
                                textViewAlertTime.Text = alarmMessage.AlertPublishedDate.GetFormattedDate();
                            }
                            else
                            {
                                textViewAlertTime.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            SharedUtility.IsAlertActive = false;
                            layoutAlert.Visibility = ViewStates.Gone;
                        }
                    });
                }
                else
                {
                    return;
                }
            }
            catch
            {
                // The inner try guards against the views being unusable by the time the posted
                // action runs.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        layoutAlert.Visibility = ViewStates.Gone;
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Reads the token before UpdateCancellationToken. If a previous refresh was cancelled and
        /// the source cleared, the old token can still report cancellation here.
        /// </summary>
        protected async Task CallGetStatoMetro()
        {
            if (tokenUpdate.IsCancellationRequested) return;

            try
            {
                // The spinner shows while the status request is in flight. Both the success and
                // the error paths hide it.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    progressBarStatus.Visibility = ViewStates.Visible;
                });

                UpdateCancellationToken();

                var getStatus = new WsStatusMetroController();
                // This request gets no token. Cancellation is only looked at inside the cell loop.
                var resultMetroStatus = await getStatus.GetAsyncStatusMetro();

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The cached metro status is kept when the request returns null. The
                    // network-map click handler reads this cache.
                    if (resultMetroStatus != null)
                    {
                        MetroStatusFragment.MetroStatus = resultMetroStatus;
                    }
                    // Old cells are cleared before the result is checked, so a null result or a
                    // result with no lines leaves the area empty.
                    layoutCellsRoot.RemoveAllViews();
                    progressBarStatus.Visibility = ViewStates.Gone;

                    if (resultMetroStatus != null && resultMetroStatus.Lines != null)
                    {
                        try
                        {
                            foreach (MetroLines metroLine in resultMetroStatus.Lines)
                            {
                                // After cancellation the loop keeps going but adds no cells. The
                                // network map below is still loaded.
                                if (tokenUpdate.IsCancellationRequested)
                                    continue;

                                View viewcell = LayoutInflater.From(RequireActivity()).Inflate(Resource.Layout.home_underground_info_cells, null, false);
                                ImageView image1 = (ImageView)viewcell.FindViewById(Resource.Id.imageViewUndergroundCell);
                                LinearLayout layoutCell = (LinearLayout)viewcell.FindViewById(Resource.Id.layout_cell);

                                // Known line names get their own drawable. Any other name clears
                                // the image, and the cell still shows its coloured backgrounds.
                                switch (metroLine.Name)
                                {
                                    case "M1":
                                        image1.SetImageResource(Resource.Drawable.Metro_M1_active);
                                        break;
                                    case "M2":
                                        image1.SetImageResource(Resource.Drawable.Metro_M2_active);
                                        break;
                                    case "M3":
                                        image1.SetImageResource(Resource.Drawable.Metro_M3_active);
                                        break;
                                    case "M4":
                                        image1.SetImageResource(Resource.Drawable.Metro_M4_active);
                                        break;
                                    case "M5":
                                        image1.SetImageResource(Resource.Drawable.Metro_M5_active);
                                        break;
                                    default:
                                        image1.SetImageDrawable(null);
                                        break;
                                }

                                GradientDrawable gradient2 = new GradientDrawable();
                                // LineStatus and Color are expected as colour strings that
                                // Color.ParseColor accepts. A bad value throws and the inner catch
                                // stops the remaining cells.
                                gradient2.SetColor(Color.ParseColor(metroLine.LineStatus));
                                gradient2.SetCornerRadius(10F);
                                layoutCell.Background = gradient2;

                                GradientDrawable gradient = new GradientDrawable();
                                gradient.SetColor(Color.ParseColor(metroLine.Color));
                                gradient.SetCornerRadius(10F);
                                image1.Background = gradient;

                                // The info label shows only when the line has a message. Its text
                                // is always the generic Info label, not the message itself.
                                viewcell.FindViewById(Resource.Id.textViewInfoCell).Visibility = string.IsNullOrEmpty(metroLine.Message) ? ViewStates.Gone : ViewStates.Visible;

                                ((TextView)viewcell.FindViewById(Resource.Id.textViewInfoCell)).Text = LocalizedString.Info;
                                layoutCellsRoot.AddView(viewcell);

                            }
                            if ((resultMetroStatus.NetworkLinesHome != null) && (resultMetroStatus.NetworkLinesHome.Count > 0))
                            {
                                // Loads the tablet or smartphone map image from the first
                                // NetworkLinesHome entry, whichever the device calls for.
                                string layoutImageUrl = AppSettings.ServerUrl + (LORRADEX.CoreShared.Utils.ViewUtility.IsTabletDevice == true ? resultMetroStatus.NetworkLinesHome.FirstOrDefault().Tablet : resultMetroStatus.NetworkLinesHome.FirstOrDefault().Smartphone);
                                // The image is loaded asynchronously into the section's map view.
                                // The same view opens the full network map when tapped.
                                ImageService.Instance.LoadUrl(layoutImageUrl).Into(imageViewUnderground);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // The outer catch only covers the part before the posted action, so errors inside
                // the action are handled by its own inner catch.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    progressBarStatus.Visibility = ViewStates.Gone;
                });

                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Runs on the main thread because it rebuilds views. Only tickets whose validation time
        /// has passed and whose expiry has not yet come are shown. The section is hidden when none
        /// qualify.
        /// </summary>
        protected void CallGetBiglietti()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                mTickets = null;
                // Tickets come from local storage, so this section fills even without a
                // connection.
                var tickets = DataTicketController.GetTickets().ToList();
                if (tickets != null && tickets.Count > 0)
                {
                    ticketsSection.Visibility = ViewStates.Visible;

                    mTickets = new List<Ticket>();

                    tickets.ForEach(x =>
                    {
                        // The timestamps are parsed with the invariant culture, so the stored
                        // format does not depend on the device locale. An unparsable value throws.
                        DateTimeOffset dts = DateTimeOffset.Parse(x.ValidationTimeStamp, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        DateTimeOffset dte = DateTimeOffset.Parse(x.ExpirationTimeStamp, CultureInfo.InvariantCulture, DateTimeStyles.None);

                        // Both comparisons are strict. For example, a ticket validated at 10:00
                        // that expires at 11:30 is listed at 10:45, but not at exactly 10:00 or
                        // exactly 11:30.
                        if (DateTimeOffset.Now > dts && DateTimeOffset.Now < dte)
                        {
                            mTickets.Add(x);
                        }
                    });

                    if (mTickets.Count == 0)
                    {
                        ticketsSection.Visibility = ViewStates.Gone;
                        layoutTicketsRoot.RemoveAllViews();
                        return;
                    }

                    layoutTicketsRoot.RemoveAllViews();

                    foreach (Ticket ticket in mTickets)
                    {
                        var view = (LinearLayout)LayoutInflater.From(RequireActivity()).Inflate(Resource.Layout.home_section_ticket_row, null, false);

                        // Invisible, not gone, so the row keeps the space of the hidden
                        // call-to-action and its layout does not shift.
                        view.FindViewById<LinearLayout>(Resource.Id.layout_cta).Visibility = Android.Views.ViewStates.Invisible;

                        var timestamp = DateTimeOffset.Parse(ticket.ExpirationTimeStamp, CultureInfo.InvariantCulture, DateTimeStyles.None);

                        view.FindViewById<ImageView>(Resource.Id.imageUseTicket).SetImageResource(Resource.Drawable.TicketStampedIcon);
                        view.FindViewById<TextView>(Resource.Id.textViewDescrTicketItem).Text = ticket.Description;
                        // The expiry is shown as time and date in fixed formats, for example 11:30
                        // with a day/month/year date. Only the order of the two values in the text
                        // depends on the localized template.
                        view.FindViewById<TextView>(Resource.Id.textViewValidityTicketItem).Text = string.Format(LocalizedString.TicketValiditaText, timestamp.ToString("HH:mm"), timestamp.ToString("dd/MM/yyyy"));
                        view.FindViewById<View>(Resource.Id.upperLineTicket).Visibility = ViewStates.Visible;
                        view.Click += (sender, e) =>
                        {
                            Intent intentTicket = new Intent(mContext, typeof(DetailsActivity));
                            intentTicket.PutExtra(DetailsActivity.DETAILS_INTENT_FRAGMENT_ID, (int)DetailsPageID.Ticket);
                            // The whole ticket is serialised to JSON so the details page gets it
                            // without another lookup.
                            intentTicket.PutExtra(DetailsActivity.DETAILS_INTENT_DETAILS_TICKET, JsonConvert.SerializeObject(ticket));
                            intentTicket.PutExtra(DetailsActivity.DETAILS_INTENT_DETAILS_TITLE, LocalizedString.Biglietto);
                            RequireActivity().StartActivity(intentTicket);
                        };
                        layoutTicketsRoot.AddView(view);
                    }
                }
                else
                {
                    ticketsSection.Visibility = ViewStates.Gone;
                    layoutTicketsRoot.RemoveAllViews();
                }
            });
        }

        /// <summary>
        /// Checks the banner version at most once per local clock hour. The stored key has the form
        /// "yyyy-MM-dd HH", for example "2024-05-01 09", and any new hour triggers a call.
        /// </summary>
        protected async Task CallGetBanners()
        {
            // Returns before any token is created when offline, so no request is made and the
            // stored hour stays as it is.
            if (SharedUtility.IsConnectionAvailable() == false)
            {
                return;
            }

            UpdateCancellationToken();

            try
            {
                // The stored hour key is compared as a string, so it changes as the local clock
                // moves into a new hour, and the next refresh then asks again.
                if (AppPreferences.UpdateBannersDateTime != DateTime.Now.ToString("yyyy-MM-dd HH"))
                {
                    // The current banner version is sent, and the returned version replaces it
                    // when it is positive.
                    var result_version = await new WsBannersController().GetAsyncUpdateBanners(AppPreferences.UpdateBannersVer, tokenUpdate);
                    if (!tokenUpdate.IsCancellationRequested)
                    {
                        // The hour is recorded only when not cancelled. The version is replaced
                        // only by a positive result, so 0 or less keeps the previous one.
                        AppPreferences.UpdateBannersDateTime = DateTime.Now.ToString("yyyy-MM-dd HH");

                        if (result_version > 0)
                        {
                            AppPreferences.UpdateBannersVer = result_version.ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are tracked with the method name as a prefix. The hour is not recorded,
                // so the next refresh tries again.
                FirebaseAnalyticsManager.TrackError(RequireContext(), "HomeFragment - CallGetBanners" + e.Message);
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Banners come from a JSON file on disk, not from the network call above, so a refresh
        /// shows the file as it was last written.
        /// </summary>
        protected void LoadBannersHome()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {

                // The progress bars are looked up on every load. They are hidden only when an
                // image load finishes.
                progressBarBanner1 = (ProgressBar)banner1Section.FindViewById(Resource.Id.progressBarBanner1);
                progressBarBanner2 = (ProgressBar)banner2Section.FindViewById(Resource.Id.progressBarBanner2);

                Banners banners = null;

                // A missing or unreadable file leaves banners null, and both banner sections are
                // then hidden.
                if (System.IO.File.Exists(Inizializzazione.BannersJsonFilePath))
                {
                    try
                    {
                        banners = JsonConvert.DeserializeObject<Banners>(System.IO.File.ReadAllText(Inizializzazione.BannersJsonFilePath));
                    }
                    catch (Exception e)
                    {
                        FirebaseAnalyticsManager.TrackError(RequireContext(), "HomeFragment - LoadBannersHome" + e.Message);
                    }
                }

                // When the file is read but no home banner qualifies, neither branch changes
                // visibility, so the banner sections keep whatever state the previous load left.
                if (banners != null)
                {
                    isTabletDevice = LORRADEX.CoreShared.Utils.ViewUtility.IsTabletDevice;

                    // Banners are processed in file order. The last qualifying banner for a slot
                    // decides its image and target.
                    foreach (var bannerItem in banners.banners)
                    {
                        if (bannerItem.screen == "home")
                        {
                            // A banner is shown only if it is still before visible_until and has
                            // an image for this device type.
                            if ((DateTimeOffset.Parse(bannerItem.visible_until, CultureInfo.InvariantCulture, DateTimeStyles.None) > DateTime.UtcNow) &&
                                (((bannerItem.img_smartphone != string.Empty) && !isTabletDevice) || ((bannerItem.img_tablet != string.Empty) && isTabletDevice)))
                            {
                                string tempUrlBanner = AppSettings.ServerUrl + (isTabletDevice ? bannerItem.img_tablet : bannerItem.img_smartphone);

                                // Sort 0 goes to the first banner slot and any other sort to the
                                // second. A later match overwrites the image and replaces the
                                // click handler that an earlier one set.
                                if (bannerItem.sort == 0)
                                {
                                    // Finish hides the spinner when the load ends.
                                    ImageService.Instance.LoadUrl(tempUrlBanner).Finish((obj) => { progressBarBanner1.Visibility = ViewStates.Gone; }).Into(imageViewBanner1);

                                    imageViewBanner1.Click -= banner1Click;
                                    banner1Click = (sender, e) =>
                                    {
                                        // A banner without a target shows its image but does
                                        // nothing when tapped.
                                        if (bannerItem.target != null)
                                        {
                                            BannerUrlManager(bannerItem.id, bannerItem.target, bannerItem.webview, bannerItem.targetLabel);
                                        }
                                    };
                                    imageViewBanner1.Click += banner1Click;
                                    banner1Section.Visibility = ViewStates.Visible;
                                }
                                else
                                {
                                    ImageService.Instance.LoadUrl(tempUrlBanner).Finish((obj) => { progressBarBanner2.Visibility = ViewStates.Gone; }).Into(imageViewBanner2);
                                    imageViewBanner2.Click -= banner2Click;
                                    banner2Click = (sender, e) =>
                                    {
                                        if (bannerItem.target != null)
                                        {
                                            BannerUrlManager(bannerItem.id, bannerItem.target, bannerItem.webview, bannerItem.targetLabel);
                                        }
                                    };
                                    imageViewBanner2.Click += banner2Click;
                                    banner2Section.Visibility = ViewStates.Visible;
                                }
                            }
                        }
                    }
                }
                else
                {
                    banner1Section.Visibility = ViewStates.Gone;
                    banner2Section.Visibility = ViewStates.Gone;
                }
            });
        }

        /// <summary>
        /// Returns at once while flagFavStops is true: a load is under way. It is set when a load
        /// starts and cleared when the status call has ended, so the next refresh loads again.
        /// </summary>
        protected async Task CallGetFavStops()
        {
            // The local helpers hop to a worker and then post to the main thread, so they return
            // at once and the views change later.
            async void hideFavStopsContainers() => await Task.Run(() => MainThread.BeginInvokeOnMainThread(() =>
            {
                // Only the stops' rows: the section also holds the favourite POIs, whose loader
                // hides it when there are none.
                this.layoutFavStopsRoot.RemoveAllViews();
                this.progressBarFavPois.Visibility = ViewStates.Gone;
            }));

            async void showFavStopsContainers() => await Task.Run(() => MainThread.BeginInvokeOnMainThread(() =>
            {
                this.favPoisSection.Visibility = ViewStates.Visible;
                this.progressBarFavPois.Visibility = ViewStates.Gone;
            }));

            // A second call while the first is still waiting for the status returns at once. The
            // flag is cleared right after that wait, before the rows are built.
            if (this.flagFavStops)
            {
                return;
            }

            this.flagFavStops = true;

            // Poi ids are sorted, and the backend returns the status of each favourite stop.
            var poiStatus = await new WsMyStopsController().GetMyStopsInfo(DataFavouriteStopsController.GetFavouriteStops().OrderBy(x => x.Poi_id).Select(x => x.Poi_id).ToList());
            this.flagFavStops = false;

            // An empty or null status clears only the stop rows. The section's visibility is left
            // to CallGetFavPois.
            if (poiStatus == null || poiStatus.Count == 0)
            {
                hideFavStopsContainers();
                return;
            }

            List<CustomStatusPoi> stops = new List<CustomStatusPoi>();

            showFavStopsContainers();

            var pois = DataPoiController.GetAllPois();
            // With no local POIs, the method returns after showing the section and leaves the stop
            // rows from the last load in place.
            if (pois == null || pois.Count == 0)
                return;

            foreach (var itemStatus in poiStatus)
            {
                // Status entries whose poi_id is not among the local POIs are skipped. Each
                // matched POI adds a name row followed by its detail or turnstile rows.
                Poi stop = pois.FirstOrDefault(x => x.id == itemStatus.poi_id);

                if (stop == null)
                    continue;

                stops.Add(new CustomStatusPoi() { myTypeRow = TypeRow.PoiName, myStatus = null, myPoi = stop });

                // A POI with a null or empty status list gets only its name row.
                if (itemStatus.status != null && itemStatus.status.Any())
                {
                    // Poi type 10 with entry points shows one turnstile row per entry point taken
                    // from the first status. Other types get one row per status.
                    if (stop.PoiType.id == (int)PoiTypeID.Metro && itemStatus.status.Count > 0 && itemStatus.status[0].CountEntryPoint > 0)
                    {
                        foreach (var entryPoint in itemStatus.status[0].EntryPoints)
                        {
                            stops.Add(new CustomStatusPoi() { myTypeRow = TypeRow.Tornello, myEntryPoint = entryPoint, myPoi = stop });
                        }
                    }
                    else
                    {
                        foreach (var status in itemStatus.status)
                        {
                            stops.Add(new CustomStatusPoi() { myTypeRow = TypeRow.Details, myStatus = status, myPoi = stop });
                        }
                    }
                }
            }

            // The rows list is built off the UI thread and then inflated on it, so the view work
            // stays on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {

                try
                {
                    layoutFavStopsRoot.RemoveAllViews();
                    foreach (CustomStatusPoi stop in stops)
                    {
                        View view = null;
                        switch (stop.myTypeRow)
                        {
                            case TypeRow.PoiName:

                                // The fragment's LayoutInflater is used here, while
                                // CallGetBiglietti inflates through RequireActivity.
                                view = LayoutInflater.Inflate(Resource.Layout.home_favourites_line_poi_cell, null, false);
                                ImageView imagePoiType = view.FindViewById<ImageView>(Resource.Id.imageViewPoiCategory);

                                TextView textViewPoiName = view.FindViewById<TextView>(Resource.Id.textViewPoiCell);

                                imagePoiType.SetImageResource(Resource.Drawable.point);


                                // Looks up the drawable named "icon" plus the poi type. When it is
                                // missing, GetIdentifier returns 0 and the generic point icon is
                                // used.
                                var idResourceDrawableIcon = mContext.ApplicationContext.Resources.GetIdentifier("icon" + stop.myPoi.poi_type, "drawable", RequireActivity().PackageName);

                                if ((idResourceDrawableIcon) != 0)
                                {
                                    imagePoiType.SetImageResource(idResourceDrawableIcon);
                                }
                                else
                                {
                                    imagePoiType.SetImageResource(mContext.ApplicationContext.Resources.GetIdentifier("point", "drawable", RequireActivity().PackageName));
                                }
                                textViewPoiName.Text = stop.myPoi.title;
                                view.Click += (sender, e) =>
                                {
                                    Utility.HideSoftKeyboard(RequireActivity());
                                    // Tapping the name row hides the keyboard first and then asks
                                    // the host to open the around-me view for this POI.
                                    mCallback.ShowAroundMeFragment(stop.myPoi);
                                };
                                break;

                            case TypeRow.Tornello:
                                var entryPoint = stop.myEntryPoint;
                                view = LayoutInflater.Inflate(Resource.Layout.details_poi_info_row, null, false);
                                // The tag holds the layout id, which marks the row as an info row.
                                view.Tag = Resource.Layout.details_poi_info_row;
                                ImageView imageViewPoiItemFS = view.FindViewById<ImageView>(Resource.Id.logo_f_s);
                                TextView textViewStatusItemFS = view.FindViewById<TextView>(Resource.Id.TextView_s);
                                TextView textViewPoiModelItemFS = view.FindViewById<TextView>(Resource.Id.TextView_m);
                                view.FindViewById<LinearLayout>(Resource.Id.stop_time_container).Visibility = ViewStates.Gone;

                                if (string.IsNullOrEmpty(entryPoint.EntryPointDesc)) textViewStatusItemFS.Visibility = ViewStates.Gone;
                                else textViewStatusItemFS.Text = entryPoint.EntryPointDesc;
                                textViewPoiModelItemFS.Text = entryPoint.Text;
                                // The entry point icon comes as SVG markup in a string and is
                                // rendered at 20 by 20 into the row image.
                                ImageService.Instance
                                    .LoadString(entryPoint.Svg)
                                    .WithCustomDataResolver(new SvgDataResolver(20, 20))
                                    .Into(imageViewPoiItemFS);
                                view.Click += (sender, e) =>
                                {
                                    Intent intent_details = new Intent(mContext, typeof(DetailsActivity));
                                    intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_FRAGMENT_ID, stop.myPoi.PoiType.id);
                                    intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_POI, JsonConvert.SerializeObject(stop.myPoi));
                                    intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_DETAILS_TITLE, stop.myPoi.title);
                                    // Started with request code 0. The result is handled outside
                                    // this method.
                                    StartActivityForResult(intent_details, 0);
                                };
                                break;
                            case TypeRow.Details:
                                view = LayoutInflater.Inflate(Resource.Layout.home_favourites_stop_row_cell, null, false);
                                ImageView alarmImage = view.FindViewById<ImageView>(Resource.Id.imageAlarmCell);
                                TextView textViewPoi = view.FindViewById<TextView>(Resource.Id.textViewPoiCell);
                                TextView textViewLine = view.FindViewById<TextView>(Resource.Id.textViewLineCell);
                                // Invisible, not gone, so rows with and without an alarm line up.
                                alarmImage.Visibility = stop.myStatus.Alert.Value == true ? ViewStates.Visible : ViewStates.Invisible;
                                textViewPoi.Text = stop.myStatus.Title;
                                // Line type 7 shows the line description in place of the status
                                // title.
                                if (stop.myStatus.PoiLinea.line_type == (int)Linee.LineType.Radiobus)
                                {
                                    textViewPoi.Text = stop.myStatus.PoiLinea.descr;
                                }
                                // The right-hand text is the real-time value from the status.
                                textViewLine.Text = stop.myStatus.RealTime;
                                view.Click += (sender, e) =>
                                {
                                    Intent intent_details = new Intent(mContext, typeof(DetailsActivity));
                                    // Poi types 11 and 27 open the find-stop page with the line
                                    // status. Other types open the page keyed by their poi type
                                    // id.
                                    if (stop.myPoi.PoiType.id == (int)PoiTypeID.FermateSup || stop.myPoi.PoiType.id == (int)PoiTypeID.Radiobus)
                                    {
                                        intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_FRAGMENT_ID, (int)DetailsPageID.FindStop);
                                        intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_LINE_STATUS, JsonConvert.SerializeObject(stop.myStatus));
                                    }
                                    else
                                    {
                                        intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_FRAGMENT_ID, stop.myPoi.PoiType.id);
                                    }
                                    intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_POI, JsonConvert.SerializeObject(stop.myPoi));
                                    intent_details.PutExtra(DetailsActivity.DETAILS_INTENT_DETAILS_TITLE, stop.myPoi.title);
                                    StartActivityForResult(intent_details, 0);
                                };
                                break;
                        }
                        if (view != null)
                        {
                            layoutFavStopsRoot.AddView(view);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            });
        }

        /// <summary>
        /// Favourite pois are sorted by type, then id. The section is hidden when none are stored
        /// or the backend returns no status.
        /// </summary>
        protected async Task CallGetFavPois()
        {
            // Hiding this section also hides the favourite stops, because their rows live in the
            // same section.
            async void hideFavPoisContainers() => await Task.Run(() => MainThread.BeginInvokeOnMainThread(() =>
            {
                this.favPoisSection.Visibility = ViewStates.Gone;
                this.progressBarFavPois.Visibility = ViewStates.Gone;
                this.layoutFavPoisRoot.RemoveAllViews();
            }));

            async void showFavPoisContainers() => await Task.Run(() => MainThread.BeginInvokeOnMainThread(() =>
            {
                this.favPoisSection.Visibility = ViewStates.Visible;
                this.progressBarFavPois.Visibility = ViewStates.Gone;
            }));

            // The LINQ query is deferred, so the sort runs again each time it is enumerated, once
            // for Any and once for the request below.
            var listFavPois = DataFavouritePoisController.GetFavouritePois().OrderBy(x => x.Poi_type).ThenBy(x => x.Poi_id).Select(x => x.Poi_id);

            if (listFavPois == null || !listFavPois.Any())
            {
                hideFavPoisContainers();
                return;
            }

            // The section is shown before the network call. If the call then returns nothing, it
            // is hidden again.
            showFavPoisContainers();

            // Ids are converted to int for the request. An id that cannot be converted throws out
            // of this async method.
            var poiStatus = await new WsMyStopsController().GetMyStopsInfo(listFavPois.Select(q => Convert.ToInt32(q)));
            var pois = DataPoiController.GetAllPois();

            if (poiStatus == null || poiStatus.Count == 0)
            {
                hideFavPoisContainers();
                return;
            }

            List<CustomStatusPoi> poiStatusList = new List<CustomStatusPoi>();

            foreach (var itemStatus in poiStatus)
            {
                // Status entries for POIs not stored locally are skipped.
                var poi = pois.FirstOrDefault(x => x.id == itemStatus.poi_id);
                if (poi == null)
                    continue;

                poiStatusList.Add(new CustomStatusPoi() { myTypeRow = TypeRow.PoiName, myStatus = null, myPoi = poi });

                if (itemStatus.status != null && itemStatus.status.Count > 0)
                {
                    itemStatus.status.ForEach(x => poiStatusList.Add(new CustomStatusPoi() { myTypeRow = TypeRow.Details, myStatus = x, myPoi = poi }));
                }
            }

            // Posted through the activity rather than MainThread. The rows are rebuilt from
            // scratch every time.
            RequireActivity().RunOnUiThread(() =>
            {

                try
                {

                    layoutFavPoisRoot.RemoveAllViews();

                    foreach (CustomStatusPoi stop in poiStatusList)
                    {
                        View view = null;

                        switch (stop.myTypeRow)
                        {
                            case TypeRow.PoiName:
                                view = LayoutInflater.Inflate(Resource.Layout.home_favourites_line_poi_cell, null, false);
                                ImageView imagePoiType = view.FindViewById<ImageView>(Resource.Id.imageViewPoiCategory);

                                TextView textViewPoiName = view.FindViewById<TextView>(Resource.Id.textViewPoiCell);

                                imagePoiType.SetImageResource(Resource.Drawable.point);

                                // get id resource by name
                                var idResourceDrawableIcon = mContext.ApplicationContext.Resources.GetIdentifier("icon" + stop.myPoi.PoiType.id, "drawable", RequireActivity().PackageName);

                                if ((idResourceDrawableIcon) != 0)
                                {
                                    imagePoiType.SetImageResource(idResourceDrawableIcon);
                                }
                                else
                                {
                                    imagePoiType.SetImageResource(mContext.ApplicationContext.Resources.GetIdentifier("point", "drawable", RequireActivity().PackageName));
                                }
                                textViewPoiName.Text = stop.myPoi.title;
                                view.Click += (sender, e) =>
                                {
                                    Utility.HideSoftKeyboard(RequireActivity());
                                    mCallback.ShowAroundMeFragment(stop.myPoi);
                                };
                                break;
                            case TypeRow.Details:

                                view = LayoutInflater.Inflate(Resource.Layout.home_favourites_poi_row_cell, null, false);
                                ImageView alarmImage = view.FindViewById<ImageView>(Resource.Id.imageAlarmLine);
                                TextView textView_nomepoi = view.FindViewById<TextView>(Resource.Id.textViewPoiCell);
                                TextView textView_oraPoi = view.FindViewById<TextView>(Resource.Id.textViewLineCell);
                                // Invisible keeps the row layout aligned when there is no alarm.
                                alarmImage.Visibility = (stop.myStatus.Alert.Value == true) ? ViewStates.Visible : ViewStates.Invisible;
                                // Poi type 27 shows the line description and other types show the
                                // status title.
                                textView_nomepoi.Text = stop.myPoi.PoiType.id == (int)PoiTypeID.Radiobus ? stop.myStatus.PoiLinea.descr : stop.myStatus.Title;
                                textView_oraPoi.Text = stop.myStatus.RealTime;

                                view.Click += (sender, e) =>
                                {
                                    // The POI is read again by id on tap. The host is told only if
                                    // it still exists locally.
                                    Poi poi = DataPoiController.GetPoiById(((CustomStatusPoi)stop).myPoi.id);
                                    if (poi != null)
                                    {
                                        mCallback.OnPoiSelected(poi.id);
                                    }
                                };
                                break;

                        }
                        if (view != null)
                        {
                            layoutFavPoisRoot.AddView(view);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            });
        }

        /// <summary>
        /// Rebuilds the news list on the main thread. The list is kept when the backend returns
        /// nothing, and the result is dropped if the refresh was cancelled. Always returns 0.
        /// </summary>
        protected async Task<int> LoadNewsHome()
        {
            UpdateCancellationToken();
            try
            {

                // The list field is replaced even when the refresh was cancelled. Only the view
                // update is skipped.
                myListNews = await new WsNewsController().GetAsyncNewsHome(tokenUpdate);

                if (!tokenUpdate.IsCancellationRequested)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            if ((myListNews != null) && (myListNews.Count > 0))
                            {
                                layoutNewsRoot.RemoveAllViews();

                                foreach (NewsHome news in myListNews)
                                {

                                    // After cancellation the loop keeps going but adds no rows, so
                                    // the container can stay empty after the earlier
                                    // RemoveAllViews.
                                    if (tokenUpdate.IsCancellationRequested)
                                        continue;

                                    string title = news.title;
                                    string hour = null;

                                    // The publish time is converted to local time before it is
                                    // compared with today.
                                    DateTime timestamp = Convert.ToDateTime(news.tsDatePublish).ToLocalTime();

                                    // Today's items show their time, older ones their day and
                                    // month. The format adds a trailing ": ", for example "09:05:
                                    // " or "03/11: ".
                                    if (DateTime.Today == timestamp.Date)
                                    {
                                        hour = string.Format("{0:00}:{1:00}: {2}", timestamp.Hour, timestamp.Minute, "");
                                    }
                                    else
                                    {
                                        hour = string.Format("{0:00}/{1:00}: {2}", timestamp.Day, timestamp.Month, "");
                                    }


                                    View view = LayoutInflater.Inflate(Resource.Layout.home_section_news_row, null, false);
                                    ImageView image_1 = (ImageView)view.FindViewById(Resource.Id.news_image);
                                    TextView text_1 = (TextView)view.FindViewById(Resource.Id.textNews_home);


                                    // The source decides the icon and which detail loader a tap
                                    // opens. Any source other than Twitter or Infotraffico is
                                    // treated as house news.
                                    if (news.source == "Twitter")
                                    {
                                        if (news.preferred == true)
                                        {
                                            image_1.SetImageResource(Resource.Drawable.icon_twitter_lorradex_click);
                                        }
                                        else
                                        {
                                            image_1.SetImageResource(Resource.Drawable.icon_twitter_lorradex_unclick);
                                        }
                                        // For Twitter items the time prefix goes before the title.
                                        // Other sources show the title alone.
                                        title = hour + " " + title;
                                        SpannableStringBuilder ssb = new SpannableStringBuilder(title);
                                        // Only the time prefix is bold. The span ends at
                                        // hour.Length, which is the length of the prefix before
                                        // the added space.
                                        ssb.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, hour.Length, SpanTypes.ExclusiveExclusive);
                                        text_1.Text = "";
                                        // Text is cleared first and the spanned string appended,
                                        // so the bold span is kept.
                                        text_1.Append(ssb);

                                        view.Click += (sender, e) =>
                                        {
                                            LoadNewsTwitterDettagli(news.id);
                                        };
                                    }
                                    else if (news.source == "Infotraffico")
                                    {
                                        if (news.preferred == true)
                                            image_1.SetImageResource(Resource.Drawable.icon_traffic_info_lorradex_click);
                                        else
                                            image_1.SetImageResource(Resource.Drawable.icon_traffic_info_lorradex_unclick);

                                        text_1.Text = title;

                                        view.Click += (sender, e) =>
                                        {
                                            LoadNewsInfoTrafficoDettagli(news.id);
                                        };
                                    }
                                    else
                                    {
                                        text_1.Text = title;
                                        if (news.preferred == true)
                                            image_1.SetImageResource(Resource.Drawable.icon_lorradex_news_lorradex_click);
                                        else
                                            image_1.SetImageResource(Resource.Drawable.icon_lorradex_news_lorradex_unclick);

                                        view.Click += (sender, e) =>
                                        {
                                            LoadNewsLorradexInformaDettagli(news.id);
                                        };
                                    }
                                    layoutNewsRoot.AddView(view);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors while building rows are tracked. Rows added before the
                            // failure stay on screen.
                            FirebaseAnalyticsManager.TrackError(RequireContext(), "HomeFragement - LoadNewsHomeMain" + e.Message);
                        }
                    });
                }
                else
                {
                    // A cancelled refresh returns here without touching the views.
                    return 0;
                }
            }
            catch (Exception e)
            {
                if (Context != null)
                {
                    FirebaseAnalyticsManager.TrackError(Context, "HomeFragement - LoadNewsHome" + e.Message);
                }
            }

            return 0;
        }

        /// <summary>
        /// The string passed with NewsDetails tells the detail page the source: 2 for Twitter, 0
        /// for Infotraffico, 1 for house news.
        /// </summary>
        protected async void LoadNewsTwitterDettagli(string id)
        {
            UpdateCancellationToken();
            try
            {

                // Fetches the item detail with the shared token. A refresh cancelled during the
                // fetch does not open the details page.
                var item = await new WsNewsController().GetAsyncNewsTwitterDett(id, tokenUpdate);

                if (!tokenUpdate.IsCancellationRequested)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // The details page opens only when the host is MainActivity. The Twitter
                        // item's title is passed as the text.
                        if (item != null && RequireActivity() != null && Activity is MainActivity)
                        {
                            ((MainActivity)RequireActivity()).SetFragmentToShow(FragmentID.NewsDetails, 2.ToString(), item.title);
                        }
                    });
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                if (Context != null)
                {
                    FirebaseAnalyticsManager.TrackError(Context, "TabsFragment - LoadNewsTwitter" + e.Message);
                }
            }
        }

        protected async void LoadNewsInfoTrafficoDettagli(string id)
        {
            UpdateCancellationToken();
            try
            {

                // Same flow as the Twitter detail, but the item's descr is passed instead of a
                // title.
                var item = await new WsNewsController().GetAsyncNewsInfoTrafficDett(id, tokenUpdate);

                if (!tokenUpdate.IsCancellationRequested)
                {

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (item != null && Activity != null && Activity is MainActivity)
                        {
                            ((MainActivity)Activity).SetFragmentToShow(FragmentID.NewsDetails, 0.ToString(), item.descr);
                        }
                    });
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                if (Context != null)
                {
                    FirebaseAnalyticsManager.TrackError(Context, "TabsFragment - LoadNewsInfoTrafficoDettagli" + e.Message);
                }
            }
        }

        protected async void LoadNewsLorradexInformaDettagli(string id)
        {
            UpdateCancellationToken();
            try
            {

                // Same flow again, with the house news detail call and descr as the text.
                var item = await new WsNewsController().GetAsyncNewsLorradexInformaDett(id, tokenUpdate);

                if (!tokenUpdate.IsCancellationRequested)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (item != null && Activity != null && Activity is MainActivity)
                        {
                            ((MainActivity)Activity).SetFragmentToShow(FragmentID.NewsDetails, 1.ToString(), item.descr);
                        }
                    });
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                if (Context != null)
                {
                    FirebaseAnalyticsManager.TrackError(Context, "TabsFragment - LoadNewsLorradexInformaDettagli" + e.Message);
                }
            }
        }

        /// <summary>
        /// async void, so callers such as banner taps cannot await it. Exceptions are caught and
        /// written to the console.
        /// </summary>
        protected async void BannerUrlManager(int idBanner, string url, bool webview, string title)
        {
            try
            {
                // When offline, a tap on a banner does nothing.
                if (SharedUtility.IsConnectionAvailable())
                {
                    UpdateCancellationToken();

                    // The helper returns the intent to start, or null when there is nothing to
                    // open. The result is used only if the shared token was not cancelled during
                    // the call.
                    var intentResult = await Utility.BannerUrlManagerAsync(Activity, idBanner, url, webview, title, tokenUpdate);
                    if (!tokenUpdate.IsCancellationRequested)
                    {
                        if (intentResult != null)
                        {
                            StartActivity(intentResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
