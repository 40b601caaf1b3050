/*
 * Shows points of interest around the current map view, with a row of POI-type toggle buttons and
 * a list of POI statuses that sits in a sliding panel on phones and in a side layout on tablets.
 * When the map reports a camera change, a toggle is pressed or the fragment resumes,
 * LoadLocalPoiAsync reads the map's bounds and zoom once and then loads, in order, local POIs,
 * custom POIs fetched from provider URLs, and layers, handing each set to the hosted map fragment
 * to draw. The type-id arrays filled by ReloadPoisList decide what all three loads fetch.
 * mapBsaved caches the enlarged area last fetched from providers, so small pans reuse those
 * results. LoadTable asks a web controller for the status of each visible POI and flattens POIs,
 * statuses, entry points and custom POIs into typed rows for the list adapter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.Core.Content;
using AndroidX.Fragment.App;

using Cheesebaron.SlidingUpPanel;
using Google.Android.Material.AppBar;
using Newtonsoft.Json;
using FFImageLoading;
using Xamarin.Essentials;

using FFImageLoading;

using Newtonsoft.Json;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using FFImageLoading;
namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    /// <summary>
    /// visualizza POI intorno a me
    /// </summary>
    public class AroundMeFragment : Fragment, AroundMeFragment.MapViewIsReadyListener
    {
        /// <summary>
        /// Bundle key under which NewInstance stores a JSON-serialized Poi; OnCreate reads it back
        /// as the place to center the map on.
        /// </summary>
        public const string POI = "findPlace";
        /// <summary>
        /// Upper limit for each drawn set: LoadPoi and LoadCustomPoi clear a set larger than this
        /// and show a toast instead, so 201 matches draw nothing while 200 are all drawn.
        /// </summary>
        private const int MAXPOI = 200;

        private LorbeVo.Adapters.AroundMeAdapter aroundMeAdapter;
        /// <summary>
        /// Three token pairs: token/tokenSource guard list building and are cancelled by
        /// CancelTasks, tokenPoi/tokenPoiSource guard the map loads and are cancelled by
        /// CancelPoiTasks, and tokenMapCamera is the token handed to LoadLocalPoiAsync, which
        /// checks it only on entry.
        /// </summary>
        private CancellationToken token;
        private CancellationToken tokenPoi;
        private CancellationToken tokenMapCamera;
        private CancellationTokenSource tokenSource;
        private CancellationTokenSource tokenPoiSource;
        private CancellationTokenSource tokenMapCameraSource;

        private GoogleMapFragment m_mapFragment;

        private ImageButton buttonPoiMore;
        private ImageButton[] poiButtons;
        private ImageView mapCenterPercorso;
        private ImageView mapCenterPreferiti;

        /// <summary>
        /// Type id to provider URL for every enabled, non-layer type that has a url_provider;
        /// ReloadPoisList rebuilds it, and while it is empty no custom POIs are fetched or listed.
        /// </summary>
        private Dictionary<int, string> providerPoiArray = new Dictionary<int, string>();

        /// <summary>
        /// Area last fetched from the providers, kept at three times the view's height and width;
        /// setting Northeast.Latitude to 0 makes CheckIfOutOfBox report true for any view whose
        /// north edge is above latitude 0, which forces the next provider fetch.
        /// </summary>
        private LatLngBounds mapBsaved;
        private LinearLayout tabletLayout;

        /// <summary>
        /// poiTypesAll holds every POI type read from local storage; poiTypesOnMenu holds the first
        /// poisOnVisibleWidget of them, one per toggle button, in the same order.
        /// </summary>
        private List<PoiType> poiTypesAll;
        private List<PoiType> poiTypesOnMenu;
        /// <summary>
        /// One row list that LoadTable clears and refills on every call and returns to its caller
        /// as the same instance.
        /// </summary>
        private List<LorbeVo.Adapters.CustomStatusPoi> m_listPoiItems = new List<LorbeVo.Adapters.CustomStatusPoi>();
        /// <summary>
        /// POIs inside the current view for the enabled local types; drawn as markers and used to
        /// build the list.
        /// </summary>
        private List<Poi> visiblePois = new List<Poi>();
        /// <summary>
        /// Result of the last local match plus the find-place POI; LoadPoiList returns this
        /// instance, so after LoadPoi runs, visiblePois and filteredPois are the same list and
        /// clearing either one empties both.
        /// </summary>
        private List<Poi> filteredPois = new List<Poi>();
        private ListView listViewAroundMe;
        /// <summary>
        /// Serialized place from the arguments or AddPoiOnMap, passed on to the map fragment;
        /// findPlacePoi is its deserialized form, which LoadPoiList appends to the matched POIs.
        /// </summary>
        private string findPlacePoiSerialized = string.Empty;
        private Poi findPlacePoi;

        private RelativeLayout layoutSlide;
        private SlidingUpPanelLayout slidingLayout;
        private TextView mapCenterTextView;
        private Toast message;

        /// <summary>
        /// Custom POIs currently drawn and layers currently drawn; LoadCustomPoi and LoadLayers
        /// replace these lists rather than filling them in place.
        /// </summary>
        public List<CustomPoi> visibleCustomPois = new List<CustomPoi>();
        public List<Layers> visibleLayers = new List<Layers>();

        private bool isTabletDevice;
        /// <summary>
        /// Map-center coordinates captured when the route or favourite control is tapped.
        /// </summary>
        double m_detectedLatitude, m_detectedLongitude;

        /// <summary>
        /// Number of toggle buttons (11 on tablets, 5 on phones); the button right after the last
        /// toggle opens preferences.
        /// </summary>
        private int poisOnVisibleWidget;
        /// <summary>
        /// Ids of enabled local types that are neither layers nor provider-backed, and ids of
        /// enabled layer types; both are set by ReloadPoisList.
        /// </summary>
        private int[] myPoiTypeArray;
        private int[] myLayersTypeArray;

        /// <summary>
        /// Interface for interact with the container activity.
        /// </summary>
        private IAroundMeFragment mCallback;

        /// <summary>
        /// OnAttach
        /// </summary>
        /// <param name="context"></param>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            try
            {
                // The host activity must implement IAroundMeFragment; a failed cast is logged and
                // rethrown with a message naming the context, so attaching to any other activity
                // fails at once.
                mCallback = (IAroundMeFragment)context;
            }
            catch (InvalidCastException e)
            {
                System.Console.WriteLine(e.Message);
                throw new InvalidCastException($"{context} must implement IAroundMeFragment");
            }
        }

        ///  <summary>
        ///  NewInstance
        ///  </summary>
        ///  <param name="param"></param>
        ///  <returns></returns>
        public static AroundMeFragment NewInstance(string param)
        {
            Log.Info("AroundMeFragment", "NewInstance_param: " + param);
            // param is a JSON-serialized Poi or an empty string; OnCreate treats empty as no place
            // to center on.
            var AroundMeFragment = new AroundMeFragment();
            Bundle args = new Bundle();
            args.PutString(POI, param);
            AroundMeFragment.Arguments = args;
            return AroundMeFragment;
        }

        ///  <summary>
        ///  OnCreate(Bundle savedInstanceState)
        ///  </summary>
        ///  <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Log.Info("AroundMeFragment", "OnCreate");

            if (this.Arguments != null)
            {
                if (this.Arguments.ContainsKey(POI))
                {
                    findPlacePoiSerialized = this.Arguments.GetString(POI);
                    // A missing key, or an empty value, leaves findPlacePoi null, and the map then
                    // opens without a chosen place.
                    findPlacePoi = !string.IsNullOrEmpty(findPlacePoiSerialized) ? JsonConvert.DeserializeObject<Poi>(findPlacePoiSerialized) : null;
                }
            }
            // Create your fragment here
            aroundMeAdapter = new LorbeVo.Adapters.AroundMeAdapter(Activity);
            HasOptionsMenu = true;
            var user = LocationManager.UserLocation;
            // A zero-area box at the user's position, so the first view that extends past that
            // point is out of box and triggers the first provider fetch.
            mapBsaved = new LatLngBounds(new LatLng(user.Latitude, user.Longitude), new LatLng(user.Latitude, user.Longitude));
            // Kept in message so PanelCollapsed and the loaders can cancel it; several paths later
            // replace it with the toast returned by ViewUtility.ShowToast.
            message = Toast.MakeText(Activity, LocalizedString.AggiornamentoInCorso, ToastLength.Long);
        }

        public  override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                Log.Info("AroundMeFragment", "OnCreateView");
                base.OnCreateView(inflater, container, savedInstanceState);

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            // Only one of tabletLayout and slidingLayout is inflated; which one is chosen by
            // isTabletDevice.
            isTabletDevice = ViewUtility.IsTabletDevice;

            if (isTabletDevice)
            {
                // For tablets
                tabletLayout = (LinearLayout)inflater.Inflate(Resource.Layout.XfragmentAroundMeTablet, null);
            }
            else
            {
                slidingLayout = (SlidingUpPanelLayout)inflater.Inflate(Resource.Layout.XfragmentAroundMe, null);
            }

            // The map fragment is created only when a connection is available and no visible map
            // fragment is found; OnViewCreated runs the same check again.
            if (SharedUtility.IsConnectionAvailable())
            {
                if (!MapFragmentExist())
                {
                    InitMapCenterOnPoi(findPlacePoiSerialized);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }

            return isTabletDevice ? (View)tabletLayout : slidingLayout;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            isTabletDevice = ViewUtility.IsTabletDevice;

            // Sizes poiButtons before anything indexes it; ReloadPoisList then fills the type
            // arrays.
            poisOnVisibleWidget = isTabletDevice ? 11 : 5;
            poiButtons = new ImageButton[poisOnVisibleWidget];
            ReloadPoisList();

            if (isTabletDevice)
            {
                for (var i = 0; i < poisOnVisibleWidget; i++)
                {
                    // Buttons are found by resource name "imageButton" plus a 1-based index, so on
                    // phones imageButton1 to imageButton5 are toggles and imageButton6 is the more
                    // button.
                    poiButtons[i] = tabletLayout.FindViewById<ImageButton>(Activity.ApplicationContext.Resources.GetIdentifier("imageButton" + (i + 1), "id", Activity.PackageName));
                    // Toggles the type whose id LoadPoiButtonOnMap stored in the button's Tag,
                    // drops the drawn custom POIs and forces a provider refetch, then reloads the
                    // map with a fresh token.
                    poiButtons[i].Click += async delegate (object sender, EventArgs arg)
                    {
                        ButtonTopTouchUpInside((ImageButton)sender, (int)((ImageButton)sender).Tag, true, true);
                        visibleCustomPois.Clear();
                        mapBsaved.Northeast.Latitude = 0;
                        tokenMapCameraSource = new CancellationTokenSource();
                        tokenMapCamera = tokenMapCameraSource.Token;
                        await LoadLocalPoiAsync(tokenMapCamera);
                    };
                }

                // Same name pattern with index poisOnVisibleWidget + 1, the button after the last
                // toggle.
                buttonPoiMore = tabletLayout.FindViewById<ImageButton>(Activity.ApplicationContext.Resources.GetIdentifier("imageButton" + (poisOnVisibleWidget + 1), "id", Activity.PackageName));
                listViewAroundMe = tabletLayout.FindViewById<ListView>(Resource.Id.listViewAroundMe);
                // On tablets the list is built right away; on phones it is built only when the
                // panel is expanded.
                UpdatePoiListStatus(visiblePois);
            }
            else
            {
                slidingLayout.ShadowDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.above_shadow);
                slidingLayout.CoveredFadeColor = Color.Transparent;

                for (var i = 0; i < poisOnVisibleWidget; i++)
                {
                    poiButtons[i] = slidingLayout.FindViewById<ImageButton>(Activity.ApplicationContext.Resources.GetIdentifier("imageButton" + (i + 1), "id", Activity.PackageName));
                    poiButtons[i].Click += async delegate (object sender, EventArgs arg)
                    {
                        ButtonTopTouchUpInside((ImageButton)sender, (int)((ImageButton)sender).Tag, true, true);
                        visibleCustomPois.Clear();
                        mapBsaved.Northeast.Latitude = 0;
                        tokenMapCameraSource = new CancellationTokenSource();
                        tokenMapCamera = tokenMapCameraSource.Token;
                        await LoadLocalPoiAsync(tokenMapCamera);
                    };
                }

                buttonPoiMore = slidingLayout.FindViewById<ImageButton>(Activity.ApplicationContext.Resources.GetIdentifier("imageButton" + (poisOnVisibleWidget + 1), "id", Activity.PackageName));
                layoutSlide = (RelativeLayout)slidingLayout.FindViewById(Resource.Id.layoutSlide);

                slidingLayout.DragView = layoutSlide;
                // Expanding the panel builds the list and collapsing it empties the adapter, so a
                // phone keeps no list rows while the panel is closed.
                slidingLayout.PanelExpanded += PanelExpanded;
                slidingLayout.PanelCollapsed += PanelCollapsed;
                listViewAroundMe = view.FindViewById<ListView>(Resource.Id.listViewAroundMe);

            }
            // Shared by both layouts: adapter, preferences shortcut and row clicks are wired the
            // same way.
            listViewAroundMe.Adapter = aroundMeAdapter;
            buttonPoiMore.Click += (s, arg) =>
            {
                ((MainActivity)Activity).SetFragmentToShow(FragmentID.Preference);
            };

            listViewAroundMe.ItemClick += OnListItemClick;

            if (SharedUtility.IsConnectionAvailable())
            {
                if (!MapFragmentExist())
                {
                    InitMapCenterOnPoi(findPlacePoiSerialized);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(Activity, "intorno_a_me");
        }

        public override async void OnResume()
        {
            base.OnResume();
            // Type settings may have changed in the preference screen, so the arrays are rebuilt
            // before any load.
            ReloadPoisList();
            tokenMapCameraSource = new CancellationTokenSource();
            tokenMapCamera = tokenMapCameraSource.Token;
            // The buttons are set up before the load.
            // Also stores each button's Tag, which the click handlers cast back to int.
            LoadPoiButtonOnMap();
            await LoadLocalPoiAsync(tokenMapCamera);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            Activity.InvalidateOptionsMenu();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Adds the search item; selecting it opens the find-place fragment.
            inflater.Inflate(Resource.Menu.search_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_search)
            {
                ((MainActivity)Activity).SetFragmentToShow(FragmentID.FindPlaceFromAroundMe);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnDestroyView()
        {
            // Stops a running list build before the views it would fill are released.
            CancelTasks();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Cancels both list and map loads, then drops the row and menu lists; slidingLayout is
            // non-null only on phones.
            CancelTasks();
            CancelPoiTasks();

            if (m_listPoiItems != null)
            {
                m_listPoiItems.Clear();
                m_listPoiItems = null;
            }
            if (poiTypesOnMenu != null)
            {
                poiTypesOnMenu.Clear();
                poiTypesOnMenu = null;
            }

            if(slidingLayout != null)
                slidingLayout.Dispose();
        }

        private void InitMapCenterOnPoi(string poiSerialized)
        {
            // OnlyMap mode with the serialized place, which may be empty; registering this
            // fragment as listener makes the map fragment call onViewIsReady once its view exists.
            m_mapFragment = GoogleMapFragment.NewInstance(GoogleMapFragment.MapTypes.OnlyMap, poiSerialized);
            m_mapFragment.setViewReadyListener(this);
            // The tag "GoogleMapFragment" is what MapFragmentExist looks up;
            // CommitAllowingStateLoss lets the transaction commit even after the activity has
            // saved its state.
            Activity.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameMapAroundMe, m_mapFragment, "GoogleMapFragment").CommitAllowingStateLoss();
        }

        public void PanelExpanded(Object s, SlidingUpPanelEventArgs e)
        {
            FirebaseAnalyticsManager.TrackEvent(Activity, "cassetto", "expand", "");
            // The toast stays up while the list is built; UpdatePoiListStatus cancels it when the
            // rows arrive.
            message.Show();
            message.Duration = ToastLength.Long;
            UpdatePoiListStatus(visiblePois);
        }

        public void PanelCollapsed(Object s, SlidingUpPanelEventArgs e)
        {
            FirebaseAnalyticsManager.TrackEvent(Activity, "cassetto", "collapse", "");
            message.Cancel();
            // Empties the adapter so the next expand rebuilds the list from current data.
            aroundMeAdapter.ClearData();
        }

        private void CancelTasks()
        {
            if (tokenSource != null)
            {
                // Setting the source to null after cancelling makes a second call a no-op until a
                // new build starts.
                tokenSource.Cancel();
            }

            tokenSource = null;
        }

        private void CancelPoiTasks()
        {
            if (tokenPoiSource != null)
            {
                tokenPoiSource.Cancel();
            }

            tokenPoiSource = null;
        }

        public void AddPoiOnMap(string poiSerialized)
        {
            // Called by the host with a place picked elsewhere: the map fragment is replaced by a
            // new one centered on it, and LoadPoiList appends it to the matched POIs.
            findPlacePoi = !string.IsNullOrEmpty(poiSerialized) ? JsonConvert.DeserializeObject<Poi>(poiSerialized) : null;
            InitMapCenterOnPoi(poiSerialized);
        }

        private bool MapFragmentExist()
        {
            // True only when the tagged fragment exists, is visible and already has a view; every
            // loader skips drawing otherwise.
            Fragment mMapFragment = Activity.SupportFragmentManager.FindFragmentByTag("GoogleMapFragment");
            return (mMapFragment != null && mMapFragment.IsVisible && mMapFragment.View != null);
        }

        public async void OnMapCameraChange(LatLngBounds bbox)
        {
            Log.Info("AroundMeFragment", "OnMapCameraChange");
            // Runs only while the map is shown and has a center; the POI load further down then
            // reads the bounds from the map fragment itself.
            if (MapFragmentExist() && m_mapFragment.MapCenter != null)
            {
                try
                {
                    // The continuation runs on the UI synchronization context because it writes to
                    // the address label and the favourite icon.
                    await LocationManager.GetReverseLocationAsync(m_mapFragment.MapCenter.Latitude, m_mapFragment.MapCenter.Longitude).ContinueWith((prev) =>
                    {
                        Log.Info("AroundMeFragment", "GetReverseLocationAsync completed");
                        if (prev.IsCompleted)
                        {
                            if (mapCenterTextView != null)
                            {
                                mapCenterTextView.Text = prev.Result;
                                // The star turns light blue when the reverse-geocoded text exactly
                                // equals the Descr of any saved favourite, and plain blue
                                // otherwise.
                                var favsList = DataFavouriteAddressesController.GetFavouriteAddresses().ToList();

                                var found = false;
                                if (favsList != null)
                                {
                                    foreach (var f in favsList)
                                    {
                                        if (f.Descr.Equals(prev.Result))
                                        {
                                            found = true;
                                        }
                                    }
                                }
                                if (found)
                                {
                                    if (mapCenterPreferiti != null)
                                        mapCenterPreferiti.SetImageResource(Resource.Drawable.core_star_blue_light);
                                }
                                else
                                {
                                    if (mapCenterPreferiti != null)
                                        mapCenterPreferiti.SetImageResource(Resource.Drawable.core_star_blue);
                                }
                            }
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    // Starts a new load for the moved view with a fresh token; any exception from
                    // geocoding or loading is only logged.
                    tokenMapCameraSource = new CancellationTokenSource();
                    tokenMapCamera = tokenMapCameraSource.Token;
                    await LoadLocalPoiAsync(tokenMapCamera);
                }
				catch (Exception e)
				{
                    System.Console.WriteLine(e.Message);
                }
                
            }
        }

        private async void AroundMeFragment_PoiLoadCompleted(object sender, EventArgs args)
        {
            // args must be a PoiStatusEventArgs, otherwise the cast throws before any previous
            // build is cancelled.
            var myPoiFilter = (PoiStatusEventArgs)args;
            CancelTasks();

            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
            // generate a process separate from UI process
            try
            {
                // LoadTable runs on a pool thread with the new token, after the previous build has
                // been cancelled.
                await Task.Run(async () =>
                {
                    return await LoadTable(myPoiFilter.listPoisFilter, token);
                }, token);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            
        }

        private void UpdatePoiListStatus(List<Poi> visiblesPois)
        {
            // Each call cancels the build before it, so only the latest set of POIs is meant to
            // reach the adapter.
            CancelTasks();

            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
            // generate a process separate from UI process
            Task.Run(async () =>
            {
                return await LoadTable(visiblesPois, token);
            }, token).ContinueWith((prev) =>
            {
                // This continuation is scheduled on the synchronization context that is current
                // when UpdatePoiListStatus is called, and it replaces every adapter item with the
                // rows LoadTable returned.
                if (prev.IsCompleted)
                {
                    // Set UI
                    message.Cancel();
                    aroundMeAdapter.ReplaceAllItems(prev.Result);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void LoadPoiButtonOnMap()
        {
            try
            {
                // If reading types fails, the error is tracked and poiTypesAll keeps its previous
                // value, which is null on the first call, so no button is set up.
                poiTypesAll = DataPoiTypeController.GetPoiTypes().ToList();
            }
            catch (Exception err)
            {
                LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - LoadPoiButtonOnMap" + err.Message);
            }
            if ((poiTypesAll != null) && poiTypesAll.Count > 0)
            {
                // Buttons take the first poisOnVisibleWidget types in storage order, for example
                // the first five on a phone.
                poiTypesOnMenu = poiTypesAll.Take(poisOnVisibleWidget).ToList();
                int i = 0;
                if ((poiTypesOnMenu != null) && poiTypesOnMenu.Count > 0)
                {
                    foreach (PoiType p in poiTypesOnMenu)
                    {
                        if (i < poisOnVisibleWidget)
                        {
                            // The Tag holds the type id that the click handlers cast back to int;
                            // calling ButtonTopTouchUpInside without inverting or tracking only
                            // saves the type and sets its icon.
                            poiButtons[i].Tag = p.id;
                            ButtonTopTouchUpInside(poiButtons[i], p.id, false, false);
                        }
                        i++;
                    }
                }
            }
        }

        private void ButtonTopTouchUpInside(ImageButton buttonOnTop, int numId, Boolean toBeInverted, Boolean track)
        {
            // SingleOrDefault throws when two types share the id, and a missing id leaves the
            // button unchanged.
            PoiType p = poiTypesAll.Where(t => t.id == numId).SingleOrDefault();
            if (p != null)
            {
                // The flag is flipped in memory before saving, so if the save throws the in-memory
                // type stays flipped while the icon keeps its old state.
                if (toBeInverted)
                    p.IndVisualizzaSuMappa = !p.IndVisualizzaSuMappa;

                int i=0;
                try
                {
                    if (track)
                    {
                        FirebaseAnalyticsManager.TrackEvent(Activity, "preferenze_poi", p.id.ToString(), p.IndVisualizzaSuMappa?"on":"off");
                    }
                    // The save result decides the icon update below; ReloadPoisList then rebuilds
                    // the type arrays so the next load uses the new setting.
                    i = DataPoiTypeController.InsertOrReplacePoiType(p);
                    ReloadPoisList();
                }
                catch (Exception err)
                {
                    LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - ChoosePoiType" + err.Message);
                }
                // The icon changes only when the save reported 1 and the fragment is still
                // attached.
                if ((i == 1) && (Activity != null))
                {
                    if (p.IndVisualizzaSuMappa)
                    {
                        // Icon names are built from the type id, so type 3 uses retticon3 when
                        // shown and gretticon3 when hidden.
                        buttonOnTop.SetImageResource(Activity.ApplicationContext.Resources.GetIdentifier("retticon" + p.id.ToString(), "drawable", Activity.PackageName));
                    }
                    else
                    {
                        buttonOnTop.SetImageResource(Activity.ApplicationContext.Resources.GetIdentifier("gretticon" + p.id.ToString(), "drawable", Activity.PackageName));
                    }
                }
            }
        }

        private async Task<int> LoadLocalPoiAsync(CancellationToken cancellationToken)
        {
            // A token already cancelled makes this throw OperationCanceledException to the
            // awaiting caller.
            if (cancellationToken.IsCancellationRequested)
            {
                // Another thread has cancelled my task.
                cancellationToken.ThrowIfCancellationRequested();
                return 0;
            }

            Log.Info("AroundMeFragment", "LoadLocalPoiAsync start");

            // The full load needs both a visible map and a connection; a visible map with no
            // connection takes the else-if branch below.
            if (MapFragmentExist() && SharedUtility.IsConnectionAvailable())
            {
                // Cancelling the previous map load first means only one set of loaders works with
                // tokenPoi at a time.
                CancelPoiTasks();

                tokenPoiSource = new CancellationTokenSource();
                tokenPoi = tokenPoiSource.Token;
                // generate a process separate from UI process
                try
                {
                    // Bounds and zoom are read once so POIs, custom POIs and layers all use the
                    // same view even if the camera moves during the load.
                    var mapB = m_mapFragment.MapBbox;
                    var mapZ = m_mapFragment.MapZoom;
                    if (message != null)
                        message.Cancel();
                    // The three loads run one after another, each awaited before the next starts.
                    await LoadPoi(mapB, tokenPoi, false);
                    await LoadCustomPoi(mapB, tokenPoi, false);
                    await LoadLayers(mapB, mapZ, tokenPoi, false);
                    // Tablets rebuild the always-visible list after loading; phones wait until the
                    // panel is expanded.
                    if(isTabletDevice)
                        UpdatePoiListStatus(visiblePois);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                    // Any load error forces the next call to refetch from the providers.
                    mapBsaved.Northeast.Latitude = 0;
                }


            }
            else if (MapFragmentExist())
            {
                // Shows the MapTooManyPoi toast, empties all three drawn sets and forces a
                // provider refetch.
                message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long);
                visiblePois.Clear();
                visibleCustomPois.Clear();
                visibleLayers.Clear();
                mapBsaved.Northeast.Latitude = 0;
            }
            return 0;
        }

        private async Task<int> LoadPoi(LatLngBounds mapB, CancellationToken cancellationToken, bool reset = false)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                // Another thread has cancelled my task.
                cancellationToken.ThrowIfCancellationRequested();
                return 0;
            }

            // When reset is true, visiblePois keeps its previous content; otherwise it is replaced
            // by the local match for mapB.
            if (MapFragmentExist())
            {
                await Task.Run(() =>
                {
                    // generate a process separate from UI process
                    if (!reset)
                        visiblePois = LoadPoiList(mapB, cancellationToken);

                    // An oversized set is emptied, the toast is posted to the main thread, and the
                    // empty set is still drawn by the continuation.
                    if (visiblePois.Count > MAXPOI)
                    {
                        visiblePois.Clear();
                        MainThread.BeginInvokeOnMainThread(() => { message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long); });
                    }
                    

                    if(isTabletDevice)
                        UpdatePoiListStatus(visiblePois);

                }, cancellationToken).ContinueWith((prev) =>
                {
                    // Runs after the background step finishes and passes the current visiblePois
                    // to the map fragment.
                    m_mapFragment.DrawMarkers(visiblePois);
                });
            }
            return 0;
        }

        private async Task<int> LoadCustomPoi(LatLngBounds mapB, CancellationToken cancellationToken, bool reset = false)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                // Another thread has cancelled my task.
                cancellationToken.ThrowIfCancellationRequested();
            }
            Boolean updateAllCustomPois = false;
            //se i pois dalla mappa non sono stati ancora scaricati ...
            if (CheckIfOutOfBox(mapB) && providerPoiArray.Count > 0)
            {
                // Example: a view spanning latitude 45.0 to 45.2 and longitude 9.0 to 9.3 gives
                // diffLat 0.2 and diffLon 0.3, so the saved box becomes 44.8 to 45.4 by 8.7 to
                // 9.6, and pans that stay inside it need no new fetch.
                double diffLat = mapB.Northeast.Latitude - mapB.Southwest.Latitude;
                double diffLon = mapB.Northeast.Longitude - mapB.Southwest.Longitude;

                mapBsaved.Northeast.Latitude = mapB.Northeast.Latitude + diffLat;
                mapBsaved.Southwest.Longitude = mapB.Southwest.Longitude - diffLon;
                mapBsaved.Southwest.Latitude = mapB.Southwest.Latitude - diffLat;
                mapBsaved.Northeast.Longitude = mapB.Northeast.Longitude + diffLon;
                updateAllCustomPois = true;
            }

            //esegue la query per trovare i dati
            List<CustomPoi> cvisiblesCustomPois = new List<CustomPoi>();


            // Otherwise the previously fetched custom POIs are reused unchanged; with no provider
            // type on, none are kept and the saved area is cleared, so the next type turned on loads again.
            if (updateAllCustomPois && providerPoiArray.Count > 0)
                 cvisiblesCustomPois = await Task.Run(() =>
                 {
                     // generate a process separate from UI process
                     return LoadCustomPoiList(mapBsaved, cancellationToken);
                 });
            else if (providerPoiArray.Count > 0)
                cvisiblesCustomPois = visibleCustomPois;
            else
                mapBsaved.Northeast.Latitude = 0;

            // From here visibleCustomPois holds the fresh, reused or empty set chosen above.
            visibleCustomPois = cvisiblesCustomPois;

            if (MapFragmentExist())
            {
                await Task.Run(() =>
                {
                    // reset replaces the set with a new empty list before the size check and
                    // drawing.
                    if (reset)
                        visibleCustomPois = new List<CustomPoi>();

                    // An oversized provider result is dropped and the saved box is invalidated, so
                    // the next camera change asks the providers again.
                    if (visibleCustomPois.Count > MAXPOI)
                    {
                        visibleCustomPois.Clear();
                        MainThread.BeginInvokeOnMainThread(() => { message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long); });
                        mapBsaved.Northeast.Latitude = 0;
                    }

                }).ContinueWith((prev) =>
                {
                    m_mapFragment.DrawCustomPoiMarkers(visibleCustomPois);
                });
            }
            return 0;
        }

        private async Task<int> LoadLayers(LatLngBounds mapB, double mapZ, CancellationToken cancellationToken, bool reset = false)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                // Another thread has cancelled my task.
                cancellationToken.ThrowIfCancellationRequested();
            }

            //esegue la query per trovare i dati
            var cvisibleLayers = new List<Layers>();
            // The layer query runs on the calling thread, including the 50 ms pause in
            // LoadListLayers; with no enabled layer types, or with reset, the set is empty.
            if (myLayersTypeArray.Any() && !reset)
                cvisibleLayers = LoadListLayers(mapB, cancellationToken);
            else
                cvisibleLayers = new List<Layers>();

            visibleLayers = cvisibleLayers;

            if (MapFragmentExist())
            {
                await Task.Run(() =>
                {
                    // Below zoom 14 with any layer type enabled, layers are cleared and the toast
                    // is shown, so zoom 13.5 draws no layers while zoom 14 draws them.
                    if (mapZ < 14 && myLayersTypeArray.Any())
                    {
                        visibleLayers.Clear();
                        MainThread.BeginInvokeOnMainThread(() => { message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long); });
                    }

                }).ContinueWith((prev) =>
                {
                    // Draws whatever visibleLayers holds after the zoom check, which may be an
                    // empty list.
                    m_mapFragment.DrawLayers(visibleLayers);
                });
            }
            return 0;
        }

        private List<Poi> LoadPoiList(LatLngBounds mapBbox, CancellationToken cancellationToken)
        {
            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Another thread has cancelled my task.
                    cancellationToken.ThrowIfCancellationRequested();
                }


                if (myPoiTypeArray != null)
                {
                    // The viewport array is ordered south, north, west, east and goes straight to
                    // the local POI query with the enabled type ids.
                    double[] myMapBbox = GetViewportCoordinatesRange(mapBbox);

                    filteredPois.Clear();
                    // Clearing first also empties visiblePois when the two share one instance; the
                    // query result then replaces filteredPois.
                    filteredPois = DataPoiController.MatchPois(myMapBbox, myPoiTypeArray).ToList();

                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Another thread has cancelled my task.
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }

                // The chosen place is added when the list's Contains check does not find it, so it
                // is drawn even outside the view or when its type is off.
                if (findPlacePoi != null && filteredPois != null)
                {
                    if (!filteredPois.Contains(findPlacePoi))
                        filteredPois.Add(findPlacePoi);
                }
            }
            catch (OperationCanceledException e)
            {
                // Cancellation and other errors are absorbed here, and the current filteredPois is
                // returned either way.
                System.Console.WriteLine(e.Message);
                // We were cancelled
            }
            catch (Exception err)
            {
                LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - LoadPoiList" + err.Message);
            }

            return filteredPois;
        }

         private async Task<List<CustomPoi>> LoadCustomPoiList(LatLngBounds mapB,CancellationToken cancellationToken)
        {
            Log.Info("AroundMeFragment", "LoadCustomPoiList starting");

            if (cancellationToken.IsCancellationRequested)
            {
                // Another thread has cancelled my task.
                cancellationToken.ThrowIfCancellationRequested();
            }

            // One request per enabled provider, all started before any is awaited, so the
            // providers are queried in parallel.
            var service = new WsCustomPoiController();
            var listCustomPoi = new List<CustomPoi>();
            var getUserTasks = new List<Task<List<CustomPoi>>>();
            foreach (var p in providerPoiArray)
            {
                // Edges go as strings in the order north, west, south, east, together with the
                // provider URL and the type id.
                getUserTasks.Add(service.GetAsyncCustomPoisJson(p.Value, p.Key, mapB.Northeast.Latitude.ToString(), mapB.Southwest.Longitude.ToString(), mapB.Southwest.Latitude.ToString(), mapB.Northeast.Longitude.ToString(), cancellationToken));

            }
            Log.Info("AroundMeFragment", "LoadCustomPoiList ending");
            // If any request fails, WhenAll rethrows and the exception reaches LoadLocalPoiAsync,
            // which invalidates the saved box.
            await Task.WhenAll(getUserTasks);
            // Results are concatenated in the dictionary's enumeration order.
            foreach (var element in getUserTasks)
            {
                Log.Info("AroundMeFragment", "CarSharing "+element.Result.Count);
                listCustomPoi.AddRange(element.Result);
            }

            return listCustomPoi;
        }

        private List<Layers> LoadListLayers(LatLngBounds mapBbox, CancellationToken cancellationToken)
        {
            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Another thread has cancelled my task.
                    cancellationToken.ThrowIfCancellationRequested();
                }

                // Short pause between two cancellation checks before querying layers.
                Thread.Sleep(50);

                if (cancellationToken.IsCancellationRequested)
                {
                    // Another thread has cancelled my task.
                    cancellationToken.ThrowIfCancellationRequested();
                }


                if (myLayersTypeArray != null)
                {
                    // Same south, north, west, east order as LoadPoiList, passed to the layer
                    // query with the enabled layer ids.
                    double[] myMapBbox = GetViewportCoordinatesRange(mapBbox);
                    visibleLayers.Clear();
                    visibleLayers = DataLayersController.GetLayersByCoords(myMapBbox, myLayersTypeArray).ToList();

                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Another thread has cancelled my task.
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }

            }
            catch (OperationCanceledException e)
            {
                System.Console.WriteLine(e.Message);
                // We were cancelled
            }
            catch (Exception err)
            {
                LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackError(Activity, "GoogleMapPoiFragment - LoadPoiList" + err.Message);
            }

            // Returns the field itself, so LoadLayers assigns visibleLayers to its own instance.
            return visibleLayers;
        }

        public double[] GetViewportCoordinatesRange(LatLngBounds mapBbox)
        {
            // LoadPoiList and LoadListLayers pass this array straight to the data controllers, so
            // changing the order changes what those queries receive.
            return new double[]
            {
                mapBbox.Southwest.Latitude,  //south
                mapBbox.Northeast.Latitude,  //north
                mapBbox.Southwest.Longitude, //west
                mapBbox.Northeast.Longitude   //east
              
            };
        }

        public async Task<List<LorbeVo.Adapters.CustomStatusPoi>> LoadTable(List<Poi> listPoi, CancellationToken cancellationToken)
        {
            try
            {

                if (cancellationToken.IsCancellationRequested)
                {
                    // Another thread has cancelled my task.
                    cancellationToken.ThrowIfCancellationRequested();
                }


                // The shared row list is cleared before any work, so a cancelled or failed build
                // returns only the rows added up to that point.
                m_listPoiItems.Clear();
                if (listPoi != null && listPoi.Count > 0)
                {
                    // One status request covers every visible POI; with no POIs no request is made
                    // and only custom POI rows can appear.
                    List<LORRADEX.CoreShared.PoiStatus> listPoiStatus = await new LORRADEX.CoreShared.WsPoiController().GetAsyncAllPoiStatus(listPoi,cancellationToken,false); ;

                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Another thread has cancelled my task.
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    
                    if (listPoiStatus != null && listPoiStatus.Count > 0)
                    {

                        // Rows follow the order of the status response rather than listPoi, and
                        // POIs missing from the response get no rows.
                        listPoiStatus.ForEach(itemStatus =>
                        {
                            // Each status is matched to its POI by id, which gives one PoiName
                            // header row followed by that POI's detail rows.
                            Poi Poi = listPoi.FirstOrDefault(x => x.id == itemStatus.poi_id);
                            
                            LorbeVo.Adapters.CustomStatusPoi viewPoi = new LorbeVo.Adapters.CustomStatusPoi() { myTypeRow = LorbeVo.Adapters.TypeRow.PoiName, myStatus = null, myPoi = Poi };
                            m_listPoiItems.Add(viewPoi);

                            if (itemStatus.status != null && itemStatus.status.Count > 0)
                            { 
                                // A metro POI whose first status reports entry points gets one
                                // Tornello row per entry point, so three entry points give one
                                // PoiName row and three Tornello rows.
                                if (Poi.PoiType.id == (int)PoiTypeID.Metro && itemStatus.status.Count > 0 && itemStatus.status[0].CountEntryPoint>0)
                                {
                                    foreach(var ep in itemStatus.status[0].EntryPoints)
                                    {
                                        m_listPoiItems.Add(new LorbeVo.Adapters.CustomStatusPoi() {  myTypeRow = LorbeVo.Adapters.TypeRow.Tornello, myEntryPoint = ep, myPoi = Poi });
                                    }
                                }
                                else
                                { 
                                    // Any other POI with statuses gets one Details row per status
                                    // entry.
                                    itemStatus.status.ForEach(x =>
                                    {
                                        LorbeVo.Adapters.CustomStatusPoi viewStatus = new LorbeVo.Adapters.CustomStatusPoi() { myTypeRow = LorbeVo.Adapters.TypeRow.Details, myStatus = x, myPoi = Poi };
                                        m_listPoiItems.Add(viewStatus);
                                    }
                                    );
                                }
                            }
                        }
                        );
                    }
                    listPoiStatus = null;
                }

                // Custom POIs are listed only while some provider type is enabled, each as a
                // CustomPoi row followed by a Details row whose Title is the custom POI's
                // SubTitle.
                if (providerPoiArray.Count > 0)
                {
                    foreach (var p in visibleCustomPois)
                    {
                        LorbeVo.Adapters.CustomStatusPoi viewPoi = new LorbeVo.Adapters.CustomStatusPoi() { myTypeRow = LorbeVo.Adapters.TypeRow.CustomPoi, myStatus = null, myCustomPoi = p };
                        m_listPoiItems.Add(viewPoi);
                        var Status = new LORRADEX.CoreShared.Status() { Title = p.SubTitle };
                        LorbeVo.Adapters.CustomStatusPoi viewSubtitle = new LorbeVo.Adapters.CustomStatusPoi() { myTypeRow = LorbeVo.Adapters.TypeRow.Details, myStatus = Status, myCustomPoi = p };
                        m_listPoiItems.Add(viewSubtitle);
                    }
                }



            }
            catch (OperationCanceledException e)
            {
                System.Console.WriteLine(e.Message);
                // We were cancelled
            }
            catch (Exception err)
            {
                LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - LoadPoiTable" + err.Message);
            }

            // The same m_listPoiItems instance is returned on every call.
            return m_listPoiItems;
        }

        public void OnListItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            try
            {
                // Rows are read from the adapter by position, and every action is chosen by the
                // row's type.
                LorbeVo.Adapters.CustomStatusPoi poiClicked = aroundMeAdapter[args.Position];

                // Header rows of local and custom POIs open the marker balloon, center the map and
                // collapse the phone panel.
                if (poiClicked.myTypeRow.Equals(LorbeVo.Adapters.TypeRow.PoiName) && m_mapFragment != null)
                {
                    m_mapFragment.OpenMarkerBalloonAndCenterMap(poiClicked.myPoi.id);
                    slidingLayout.CollapsePane();
                }

                if (poiClicked.myTypeRow.Equals(LorbeVo.Adapters.TypeRow.CustomPoi) && m_mapFragment != null)
                {
                    m_mapFragment.OpenMarkerBalloonAndCenterMap(poiClicked.myCustomPoi.Id);
                    slidingLayout.CollapsePane();
                }
                // Detail and entry-point rows of local POIs: FermateSup and Radiobus types open
                // DetailsActivity, and other types are passed to the host by id.
                if (poiClicked.myTypeRow.Equals(LorbeVo.Adapters.TypeRow.Details) || poiClicked.myTypeRow.Equals(LorbeVo.Adapters.TypeRow.Tornello))
                {
                    if (poiClicked.myCustomPoi == null)
                    {
                        // The status and the POI travel as JSON extras along with the POI title,
                        // under the keys that DetailsActivity receives.
                        if ((poiClicked.myPoi.PoiType.id == (int)PoiTypeID.FermateSup)|| (poiClicked.myPoi.PoiType.id == (int)PoiTypeID.Radiobus))
                        {
                            Intent intent = new Intent(Activity, typeof(DetailsActivity));
                            intent.PutExtra("FRAGMENT_ID", DetailsActivity.BusDetailsBusStop);
                            intent.PutExtra("LINE_STATUS", JsonConvert.SerializeObject(poiClicked.myStatus));
                            intent.PutExtra("POI", JsonConvert.SerializeObject(poiClicked.myPoi));
                            intent.PutExtra("DETAILS_TITLE", poiClicked.myPoi.title);
                            StartActivityForResult(intent, 0);
                        }
                        else
                            mCallback.OnPoiSelected(poiClicked.myPoi.id);
                    }
                }

                // Detail rows of custom POIs are handed to the host with the custom POI's string
                // id.
                if (poiClicked.myTypeRow.Equals(LorbeVo.Adapters.TypeRow.Details) && poiClicked.myCustomPoi != null)
                {
                    mCallback.OnCustomPoiSelected(poiClicked.myCustomPoi.Id);
                }

            }
            catch (Exception e)
            {
                System.Console.Write("Poi Selected not found - "+e.Message);
            }
            

        }

        private void ReloadPoisList()
        {
            // Enabled, non-layer types with no provider URL; these are matched against local
            // storage.
            myPoiTypeArray = DataPoiTypeController.GetPoiTypes().Where(x => x.IndVisualizzaSuMappa && !x.islayer && string.IsNullOrEmpty(x.url_provider)).Select(t => t.id).ToArray();
            // Enabled, non-layer types with a non-empty provider URL, keyed by id, so ToDictionary
            // throws if two such types share an id.
            providerPoiArray = DataPoiTypeController.GetPoiTypes().Where(x => x.IndVisualizzaSuMappa && x.url_provider != null && x.url_provider != "" && !x.islayer).ToDictionary(t => t.id, t => t.url_provider);
            // Enabled layer types, whatever their provider URL.
            myLayersTypeArray = DataPoiTypeController.GetPoiTypes().Where(x => x.IndVisualizzaSuMappa && x.islayer).Select(t => t.id).ToArray();
        }

        private bool CheckIfOutOfBox(LatLngBounds orig)
        {
            // True when any edge of the view lies outside the saved box; for example, a saved
            // north edge of 45.4 and a view north edge of 45.5 return true.
            if (mapBsaved.Northeast.Latitude < orig.Northeast.Latitude || mapBsaved.Southwest.Longitude > orig.Southwest.Longitude || mapBsaved.Southwest.Latitude > orig.Southwest.Latitude || mapBsaved.Northeast.Longitude < orig.Northeast.Longitude)
            {
                return true;
            }

            return false;
        }

        public void onViewIsReady(View view)
        {
            // Called by the map fragment once its view exists; these controls belong to that view,
            // and until then they stay null.
            mapCenterTextView = (TextView)view.FindViewById(Resource.Id.textViewMarker);
            mapCenterPercorso = (ImageView)view.FindViewById(Resource.Id.imageViewButtonPercorso);
            mapCenterPreferiti = (ImageView)view.FindViewById(Resource.Id.imageViewButtonFav);
            // The route control sends the map center and the address text to the host, and does
            // nothing while the label is empty.
            mapCenterPercorso.Click += (sender, e) =>
            {
                String destination = string.Empty;
                m_detectedLatitude = m_mapFragment.MapCenter.Latitude;
                m_detectedLongitude = m_mapFragment.MapCenter.Longitude;
                if (mapCenterTextView != null)
                {
                    destination = mapCenterTextView.Text;
                }

                // The request is stored in SharedUtility.tempReq and also passed to the host as a
                // separate, equal object.
                if (!string.IsNullOrEmpty(destination))
                {
                    SharedUtility.tempReq = new RequestPercorso(false, destination, m_detectedLatitude, m_detectedLongitude);

                    mCallback.ShowPathFragment(new RequestPercorso(false, destination, m_detectedLatitude, m_detectedLongitude));
                }
            };


            //PREFERITO
            mapCenterPreferiti.Click += (sender, e) =>
            {
                
                //destination
                String textAddr = null;
                // The favourite control toggles the label's address: it is saved when no favourite
                // matches it and deleted when one does.
                if (mapCenterTextView != null)
                {
                    textAddr = mapCenterTextView.Text;
                }

                //se l'utente ha scritto qualcosa
                if (!string.IsNullOrEmpty(textAddr))
                {
                    var favsList = DataFavouriteAddressesController.GetFavouriteAddresses().ToList();

                    var found = false;
                    FavouriteAddresses foundAddress = null;

                    if (favsList != null)
                    {
                        foreach (var f in favsList)
                        {
                            // Matching uses exact equality with Descr; when several favourites
                            // match, the last one found is the one deleted.
                            if (f.Descr.Equals(textAddr))
                            {
                                found = true;
                                foundAddress = f;
                            }
                        }
                    }
                    if (!found)
                    {
                        m_detectedLatitude = m_mapFragment.MapCenter.Latitude;
                        m_detectedLongitude = m_mapFragment.MapCenter.Longitude;

                        // The new favourite stores the trimmed text as both descriptions, plus the
                        // current map center.
                        FavouriteAddresses fav = new FavouriteAddresses
                        {
                            Descr = textAddr.Trim(),
                            DescrUtente = textAddr.Trim(),
                            Lat = m_detectedLatitude,
                            Lon = m_detectedLongitude
                        };
                        DataFavouriteAddressesController.InsertFavouriteAddresses(fav);

                        ViewUtility.ShowToast(LocalizedString.PreferitIndirizzo, ToastLength.Short);
                        mapCenterPreferiti.SetImageResource(Resource.Drawable.core_star_blue_light);
                    }
                    else
                    {
                        // The icon returns to plain blue only when the delete reports success.
                        if (DataFavouriteAddressesController.DeleteFavouriteAddresses(foundAddress.Id))
                        {
                            ViewUtility.ShowToast(LocalizedString.PreferitRemoved, ToastLength.Short);
                            mapCenterPreferiti.SetImageResource(Resource.Drawable.core_star_blue);
                        }
                    }
                }
            };

            // Tapping the address label opens the same find-place fragment as the search menu.
            mapCenterTextView.Click += (sender, e) =>
            {
                    ((MainActivity)Activity).SetFragmentToShow(FragmentID.FindPlaceFromAroundMe);
             };
        }

        /// <summary>
        /// Carries the POIs whose status rows AroundMeFragment_PoiLoadCompleted should build.
        /// </summary>
        public class PoiStatusEventArgs : EventArgs
        {
            public List<Poi> listPoisFilter { get; set; }
        }
        /// <summary>
        /// Implemented by this fragment and registered on the map fragment through
        /// setViewReadyListener.
        /// </summary>
        public interface MapViewIsReadyListener
        {
            void onViewIsReady(View view);
        }

        /// <summary>
        /// Container Activity must implement this interface.
        /// </summary>
        public interface IAroundMeFragment
        {
            /// <summary>
            /// Receives the id of a local POI whose detail or entry-point row was tapped, except
            /// FermateSup and Radiobus types, which open DetailsActivity instead.
            /// </summary>
            void OnPoiSelected(int idPoi);
            /// <summary>
            /// Receives the string id of a custom POI whose detail row was tapped.
            /// </summary>
            void OnCustomPoiSelected(string idCustomPoi);
            /// <summary>
            /// Receives a route request to the map center, using the address shown in the label.
            /// </summary>
            void ShowPathFragment(RequestPercorso request);
        }
    }
}
