/*
 * Shows a Google map inside an AndroidX fragment and draws one kind of content on it. The content
 * is chosen by a MapTypes value and a JSON parameter that NewInstance stores in the argument
 * bundle: a single point of interest, a journey, one line, several lines, or radiobus areas.
 * OnViewCreated inserts a SupportMapFragment and requests the map asynchronously. OnMapReady then
 * configures the map, subscribes to camera, click and info-window events, and draws polylines,
 * area polygons and stop markers from GeoJSON features. Every camera change runs
 * LoadLocalPoiAsync, which fetches points of interest, provider-backed custom points and layer
 * polylines for the visible bounds, then diffs them against the marker dictionaries already on the
 * map. Toolbar buttons toggle which POI types are shown and save that choice through
 * DataPoiTypeController, while taps are reported to the host activity through IGoogleMap.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    /// <summary>
    /// Implements IOnMapReadyCallback so that GetMapAsync(this) in OnViewCreated hands the map to
    /// OnMapReady once it is available.
    /// </summary>
    public class GoogleMapPoiFragment : AndroidX.Fragment.App.Fragment, IOnMapReadyCallback
    {
        /// <summary>
        /// Zoom used when centering on a single POI or on the user location, and returned by
        /// MapZoom while no map exists yet.
        /// </summary>
        private const int ZOOM_LEVEL = 17;
        /// <summary>
        /// Bundle keys written by NewInstance and read back in OnCreate; the two must match.
        /// </summary>
        private const string MAP_TYPE = "MapType";
        private const string PARAM = "Param";
        /// <summary>
        /// Upper limit of POIs or custom POIs drawn in one pass; above it the list is emptied and a
        /// toast is shown instead of markers.
        /// </summary>
        private const int MAXPOI = 200;

        /// <summary>
        /// Fallback marker icon, created lazily by IconPoiType on first use.
        /// </summary>
        private BitmapDescriptor defaultPoiTypeIcon;
        /// <summary>
        /// A new camera token is created for every load; the POI token source is cancelled by
        /// CancelPoiTasks before each load, so only the newest load keeps an uncancelled token.
        /// </summary>
        private CancellationToken tokenMapCamera;
        private CancellationToken tokenPoi;
        private CancellationTokenSource tokenMapCameraSource;
        private CancellationTokenSource tokenPoiSource;
        private FrameLayout layoutMap;
        private GoogleMap m_map;
        private ImageButton buttonPoiMore;
        private ImageButton[] poiButtons;
        /// <summary>
        /// north and south both start at (0,0) and only serve to build the initial mapBsaved.
        /// </summary>
        private LatLng north;
        private LatLng south;
        /// <summary>
        /// Enlarged area for which custom POIs were last fetched; setting its Northeast.Latitude to
        /// 0 makes CheckIfOutOfBox report out-of-box for any view whose north edge is above
        /// latitude 0, forcing a refetch.
        /// </summary>
        private LatLngBounds mapBsaved;
        private LinearLayout layoutPathDetails;
        private LinearLayout poiLayoutParent;
        /// <summary>
        /// Last list handed to DrawCustomPoiMarkers; MapOnInfoWindowClick looks up the clicked
        /// custom POI here.
        /// </summary>
        private List<CustomPoi> customPoiDetail;
        private List<LinesResultData> linesResultDatas;
        private List<PoiType> poiTypesAll;
        private List<PoiType> poiTypesOnMenu;
        private Marker openMarker;
        /// <summary>
        /// Set through setMapViewReadyListener and notified at the end of map setup in
        /// OnViewCreated.
        /// </summary>
        private ShowGoogleMapFragment.IMapViewReadyListener viewReadyListener;
        private SupportMapFragment m_mapFragment;
        private TextView textPoi;
        private Toast message;
        private bool isTabletDevice;
        /// <summary>
        /// One-shot flag so the Middle-view reframing in ChangeMapView runs only once.
        /// </summary>
        private bool ChangeBbox;
        /// <summary>
        /// Set after the first journey-area tap adds a marker, which stops further area markers
        /// from being added.
        /// </summary>
        private bool markerOnMap;
        /// <summary>
        /// Cached half height of the map container, computed on the first Middle view change.
        /// </summary>
        private int halfMapHeight;
        /// <summary>
        /// Highest zoom allowed; MapOnCameraChange animates back to it when the user zooms past.
        /// </summary>
        private int maxZtile;
        /// <summary>
        /// Number of POI type buttons: 11 on tablets, 5 on phones, fixed in OnViewCreated.
        /// </summary>
        private int poisOnVisibleWidget;
        /// <summary>
        /// Ids of visible POI types that are neither layers nor provider-backed, used as the filter
        /// for DataPoiController.MatchPois.
        /// </summary>
        private int[] myPoiTypeArray;
        /// <summary>
        /// Ids of visible POI types flagged as layers; LoadLayers skips its query when this is
        /// empty.
        /// </summary>
        private int[] myLayersTypeArray;
        /// <summary>
        /// Snapshot of POI marker ids drawn during map setup, such as line stops, which DrawMarkers
        /// keeps on the map even when they are missing from the loaded POIs.
        /// </summary>
        private int[] OriginalPoiKey;

        /// <summary>
        /// Links each drawn line polyline with its line and stop ids, so that OnMapClick can turn a
        /// tap into an OnPolylineClicked call.
        /// </summary>
        private Dictionary<WsLineeParameter, Polyline> polylineLineIdDict = new Dictionary<WsLineeParameter, Polyline>();
        /// <summary>
        /// Markers for POIs drawn as highlighted (the OnlyMap parameter POI); they live apart from
        /// markerPoiIdDictionary so the DrawMarkers diff never removes them.
        /// </summary>
        private Dictionary<int, Marker> markerHighlightedPoiIdDictionary = new Dictionary<int, Marker>();
        /// <summary>
        /// POI id to marker for ordinary POIs and stops; DrawMarkers adds and removes entries to
        /// match each loaded list.
        /// </summary>
        private Dictionary<int, Marker> markerPoiIdDictionary = new Dictionary<int, Marker>();
        /// <summary>
        /// POI type id to provider URL for types whose points come from remote providers; keys must
        /// be unique, because ToDictionary throws on duplicates.
        /// </summary>
        private Dictionary<int, string> providerPoiArray = new Dictionary<int, string>();
        /// <summary>
        /// Icon cache keyed by the POI type string passed to IconPoiType, such as "5" or "5t".
        /// </summary>
        private Dictionary<string, BitmapDescriptor> poiIcons = new Dictionary<string, BitmapDescriptor>();
        /// <summary>
        /// Custom POI id to marker, kept in step with each custom POI list by DrawCustomPoiMarkers.
        /// </summary>
        private Dictionary<string, Marker> markerCustomPoiIdDictionary = new Dictionary<string, Marker>();
        /// <summary>
        /// Journey markers keyed by "start", "end" or a stop's detail_id, used by
        /// OpenMarkerBalloonAndCenterMapFromIdDetailPoi.
        /// </summary>
        private Dictionary<string, Marker> markersDetailIdDictionary = new Dictionary<string, Marker>();
        /// <summary>
        /// Reused by LoadPoiList, which returns this list even when the query fails or is
        /// cancelled.
        /// </summary>
        private List<Poi> filteredPois = new List<Poi>();
        /// <summary>
        /// Area polygons drawn by DrawPetal; OnMapClick tests taps against their points.
        /// </summary>
        private List<Polygon> polygons = new List<Polygon>();

        /// <summary>
        /// Layer id to the polyline drawn for it, diffed by DrawLayers.
        /// </summary>
        public Dictionary<int, Polyline> layerOnMap = new Dictionary<int, Polyline>();
        public List<CustomPoi> visibleCustomPois = new List<CustomPoi>();
        public List<Layers> visibleLayers = new List<Layers>();
        /// <summary>
        /// Markers added by radiobus area taps; each new tap removes the previous ones from the map
        /// first.
        /// </summary>
        public List<Marker> markers = new List<Marker>();
        /// <summary>
        /// Stop markers of the temporary line drawn by DrawTempPolyline, removed together with
        /// tempPolyline when the user taps on that line.
        /// </summary>
        public List<Marker> tempStops = new List<Marker>();
        public List<Poi> visiblePois = new List<Poi>();
        public List<Polyline> tempPolyline = new List<Polyline>();

        public MapTypes mapType;
        public MapViewType mapViewType;
        public string param;

        private IGoogleMap mCallback;

        /// <summary>
        /// Only valid after OnMapReady has set m_map, because unlike MapBbox and MapZoom it does
        /// not check for null.
        /// </summary>
        public LatLng MapCenter
        {
            get { return m_map.CameraPosition.Target; }
        }

        /// <summary>
        /// Area the map was framed to during setup; ChangeMapView returns early while it is null
        /// and uses it as the base for reframing.
        /// </summary>
        public LatLngBounds Bbox { get; set; }

        /// <summary>
        /// Bounds of the visible region, or null before the map is ready.
        /// </summary>
        public LatLngBounds MapBbox
        {
            get
            {
                if (m_map == null)
                {
                    return null;
                }
                return m_map.Projection.VisibleRegion.LatLngBounds;
            }
        }

        public float MapZoom
        {
            get
            {
                if (m_map == null)
                {
                    return ZOOM_LEVEL;
                }
                return m_map.CameraPosition.Zoom;
            }
        }

        /// <summary>
        /// Fragments need a public parameterless constructor so Android can recreate them;
        /// arguments go through NewInstance instead.
        /// </summary>
        public GoogleMapPoiFragment()
        {
        }

        /// <summary>
        /// Must be called before OnViewCreated runs, or the listener misses the notification.
        /// </summary>
        public void setMapViewReadyListener(ShowGoogleMapFragment.IMapViewReadyListener listener)
        {
            viewReadyListener = listener;
        }

        /// <summary>
        /// Stores the map type as an int and the JSON parameter as a string; OnCreate turns them
        /// back into fields.
        /// </summary>
        public static GoogleMapPoiFragment NewInstance(MapTypes mapType, string param)
        {
            GoogleMapPoiFragment fragment = new GoogleMapPoiFragment();
            Bundle bundle = new Bundle();
            bundle.PutInt(MAP_TYPE, (int)mapType);
            bundle.PutString(PARAM, param);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Reads the bundle written by NewInstance. If the MAP_TYPE key is missing, mapType keeps
        /// its default 0, which is Journey.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            Log.Info("GoogleMapPoiFragment", "OnCreate");
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                if (Arguments.ContainsKey(MAP_TYPE))
                {
                    mapType = (MapTypes)Arguments.GetInt(MAP_TYPE, 0);
                }
                if (Arguments.ContainsKey(PARAM))
                {
                    param = Arguments.GetString(PARAM);
                }
            }
            // Falls back to a maximum zoom of 20 when SharedUtility has no instance.
            maxZtile = SharedUtility.Instance() != null ? SharedUtility.Instance().MapsTileMaxZ : 20;
            north = new LatLng(0d, 0d);
            south = new LatLng(0d, 0d);
            // Both corners are (0,0). A real view always has a north edge above its south edge, so
            // at least one latitude test in CheckIfOutOfBox passes and the first custom POI load
            // counts as out of box.
            mapBsaved = new LatLngBounds(north, south);
        }

        /// <summary>
        /// Chooses between two layouts depending on whether the device is a tablet; OnViewCreated
        /// looks up child views inside the returned layout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Log.Info("GoogleMapPoiFragment", "OnCreateView");
            base.OnCreateView(inflater, container, savedInstanceState);
            isTabletDevice = ViewUtility.IsTabletDevice;
            layoutMap = isTabletDevice
                ? (FrameLayout)inflater.Inflate(2131492991, container, false)
                : (FrameLayout)inflater.Inflate(2131492988, container, false);
            return layoutMap;
        }

        /// <summary>
        /// Inserts the SupportMapFragment, requests the map and notifies the listener before the
        /// Radiobus early return. Radiobus maps therefore never get POI buttons, and poiButtons
        /// stays null for them.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            poiLayoutParent = layoutMap.FindViewById<LinearLayout>(2131296970);
            if (mapType == MapTypes.Radiobus)
            {
                poiLayoutParent.Visibility = ViewStates.Gone;
            }
            buttonPoiMore = poiLayoutParent.FindViewById<ImageButton>(2131296675);
            layoutPathDetails = layoutMap.FindViewById<LinearLayout>(2131296798);
            buttonPoiMore.Click += OpenPreferences;

            GoogleMapOptions mapOptions = new GoogleMapOptions()
                .InvokeMapType(GoogleMap.MapTypeNormal)
                .InvokeZoomControlsEnabled(false)
                .InvokeCompassEnabled(true);
            m_mapFragment = SupportMapFragment.NewInstance(mapOptions);
            // The "MapFragment" tag is what MapFragmentExist searches for. CommitAllowingStateLoss
            // lets the transaction go through even after the activity state has been saved.
            Activity.SupportFragmentManager.BeginTransaction().Replace(2131296854, m_mapFragment, "MapFragment").CommitAllowingStateLoss();
            m_mapFragment.GetMapAsync(this);

            if (viewReadyListener != null)
            {
                viewReadyListener.OnMapViewReady(view);
            }
            if (mapType == MapTypes.Radiobus)
            {
                return;
            }

            isTabletDevice = ViewUtility.IsTabletDevice;
            // Buttons are found by the resource names "imageButton1" up to "imageButtonN", so the
            // layout must define that many.
            poisOnVisibleWidget = isTabletDevice ? 11 : 5;
            poiButtons = new ImageButton[poisOnVisibleWidget];
            // Fills the type id arrays before any load runs, because LoadLayers reads
            // myLayersTypeArray without a null check.
            ReloadPoisList();

            for (int i = 0; i < poisOnVisibleWidget; i++)
            {
                int buttonId = Activity.ApplicationContext.Resources.GetIdentifier("imageButton" + (i + 1).ToString(), "id", Activity.PackageName);
                poiButtons[i] = View.FindViewById<ImageButton>(buttonId);
                // A tap flips and saves the type's visibility, drops the cached custom POIs,
                // invalidates mapBsaved so providers are queried again, then reloads everything.
                poiButtons[i].Click += async (sender, arg) =>
                {
                    ImageButton button = (ImageButton)sender;
                    // Tag holds the POI type id bound by LoadPoiButtonOnMap or LoadPoi; a button
                    // without a tag cannot be cast here.
                    ButtonTopTouchUpInside(button, (int)button.Tag, true, true);
                    visibleCustomPois.Clear();
                    mapBsaved.Northeast.Latitude = 0d;
                    tokenMapCameraSource = new CancellationTokenSource();
                    tokenMapCamera = tokenMapCameraSource.Token;
                    await LoadLocalPoiAsync(tokenMapCamera);
                };
            }
        }

        /// <summary>
        /// Hides a label that belongs to the host activity, looked up by id each time.
        /// </summary>
        public override void OnStop()
        {
            textPoi = Activity.FindViewById<TextView>(2131297195);
            if (textPoi != null)
            {
                textPoi.Visibility = ViewStates.Invisible;
            }
            base.OnStop();
        }

        /// <summary>
        /// Reloads the POIs for the current view and then rebinds the type buttons; Radiobus maps
        /// skip both, matching OnViewCreated.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            if (mapType == MapTypes.Radiobus)
            {
                return;
            }
            tokenMapCameraSource = new CancellationTokenSource();
            tokenMapCamera = tokenMapCameraSource.Token;
            await LoadLocalPoiAsync(tokenMapCamera);
            LoadPoiButtonOnMap();
        }

        /// <summary>
        /// Resets the alternate visibility flags stored for POI types and detaches the map event
        /// handlers, so the map cannot call back into a destroyed fragment.
        /// </summary>
        public override void OnDestroy()
        {
            Log.Info("GoogleMapPoiFragment", "OnDestroy");
            DataPoiTypeController.ResetPoiTypeAltVisibility();
            textPoi = Activity.FindViewById<TextView>(2131297195);
            if (textPoi != null)
            {
                textPoi.Visibility = ViewStates.Invisible;
            }
            if (m_map != null)
            {
                m_map.CameraChange -= MapOnCameraChange;
                m_map.InfoWindowClick -= MapOnInfoWindowClick;
                m_map.MarkerClick -= MapOnMarkerClick;
                m_map.MapClick -= OnMapClick;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Cancels the token held by any running POI tasks and drops the source, so the next load
        /// starts a fresh one.
        /// </summary>
        private void CancelPoiTasks()
        {
            if (tokenPoiSource != null)
            {
                tokenPoiSource.Cancel();
            }
            tokenPoiSource = null;
        }

        /// <summary>
        /// Pushes PreferencePoiFragment onto the back stack, into whichever of two containers
        /// exists in the activity. It then clears the custom POI cache and invalidates mapBsaved so
        /// the next load fetches again.
        /// </summary>
        public void OpenPreferences(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                int containerId = Activity.FindViewById(2131297012) != null ? 2131297012 : 2131296550;
                AndroidX.Fragment.App.Fragment preferenceFragment = PreferencePoiFragment.NewInstance(poiTypesAll, true);
                Activity.SupportFragmentManager.BeginTransaction().Add(containerId, preferenceFragment, "Preference").AddToBackStack(null).Commit();
            }
            visibleCustomPois.Clear();
            mapBsaved.Northeast.Latitude = 0d;
        }

        /// <summary>
        /// Binds the first poisOnVisibleWidget types, in stored order and without filtering, to the
        /// buttons and refreshes their icons. If loading the types throws, poiTypesAll keeps its
        /// previous value.
        /// </summary>
        public void LoadPoiButtonOnMap()
        {
            try
            {
                poiTypesAll = DataPoiTypeController.GetPoiTypes().ToList();
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - LoadPoiButtonOnMap" + ex.Message);
            }
            if (poiTypesAll != null && poiTypesAll.Count > 0)
            {
                poiTypesOnMenu = poiTypesAll.Take(poisOnVisibleWidget).ToList();
                int index = 0;
                if (poiTypesOnMenu != null && poiTypesOnMenu.Count > 0)
                {
                    foreach (PoiType poiType in poiTypesOnMenu)
                    {
                        if (index < poisOnVisibleWidget)
                        {
                            poiButtons[index].Tag = poiType.id;
                            // With toBeInverted false the visibility flag is unchanged; the call
                            // only saves the type and refreshes the button icon.
                            ButtonTopTouchUpInside(poiButtons[index], poiType.id, false, false);
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Any exception during setup is only logged, so a malformed parameter leaves a partly
        /// drawn map.
        /// </summary>
        public void OnMapReady(GoogleMap map)
        {
            try
            {
                SetUpMapIfNeeded(map);
            }
            catch (Exception ex)
            {
                Log.Debug("GoogleMapPoiFragment", ex.StackTrace);
            }
        }

        private void SetUpMapIfNeeded(GoogleMap googleMap)
        {
            Log.Info("GoogleMapPoiFragment", "SetUpMapIfNeeded");
            // Runs once: a second map delivery is ignored. A Line map is also skipped while the
            // fragment is not visible.
            if (m_map != null || !IsVisible && mapType == MapTypes.Line)
            {
                return;
            }
            m_map = googleMap;
            // Map style that turns off the visibility of transit features, so only the lines and
            // stops drawn here show transit.
            m_map.SetMapStyle(new MapStyleOptions("[{\"featureType\":\"transit\",\"stylers\":[{\"visibility\":\"off\"}]}]"));
            // && binds tighter than ||, so the location layer is enabled when both location
            // permissions are granted on Android M or later, and on older versions
            // unconditionally.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M
                && Context.CheckSelfPermission("android.permission.ACCESS_COARSE_LOCATION") == Permission.Granted
                && Context.CheckSelfPermission("android.permission.ACCESS_FINE_LOCATION") == Permission.Granted
                || Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                m_map.MyLocationEnabled = true;
            }
            m_map.UiSettings.MyLocationButtonEnabled = true;
            m_map.UiSettings.MapToolbarEnabled = false;
            m_map.UiSettings.ZoomControlsEnabled = false;
            m_map.InfoWindowClick += MapOnInfoWindowClick;
            m_map.MarkerClick += MapOnMarkerClick;
            m_map.MapClick += OnMapClick;
            m_map.CameraChange += MapOnCameraChange;
            // Needs the map fragment's view to exist, which holds once the map has been delivered.
            ChangeMyLocationButtonPosition();

            switch (mapType)
            {
                case MapTypes.OnlyMap:
                    Log.Info("GoogleMapPoiFragment", "MapTypes.OnlyMap");
                    // With no parameter the camera goes to the user location; otherwise the
                    // parameter is a Poi in JSON, drawn as highlighted and opened.
                    if (string.IsNullOrEmpty(param))
                    {
                        m_map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(LocationManager.UserLocation, ZOOM_LEVEL));
                    }
                    else
                    {
                        Poi poi = JsonConvert.DeserializeObject<Poi>(param);
                        DrawSinglePoiMarker(poi, true);
                        OpenMarkerBalloonAndCenterMapFromIdPoi(poi.id, ZOOM_LEVEL);
                    }
                    // Captures the visible bounds right after the camera move as the framing for
                    // ChangeMapView.
                    Bbox = MapBbox;
                    View.FindViewById<FrameLayout>(2131296852).Visibility = ViewStates.Visible;
                    break;
                case MapTypes.Journey:
                    Log.Info("GoogleMapPoiFragment", "MapTypes.Journey");
                    // The parameter is a Journey; its bounding box frames the camera with 90
                    // pixels of padding.
                    Journey journey = JsonConvert.DeserializeObject<Journey>(param);
                    Bbox = new LatLngBounds(
                        new LatLng(journey.Bbox.SudOvest.Lat, journey.Bbox.SudOvest.Lon),
                        new LatLng(journey.Bbox.NordEst.Lat, journey.Bbox.NordEst.Lon));
                    m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 90));
                    // Line colours are read from the "color" property, while the area polygon
                    // reads "colore".
                    DrawPolylines(journey.GeoJson.Features, "color");
                    // Only the last feature is drawn as an area; if it has no polygon coordinates,
                    // DrawPetal logs the error and draws nothing.
                    DrawPetal(journey.GeoJson.Features.Last(), "colore");
                    DrawStopsPercorso(journey.GeoJson.Features);
                    layoutPathDetails.Visibility = ViewStates.Visible;
                    break;
                case MapTypes.Line:
                    Log.Info("GoogleMapPoiFragment", "MapTypes.Line");
                    // The parameter is a LineaPolyline whose polyline object holds a GeoJSON
                    // feature collection; the camera is framed from its two corner arrays with 50
                    // pixels of padding.
                    LineaPolyline linePolyline = JsonConvert.DeserializeObject<LineaPolyline>(param);
                    Bbox = new LatLngBounds(
                        new LatLng(linePolyline.bbox_sud_ovest[0], linePolyline.bbox_nord_est[1]),
                        new LatLng(linePolyline.bbox_nord_est[0], linePolyline.bbox_sud_ovest[1]));
                    m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 50));
                    List<Feature> lineFeatures = JsonConvert.DeserializeObject<List<Feature>>(linePolyline.polyline["features"].ToString());
                    DrawPolylines(lineFeatures, "colore");
                    DrawPetal(lineFeatures.Last(), "colore");
                    DrawStopsLine(lineFeatures);
                    break;
                case MapTypes.MultiLine:
                    Log.Info("GoogleMapPoiFragment", "MapTypes.MultiLine");
                    // Each string in polylines is a separate GeoJSON collection drawn as lines, an
                    // area and stops. The camera uses only the first bbox entry, with 10 pixels of
                    // padding.
                    LineePolyline linesPolyline = JsonConvert.DeserializeObject<LineePolyline>(param);
                    foreach (string polyline in linesPolyline.polylines)
                    {
                        List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>(JObject.Parse(polyline)["features"].ToString());
                        DrawPolylines(features, "colore");
                        DrawPetal(features.Last(), "colore");
                        DrawStopsLine(features);
                    }
                    Bbox = new LatLngBounds(
                        new LatLng(linesPolyline.bbox[0].br_lat, linesPolyline.bbox[0].tl_lon),
                        new LatLng(linesPolyline.bbox[0].tl_lat, linesPolyline.bbox[0].br_lon));
                    m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 10));
                    break;
                case MapTypes.Radiobus:
                    Log.Info("GoogleMapPoiFragment", "MapTypes.MultiLine");
                    // The parameter is a list of LinesResultData. The camera goes to a fixed
                    // center at zoom 11, and each PolylineAlternative collection is drawn only as
                    // an area, tagged for OnMapClick.
                    linesResultDatas = JsonConvert.DeserializeObject<List<LinesResultData>>(param);
                    m_map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(45.464211, 9.191383), 11f));
                    foreach (LinesResultData lineResult in linesResultDatas)
                    {
                        List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>(JObject.Parse(lineResult.PolylineAlternative)["features"].ToString());
                        DrawPetal(features, "colore");
                    }
                    break;
            }
            // Taken after all setup drawing, so stops added here survive the diff in DrawMarkers.
            OriginalPoiKey = markerPoiIdDictionary.Keys.ToArray();
        }

        /// <summary>
        /// Finds the views with numeric ids 1 and 2 inside the map fragment's view and moves the
        /// second to the bottom right with 30 and 50 pixel margins. Its layout parameters must be
        /// RelativeLayout parameters, or the cast throws.
        /// </summary>
        private void ChangeMyLocationButtonPosition()
        {
            View locationButtonParent = m_mapFragment.View.FindViewById<View>(1).Parent as View;
            RelativeLayout.LayoutParams layoutParams = (RelativeLayout.LayoutParams)locationButtonParent.FindViewById(2).LayoutParameters;
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.AddRule(LayoutRules.AlignParentTop, 0);
            layoutParams.SetMargins(0, 0, 30, 50);
        }

        /// <summary>
        /// Takes a new set of POI types, for example from the preferences screen; null reloads them
        /// from the database instead. It rebuilds the three type id arrays, reloads the map
        /// content, then rebinds the buttons.
        /// </summary>
        public async void LoadPoi(List<PoiType> lPoitype)
        {
            poiTypesAll = lPoitype;
            if (poiTypesAll == null)
            {
                ReloadPoisList();
            }
            else
            {
                // Locally stored POI types: visible, not a layer, and without a provider URL.
                myPoiTypeArray = poiTypesAll
                    .Where(x => x.IndVisualizzaSuMappaAlternate && !x.islayer && string.IsNullOrEmpty(x.url_provider))
                    .Select(t => t.id)
                    .ToArray();
                // Provider-backed types, keyed by id with their URL; these drive
                // LoadCustomPoiList.
                providerPoiArray = poiTypesAll
                    .Where(x => x.IndVisualizzaSuMappaAlternate && x.url_provider != null && x.url_provider != string.Empty && !x.islayer)
                    .ToDictionary(t => t.id, t => t.url_provider);
                myLayersTypeArray = poiTypesAll
                    .Where(x => x.IndVisualizzaSuMappaAlternate && x.islayer)
                    .Select(t => t.id)
                    .ToArray();
            }
            tokenMapCameraSource = new CancellationTokenSource();
            tokenMapCamera = tokenMapCameraSource.Token;
            await LoadLocalPoiAsync(tokenMapCamera);
            if (poiTypesAll != null && poiTypesAll.Count > 0)
            {
                // Buttons show enabled, non-deleted types ordered by sort, capped at the button
                // count. If none are enabled, the enabled filter is dropped.
                poiTypesOnMenu = poiTypesAll
                    .Where(t => !t.deleted && t.enabled)
                    .OrderBy(t => t.sort)
                    .Take(poisOnVisibleWidget)
                    .ToList();
                int index = 0;
                if (poiTypesOnMenu.Count == 0)
                {
                    poiTypesOnMenu = poiTypesAll
                        .Where(t => !t.deleted)
                        .OrderBy(t => t.sort)
                        .Take(poisOnVisibleWidget)
                        .ToList();
                }
                if (poiTypesOnMenu != null && poiTypesOnMenu.Count > 0)
                {
                    foreach (PoiType poiType in poiTypesOnMenu)
                    {
                        if (index < poisOnVisibleWidget)
                        {
                            poiButtons[index].Tag = poiType.id;
                            ButtonTopTouchUpInside(poiButtons[index], poiType.id, false, false);
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the type by id, optionally flips its visibility, records analytics when track is
        /// true, and saves it. SingleOrDefault throws if two types share an id. myPoiTypeArray is
        /// rebuilt at the end even when no type matched, but the provider and layer arrays are not.
        /// </summary>
        private void ButtonTopTouchUpInside(ImageButton buttonOnTop, int numId, bool toBeInverted, bool track)
        {
            PoiType myItemType = poiTypesAll.Where(t => t.id == numId).SingleOrDefault();
            if (myItemType != null)
            {
                if (toBeInverted)
                {
                    myItemType.IndVisualizzaSuMappaAlternate = !myItemType.IndVisualizzaSuMappaAlternate;
                }
                int result = 0;
                try
                {
                    if (track)
                    {
                        FirebaseAnalyticsManager.TrackEvent(Activity, "preferenze_poi_alt", myItemType.id.ToString(), myItemType.IndVisualizzaSuMappaAlternate ? "on" : "off");
                    }
                    poiTypesAll.FirstOrDefault(x => x.id == myItemType.id).IndVisualizzaSuMappaAlternate = myItemType.IndVisualizzaSuMappaAlternate;
                    result = DataPoiTypeController.InsertOrReplacePoiType(myItemType);
                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - ChoosePoiType" + ex.Message);
                }
                // The icon changes only when the save reports 1. For example, type 7 switched on
                // uses the drawable "retticon7", and switched off uses "gretticon7".
                if (result == 1 && Activity != null)
                {
                    string iconName = myItemType.IndVisualizzaSuMappaAlternate
                        ? "retticon" + myItemType.id.ToString()
                        : "gretticon" + myItemType.id.ToString();
                    buttonOnTop.SetImageResource(Activity.ApplicationContext.Resources.GetIdentifier(iconName, "drawable", Activity.PackageName));
                }
            }
            myPoiTypeArray = poiTypesAll
                .Where(x => x.IndVisualizzaSuMappaAlternate && !x.islayer && string.IsNullOrEmpty(x.url_provider))
                .Select(t => t.id)
                .ToArray();
        }

        /// <summary>
        /// Runs the three loads in order for one snapshot of bounds and zoom, after cancelling the
        /// tasks of any earlier load. Any exception invalidates mapBsaved so the next camera change
        /// fetches custom POIs again. Without a connection it shows the toast and empties the three
        /// visible lists.
        /// </summary>
        private async Task<int> LoadLocalPoiAsync(CancellationToken tkn)
        {
            tkn.ThrowIfCancellationRequested();
            if (MapFragmentExist() && SharedUtility.IsConnectionAvailable())
            {
                CancelPoiTasks();
                tokenPoiSource = new CancellationTokenSource();
                tokenPoi = tokenPoiSource.Token;
                try
                {
                    // Bounds and zoom are read once, on the calling thread, so all three loads
                    // work on the same view.
                    LatLngBounds mapB = MapBbox;
                    double mapZ = MapZoom;
                    if (message != null)
                    {
                        message.Cancel();
                    }
                    await LoadPoi(mapB, mapZ, tokenPoi, false);
                    await LoadCustomPoi(mapB, tokenPoi, false);
                    await LoadLayers(mapB, mapZ, tokenPoi, false);
                }
                catch (Exception ex)
                {
                    mapBsaved.Northeast.Latitude = 0d;
                    Console.WriteLine(ex.Message);
                }
            }
            else if (MapFragmentExist())
            {
                message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long);
                visiblePois.Clear();
                visibleCustomPois.Clear();
                visibleLayers.Clear();
                mapBsaved.Northeast.Latitude = 0d;
            }
            return 0;
        }

        /// <summary>
        /// Queries matching POIs on a thread pool thread; reset skips the query and redraws the
        /// current list. More than MAXPOI results empties the list: for example, 250 POIs leave
        /// DrawMarkers an empty list, which removes every marker except the setup ones.
        /// </summary>
        private async Task<int> LoadPoi(LatLngBounds mapB, double mapZ, CancellationToken tkn, bool reset = false)
        {
            tkn.ThrowIfCancellationRequested();
            if (MapFragmentExist())
            {
                await Task.Run(() =>
                {
                    if (!reset)
                    {
                        visiblePois = LoadPoiList(mapB, mapZ, tkn);
                    }
                    if (visiblePois.Count > MAXPOI)
                    {
                        visiblePois.Clear();
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long);
                        });
                    }
                }, tkn).ContinueWith(prev => DrawMarkers(visiblePois));
            }
            return 0;
        }

        /// <summary>
        /// Fetches custom POIs only when the view leaves mapBsaved and a provider exists. mapBsaved
        /// then grows to the view plus one view span on each side: a view from latitude 45.40 to
        /// 45.50 (span 0.10) is saved as 45.30 to 45.60. Inside the saved area the cached list is
        /// redrawn without fetching.
        /// </summary>
        private async Task<int> LoadCustomPoi(LatLngBounds mapB, CancellationToken tkn, bool reset = false)
        {
            tkn.ThrowIfCancellationRequested();
            bool outOfBox = false;
            if (CheckIfOutOfBox(mapB) && providerPoiArray.Count > 0)
            {
                double latitudeSpan = mapB.Northeast.Latitude - mapB.Southwest.Latitude;
                double longitudeSpan = mapB.Northeast.Longitude - mapB.Southwest.Longitude;
                // Edits the coordinates of mapBsaved's existing corner objects instead of building
                // new bounds.
                mapBsaved.Northeast.Latitude = mapB.Northeast.Latitude + latitudeSpan;
                mapBsaved.Southwest.Longitude = mapB.Southwest.Longitude - longitudeSpan;
                mapBsaved.Southwest.Latitude = mapB.Southwest.Latitude - latitudeSpan;
                mapBsaved.Northeast.Longitude = mapB.Northeast.Longitude + longitudeSpan;
                outOfBox = true;
            }
            List<CustomPoi> customPois;
            if (outOfBox && providerPoiArray.Count > 0)
            {
                // Task.Run unwraps the async lambda, so customPois is the combined list from every
                // provider.
                customPois = await Task.Run(() => LoadCustomPoiList(mapBsaved, tkn));
            }
            else
            {
                customPois = visibleCustomPois;
            }
            visibleCustomPois = customPois;
            if (MapFragmentExist())
            {
                await Task.Run(() =>
                {
                    if (reset)
                    {
                        visibleCustomPois = new List<CustomPoi>();
                    }
                    // Too many custom POIs also invalidates mapBsaved, so the next camera change
                    // fetches again instead of reusing the empty list.
                    if (visibleCustomPois.Count > MAXPOI)
                    {
                        visibleCustomPois.Clear();
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long);
                        });
                        mapBsaved.Northeast.Latitude = 0d;
                    }
                }).ContinueWith(prev => DrawCustomPoiMarkers(visibleCustomPois));
            }
            return 0;
        }

        /// <summary>
        /// Queries layers only when some layer type is visible and reset is false. Below zoom 14
        /// with layer types visible, the list is emptied and the toast is shown, so DrawLayers
        /// removes every layer polyline.
        /// </summary>
        private async Task<int> LoadLayers(LatLngBounds mapB, double mapZ, CancellationToken tkn, bool reset = false)
        {
            tkn.ThrowIfCancellationRequested();
            List<Layers> layers;
            if (myLayersTypeArray.Any() && !reset)
            {
                layers = await Task.Run(() => LoadListLayers(mapB, mapZ, tkn));
            }
            else
            {
                layers = new List<Layers>();
            }
            visibleLayers = layers;
            if (MapFragmentExist())
            {
                await Task.Run(() =>
                {
                    if (mapZ < 14d && myLayersTypeArray.Any())
                    {
                        visibleLayers.Clear();
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            message = ViewUtility.ShowToast(LocalizedString.MapTooManyPoi, ToastLength.Long);
                        });
                    }
                }).ContinueWith(prev => DrawLayers(visibleLayers));
            }
            return 0;
        }

        /// <summary>
        /// Builds the range {south latitude, north latitude, west longitude, east longitude} and
        /// matches POIs of the visible local types. When myPoiTypeArray is null the previous list
        /// is returned. A failure after the Clear returns that emptied list.
        /// </summary>
        private List<Poi> LoadPoiList(LatLngBounds mapBbox, double mapZoom, CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                if (myPoiTypeArray != null)
                {
                    double[] range = GetViewportCoordinatesRange(mapBbox);
                    filteredPois.Clear();
                    filteredPois = DataPoiController.MatchPois(range, myPoiTypeArray).ToList();
                    ct.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "AroundMeFragment - LoadPoiList" + ex.Message);
            }
            return filteredPois;
        }

        /// <summary>
        /// Starts one request per provider at once, passing the bounds as strings in the order
        /// north latitude, west longitude, south latitude, east longitude. It then awaits all of
        /// them and concatenates the results. If any request fails, WhenAll rethrows and the whole
        /// load ends in LoadLocalPoiAsync's catch.
        /// </summary>
        private async Task<List<CustomPoi>> LoadCustomPoiList(LatLngBounds mapB, CancellationToken ct)
        {
            Log.Info("AroundMeFragment", "LoadCustomPoiList starting");
            ct.ThrowIfCancellationRequested();
            WsCustomPoiController controller = new WsCustomPoiController();
            List<CustomPoi> listCustomPoi = new List<CustomPoi>();
            List<Task<List<CustomPoi>>> getUserTasks = new List<Task<List<CustomPoi>>>();
            foreach (KeyValuePair<int, string> provider in providerPoiArray)
            {
                getUserTasks.Add(controller.GetAsyncCustomPoisJson(
                    provider.Value,
                    provider.Key,
                    mapB.Northeast.Latitude.ToString(),
                    mapB.Southwest.Longitude.ToString(),
                    mapB.Southwest.Latitude.ToString(),
                    mapB.Northeast.Longitude.ToString(),
                    ct));
            }
            Log.Info("AroundMeFragment", "LoadCustomPoiList ending");
            await Task.WhenAll(getUserTasks);
            foreach (Task<List<CustomPoi>> task in getUserTasks)
            {
                Log.Info("AroundMeFragment", "CarSharing " + task.Result.Count.ToString());
                listCustomPoi.AddRange(task.Result);
            }
            return listCustomPoi;
        }

        /// <summary>
        /// Waits 50 ms between two cancellation checks, so a newer camera change can cancel this
        /// load before the layer query runs. It writes visibleLayers directly from the worker
        /// thread and returns it.
        /// </summary>
        private List<Layers> LoadListLayers(LatLngBounds mapBbox, double mapZoom, CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                Thread.Sleep(50);
                ct.ThrowIfCancellationRequested();
                if (myLayersTypeArray != null)
                {
                    double[] range = GetViewportCoordinatesRange(mapBbox);
                    visibleLayers = DataLayersController.GetLayersByCoords(range, myLayersTypeArray).ToList();
                    ct.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "GoogleMapPoiFragment - LoadPoiList" + ex.Message);
            }
            return visibleLayers;
        }

        /// <summary>
        /// True only while the child map fragment is attached, visible and has a view; Activity
        /// must be non-null when this is called.
        /// </summary>
        private bool MapFragmentExist()
        {
            AndroidX.Fragment.App.Fragment mapFragment = Activity.SupportFragmentManager.FindFragmentByTag("MapFragment");
            return mapFragment != null && mapFragment.IsVisible && mapFragment.View != null;
        }

        /// <summary>
        /// Same three filters as LoadPoi, applied to the types stored by DataPoiTypeController;
        /// each array reads the types again.
        /// </summary>
        private void ReloadPoisList()
        {
            Console.WriteLine("ReloadPoisList" + myPoiTypeArray?.ToString());
            myPoiTypeArray = DataPoiTypeController.GetPoiTypes()
                .Where(x => x.IndVisualizzaSuMappaAlternate && !x.islayer && string.IsNullOrEmpty(x.url_provider))
                .Select(t => t.id)
                .ToArray();
            providerPoiArray = DataPoiTypeController.GetPoiTypes()
                .Where(x => x.IndVisualizzaSuMappaAlternate && x.url_provider != null && x.url_provider != string.Empty && !x.islayer)
                .ToDictionary(t => t.id, t => t.url_provider);
            myLayersTypeArray = DataPoiTypeController.GetPoiTypes()
                .Where(x => x.IndVisualizzaSuMappaAlternate && x.islayer)
                .Select(t => t.id)
                .ToArray();
            Console.WriteLine("ReloadPoisList" + myPoiTypeArray?.ToString());
        }

        /// <summary>
        /// True when any edge of orig goes past the saved area. For example, saved north 45.60 and
        /// view north 45.65 returns true.
        /// </summary>
        private bool CheckIfOutOfBox(LatLngBounds orig)
        {
            return mapBsaved.Northeast.Latitude < orig.Northeast.Latitude
                || mapBsaved.Southwest.Longitude > orig.Southwest.Longitude
                || mapBsaved.Southwest.Latitude > orig.Southwest.Latitude
                || mapBsaved.Northeast.Longitude < orig.Northeast.Longitude;
        }

        /// <summary>
        /// Does nothing when the id has no marker, for example when the journey had no such stop.
        /// </summary>
        public void OpenMarkerBalloonAndCenterMapFromIdDetailPoi(string idDetailPoi, float? zoomLevel)
        {
            if (markersDetailIdDictionary.ContainsKey(idDetailPoi))
            {
                OpenMarkerBalloonAndCenterMap(markersDetailIdDictionary[idDetailPoi], zoomLevel);
            }
        }

        /// <summary>
        /// Ordinary POI markers are checked first, then highlighted ones, so an id present in both
        /// opens the ordinary marker.
        /// </summary>
        public void OpenMarkerBalloonAndCenterMapFromIdPoi(int idPoi, float? zoomLevel)
        {
            if (markerPoiIdDictionary.ContainsKey(idPoi))
            {
                OpenMarkerBalloonAndCenterMap(markerPoiIdDictionary[idPoi], zoomLevel);
                return;
            }
            if (markerHighlightedPoiIdDictionary.ContainsKey(idPoi))
            {
                OpenMarkerBalloonAndCenterMap(markerHighlightedPoiIdDictionary[idPoi], zoomLevel);
            }
        }

        /// <summary>
        /// Remembers the marker so that ChangeMapView can re-center on it after the padding
        /// changes.
        /// </summary>
        public void OpenMarkerBalloonAndCenterMap(Marker markerSelected, float? zoomLevel)
        {
            markerSelected.ShowInfoWindow();
            openMarker = markerSelected;
            CenterMapView(markerSelected.Position, zoomLevel);
        }

        /// <summary>
        /// A null zoom keeps the current zoom; the camera animates over 100 ms.
        /// </summary>
        public void CenterMapView(LatLng coordinate, float? zoomLevel)
        {
            if (!zoomLevel.HasValue)
            {
                zoomLevel = MapZoom;
            }
            m_map.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(coordinate, zoomLevel.Value), 100, null);
        }

        /// <summary>
        /// Draws only LineString features. Those carrying line_id are registered with their stop_id
        /// for tap lookup, so such features must also carry stop_id.
        /// </summary>
        private void DrawPolylines(List<Feature> lineFeature, string colorKey)
        {
            lineFeature = lineFeature.Where(x => x.Geometry.Type.Equals(GeometryType.LineString.ToString())).ToList();
            Color color = Color.Black;
            foreach (Feature feature in lineFeature)
            {
                color = GetLineColor(feature, colorKey);
                PolylineOptions options = GetPolylineOptions(feature, color);
                Polyline polyline = m_map.AddPolyline(options);
                if (feature.Properties.ContainsKey("line_id"))
                {
                    polylineLineIdDict.Add(new WsLineeParameter
                    {
                        line_id = (string)feature.Properties["line_id"],
                        stop_id = (string)feature.Properties["stop_id"]
                    }, polyline);
                }
            }
        }

        /// <summary>
        /// Fills the first ring of the last feature's polygon coordinates, which are [longitude,
        /// latitude] pairs. On Radiobus maps the polygon is tagged with the whole feature list as
        /// JSON, which OnMapClick reads back. Any failure is logged and no polygon is added.
        /// </summary>
        private void DrawPetal(List<Feature> features, string colorKey)
        {
            Color color = new Color(130, 140, 230, 100);
            try
            {
                List<double[]> coordinates = JsonConvert.DeserializeObject<List<List<double[]>>>(features.LastOrDefault().Geometry.Coordinates.ToString()).ElementAt(0);
                color = GetPolygonColor(features.LastOrDefault(), colorKey);
                PolygonOptions options = GetPolygonOptions(coordinates, color);
                Polygon polygon = m_map.AddPolygon(options);
                if (mapType == MapTypes.Radiobus)
                {
                    polygon.Tag = JsonConvert.SerializeObject(features);
                    // Polygons are not clickable, so taps reach OnMapClick, which finds them with
                    // IsPointInPolygon.
                    polygon.Clickable = false;
                }
                polygons.Add(polygon);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Same drawing as the list overload, for one feature. On Journey maps the polygon is
        /// tagged with the line found by the feature's line_id, which OnMapClick reads back.
        /// </summary>
        private void DrawPetal(Feature feature, string colorKey)
        {
            Color color = new Color(130, 140, 230, 100);
            try
            {
                List<double[]> coordinates = JsonConvert.DeserializeObject<List<List<double[]>>>(feature.Geometry.Coordinates.ToString()).ElementAt(0);
                color = GetPolygonColor(feature, colorKey);
                PolygonOptions options = GetPolygonOptions(coordinates, color);
                Polygon polygon = m_map.AddPolygon(options);
                if (mapType == MapTypes.Journey)
                {
                    polygon.Tag = JsonConvert.SerializeObject(DataLineeController.GetLineaById(feature.Properties["line_id"].ToString()));
                    polygon.Clickable = false;
                }
                polygons.Add(polygon);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Adds a centered marker for each Point feature, unless its id_poi already has a marker,
        /// and registers it under that id. Stops with terminal "1" get the terminal bitmap. row1
        /// becomes the title, with " &gt;" added when PoiHasDetail is true, and row3 the snippet.
        /// </summary>
        public void DrawStopsLine(List<Feature> features)
        {
            List<Feature> stops = features.Where(x => x.Geometry.Type.Equals(GeometryType.Point.ToString())).ToList();
            // Both bitmaps are built once per call and shared by all stops.
            Bitmap stopBitmap = GetBitmap(false);
            Bitmap terminalBitmap = GetBitmap(true);
            foreach (Feature stop in stops)
            {
                Dictionary<string, object> properties = stop.Properties;
                int? idPoi = properties.ContainsKey("id_poi") ? Convert.ToInt32(properties["id_poi"]) : (int?)null;
                if (!idPoi.HasValue || !markerPoiIdDictionary.ContainsKey(idPoi.Value))
                {
                    double[] coordinates = null;
                    if (stop.Geometry.Coordinates != null)
                    {
                        coordinates = JsonConvert.DeserializeObject<double[]>(stop.Geometry.Coordinates.ToString());
                    }
                    MarkerOptions options = new MarkerOptions();
                    // GeoJSON stores [longitude, latitude], so index 1 is the latitude.
                    options.SetPosition(new LatLng(coordinates[1], coordinates[0]));
                    options.SetTitle(PoiHasDetail(properties) ? (string)properties["row1"] + " >" : (string)properties["row1"]);
                    options.SetSnippet((string)properties["row3"]);
                    options.Anchor(0.5f, 0.5f);
                    options.SetIcon(BitmapDescriptorFactory.FromBitmap(stopBitmap));
                    if (stop.Properties.TryGetValue("terminal", out object terminal) && (string)terminal == "1")
                    {
                        options.SetIcon(BitmapDescriptorFactory.FromBitmap(terminalBitmap));
                    }
                    Marker marker = m_map.AddMarker(options);
                    if (idPoi.HasValue)
                    {
                        markerPoiIdDictionary.Add(idPoi.Value, marker);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one of two drawables onto a square ARGB bitmap whose side comes from a dimension
        /// resource, scaling the drawable to fill it.
        /// </summary>
        protected Bitmap GetBitmap(bool isTerminal = false)
        {
            int size = Resources.GetDimensionPixelSize(2131165505);
            Bitmap bitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            Drawable drawable = ContextCompat.GetDrawable(Activity, 2131230884);
            if (isTerminal)
            {
                drawable = ContextCompat.GetDrawable(Activity, 2131230885);
            }
            drawable.SetBounds(0, 0, bitmap.Width, bitmap.Height);
            drawable.Draw(canvas);
            return bitmap;
        }

        /// <summary>
        /// Adds a marker for every Point feature of a journey. The first stop gets the start icon
        /// under key "start" and the last the end icon under "end". Stops in between use their POI
        /// type icon and are registered by id_poi and detail_id. A journey with a single stop only
        /// gets the start marker. Duplicate keys make Add throw.
        /// </summary>
        public void DrawStopsPercorso(List<Feature> features)
        {
            List<Feature> stops = features.Where(x => x.Geometry.Type.Equals(GeometryType.Point.ToString())).ToList();
            foreach (Feature stop in stops)
            {
                Dictionary<string, object> properties = stop.Properties;
                double[] coordinates = null;
                if (stop.Geometry.Coordinates != null)
                {
                    coordinates = JsonConvert.DeserializeObject<double[]>(stop.Geometry.Coordinates.ToString());
                }
                MarkerOptions options = new MarkerOptions();
                options.SetPosition(new LatLng(coordinates[1], coordinates[0]));
                options.SetTitle(PoiHasDetail(properties) ? (string)properties["row1"] + " >" : (string)properties["row1"]);
                options.SetSnippet((string)properties["row3"]);
                Marker marker;
                // Compares references, so only the exact first and last feature objects match.
                if (stop == stops.First())
                {
                    options.SetIcon(BitmapDescriptorFactory.FromResource(2131230970));
                    marker = m_map.AddMarker(options);
                    markersDetailIdDictionary.Add("start", marker);
                }
                else if (stop == stops.Last())
                {
                    options.SetIcon(BitmapDescriptorFactory.FromResource(2131230890));
                    marker = m_map.AddMarker(options);
                    markersDetailIdDictionary.Add("end", marker);
                }
                else
                {
                    if (properties.ContainsKey("id_poitype"))
                    {
                        options.SetIcon(IconPoiType(properties["id_poitype"].ToString()));
                    }
                    marker = m_map.AddMarker(options);
                    if (properties.ContainsKey("id_poi"))
                    {
                        markerPoiIdDictionary.Add(Convert.ToInt32(properties["id_poi"]), marker);
                    }
                    if (properties.ContainsKey("detail_id"))
                    {
                        markersDetailIdDictionary.Add(properties["detail_id"].ToString(), marker);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a line's LineString features into new temporary lists, plus markers for its stops
        /// that have no POI marker yet. Each new stop marker is recorded both in
        /// markerPoiIdDictionary and in tempStops so OnMapClick can remove both together.
        /// </summary>
        public void DrawTempPolyline(LineaPolyline lineaPolyline)
        {
            tempPolyline = new List<Polyline>();
            List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>(lineaPolyline.polyline["features"].ToString());
            List<Feature> lineFeatures = features.Where(x => x.Geometry.Type.Equals(GeometryType.LineString.ToString())).ToList();
            Color color = Color.Black;
            foreach (Feature lineFeature in lineFeatures)
            {
                color = GetLineColor(lineFeature, "colore");
                PolylineOptions options = GetPolylineOptions(lineFeature, color);
                Polyline polyline = m_map.AddPolyline(options);
                tempPolyline.Add(polyline);
            }
            tempStops = new List<Marker>();
            foreach (Feature stop in features.Where(x => x.Geometry.Type.Equals(GeometryType.Point.ToString())).ToList())
            {
                Dictionary<string, object> properties = stop.Properties;
                int? idPoi = properties.ContainsKey("id_poi") ? Convert.ToInt32(properties["id_poi"]) : (int?)null;
                if (!idPoi.HasValue || !markerPoiIdDictionary.ContainsKey(idPoi.Value))
                {
                    double[] coordinates = null;
                    if (stop.Geometry.Coordinates != null)
                    {
                        coordinates = JsonConvert.DeserializeObject<double[]>(stop.Geometry.Coordinates.ToString());
                    }
                    MarkerOptions options = new MarkerOptions();
                    options.SetPosition(new LatLng(coordinates[1], coordinates[0]));
                    options.SetTitle(PoiHasDetail(properties) ? (string)properties["row1"] + " >" : (string)properties["row1"]);
                    options.SetSnippet((string)properties["row3"]);
                    Bitmap stopBitmap = GetBitmap(false);
                    options.Anchor(0.5f, 0.5f);
                    options.SetIcon(BitmapDescriptorFactory.FromBitmap(stopBitmap));
                    Marker marker = m_map.AddMarker(options);
                    if (idPoi.HasValue)
                    {
                        markerPoiIdDictionary.Add(idPoi.Value, marker);
                    }
                    tempStops.Add(marker);
                }
            }
        }

        /// <summary>
        /// Posts to the main thread, since this runs from a thread pool continuation and map
        /// objects must be changed on the UI thread. Example: markers {1,2,3}, OriginalPoiKey {3}
        /// and pois {2,4} draws 4, removes 1 and keeps 2 and 3.
        /// </summary>
        public void DrawMarkers(List<Poi> pois)
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    int[] poiIds = pois.Select(x => x.id).ToArray();
                    int[] markerIds = markerPoiIdDictionary.Keys.ToArray();
                    int[] newIds = poiIds.Except(markerIds).ToArray();
                    foreach (int id in newIds)
                    {
                        Poi poi = pois.FirstOrDefault(p => p.id == id);
                        if (poi != null)
                        {
                            DrawSinglePoiMarker(poi, false);
                        }
                    }
                    foreach (int oldId in markerIds.Except(poiIds.Concat(OriginalPoiKey)).ToArray())
                    {
                        markerPoiIdDictionary[oldId].Remove();
                        markerPoiIdDictionary.Remove(oldId);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        /// <summary>
        /// Adds the " &gt;" suffix when the POI has detail. The icon key is the type id, id plus
        /// "t" for a radiobus terminal, or empty for the default icon when there is no type.
        /// Highlighted markers go to their own dictionary; adding an id already present throws.
        /// </summary>
        public void DrawSinglePoiMarker(Poi item, bool highlighted = false)
        {
            MarkerOptions options = new MarkerOptions();
            options.SetPosition(new LatLng(item.lat, item.lon));
            if (PoiHasDetail(item))
            {
                options.SetTitle(item.title + " >");
            }
            else
            {
                options.SetTitle(item.title);
            }
            options.SetSnippet(item.descr);
            if (item.PoiType == null)
            {
                options.SetIcon(IconPoiType(string.Empty));
            }
            else if (item.IsTerminal() && item.PoiType.id == (int)PoiTypeID.Radiobus)
            {
                options.SetIcon(IconPoiType(item.PoiType.id.ToString() + "t"));
            }
            else
            {
                options.SetIcon(IconPoiType(item.PoiType.id.ToString()));
            }
            Marker marker = m_map.AddMarker(options);
            if (highlighted)
            {
                markerHighlightedPoiIdDictionary.Add(item.id, marker);
                return;
            }
            markerPoiIdDictionary.Add(item.id, marker);
        }

        /// <summary>
        /// Same diff as DrawMarkers but keyed by the custom POI's string Id and without a protected
        /// set. customPoiDetail is set before posting so info-window clicks see the same list.
        /// </summary>
        public void DrawCustomPoiMarkers(List<CustomPoi> customPoi)
        {
            customPoiDetail = customPoi;
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    string[] poiIds = customPoi.Select(x => x.Id).ToArray();
                    string[] markerIds = markerCustomPoiIdDictionary.Keys.ToArray();
                    string[] newIds = poiIds.Except(markerIds).ToArray();
                    foreach (string id in newIds)
                    {
                        CustomPoi poi = customPoi.FirstOrDefault(p => p.Id == id);
                        if (poi != null)
                        {
                            DrawSingleCustomPoiMarker(poi, false);
                        }
                    }
                    foreach (string oldId in markerIds.Except(poiIds).ToArray())
                    {
                        markerCustomPoiIdDictionary[oldId].Remove();
                        markerCustomPoiIdDictionary.Remove(oldId);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        /// <summary>
        /// The icon is the drawable named by Brand. A missing drawable throws, which ends the
        /// current DrawCustomPoiMarkers pass before the remaining new POIs are drawn.
        /// </summary>
        private void DrawSingleCustomPoiMarker(CustomPoi item, bool highlighted = false)
        {
            MarkerOptions options = new MarkerOptions();
            options.SetPosition(new LatLng(item.Lat, item.Lon));
            if (!string.IsNullOrEmpty(PoiHasDetail(item)))
            {
                options.SetTitle(item.Title + " >");
            }
            else
            {
                options.SetTitle(item.Title);
            }
            options.SetSnippet(item.SubTitle);
            int iconId = Resources.GetIdentifier(item.Brand, "drawable", Application.Context.PackageName);
            if (iconId == 0)
            {
                throw new Exception();
            }
            BitmapDescriptor icon = BitmapDescriptorFactory.FromResource(iconId);
            options.SetIcon(icon);
            Marker marker = m_map.AddMarker(options);
            markerCustomPoiIdDictionary.Add(item.Id, marker);
        }

        /// <summary>
        /// Diffs the layer ids against layerOnMap on the main thread. Each new layer's "Features"
        /// entry is one feature, drawn in the colour parsed from its type's layercolor. A layer
        /// that fails to parse is logged and skipped.
        /// </summary>
        public void DrawLayers(List<Layers> layer)
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                int[] layerIds = layer.Select(x => x.id).ToArray();
                int[] onMapIds = layerOnMap.Keys.ToArray();
                int[] newIds = layerIds.Except(onMapIds).ToArray();
                Color color = Color.Brown;
                foreach (int id in newIds)
                {
                    Layers item = layer.FirstOrDefault(p => p.id == id);
                    if (item != null)
                    {
                        try
                        {
                            Feature feature = JsonConvert.DeserializeObject<Feature>(item.geoJson["Features"].ToString());
                            color = Color.ParseColor(item.PoiType.layercolor);
                            PolylineOptions options = GetPolylineOptions(feature, color);
                            layerOnMap.Add(id, m_map.AddPolyline(options));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                foreach (int poi in onMapIds.Except(layerIds).ToArray())
                {
                    layerOnMap.FirstOrDefault(x => x.Key == poi).Value.Remove();
                    layerOnMap[poi].Remove();
                    layerOnMap.Remove(poi);
                }
            });
        }

        /// <summary>
        /// Order is south latitude, north latitude, west longitude, east longitude, as expected by
        /// the POI and layer queries.
        /// </summary>
        public double[] GetViewportCoordinatesRange(LatLngBounds mapBbox)
        {
            return new double[]
            {
                mapBbox.Southwest.Latitude,
                mapBbox.Northeast.Latitude,
                mapBbox.Southwest.Longitude,
                mapBbox.Northeast.Longitude
            };
        }

        /// <summary>
        /// Tagged markers come first. A tag that deserializes as Linee is passed on unchanged. If
        /// deserialization throws JsonSerializationException, for example on a JSON array, the tag
        /// is read as a feature list and the last feature's service_id is passed instead. Otherwise
        /// the marker is matched by Id against the POI dictionaries, then against the custom POI
        /// markers.
        /// </summary>
        private void MapOnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            if (e.Marker.Tag != null)
            {
                try
                {
                    if (JsonConvert.DeserializeObject<Linee>((string)e.Marker.Tag) != null)
                    {
                        mCallback.OnMarkerInfoClicked((string)e.Marker.Tag);
                        return;
                    }
                }
                catch (JsonSerializationException ex)
                {
                    Console.WriteLine(ex.Message);
                    try
                    {
                        List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>((string)e.Marker.Tag);
                        if (features != null)
                        {
                            mCallback.OnMarkerInfoClicked(features.LastOrDefault().Properties["service_id"].ToString());
                            return;
                        }
                    }
                    catch (Exception innerEx)
                    {
                        Console.WriteLine(innerEx.Message);
                    }
                }
            }

            int idPoiSelected = 0;
            KeyValuePair<int, Marker> poiEntry = markerPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id);
            // FirstOrDefault returns a pair with key 0 and a null marker when nothing matches, so
            // equality with default means not found.
            if (!poiEntry.Equals(default(KeyValuePair<int, Marker>)))
            {
                idPoiSelected = poiEntry.Key;
                if (idPoiSelected != 0)
                {
                    mCallback.OnMarkerInfoClicked(idPoiSelected);
                }
            }
            else
            {
                poiEntry = markerHighlightedPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id);
                if (!poiEntry.Equals(default(KeyValuePair<int, Marker>)))
                {
                    idPoiSelected = poiEntry.Key;
                    if (idPoiSelected != 0)
                    {
                        mCallback.OnMarkerInfoClicked(idPoiSelected);
                    }
                }
            }

            string idCustomPoiSelected = string.Empty;
            KeyValuePair<string, Marker> customEntry = markerCustomPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id);
            if (!customEntry.Equals(default(KeyValuePair<string, Marker>)))
            {
                idCustomPoiSelected = customEntry.Key;
                if (idCustomPoiSelected != string.Empty)
                {
                    CustomPoi customPoi = customPoiDetail.FirstOrDefault(p => p.Id == idCustomPoiSelected);
                    mCallback.OnMarkerInfoClicked(customPoi);
                }
            }
        }

        /// <summary>
        /// Centers at the current zoom rather than changing it.
        /// </summary>
        private void MapOnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            openMarker = markerClickEventArgs.Marker;
            openMarker.ShowInfoWindow();
            CenterMapView(openMarker.Position, MapZoom);
        }

        /// <summary>
        /// While a temporary line exists, a tap inside the bounding box of any of its polylines
        /// removes all temporary polylines and their stop markers. Otherwise the first registered
        /// line whose bounding box contains the tap is reported through OnPolylineClicked. Bounding
        /// boxes are used, so a tap near a line but off it can still count.
        /// </summary>
        public void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            Log.Info("GoogleMapPoiFragment", "OnMapClick" + e.Point?.ToString());
            if (tempPolyline != null && tempPolyline.Count > 0)
            {
                Log.Info("GoogleMapPoiFragment", "Removing tempPolyline");
                bool clickedOnPolyline = false;
                foreach (Polyline polyline in tempPolyline)
                {
                    if (GetBoundingBox(polyline.Points).Contains(e.Point))
                    {
                        clickedOnPolyline = true;
                    }
                }
                if (clickedOnPolyline)
                {
                    tempPolyline.ForEach(x => x.Remove());
                    // Set to null, which the null check at the start of this handler accepts on
                    // the next tap.
                    tempPolyline = null;
                    tempStops.ForEach(marker =>
                    {
                        marker.Remove();
                        // Finds the marker's POI id by marker equality; if none matches, key is 0.
                        int key = markerPoiIdDictionary.FirstOrDefault(x => x.Value.Equals(marker)).Key;
                        markerPoiIdDictionary.Remove(key);
                    });
                    tempStops = null;
                }
            }
            else
            {
                WsLineeParameter lineParam = null;
                if (polylineLineIdDict == null)
                {
                    return;
                }
                foreach (KeyValuePair<WsLineeParameter, Polyline> entry in polylineLineIdDict)
                {
                    if (GetBoundingBox(entry.Value.Points).Contains(e.Point))
                    {
                        lineParam = entry.Key;
                        break;
                    }
                }
                if (lineParam != null)
                {
                    Log.Info("GoogleMapPoiFragment", "mCallback.OnPolylineClicked: " + lineParam?.ToString());
                    mCallback.OnPolylineClicked(lineParam);
                }
            }

            // On Journey maps the first tap inside an area adds a marker tagged with the area's
            // line and opens it. markerOnMap blocks any later marker.
            if (mapType == MapTypes.Journey && !markerOnMap && polygons != null)
            {
                foreach (Polygon polygon in polygons)
                {
                    if (IsPointInPolygon(polygon.Points, e.Point))
                    {
                        Linee line = JsonConvert.DeserializeObject<Linee>((string)polygon.Tag);
                        if (line == null)
                        {
                            return;
                        }
                        MarkerOptions options = new MarkerOptions();
                        options.SetPosition(new LatLng(e.Point.Latitude, e.Point.Longitude));
                        options.SetTitle(LocalizedString.RadiobusClaim + " >");
                        options.SetSnippet(line.descr);
                        options.SetIcon(BitmapDescriptorFactory.FromResource(2131231059));
                        Marker marker = m_map.AddMarker(options);
                        marker.Tag = JsonConvert.SerializeObject(line);
                        OpenMarkerBalloonAndCenterMap(marker, MapZoom);
                        markerOnMap = true;
                    }
                }
            }

            // On Radiobus maps a tap inside an area replaces the earlier tap markers with one at
            // the first feature's coordinates, tagged with the feature list and opened at zoom 13.
            if (mapType == MapTypes.Radiobus && polygons != null)
            {
                foreach (Polygon polygon in polygons)
                {
                    if (IsPointInPolygon(polygon.Points, e.Point))
                    {
                        foreach (Marker oldMarker in markers)
                        {
                            oldMarker.Remove();
                        }
                        List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>((string)polygon.Tag);
                        if (features == null)
                        {
                            return;
                        }
                        Linee line = DataLineeController.GetLineaById(features.LastOrDefault().Properties["line_id"].ToString());
                        if (line == null)
                        {
                            return;
                        }
                        MarkerOptions options = new MarkerOptions();
                        double[] coordinates = JsonConvert.DeserializeObject<double[]>(features.FirstOrDefault().Geometry.Coordinates.ToString());
                        options.SetPosition(new LatLng(coordinates[1], coordinates[0]));
                        options.SetTitle(LocalizedString.RadiobusLinePlaceholder + " >");
                        options.SetSnippet(line.descr);
                        options.SetIcon(BitmapDescriptorFactory.FromResource(2131231059));
                        Marker marker = m_map.AddMarker(options);
                        marker.Tag = JsonConvert.SerializeObject(features);
                        markers.Add(marker);
                        OpenMarkerBalloonAndCenterMap(marker, 13f);
                    }
                }
            }
        }

        /// <summary>
        /// Ray casting, with latitude as y and longitude as x. For every edge whose latitudes
        /// straddle the test latitude, it computes the edge's longitude at that latitude and
        /// toggles the result when that longitude is west of the point. Example: square
        /// (0,0),(0,2),(2,2),(2,0) with test (1,1) gets one toggle, from the edge at longitude 0,
        /// so the result is true. The straddle test keeps the divisor from being zero.
        /// </summary>
        public static bool IsPointInPolygon(IList<LatLng> polygon, LatLng testPoint)
        {
            bool result = false;
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                if (polygon.ElementAt(i).Latitude < testPoint.Latitude && polygon.ElementAt(j).Latitude >= testPoint.Latitude
                    || polygon.ElementAt(j).Latitude < testPoint.Latitude && polygon.ElementAt(i).Latitude >= testPoint.Latitude)
                {
                    if (polygon.ElementAt(i).Longitude
                        + (testPoint.Latitude - polygon.ElementAt(i).Latitude) / (polygon.ElementAt(j).Latitude - polygon[i].Latitude)
                        * (polygon.ElementAt(j).Longitude - polygon[i].Longitude) < testPoint.Longitude)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }

        /// <summary>
        /// Bounds that just contain every point of the line, used by OnMapClick as a rough hit
        /// area.
        /// </summary>
        protected LatLngBounds GetBoundingBox(IList<LatLng> pointsList)
        {
            LatLngBounds.Builder builder = LatLngBounds.InvokeBuilder();
            foreach (LatLng point in pointsList)
            {
                builder.Include(point);
            }
            return builder.Build();
        }

        /// <summary>
        /// Turns "rgb(r,g,b)" into an opaque colour; for example "rgb(255,0,0)" gives red. A
        /// missing key, unmatched text or a component over 255 gives black.
        /// </summary>
        public static Color GetLineColor(Feature lineFeature, string key)
        {
            try
            {
                string[] rgb = GetColorFromString((string)lineFeature.Properties[key]);
                return new Color(Convert.ToByte(rgb[0]), Convert.ToByte(rgb[1]), Convert.ToByte(rgb[2]));
            }
            catch (Exception)
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// Same parsing as GetLineColor but with alpha 100. Pure black and any failure both give
        /// the default (130,140,230,100); for example "rgb(10,20,30)" gives (10,20,30,100).
        /// </summary>
        public static Color GetPolygonColor(Feature lineFeature, string key)
        {
            try
            {
                string[] rgb = GetColorFromString((string)lineFeature.Properties[key]);
                return Convert.ToInt32(rgb[0]) == 0 && Convert.ToInt32(rgb[1]) == 0 && Convert.ToInt32(rgb[2]) == 0
                    ? new Color(130, 140, 230, 100)
                    : new Color(Convert.ToInt32(rgb[0]), Convert.ToInt32(rgb[1]), Convert.ToInt32(rgb[2]), 100);
            }
            catch (Exception)
            {
                return new Color(130, 140, 230, 100);
            }
        }

        /// <summary>
        /// Width 7 and z-index 2 keep lines above the area polygons at z-index 1. Coordinates are
        /// [longitude, latitude] pairs.
        /// </summary>
        private static PolylineOptions GetPolylineOptions(Feature lineFeature, Color colour)
        {
            PolylineOptions options = new PolylineOptions();
            options.InvokeColor(colour.ToArgb());
            options.InvokeWidth(7f);
            options.InvokeZIndex(2f);
            foreach (double[] point in JsonConvert.DeserializeObject<List<double[]>>(lineFeature.Geometry.Coordinates.ToString()))
            {
                options.Add(new LatLng(point[1], point[0]));
            }
            return options;
        }

        /// <summary>
        /// Fill only, with zero stroke width, below polylines.
        /// </summary>
        private static PolygonOptions GetPolygonOptions(List<double[]> coordinates, Color colour)
        {
            PolygonOptions options = new PolygonOptions();
            options.InvokeFillColor(colour.ToArgb());
            options.InvokeStrokeWidth(0f);
            options.InvokeZIndex(1f);
            foreach (double[] point in coordinates)
            {
                options.Add(new LatLng(point[1], point[0]));
            }
            return options;
        }

        /// <summary>
        /// An empty key gives the default icon. Otherwise the drawable "point_" plus the key is
        /// loaded and cached, so "5t" loads "point_5t". A missing drawable returns the default
        /// without caching it, so the lookup repeats on each call.
        /// </summary>
        private BitmapDescriptor IconPoiType(string idPoiType)
        {
            if (defaultPoiTypeIcon == null)
            {
                defaultPoiTypeIcon = BitmapDescriptorFactory.FromResource(2131231080);
            }
            if (idPoiType.Equals(string.Empty))
            {
                return defaultPoiTypeIcon;
            }
            if (poiIcons.ContainsKey(idPoiType))
            {
                return poiIcons[idPoiType];
            }
            try
            {
                Console.WriteLine("IMG BITMAP CACHE MISS");
                int iconId = Resources.GetIdentifier("point_" + idPoiType, "drawable", Context.PackageName);
                if (iconId == 0)
                {
                    throw new Exception();
                }
                BitmapDescriptor icon = BitmapDescriptorFactory.FromResource(iconId);
                poiIcons.Add(idPoiType, icon);
                return icon;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return defaultPoiTypeIcon;
            }
        }

        /// <summary>
        /// Stops of type 12 never show detail; other features have detail exactly when they carry
        /// id_poi.
        /// </summary>
        public static bool PoiHasDetail(Dictionary<string, object> geoJsonProperties)
        {
            if (geoJsonProperties.ContainsKey("id_poitype") && Convert.ToInt32(geoJsonProperties["id_poitype"]) == 12)
            {
                return false;
            }
            return geoJsonProperties.ContainsKey("id_poi");
        }

        private static bool PoiIsBusOrMetro(Poi p)
        {
            return p != null && p.PoiType != null && (p.PoiType.id == (int)PoiTypeID.Metro || p.PoiType.id == (int)PoiTypeID.FermateSup || p.PoiType.id == (int)PoiTypeID.Radiobus);
        }

        /// <summary>
        /// POIs of the types in PoiIsBusOrMetro always have detail; others need a detail URL on
        /// their type or a JSON detail of their own.
        /// </summary>
        public static bool PoiHasDetail(Poi poi)
        {
            return PoiIsBusOrMetro(poi)
                || poi.PoiType != null && (!string.IsNullOrEmpty(poi.PoiType.url_detail) || !string.IsNullOrEmpty(poi.PoiJsonDetail));
        }

        /// <summary>
        /// Returns the type's detail URL; callers treat a non-empty string as having detail.
        /// </summary>
        public static string PoiHasDetail(CustomPoi poi)
        {
            return poi.PoiType.url_detail;
        }

        /// <summary>
        /// Matches "rgb(", three digit groups separated by any single character, and ")" at the
        /// end. So "rgb(12,34,56)" gives {"12","34","56"}, while "rgb(12, 34, 56)" does not match
        /// and returns null.
        /// </summary>
        public static string[] GetColorFromString(string input)
        {
            Match match = Regex.Match(input, "rgb\\((\\d+).(\\d+).(\\d+)\\)$");
            if (match.Success)
            {
                return new string[] { match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value };
            }
            return null;
        }

        /// <summary>
        /// Animates back to maxZtile when the zoom goes past it, reports the new bounds and zoom to
        /// the host, then starts a load that cancels the previous one. Errors are caught because
        /// async void exceptions would otherwise reach the main loop.
        /// </summary>
        public async void MapOnCameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            try
            {
                if (m_map != null && MapFragmentExist())
                {
                    if (e.Position.Zoom > maxZtile)
                    {
                        // The animation fires another camera change, which runs this handler again
                        // at the clamped zoom.
                        m_map.AnimateCamera(CameraUpdateFactory.ZoomTo(maxZtile));
                    }
                    LatLngBounds bounds = m_map.Projection.VisibleRegion.LatLngBounds;
                    double zoom = e.Position.Zoom;
                    mCallback.OnMapCameraChange(bounds, zoom);
                    tokenMapCameraSource = new CancellationTokenSource();
                    tokenMapCamera = tokenMapCameraSource.Token;
                    await LoadLocalPoiAsync(tokenMapCamera);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void ChangeMapView(MapViewType mapViewType)
        {
            try
            {
                // Stored before the checks, so the requested view type is kept even while the map
                // or Bbox is missing.
                this.mapViewType = mapViewType;
                if (m_map == null || Bbox == null)
                {
                    return;
                }
                switch (mapViewType)
                {
                    case MapViewType.Middle:
                        if (halfMapHeight == 0)
                        {
                            FrameLayout mapContainer = View.FindViewById<FrameLayout>(2131296854);
                            if (mapContainer == null)
                            {
                                return;
                            }
                            halfMapHeight = mapContainer.Height / 2;
                        }
                        // Bottom padding is half the map height plus the difference between 80 dp
                        // and 50 dp, which keeps the map's center above a half-height panel.
                        layoutMap.SetPadding(0, 0, 0, halfMapHeight - (int)Utility.DpToPixels(50) + (int)Utility.DpToPixels(80));
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.M
                            && Context.CheckSelfPermission("android.permission.ACCESS_COARSE_LOCATION") == Permission.Granted
                            && Context.CheckSelfPermission("android.permission.ACCESS_FINE_LOCATION") == Permission.Granted
                            || Build.VERSION.SdkInt < BuildVersionCodes.M)
                        {
                            m_map.MyLocationEnabled = true;
                        }
                        break;
                    case MapViewType.Open:
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.M
                            && Context.CheckSelfPermission("android.permission.ACCESS_COARSE_LOCATION") == Permission.Granted
                            && Context.CheckSelfPermission("android.permission.ACCESS_FINE_LOCATION") == Permission.Granted
                            || Build.VERSION.SdkInt < BuildVersionCodes.M)
                        {
                            m_map.MyLocationEnabled = true;
                        }
                        layoutMap.SetPadding(0, 0, 0, 0);
                        break;
                }
                if (mapType == MapTypes.Journey && this.mapViewType == MapViewType.Middle && !ViewUtility.IsTabletDevice && Bbox != null && !ChangeBbox)
                {
                    LatLng northEast = Bbox.Northeast;
                    LatLng southWest = Bbox.Southwest;
                    double northLatitude = northEast.Latitude;
                    double southLatitude = southWest.Latitude;
                    // On phones in Journey Middle view, the bounds extend north by the latitude
                    // span divided by 1.2 and south by a quarter span. For example, a span of 0.12
                    // adds 0.10 north and 0.03 south. The 300 pixel padding frames the route above
                    // the panel.
                    double newNorthLatitude = northLatitude + Math.Abs(northLatitude - southLatitude) / 1.2;
                    LatLngBounds bounds = new LatLngBounds(
                        new LatLng(southLatitude - Math.Abs(northLatitude - southLatitude) / 4d, Bbox.Southwest.Longitude),
                        new LatLng(newNorthLatitude, Bbox.Northeast.Longitude));
                    m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 300));
                    ChangeBbox = true;
                }
                if (mapType == MapTypes.Line && this.mapViewType == MapViewType.Middle && !ViewUtility.IsTabletDevice && Bbox != null && !ChangeBbox)
                {
                    LatLng northEast = Bbox.Northeast;
                    LatLng southWest = Bbox.Southwest;
                    double northLatitude = northEast.Latitude;
                    double southLatitude = southWest.Latitude;
                    // Line maps extend the bounds by a quarter span both north and south, with 200
                    // pixel padding.
                    double newNorthLatitude = northLatitude + Math.Abs(northLatitude - southLatitude) / 4d;
                    LatLngBounds bounds = new LatLngBounds(
                        new LatLng(southLatitude - Math.Abs(northLatitude - southLatitude) / 4d, Bbox.Southwest.Longitude),
                        new LatLng(newNorthLatitude, Bbox.Northeast.Longitude));
                    m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 200));
                    ChangeBbox = true;
                }
                // An open info window is hidden and reopened so its marker is re-centered under
                // the new padding.
                if (openMarker != null && openMarker.IsInfoWindowShown)
                {
                    openMarker.HideInfoWindow();
                    OpenMarkerBalloonAndCenterMap(openMarker, MapZoom);
                }
                else
                {
                    Log.Info("GoogleMapPoiFragment", Bbox.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Debug("ChangeMapView: ", ex.StackTrace);
            }
        }

        /// <summary>
        /// The host context must implement IGoogleMap; all click and camera callbacks go through
        /// mCallback, so attaching to another context throws.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                mCallback = (IGoogleMap)context;
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidCastException(context?.ToString() + " must implement IGoogleMap" + ex.Message);
            }
        }

        /// <summary>
        /// Callbacks to the host: POI id, line tag or service id string, custom POI, camera bounds
        /// and zoom, and tapped line.
        /// </summary>
        public interface IGoogleMap
        {
            void OnMarkerInfoClicked(int idPoi);
            void OnMarkerInfoClicked(string idPoi);
            void OnMarkerInfoClicked(CustomPoi customPoi);
            void OnMapCameraChange(LatLngBounds bbox, double zoom);
            void OnPolylineClicked(WsLineeParameter lineParam);
        }

        /// <summary>
        /// Values travel as ints through the bundle, so changing them alters how saved arguments
        /// are read; 0 is also the default when no type was passed.
        /// </summary>
        public enum MapTypes
        {
            Journey = 0,
            Line = 1,
            OnlyMap = 2,
            MultiLine = 3,
            Radiobus = 4,
        }

        /// <summary>
        /// Middle pads the map for a half-height panel; Open removes the padding.
        /// </summary>
        public enum MapViewType
        {
            Middle = 0,
            Open = 1,
        }
    }
}
