/*
 * Shows the details of one computed journey next to an embedded map. The journey and the search
 * request arrive as JSON strings in the fragment arguments and are deserialized in OnCreate.
 * OnViewCreated then fills a header, up to five transport-mean badges, the walk, time and price
 * fields and a list of action rows. On phones the content sits in a sliding-up panel whose
 * anchored and collapsed states switch the map's view mode; on tablets a plain linear layout is
 * used. A GoogleMapPoiFragment is placed in the map container with this fragment as its ready
 * listener, so OnMapViewReady later wires a second header that lives inside the map's own view.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Cheesebaron.SlidingUpPanel;
using Newtonsoft.Json;
using System;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Fragment = AndroidX.Fragment.App.Fragment;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using LORRADEX.BL.Entity;
using LorbeVo.Adapters;
using Android.App;
using Android.Content;
using AndroidX.Core.Content;
using Google.Android.Material.BottomSheet;
using Android.Graphics;
using Action = LORRADEX.CoreShared.Action;
using Android.Util;

namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    /// <summary>
    /// Implements IRunnable so the phone layout can pass the fragment itself to Post, and
    /// implements its own nested listener interface so it can register as the map fragment's ready
    /// listener.
    /// </summary>
    public class ShowGoogleMapFragment : Fragment, Java.Lang.IRunnable, ShowGoogleMapFragment.IMapViewReadyListener
    {
        /// <summary>
        /// Callback that receives the map fragment's view once that view exists; see OnMapViewReady
        /// for what is done with it.
        /// </summary>
        public interface IMapViewReadyListener
        {
            void OnMapViewReady(View view);
        }

        /// <summary>
        /// Stores both objects as JSON strings in the arguments bundle under the JOURNEY and
        /// REQUEST keys, which OnCreate reads back; keeping them in arguments lets Android rebuild
        /// the fragment with the same data.
        /// </summary>
        public static ShowGoogleMapFragment NewInstance(Journey journey, RequestPercorso req)
        {
            Log.Info("ShowGoogleMapFragment", "NewInstance");

            ShowGoogleMapFragment fragment = new ShowGoogleMapFragment();

            Bundle b = new Bundle();
            b.PutString(JOURNEY, JsonConvert.SerializeObject(journey));
            b.PutString(REQUEST, JsonConvert.SerializeObject(req));
            fragment.Arguments = b;


            return fragment;
        }

        public ListView listViewRoutes;
        /// <summary>
        /// Filled only by OnCreate from the arguments; OnViewCreated and the click handlers
        /// dereference it and m_searchRequest without null checks, so both must be supplied through
        /// NewInstance.
        /// </summary>
        public Journey m_journey = null;
        public RequestPercorso m_searchRequest = null;
        /// <summary>
        /// Set only on phones; it stays null on tablets, which is why Run checks it before use.
        /// </summary>
        public SlidingUpPanelLayout slidingLayout = null;
        /// <summary>
        /// Decides between the phone panel layout and the tablet layout, and whether any panel
        /// calls are made; it is read again in OnViewCreated.
        /// </summary>
        bool isTabletDevice = false;
        LinearLayout tabletLayout = null;

        /// <summary>
        /// Created in OnViewCreated; the panel handlers check it for null because they may fire
        /// before it exists.
        /// </summary>
        GoogleMapPoiFragment m_mapFragment = null;

        /// <summary>
        /// Direct cast of the hosting activity, so hosting this fragment in any other activity type
        /// throws InvalidCastException in OnCreate.
        /// </summary>
        ShowResultPathActivity m_context = null;
        /// <summary>
        /// Bundle keys shared by NewInstance, which writes the arguments, and OnCreate, which reads
        /// them.
        /// </summary>
        public  const String JOURNEY = "journey";
        public    const String REQUEST = "request";


        /// <summary>
        /// Kept as a field so the favourites click handler in OnMapViewReady can refresh its
        /// adapter.
        /// </summary>
        ListView listActions = null;

        /// <summary>
        /// These header views are looked up inside the map fragment's view in OnMapViewReady, not
        /// inside this fragment's own layout.
        /// </summary>
        TextView textViewDa = null;
        TextView textViewPathFrom = null;
        TextView textViewFromDate = null;
        TextView textViewA = null;
        TextView textViewPathTo = null;
        TextView textViewToDate = null;
        ImageView imageViewTripSwitch = null;
        ImageView imageViewArrowSlide = null;
        ImageView imageViewFavoritesTrip = null;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Each argument is read only when its key is present and the string is non-empty;
            // otherwise the matching field keeps its null value.
            if (Arguments != null)
            {
                if (Arguments.ContainsKey(JOURNEY))
                {
                    string jsonJourney = Arguments.GetString(JOURNEY);
                    if (!string.IsNullOrEmpty(jsonJourney))
                    {
                        m_journey = JsonConvert.DeserializeObject<Journey>(jsonJourney);
                    }
                }
                if (Arguments.ContainsKey(REQUEST))
                {
                    string jsonRequest = Arguments.GetString(REQUEST);
                    if (!string.IsNullOrEmpty(jsonRequest))
                    {
                        m_searchRequest = JsonConvert.DeserializeObject<RequestPercorso>(jsonRequest);
                    }
                }
            }
            m_context = (ShowResultPathActivity)Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Both branches inflate with a null parent and return the root; the fragment manager
            // attaches the returned view to the container.
            base.OnCreateView(inflater, container, savedInstanceState);
            isTabletDevice = ViewUtility.IsTabletDevice;
            if (isTabletDevice)
            {
                tabletLayout = (LinearLayout)inflater.Inflate(Resource.Layout.showgooglemap_tablet_fragment, null);
                return tabletLayout;
            }
            else
            {
                slidingLayout = (SlidingUpPanelLayout)inflater.Inflate(Resource.Layout.showgooglemap_fragment, null);
                // Queues Run on the panel's message queue, so the panel is expanded to the anchor
                // point only after the view has been attached and laid out.
                slidingLayout.Post(this);
                return slidingLayout;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Recomputed here so the branches below match the layout that OnCreateView inflated.
            isTabletDevice = ViewUtility.IsTabletDevice;

            if (!isTabletDevice)
            {
                slidingLayout.ShadowDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.above_shadow);
                slidingLayout.CoveredFadeColor = Android.Graphics.Color.Transparent;

                imageViewArrowSlide = slidingLayout.FindViewById<ImageView>(Resource.Id.imageViewArrowSlide);
                // The same Utility.AnchorPoint value is passed to ExpandPane in Run, so the
                // initial expansion stops exactly at the anchored state.
                slidingLayout.AnchorPoint = Utility.AnchorPoint();
                // OnDestroy removes the anchored and collapsed handlers from the panel before
                // disposing it.
                slidingLayout.PanelAnchored += PanelAnchored;
                slidingLayout.PanelExpanded += PanelExpanded;
                slidingLayout.PanelCollapsed += PanelCollapsed;
            }

            // The map fragment gets its own JSON copy of the journey and the Journey map type, so
            // it can draw the route independently of this fragment's fields.
            m_mapFragment = GoogleMapPoiFragment.NewInstance
                (
                    GoogleMapPoiFragment.MapTypes.Journey,
                    JsonConvert.SerializeObject(m_journey)
                );

            // Registering before the commit lets the map fragment call OnMapViewReady as soon as
            // its view is ready.
            m_mapFragment.setMapViewReadyListener(this);

            // The tag must match the one IsMapFragmentReady looks up; the transaction goes through
            // the activity's fragment manager, and because Commit is asynchronous the map is not
            // usable immediately after this call.
            Activity.SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.googleMapFragmentContainer, m_mapFragment, "GoogleMapPoiFragment")
                        .Commit();
            // Both layouts expose the same view ids, so everything below works through one root
            // chosen by device type.
            ViewGroup mainView;
            if (!isTabletDevice)
                mainView = slidingLayout; //phone
            else
                mainView = tabletLayout; //tablet

            mainView.FindViewById<TextView>(Resource.Id.textViewDa).Text = LocalizedString.Da;
            mainView.FindViewById<TextView>(Resource.Id.textViewA).Text = LocalizedString.A;

            // This panel header shows the places upper-cased, while the header inside the map view
            // set in OnMapViewReady shows them as typed.
            mainView.FindViewById<TextView>(Resource.Id.textViewPathFrom).Text
                = m_searchRequest.startDescr.ToUpper();
            mainView.FindViewById<TextView>(Resource.Id.textViewPathTo).Text
                = m_searchRequest.endDescr.ToUpper();
            mainView.FindViewById<TextView>(Resource.Id.textViewFromDate).Text
                = m_searchRequest.GetOnlyDateTimeFormatted();
            mainView.FindViewById<TextView>(Resource.Id.textViewToDate).Text
                = m_searchRequest.GetTimeFormatted();

            // The index maps each transport mean to one of five fixed badge slots. For example,
            // three means fill slots 1 to 3, slots 4 and 5 keep the visibility set in the layout,
            // and a sixth or later mean falls into the default branch and is not shown.
            int i = 0;
            foreach (var tm in m_journey.TransportMean)
            {
                switch (i)
                {
                    case 0:
                        ImageView imageView1 = mainView.FindViewById<ImageView>(Resource.Id.imageViewIcon1);
                        imageView1.Visibility = ViewStates.Visible;

                        // Only "metro", "tram" and "train" get their own icons; any other type,
                        // including null, gets the bus icon.
                        switch (tm.Type)
                        {
                            case "metro":
                                imageView1.SetImageResource(Resource.Drawable.icon_subway);
                                break;
                            case "tram":
                                imageView1.SetImageResource(Resource.Drawable.icon_tram_small);
                                break;
                            case "train":
                                imageView1.SetImageResource(Resource.Drawable.icon_train_small);
                                break;
                            default:
                                imageView1.SetImageResource(Resource.Drawable.icon_bus);
                                break;
                        }

                        TextView textViewIcon1 = mainView.FindViewById<TextView>(Resource.Id.textViewIcon1);
                        textViewIcon1.Visibility = ViewStates.Visible;
                        // The badge text is the line name of this transport mean.
                        textViewIcon1.Text = tm.Line;
                        break;
                    // Slots two to five repeat the slot-one logic on their own image and text
                    // views.
                    case 1:
                        ImageView imageView2 = mainView.FindViewById<ImageView>(Resource.Id.imageViewIcon2);
                        imageView2.Visibility = ViewStates.Visible;

                        switch (tm.Type)
                        {
                            case "metro":
                                imageView2.SetImageResource(Resource.Drawable.icon_subway);
                                break;
                            case "tram":
                                imageView2.SetImageResource(Resource.Drawable.icon_tram_small);
                                break;
                            case "train":
                                imageView2.SetImageResource(Resource.Drawable.icon_train_small);
                                break;
                            default:
                                imageView2.SetImageResource(Resource.Drawable.icon_bus);
                                break;
                        }

                        TextView textViewIcon2 = mainView.FindViewById<TextView>(Resource.Id.textViewIcon2);
                        textViewIcon2.Visibility = ViewStates.Visible;
                        textViewIcon2.Text = tm.Line;
                        break;

                    case 2:
                        ImageView imageView3 = mainView.FindViewById<ImageView>(Resource.Id.imageViewIcon3);
                        imageView3.Visibility = ViewStates.Visible;
                        switch (tm.Type)
                        {
                            case "metro":
                                imageView3.SetImageResource(Resource.Drawable.icon_subway);
                                break;
                            case "tram":
                                imageView3.SetImageResource(Resource.Drawable.icon_tram_small);
                                break;
                            case "train":
                                imageView3.SetImageResource(Resource.Drawable.icon_train_small);
                                break;
                            default:
                                imageView3.SetImageResource(Resource.Drawable.icon_bus);
                                break;
                        }

                        TextView textViewIcon3 = mainView.FindViewById<TextView>(Resource.Id.textViewIcon3);
                        textViewIcon3.Visibility = ViewStates.Visible;
                        textViewIcon3.Text = tm.Line;
                        break;
                    case 3:
                        ImageView imageView4 = mainView.FindViewById<ImageView>(Resource.Id.imageViewIcon4);
                        imageView4.Visibility = ViewStates.Visible;
                        switch (tm.Type)
                        {
                            case "metro":
                                imageView4.SetImageResource(Resource.Drawable.icon_subway);
                                break;
                            case "tram":
                                imageView4.SetImageResource(Resource.Drawable.icon_tram_small);
                                break;
                            case "train":
                                imageView4.SetImageResource(Resource.Drawable.icon_train_small);
                                break;
                            default:
                                imageView4.SetImageResource(Resource.Drawable.icon_bus);
                                break;
                        }

                        TextView textViewIcon4 = mainView.FindViewById<TextView>(Resource.Id.textViewIcon4);
                        textViewIcon4.Visibility = ViewStates.Visible;
                        textViewIcon4.Text = tm.Line;
                        break;
                    case 4:
                        ImageView imageView5 = mainView.FindViewById<ImageView>(Resource.Id.imageViewIcon5);
                        imageView5.Visibility = ViewStates.Visible;
                        switch (tm.Type)
                        {
                            case "metro":
                                imageView5.SetImageResource(Resource.Drawable.icon_subway);
                                break;
                            case "tram":
                                imageView5.SetImageResource(Resource.Drawable.icon_tram_small);
                                break;
                            case "train":
                                imageView5.SetImageResource(Resource.Drawable.icon_train_small);
                                break;
                            default:
                                imageView5.SetImageResource(Resource.Drawable.icon_bus);
                                break;
                        }

                        TextView textViewIcon5 = mainView.FindViewById<TextView>(Resource.Id.textViewIcon5);
                        textViewIcon5.Visibility = ViewStates.Visible;
                        textViewIcon5.Text = tm.Line;
                        break;
                    default:
                        break;
                }
                // The index advances for every transport mean, including those past the fifth
                // slot, so only the first five are ever shown.
                i++;
            }

            // The walk value is shown as the raw string held by the journey, with no conversion or
            // unit added here.
            mainView.FindViewById<TextView>(Resource.Id.textViewWalkTime).Text = m_journey.TotalWalkMeters;
            mainView.FindViewById<TextView>(Resource.Id.textViewTotalTime).Text = m_journey.Time;

            var priceCost = mainView.FindViewById<TextView>(Resource.Id.textViewPrice);
            // TicketInfo must be non-null. A missing price hides both the text and the price icon;
            // Invisible keeps their space in the layout.
            if (string.IsNullOrEmpty(m_journey.TicketInfo.Price))
            {
                priceCost.Visibility = ViewStates.Invisible;
                mainView.FindViewById<ImageView>(Resource.Id.imageViewPrice).Visibility = ViewStates.Invisible;
            }
            else
            {
                priceCost.Text = m_journey.TicketInfo.Price;
            }

            listActions = mainView.FindViewById<ListView>(Resource.Id.listViewCommands);
            listActions.SetBackgroundColor(new Color(ContextCompat.GetColor(m_context, Resource.Color.dividers)));
            // The adapter must list rows in the same order as m_journey.Actions, because
            // OnListItemClick indexes that list with the clicked row's position.
            listActions.Adapter = new ListActionsAdapter(Activity, m_journey, m_searchRequest);
            listActions.ItemClick += OnListItemClick;
        }


        /// <summary>
        /// Collapsing the panel switches the map to its open view, but only once the map fragment
        /// exists and a connection is available.
        /// </summary>
        public void PanelCollapsed(object s, SlidingUpPanelEventArgs e)
        {
            if (m_mapFragment != null  && SharedUtility.IsConnectionAvailable())
            {
                m_mapFragment.ChangeMapView(GoogleMapPoiFragment.MapViewType.Open);
            }
        }

        /// <summary>
        /// The anchored state, which is also where Run opens the panel, puts the map in its middle
        /// view.
        /// </summary>
        public void PanelAnchored(object s, SlidingUpPanelEventArgs e)
        {
            if (m_mapFragment != null)
            {
                m_mapFragment.ChangeMapView(GoogleMapPoiFragment.MapViewType.Middle);
            }
        }

        public void PanelExpanded(object s, SlidingUpPanelEventArgs e) { }

        public override void OnStart()
        {
            base.OnStart();
            // Records a screen view under a fixed screen name each time the fragment starts.
            FirebaseAnalyticsManager.TrackView(Activity, "dettaglio_percorso");
        }

        /// <summary>
        /// Runs through the Post call made in OnCreateView; on tablets slidingLayout is null and
        /// nothing happens.
        /// </summary>
        public void Run()
        {
            if (slidingLayout != null)
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    slidingLayout.ExpandPane(Utility.AnchorPoint());
                });
            }
        }

        /// <summary>
        /// Async void handler. It ignores every tap, including the ones that only open web pages,
        /// until the map fragment is visible and has a view. Marker actions centre the map at zoom
        /// 16, and the other types open pages or close the activity.
        /// </summary>
        public async void OnListItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (IsMapFragmentReady() == false) return;

            // The list position indexes the journey's actions directly, which relies on the
            // adapter order described above.
            Action action = m_journey.Actions[args.Position];
            switch (action.Type)
            {
                // "start" and "end" are the detail ids the map fragment uses for the trip
                // endpoints; stop-related actions use the action's own DetailID.
                case "START":
                    OpenMarkerBalloonOnMap("start", 16);
                    break;

                case "GO_TO_STOP":
                case "TAKE_MEAN":
                case "GET_OFF_AT":
                    // A stop action without a DetailID has no marker to open, so the tap does
                    // nothing.
                    if (!string.IsNullOrEmpty(action.DetailID))
                    {
                        OpenMarkerBalloonOnMap(action.DetailID, 16);
                    }
                    break;
                case "END":
                    OpenMarkerBalloonOnMap("end", 16);
                    break;
                case "BUY_TICKET":
                    // CanBuy is nullable; both null and false stop the purchase path without any
                    // message.
                    if (m_journey.TicketInfo.CanBuy.HasValue != true) break;
                    if (m_journey.TicketInfo.CanBuy.Value != true) break;

                    // When no user is logged in, the tickets section is stored in a static on
                    // MainActivity, the result is set to Canceled with an intent for MainActivity,
                    // and the host activity closes.
                    if (AppPreferences.IsUserLogged == false)
                    {
                        var loginIntent = new Intent(Activity, typeof(MainActivity));
                        MainActivity.lastSelectedSection = FragmentID.Tickets;
                        Activity.SetResult(Result.Canceled, loginIntent);
                        m_context.Finish();
                    }
                    else
                    {
                        // Starting from an empty string means that a failed request leaves the
                        // length at 0, and the web page is then skipped.
                        string urlToPay = string.Empty;
                        try
                        {
                            urlToPay = await new WsTicketingController().GetShoppingCartUrlAsync();

                        }
                        catch (UnauthorizedAccessException)
                        {
                            // An unauthorized reply only marks the session as expired; no page is
                            // opened.
                            AppPreferences.SessionExpired = true;
                        }
                        catch (Exception e)
                        {
                            FirebaseAnalyticsManager.TrackError(Activity, "ShowGoogleMapFragment - GetShoppingCartKey" + e.Message);
                        }
                        // The cart URL gets two extra query parameters, a fixed "customtab" value
                        // and the journey's tariff id, before it opens in the in-app web view
                        // flagged as a ticket purchase.
                        if (urlToPay.Length > 0)
                        {
                            urlToPay = urlToPay.AddQueryParameter("customtab", "Android");
                            urlToPay = urlToPay.AddQueryParameter("TariffId", m_journey.TicketInfo.TariffaID.ToString());
                            var buyTicketIntent = new Intent(Activity, typeof(WebViewActivity));
                            buyTicketIntent.PutExtra("TITLE_Data", LocalizedString.AcquistaBiglietto);
                            buyTicketIntent.PutExtra("URL_Data", urlToPay);
                            buyTicketIntent.PutExtra("INAPP_WALLET_BUY_TICKET", true);
                            this.StartActivity(buyTicketIntent);
                        }
                    }
                    break;
                case "INFO_RADIOBUS":
                    FirebaseAnalyticsManager.TrackEvent(Activity,"info_radiobus","info", "");
                    // Only the language code "it" selects the Italian help page; every other
                    // language gets the English one.
                    string radiobusInfoUrl = (AppPreferences.LanguageApp == "it")
                        ? SharedUtility.Instance().RadiobusHelpIT
                        : SharedUtility.Instance().RadiobusHelpEN;

                    Intent radiobusInfoIntent = new Intent(this.Context,typeof(WebViewActivity));
                    radiobusInfoIntent.PutExtra("TITLE_Data", LocalizedString.Info);
                    radiobusInfoIntent.PutExtra("URL_Data", radiobusInfoUrl);
                    this.StartActivity(radiobusInfoIntent);
                    break;
                case "INFO_TARIFF":
                    Intent tariffInfoIntent = new Intent(this.Context, typeof(WebViewActivity));
                    tariffInfoIntent.PutExtra("TITLE_Data", LocalizedString.Tariffe);
                    // For a tariff action the page address comes from the action's Detail field.
                    tariffInfoIntent.PutExtra("URL_Data", action.Detail);
                    this.StartActivity(tariffInfoIntent);
                    break;
                case "BOOK_RADIOBUS":
                    if (AppPreferences.IsUserLogged == false)
                    {
                        var loginIntent = new Intent(Activity, typeof(MainActivity));
                        // LineID holds JSON of a Linee (ShowResultPathFragment). If it fails to
                        // parse, the error is only logged and the screen still closes.
                        MainActivity.lastSelectedSection = FragmentID.Radiobus;
                        Activity.SetResult(Result.Canceled, loginIntent);
                        try
                        {
                            PercorsoRadiobusActivity.linea = DataLineeController.GetLineaById(JsonConvert.DeserializeObject<Linee>(action.LineID).id);
                        }
                        catch (Exception e1)
                        {
                            Console.WriteLine(e1.Message);
                        }
                        m_context.Finish();
                    }
                    else
                    {
                        // The logged-in path passes the raw LineID JSON to the booking screen,
                        // which parses it itself.
                        FirebaseAnalyticsManager.TrackEvent(Activity,"prenotazione_radiobus_da_calcolo", action.LineID, "");
                        var intentBookRadiobus = new Intent(Activity, typeof(PercorsoRadiobusActivity));
                        intentBookRadiobus.PutExtra("SELECTED_LINE", action.LineID);
                        // A negative request code means Android delivers no result back for this
                        // launch.
                        StartActivityForResult(intentBookRadiobus, -1);
                    }
                    break;
                // These action types have no tap behaviour.
                case "WALK":
                    break;
                case "ADD_PREF":
                    break;
                case "RETURN":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The action parameter carries a marker detail id. On phones the panel collapses first,
        /// which also raises PanelCollapsed and so switches the map to its open view when a
        /// connection is available.
        /// </summary>
        private void OpenMarkerBalloonOnMap(string action, int zoomLevel)
        {
            if (IsMapFragmentReady())
            {
                if (isTabletDevice == false)
                {
                    slidingLayout.CollapsePane();
                }
                m_mapFragment.OpenMarkerBalloonAndCenterMapFromIdDetailPoi(action, zoomLevel);
            }
        }

        /// <summary>
        /// Async void handler that fetches a line's polyline for the given parameters and draws it
        /// as a temporary overlay. Fetch errors are tracked and leave the string empty, so nothing
        /// is drawn.
        /// </summary>
        public async void OnPolylineClicked(WsLineeParameter param)
        {
            string lineAsString = string.Empty;
            try
            {

                lineAsString = await new WsLineeController().GetAsyncLineaPolyLineByIdLineAndStopIdAsString(param);
            }
            catch (Exception e)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "ShowGoogleMapFragment - GetAsyncLineaPolyLineByIdLineAndStopIdAsString" + e.Message);
            }

            if (string.IsNullOrEmpty(lineAsString) == false)
            {
                try
                {
                    LineaPolyline line = JsonConvert.DeserializeObject<LineaPolyline>(lineAsString);
                    // The await may finish after the fragment has left its activity, so drawing
                    // requires both an attached activity and a ready map.
                    if (IsMapFragmentReady() == true && Activity != null)
                    {
                        m_mapFragment.DrawTempPolyline(line);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
        /// <summary>
        /// Only phones have the panel; its handlers are removed before the panel's native peer is
        /// disposed.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (isTabletDevice == false)
            {
                slidingLayout.PanelAnchored -= PanelAnchored;
                slidingLayout.PanelCollapsed -= PanelCollapsed;
                slidingLayout.Dispose();
            }
        }

        /// <summary>
        /// True only when the fragment is attached and the map fragment, found by the tag used in
        /// OnViewCreated, is visible and has a view. Every map call in this class is guarded by it.
        /// </summary>
        private bool IsMapFragmentReady()
        {
            if (Activity != null)
            {
                Fragment fragment;
                fragment = Activity.SupportFragmentManager.FindFragmentByTag("GoogleMapPoiFragment");
                if (fragment != null && fragment.IsVisible == true && fragment.View != null)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Called by the map fragment with its own view. It fills the search header found in that
        /// view from the request, sets the favourite icon from recente.indPreferito and attaches
        /// the swap and favourite click handlers. It relies on m_searchRequest and its recente
        /// being non-null.
        /// </summary>
        public void OnMapViewReady(View view)
        {
            LinearLayout linearSearchFields = view.FindViewById<LinearLayout>(Resource.Id.linearSearchFields);

            imageViewFavoritesTrip = linearSearchFields.FindViewById<ImageView>(Resource.Id.imageViewFavoritesTrip);
            if (m_searchRequest.recente.indPreferito == true)
            {
                imageViewFavoritesTrip.SetImageResource(Resource.Drawable.route_favourite_photo);
            }
            else
            {
                imageViewFavoritesTrip.SetImageResource(Resource.Drawable.start_favourite_photo);
            }

            textViewDa = linearSearchFields.FindViewById<TextView>(Resource.Id.textViewDa);
            textViewPathFrom = linearSearchFields.FindViewById<TextView>(Resource.Id.textViewPathFrom);
            textViewFromDate = linearSearchFields.FindViewById<TextView>(Resource.Id.textViewFromDate);
            textViewA = linearSearchFields.FindViewById<TextView>(Resource.Id.textViewA);
            textViewPathTo = linearSearchFields.FindViewById<TextView>(Resource.Id.textViewPathTo);
            textViewToDate = linearSearchFields.FindViewById<TextView>(Resource.Id.textViewToDate);
            imageViewTripSwitch = linearSearchFields.FindViewById<ImageView>(Resource.Id.imageViewTripSwitch);

            textViewDa.Text = LocalizedString.Da;
            textViewA.Text = LocalizedString.A;

            textViewPathFrom.Text = m_searchRequest.startDescr;
            textViewPathTo.Text = m_searchRequest.endDescr;
            textViewFromDate.Text = m_searchRequest.GetOnlyDateTimeFormatted();
            textViewToDate.Text = m_searchRequest.GetTimeFormatted();

            // Reverses the request in place, returns it as JSON under "REQ" with an Ok result and
            // closes the activity, so the caller receives the swapped origin and destination.
            imageViewTripSwitch.Click += (sender, args) =>
            {
                var intent = new Intent(Activity,typeof(MainActivity));
                m_searchRequest.Inverti();
                intent.PutExtra("REQ", JsonConvert.SerializeObject(m_searchRequest));
                Activity.SetResult(Android.App.Result.Ok,intent);
                Activity.Finish();
            };

            // Toggles the saved trip's favourite flag in the database and shows a toast with the
            // outcome. Removing counts as success only when the update returns 1.
            imageViewFavoritesTrip.Click += (sender, args) =>
            {
                if (m_searchRequest.recente.indPreferito == true)
                {
                    m_searchRequest.recente.indPreferito = false;
                    if (DataRecentiPercorsoController.UpdateRecentiPercorso(m_searchRequest.recente) == 1)
                    {
                        ViewUtility.ShowToast(LocalizedString.PreferitRemoved, ToastLength.Short);
                    }
                    else
                    {
                        ViewUtility.ShowToast(LocalizedString.PreferitNotRemoved, ToastLength.Short);
                    }
                }
                else
                {
                    // Adding inserts a new row when the id is 0 and keeps the id returned by the
                    // insert; otherwise it updates the existing row. For example, a new trip whose
                    // insert returns 42 ends with id 42 and the added toast, while an insert
                    // returning 0 reverts the flag and shows the not-updated toast.
                    m_searchRequest.recente.indPreferito = true;
                    int upd = 0;
                    if (m_searchRequest.recente.id == 0)
                    {
                        m_searchRequest.recente.id = DataRecentiPercorsoController.InsertRecentiPercorso(m_searchRequest.recente);
                    }
                    else
                    {
                        upd = DataRecentiPercorsoController.UpdateRecentiPercorso(m_searchRequest.recente);
                    }

                    if (m_searchRequest.recente.id != 0 || upd != 0)
                    {
                        ViewUtility.ShowToast(LocalizedString.PreferitAdded, ToastLength.Short);
                    }
                    else
                    {
                        m_searchRequest.recente.indPreferito = false;
                        ViewUtility.ShowToast(LocalizedString.PrefertitiNotUpdate, ToastLength.Short);
                    }
                }

                // The icon is set from the final flag, so a failed add shows the not-favourite
                // image again.
                if (m_searchRequest.recente.indPreferito == true)
                {
                    imageViewFavoritesTrip.SetImageResource(Resource.Drawable.route_favourite_photo);
                }
                else
                {
                    imageViewFavoritesTrip.SetImageResource(Resource.Drawable.start_favourite_photo);
                }

                ((ListActionsAdapter)listActions.Adapter).NotifyDataSetChanged();
            };
        }
    }
}
