/*
 * Hosts a Google Map inside a fragment and draws transit data on it: routes as polylines, stops
 * and points of interest as markers, and extra layers as polylines. It also passes marker,
 * polyline and camera events back to the hosting activity. NewInstance stores a map type and a
 * JSON parameter in the arguments, and OnCreate reads them back. OnViewCreated embeds a
 * SupportMapFragment and requests its map, and OnMapReady configures that map and draws according
 * to the map type. Later calls such as DrawMarkers, DrawCustomPoiMarkers and DrawLayers reconcile
 * map objects against new lists by id, keeping dictionaries from ids to map objects that the click
 * handlers search to identify what was tapped. Drawing calls use m_map, so they need the map to be
 * ready first.
 */
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polyline = Android.Gms.Maps.Model.Polyline;
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Android.Material.BottomSheet;
using Xamarin.Essentials;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// Implements IOnMapReadyCallback so that the embedded SupportMapFragment can hand its
    /// GoogleMap back through OnMapReady.
    /// </summary>
    public class GoogleMapFragment : AndroidX.Fragment.App.Fragment, IOnMapReadyCallback
    {
        /// <summary>
        /// Callback contract for the hosting context. OnAttach casts the context to it and stores
        /// the result in mCallback, and the event handlers below call it.
        /// </summary>
        public interface IGoogleMap
        {
            /// <summary>
            /// Receives the int key of the clicked marker, found in markerPoiIdDictionary or in
            /// markerHighlightedPoiIdDictionary, when its info window is tapped.
            /// </summary>
            void OnMarkerInfoClicked(int idPoi);
            /// <summary>
            /// Receives the string key of the clicked marker, found in markerCustomPoiIdDictionary,
            /// when its info window is tapped.
            /// </summary>
            void OnMarkerInfoClicked(string idPoi);
            /// <summary>
            /// Called from MapOnCameraChange with the visible bounds and the camera zoom of the
            /// change.
            /// </summary>
            void OnMapCameraChange(LatLngBounds bbox, double zoom);
            /// <summary>
            /// Called from OnMapClick with the key of the first registered polyline whose bounding
            /// box contains the tap.
            /// </summary>
            void OnPolylineClicked(WsLineeParameter lineParam);
        }

        public enum MapTypes
        {
            Journey,
            Line,
            /// <summary>
            /// The only type for which SetUpMapIfNeeded accepts an empty param; without one it just
            /// centers on the user.
            /// </summary>
            OnlyMap,
            MultiLine
        }

        /// <summary>
        /// Padding mode applied by ChangeMapView. The Preserve attributes keep these members from
        /// being removed by the Xamarin linker.
        /// </summary>
        public enum MapViewType
        {
            [Android.Runtime.Preserve]
            Middle,
            [Android.Runtime.Preserve]
            Open
        }

        /// <summary>
        /// Filled by DrawPolylines, only for features that carry line_id. OnMapClick walks it to
        /// turn a tap into the WsLineeParameter passed to OnPolylineClicked.
        /// </summary>
        private Dictionary<WsLineeParameter, Polyline> polylineLineIdDict = new Dictionary<WsLineeParameter, Polyline>();
        /// <summary>
        /// Cache used by IconPoiType, keyed by the poi type id string. Only icons whose drawable
        /// was found are stored, so misses are looked up again on each call.
        /// </summary>
        private Dictionary<string, BitmapDescriptor> poiIcons = new Dictionary<string, BitmapDescriptor>();

        /// <summary>
        /// Zoom used by the OnlyMap setup, both when centering on the user and when opening the POI
        /// passed in param.
        /// </summary>
        private const int ZOOM_LEVEL = 18;
        /// <summary>
        /// Bundle key for the map type, written by NewInstance and read in OnCreate.
        /// </summary>
        private const string MAP_TYPE = "MapType";
        /// <summary>
        /// Bundle key for the JSON parameter, written by NewInstance and read in OnCreate.
        /// </summary>
        private const string PARAM = "Param";

        /**
 * Dictionary che mappa:
 * - "start" con il marker di inizio percorso
 * - "end" con il marker di fine percorso
 * - detail_id con il marker di ogni altra fermata del percorso
 */
        private Dictionary<string, Marker> markersDetailIdDictionary = new Dictionary<string, Marker>();

        /// <summary>
        /// Holds markers drawn by DrawSinglePoiMarker with highlighted set. They are kept apart
        /// from markerPoiIdDictionary, so DrawMarkers never removes them when it reconciles.
        /// </summary>
        private Dictionary<int, Marker> markerHighlightedPoiIdDictionary = new Dictionary<int, Marker>();

        /// <summary>
        /// Half the height of the map container, measured once in ChangeMapView; 0 means it has not
        /// been measured yet.
        /// </summary>
        private int halfMapHeight;
        /// <summary>
        /// Polylines added by DrawTempPolyline. OnMapClick removes them from the map and sets this
        /// to null when a tap lands inside one of their bounding boxes.
        /// </summary>
        public List<Polyline> tempPolyline = new List<Polyline>();
        /// <summary>
        /// Stop markers that DrawTempPolyline newly added, removed together with tempPolyline.
        /// </summary>
        public List<Marker> tempStops = new List<Marker>();

        /// <summary>
        /// Shared by DrawStopsLine, DrawStopsPercorso, DrawTempPolyline, DrawSinglePoiMarker and
        /// DrawMarkers. Its keys decide which stops are skipped as already drawn and which markers
        /// DrawMarkers adds or removes.
        /// </summary>
        public Dictionary<int, Marker> markerPoiIdDictionary = new Dictionary<int, Marker>();
        /// <summary>
        /// Custom POI markers keyed by their string id, kept in line with the latest list by
        /// DrawCustomPoiMarkers.
        /// </summary>
        public Dictionary<string, Marker> markerCustomPoiIdDictionary = new Dictionary<string, Marker>();
        /// <summary>
        /// Layer polylines keyed by layer id, kept in line with the latest list by DrawLayers.
        /// </summary>
        public Dictionary<int, Polyline> layerOnMap = new Dictionary<int, Polyline>();


        /// <summary>
        /// Highest zoom allowed. MapOnCameraChange animates back to this value when the camera goes
        /// past it.
        /// </summary>
        private int maxZtile;

        /// <summary>
        /// Marker whose info window was last opened. ChangeMapView reopens it and recenters on it
        /// after changing the padding.
        /// </summary>
        private Marker openMarker;
        private FrameLayout layoutMap;
        /// <summary>
        /// Child map fragment created in OnViewCreated. ChangeMyLocationButtonPosition searches its
        /// view.
        /// </summary>
        private Android.Gms.Maps.SupportMapFragment m_mapFragment;
        /// <summary>
        /// Null until SetUpMapIfNeeded accepts a map, which is why MapZoom, MapBbox and MapCenter
        /// check it before use.
        /// </summary>
        private GoogleMap m_map;
        private LinearLayout poiLayoutParent;
        private LinearLayout layoutCenterAddressOptions;
        private BitmapDescriptor defaultPoiTypeIcon;
        private AroundMeFragment.MapViewIsReadyListener viewReadyListener;
        /// <summary>
        /// Static copy of the most recently ready map, so that ManageMapStyle can change the map
        /// type without a fragment instance.
        /// </summary>
        private static GoogleMap staticMap;
        /// <summary>
        /// JSON text whose model depends on mapType. It is deserialized once, in SetUpMapIfNeeded.
        /// </summary>
        public string param;
        public MapTypes mapType;
        public MapViewType mapViewType;
        public LatLng lastPosition;

        private IGoogleMap mCallback;



        public void setViewReadyListener(AroundMeFragment.MapViewIsReadyListener listener)
        {
            this.viewReadyListener = listener;
        }

        /// <summary>
        /// Returns 16 while no map is ready, otherwise the current camera zoom. CenterMapView falls
        /// back on it when no zoom is given.
        /// </summary>
        public float MapZoom
        {
            get
            {
                if (m_map == null)
                {
                    return 16;
                }
                return m_map.CameraPosition.Zoom;
            }
        }

        /// <summary>
        /// Bounds the camera is fitted to. SetUpMapIfNeeded sets it per map type, and ChangeMapView
        /// refits to it, doing nothing while it is null.
        /// </summary>
        public LatLngBounds Bbox { get; set; }

        /// <summary>
        /// Currently visible region of the map, or null before the map is ready.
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

        /// <summary>
        /// Camera target, or null when the map or its camera position is not available.
        /// </summary>
        public LatLng MapCenter
        {
            get
            {
                if (m_map == null || m_map.CameraPosition == null)
                {
                    return null;
                }
                return m_map.CameraPosition.Target;
            }
        }

        /// <summary>
        /// For example, NewInstance(MapTypes.Line, json) stores MapType = 1 and Param = json, which
        /// OnCreate restores after recreation.
        /// </summary>
        public static GoogleMapFragment NewInstance(MapTypes mapType, string param)
        {
            var fragment = new GoogleMapFragment();
            var bundle = new Bundle();
            bundle.PutInt(MAP_TYPE, (int)mapType);
            bundle.PutString(PARAM, param);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            Log.Info("GoogleMapFragment", "OnCreate");
            base.OnCreate(savedInstanceState);

            // Fields keep their defaults when there are no arguments: mapType stays Journey and
            // param stays null.
            if (Arguments != null)
            {
                if (Arguments.ContainsKey(MAP_TYPE))
                {
                    // GetInt falls back to Journey if the stored value is missing.
                    mapType = (MapTypes)Arguments.GetInt(MAP_TYPE, (int)MapTypes.Journey);
                }
                if (Arguments.ContainsKey(PARAM))
                {
                    param = Arguments.GetString(PARAM);
                }
            }
            // Uses the tile zoom limit from SharedUtility when its instance exists, otherwise 20.
            maxZtile = SharedUtility.Instance() != null ? SharedUtility.Instance().MapsTileMaxZ : 20;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Log.Info("GoogleMapFragment", "OnCreateView");
            base.OnCreateView(inflater, container, savedInstanceState);

            // The inflated root is kept in layoutMap because OnViewCreated finds its child views
            // through it. Passing false leaves attaching to the fragment framework.
            layoutMap = (FrameLayout)inflater.Inflate(Resource.Layout.fragment_google_map, container, false);
            return layoutMap;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The listener must be set through setViewReadyListener before this point, since it is
            // only read here, before the map exists.
            if (viewReadyListener != null)
            {
                viewReadyListener.onViewIsReady(view);
            }

            poiLayoutParent = (LinearLayout)layoutMap.FindViewById(Resource.Id.LayoutPoi);
            // The POI panel starts hidden.
            poiLayoutParent.Visibility = ViewStates.Gone;

            layoutCenterAddressOptions = (LinearLayout)layoutMap.FindViewById(Resource.Id.layoutCenterAddressOptions);

            // Initial options: normal map type, no zoom buttons, compass shown.
            Android.Gms.Maps.GoogleMapOptions googleMapOptions = new Android.Gms.Maps.GoogleMapOptions();
            googleMapOptions.InvokeMapType((int)GoogleMap.MapTypeNormal);
            googleMapOptions.InvokeZoomControlsEnabled(false);
            googleMapOptions.InvokeCompassEnabled(true);

           m_mapFragment = Android.Gms.Maps.SupportMapFragment.NewInstance(googleMapOptions);
           // The tag "MapFragment" is what MapFragmentExist looks up, so the two strings must
           // match. The map fragment goes through the activity's fragment manager into
           // mapContainer, and CommitAllowingStateLoss lets the commit run even after state has
           // been saved.
           Activity.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.mapContainer, m_mapFragment, "MapFragment").CommitAllowingStateLoss();


            // OnMapReady is called later with the map. Until then m_map stays null.
            m_mapFragment.GetMapAsync(this);
        }

        public override void OnDestroy()
        {
            Log.Info("GoogleMapFragment", "OnDestroy");
            // Detaches the four handlers that SetUpMapIfNeeded attached, only if a map was ever
            // set up.
            if (m_map != null)
            {
                m_map.CameraChange -= MapOnCameraChange;
                m_map.InfoWindowClick -= MapOnInfoWindowClick;
                m_map.MarkerClick -= MapOnMarkerClick;
                m_map.MapClick -= OnMapClick;
            }
            base.OnDestroy();
        }

        private bool MapFragmentExist()
        {
            AndroidX.Fragment.App.Fragment fragment = Activity.SupportFragmentManager.FindFragmentByTag("MapFragment");
            // Camera events are handled only while the tagged map fragment is visible and has a
            // view.
            return fragment != null && fragment.IsVisible && fragment.View != null;
        }

        /**
* Modifica lo stile della mappa
*
* @param type Tipo della mappa
*/
        public static void ManageMapStyle(int type)
        {
            // Does nothing until a map has been ready. The int is passed directly as the GoogleMap
            // map type.
            if (staticMap == null) return;
            staticMap.MapType = type;
        }

        public void OnMapReady(GoogleMap map)
        {
            // Any exception during setup is only logged, leaving the map partly configured.
            try
            {
                SetUpMapIfNeeded(map);
            }
            catch (Exception e)
            {
                Log.Debug("GoogleMapFragment", e.StackTrace);
            }
            // Runs even when setup failed or returned early, so staticMap may be null if m_map was
            // never set.
            staticMap = m_map;
        }


        private void SetUpMapIfNeeded(GoogleMap googleMap)
        {
            Log.Info("GoogleMapFragment", "SetUpMapIfNeeded");

            // Skips setup when a map is already configured, so handlers are attached once. A Line
            // map that becomes ready while the fragment is not visible is also skipped, and m_map
            // stays null.
            if (m_map != null || (!IsVisible && mapType == MapTypes.Line))
            {
                return;
            }

            m_map = googleMap;

            // The style JSON turns off the visibility of transit features, so only the drawn lines
            // and stops show them.
            m_map.SetMapStyle(new MapStyleOptions("[{\"featureType\":\"transit\"" + ",\"stylers\":[{\"visibility\":\"off\"}]}]"));

            // The && terms bind before ||. On API 23 and later the location layer needs both
            // coarse and fine permission granted; below 23 it is always enabled.
            if ((int)Build.VERSION.SdkInt >= 23 && (Permission)Context.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Permission.Granted && (Permission)Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Granted || (int)Build.VERSION.SdkInt < 23)
            {
                m_map.MyLocationEnabled = true;
            }

            m_map.UiSettings.MyLocationButtonEnabled = true;
            m_map.UiSettings.MapToolbarEnabled = false;
            m_map.UiSettings.ZoomControlsEnabled = false;
            // Each handler attached here is removed in OnDestroy.
            m_map.InfoWindowClick += MapOnInfoWindowClick;
            m_map.MarkerClick += MapOnMarkerClick;
            m_map.MapClick += OnMapClick;
            m_map.CameraChange += MapOnCameraChange;

            // Runs after the UI settings above, so that the location button already exists in the
            // map view.
            ChangeMyLocationButtonPosition();

            switch (mapType)
            {
                case MapTypes.OnlyMap:
                    {
                        Log.Info("GoogleMapFragment", "MapTypes.OnlyMap");
                        layoutCenterAddressOptions.Visibility = ViewStates.Visible;

                        // Param holds one Poi. It is drawn as highlighted, so it lands in
                        // markerHighlightedPoiIdDictionary, where the int overload of
                        // OpenMarkerBalloonAndCenterMap finds it and opens it at zoom 18.
                        if (!string.IsNullOrEmpty(param))
                        {
                            Poi poi = JsonConvert.DeserializeObject<Poi>(param);
                            DrawSinglePoiMarker(poi, true);
                            OpenMarkerBalloonAndCenterMap(poi.id, new float?(ZOOM_LEVEL));
                        }
                        else
                        {
                            // With no POI, the camera centers on LocationManager.UserLocation at
                            // zoom 18.
                            m_map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(LocationManager.UserLocation, ZOOM_LEVEL));
                        }
                        // Bbox is taken from the visible region right after the camera moved, so
                        // ChangeMapView later refits to this view.
                        Bbox = MapBbox;
                        View.FindViewById<FrameLayout>(Resource.Id.mapContainer).Visibility = ViewStates.Visible;
                        break;
                    }
                case MapTypes.Journey:
                    {
                        Log.Info("GoogleMapFragment", "MapTypes.Journey");
                        // Param holds a Journey. Line colors come from the "color" property, and
                        // stops are drawn with start and end icons by DrawStopsPercorso.
                        Journey journey = JsonConvert.DeserializeObject<Journey>(param);
                        DrawPolylines(journey.GeoJson.Features, "color");
                        DrawStopsPercorso(journey.GeoJson.Features);
                        Bbox = new LatLngBounds(new LatLng(journey.Bbox.SudOvest.Lat, journey.Bbox.SudOvest.Lon), new LatLng(journey.Bbox.NordEst.Lat, journey.Bbox.NordEst.Lon));
                        // Fits the journey bounds with 90 px padding on every side.
                        m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 90)); // 90 = padding
                        break;
                    }
                case MapTypes.Line:
                    {
                        Log.Info("GoogleMapFragment", "MapTypes.Line");
                        // Param holds a LineaPolyline whose polyline object has a "features"
                        // array. Colors come from the "colore" property here, unlike Journey.
                        LineaPolyline lineaPolyline = JsonConvert.DeserializeObject<LineaPolyline>(param);
                        List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>(lineaPolyline.polyline["features"].ToString());

                        DrawPolylines(features, "colore");
                        DrawStopsLine(features);
                        // The southwest corner uses element 0 of bbox_sud_ovest and element 1 of
                        // bbox_nord_est. The northeast corner uses element 0 of bbox_nord_est and
                        // element 1 of bbox_sud_ovest.
                        Bbox = new LatLngBounds(new LatLng(lineaPolyline.bbox_sud_ovest[0], lineaPolyline.bbox_nord_est[1]), new LatLng(lineaPolyline.bbox_nord_est[0], lineaPolyline.bbox_sud_ovest[1]));
                        m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 10)); // 10 = padding
                        break;
                    }
                case MapTypes.MultiLine:
                    {
                        Log.Info("GoogleMapFragment", "MapTypes.MultiLine");
                        // Each entry of polylines is a separate GeoJSON text, parsed with JObject.
                        // All of them are drawn on the same map, and stops shared between lines
                        // are drawn once thanks to the check in DrawStopsLine.
                        LineePolyline lineePolyline = JsonConvert.DeserializeObject<LineePolyline>(param);

                        foreach (string polyJson in lineePolyline.polylines)
                        {
                            List<Feature> features = JsonConvert.DeserializeObject<List<Feature>>(JObject.Parse(polyJson)["features"].ToString());

                            DrawPolylines(features, "colore");
                            DrawStopsLine(features);
                        }

                        // Only the first bbox entry is used. The southwest corner pairs br_lat
                        // with tl_lon, and the northeast corner pairs tl_lat with br_lon.
                        Bbox = new LatLngBounds(new LatLng(lineePolyline.bbox[0].br_lat, lineePolyline.bbox[0].tl_lon), new LatLng(lineePolyline.bbox[0].tl_lat, lineePolyline.bbox[0].br_lon));
                        m_map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 10)); // 10 = padding
                        break;
                    }
            }
        }

        private void ChangeMyLocationButtonPosition()
        {
            // Finds the view with id 1 in the map fragment's view, goes to its parent, and takes
            // the layout parameters of the child with id 2. A cast failure here throws into
            // OnMapReady's catch.
            RelativeLayout.LayoutParams locationButton = (RelativeLayout.LayoutParams)(m_mapFragment.View.FindViewById<View>(1).Parent as View).FindViewById(2).LayoutParameters;
            // Pins the view to the parent's bottom. AddRule with 0 clears the top alignment, which
            // would otherwise conflict.
            locationButton.AddRule(LayoutRules.AlignParentBottom);
            locationButton.AddRule(LayoutRules.AlignParentTop, 0);
            // Margins in pixels: 30 on the right and 50 on the bottom.
            locationButton.SetMargins(0, 0, 30, 50);
        }

        /**
         * Apre il balloon delmarker e centra la mappa su quel {@link Marker}
         * @param idDetailPoi
         * @param zoomLevel
         */
        public void OpenMarkerBalloonAndCenterMap(string idDetailPoi, float? zoomLevel = null)
        {
            // String ids are looked up first among route stops, including "start" and "end", then
            // among custom POIs. An unknown id does nothing.
            if (markersDetailIdDictionary.ContainsKey(idDetailPoi))
            {
                OpenMarkerBalloonAndCenterMap(markersDetailIdDictionary[idDetailPoi], zoomLevel);
            }
            else if (markerCustomPoiIdDictionary.ContainsKey(idDetailPoi))
            {
                OpenMarkerBalloonAndCenterMap(markerCustomPoiIdDictionary[idDetailPoi], zoomLevel);
            }
        }

     
        public void OpenMarkerBalloonAndCenterMap(int idPoi, float? zoomLevel = null)
        {
            // Int ids are looked up among normal POI markers first, then among highlighted ones.
            // An unknown id does nothing.
            if (markerPoiIdDictionary.ContainsKey(idPoi))
            {
                OpenMarkerBalloonAndCenterMap(markerPoiIdDictionary[idPoi], zoomLevel);
            }
            else if (markerHighlightedPoiIdDictionary.ContainsKey(idPoi))
            {
                OpenMarkerBalloonAndCenterMap(markerHighlightedPoiIdDictionary[idPoi], zoomLevel);
            }
        }

        /// <summary>
        /// Apre il balloon delmarker e centra la mappa su quel <see cref="Marker"/>
        /// </summary>
        /// <param name="markerSelected"></param>
        /// <param name="zoomLevel"></param>
        private void OpenMarkerBalloonAndCenterMap(Marker markerSelected, float? zoomLevel)
        {
            // Opens the info window before the camera moves. openMarker is saved so that
            // ChangeMapView can reopen it later.
            markerSelected.ShowInfoWindow();
            openMarker = markerSelected;
            CenterMapView(markerSelected.Position, zoomLevel);
        }

        /// <summary>
        /// Centra la mappa sulla posizione specificata da <paramref name="coordinate"/>
        /// con il livello di zoom passato in <paramref name="zoomLevel"/>.
        /// Se il parametro <paramref name="zoomLevel"/> non viene passato, viene impostato il livello di zoom della mappa attuale
        /// </summary>
        /// <param name="coordinate"></param>
        /// <param name="zoomLevel"></param>
        public void CenterMapView(LatLng coordinate, float? zoomLevel)
        {
            // A null zoom keeps the current zoom, which is 16 if no map is ready.
            if (!zoomLevel.HasValue)
            {
                zoomLevel = this.MapZoom;
            }
            // Animates over 100 ms with no completion callback. It requires m_map to be set.
            m_map.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(coordinate, zoomLevel.Value), 100, null);
        }


        /// <summary>
        /// Disegna le polylines dal geojson
        /// </summary>
        /// <param name="lineFeature">Elementi della linea</param>
        /// <param name="colorKey">Chiave delle proprietà del GEOJSON per ottenere lo stringa RGB dei colori delle polylines</param>
        private void DrawPolylines(List<Feature> lineFeature, string colorKey)
        {
            // Keeps only LineString features, compared with the enum member's name. Point features
            // are left to DrawStopsLine and DrawStopsPercorso.
            lineFeature = lineFeature.Where(x => x.Geometry.Type.Equals(GeometryType.LineString.ToString())).ToList();
            Color colour = Color.Black;

            foreach (Feature feature in lineFeature)
            {
                // Each feature gets its own color; a missing or unreadable color gives black
                // through GetLineColor.
                colour = GetLineColor(feature, colorKey);

                PolylineOptions polylineOptions = GetPolylineOptions(feature, colour);

                Polyline polyline = this.m_map.AddPolyline(polylineOptions);

                // Only features with line_id can be tapped. Such features must also carry stop_id,
                // because it is read with the indexer.
                if (feature.Properties.ContainsKey("line_id"))
                {
                    polylineLineIdDict.Add(new WsLineeParameter { line_id = (string)feature.Properties["line_id"], stop_id = (string)feature.Properties["stop_id"] }, polyline);
                }
            }
        }

        /// <summary>
        /// Disegna i marker delle fermate del percorso
        /// </summary>
        /// <param name="features"></param>
        public void DrawStopsLine(List<Feature> features)
        {
            // Draws Point features as small centered dots, skipping any stop whose id_poi already
            // has a marker.
            List<Feature> points = features.Where(x => x.Geometry.Type.Equals(GeometryType.Point.ToString())).ToList();
            foreach (Feature stops in points)
            {
                var properties = stops.Properties;
                // Every point feature is expected to carry id_poi, because its value is used for
                // the lookup just below.
                int? idPoi = properties.ContainsKey("id_poi") ? Convert.ToInt32(properties["id_poi"]) : (int?)null;
                if (!markerPoiIdDictionary.ContainsKey(idPoi.Value))
                {
                    double[] latLon = null;
                    if (stops.Geometry.Coordinates != null)
                    {
                        // GeoJSON order is [lon, lat], so [12.49, 41.89] becomes LatLng(41.89,
                        // 12.49).
                        latLon = JsonConvert.DeserializeObject<double[]>(stops.Geometry.Coordinates.ToString());
                    }

                    MarkerOptions marker = new MarkerOptions();
                    marker.SetPosition(new LatLng(latLon[1], latLon[0]));
                    // " >" is appended when the properties have id_poi and no id_poitype, marking
                    // a stop with details. row3 becomes the snippet.
                    marker.SetTitle(PoiHasDetail(properties) ? (string)properties["row1"] + " >" : (string)properties["row1"]);
                    marker.SetSnippet((string)properties["row3"]);

                    // Builds the icon by drawing the point_poi drawable into a square ARGB bitmap
                    // point_size pixels wide.
                    var size = Resources.GetDimensionPixelSize(Resource.Dimension.point_size);
                    var bitmapAux = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
                    var canvas = new Canvas(bitmapAux);
                    var draw = ContextCompat.GetDrawable(Activity, Resource.Drawable.point_poi);
                    draw.SetBounds(0, 0, bitmapAux.Width, bitmapAux.Height);
                    draw.Draw(canvas);

                    // A centered anchor puts the middle of the dot on the stop's coordinate
                    // instead of the default bottom-center.
                    marker.Anchor(0.5f, 0.5f);
                    marker.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmapAux));



                    Marker m = m_map.AddMarker(marker);
                    if (idPoi.HasValue)
                    {
                        // Registered so that later lines, temp polylines and DrawMarkers treat
                        // this stop as already drawn.
                        markerPoiIdDictionary.Add(idPoi.Value, m);
                    }
                }
            }
        }

        /// <summary>
        /// Disegna i marker delle fermate del percorso
        /// </summary>
        /// <param name="features"></param>
        public void DrawStopsPercorso(List<Feature> features)
        {
            // Draws Point features of a journey: the first gets a start icon, the last an end
            // icon, and the rest get type icons.
            List<Feature> points = features.Where(x => x.Geometry.Type.Equals(GeometryType.Point.ToString())).ToList();
            foreach (Feature stops in points)
            {
                var properties = stops.Properties;
                double[] latLon = null;
                if (stops.Geometry.Coordinates != null)
                {
                    latLon = JsonConvert.DeserializeObject<double[]>(stops.Geometry.Coordinates.ToString());
                }

                MarkerOptions marker = new MarkerOptions();
                marker.SetPosition(new LatLng(latLon[1], latLon[0]));
                marker.SetTitle(PoiHasDetail(properties) ? (string)properties["row1"] + " >" : (string)properties["row1"]);
                marker.SetSnippet((string)properties["row3"]);

                // Compares by reference with the first and last point. With a single point, that
                // point counts as first, so only "start" is registered.
                if (stops == points.First())
                {
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_map_fermata_partenza_baloon));
                    Marker m = m_map.AddMarker(marker);
                    markersDetailIdDictionary.Add("start", m);
                }
                else if (stops == points.Last())
                {
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_map_fermata_fine_baloon));
                    Marker m = m_map.AddMarker(marker);
                    markersDetailIdDictionary.Add("end", m);
                }
                else
                {
                    // Intermediate stops use their type icon when id_poitype is present, otherwise
                    // the default Google marker.
                    if (properties.ContainsKey("id_poitype"))
                    {
                        marker.SetIcon(IconPoiType(properties["id_poitype"].ToString()));
                    }
                    Marker m = m_map.AddMarker(marker);

                    // A stop can be registered under both id_poi and detail_id, so both overloads
                    // of OpenMarkerBalloonAndCenterMap can find it.
                    if (properties.ContainsKey("id_poi"))
                    {
                        markerPoiIdDictionary.Add(Convert.ToInt32(properties["id_poi"]), m);
                    }
                    if (properties.ContainsKey("detail_id"))
                    {
                        markersDetailIdDictionary.Add(properties["detail_id"].ToString(), m);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a line overlay that a tap inside its bounds removes. The new polylines and newly
        /// added stop markers are collected into fresh tempPolyline and tempStops lists.
        /// </summary>
        public void DrawTempPolyline(LineaPolyline lineaPolyline)
        {
            tempPolyline = new List<Polyline>();

            List<LORRADEX.CoreShared.Feature> features = JsonConvert.DeserializeObject<List<LORRADEX.CoreShared.Feature>>(lineaPolyline.polyline["features"].ToString());
            List<LORRADEX.CoreShared.Feature> lineFeature = features.Where(x => x.Geometry.Type.Equals(LORRADEX.CoreShared.GeometryType.LineString.ToString())).ToList();
            Color colour = Color.Black;

            foreach (LORRADEX.CoreShared.Feature feature in lineFeature)
            {
                colour = GetLineColor(feature, "colore");

                PolylineOptions polylineOptions = GetPolylineOptions(feature, colour);

                Polyline polyline = this.m_map.AddPolyline(polylineOptions);

                tempPolyline.Add(polyline);
            }

            tempStops = new List<Marker>();
            List<LORRADEX.CoreShared.Feature> points = features.Where(x => x.Geometry.Type.Equals(LORRADEX.CoreShared.GeometryType.Point.ToString())).ToList();
            foreach (LORRADEX.CoreShared.Feature stop in points)
            {
                Dictionary<string, object> properties = stop.Properties;
                int? idPoi = properties.ContainsKey("id_poi") ? Convert.ToInt32(properties["id_poi"]) : (int?)null;
                // Stops already on the map are not added to tempStops, so removing the overlay
                // later leaves them in place.
                if (!markerPoiIdDictionary.ContainsKey(idPoi.Value))
                {
                    double[] latLon = null;
                    if (stop.Geometry.Coordinates != null)
                    {
                        latLon = JsonConvert.DeserializeObject<double[]>(stop.Geometry.Coordinates.ToString());
                    }

                    MarkerOptions marker = new MarkerOptions();
                    marker.SetPosition(new LatLng(latLon[1], latLon[0]));
                    marker.SetTitle(PoiHasDetail(properties) ? (string)properties["row1"] + " >" : (string)properties["row1"]);
                    marker.SetSnippet((string)properties["row3"]);

                    var size = Resources.GetDimensionPixelSize(Resource.Dimension.point_size);
                    var bitmapAux = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
                    var canvas = new Canvas(bitmapAux);
                    var draw = ContextCompat.GetDrawable(Activity, Resource.Drawable.point_poi);
                    draw.SetBounds(0, 0, bitmapAux.Width, bitmapAux.Height);
                    draw.Draw(canvas);

                    marker.Anchor(0.5f, 0.5f);
                    marker.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmapAux));

                    Marker m = m_map.AddMarker(marker);
                    // Recorded in both collections so that OnMapClick can remove the marker from
                    // the map and its id from the dictionary.
                    markerPoiIdDictionary.Add(idPoi.Value, m);
                    tempStops.Add(m);
                }
            }
        }

        /// <summary>
        /// Disegna i marker dei Poi
        /// </summary>
        /// <param name="pois">Lista dei Poi da disegnare</param>
        public void DrawMarkers(List<Poi> pois)
        {
            // Map objects are changed on the main thread. Any exception is printed and the rest of
            // the update is dropped.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    int[] poisId = pois.Select(x => x.id).ToArray();

                    int[] keys = markerPoiIdDictionary.Keys.ToArray(); //marker presenti sulla mappa

                    // Set differences decide the work. For new ids {1,2,3} with {2,3,4} on the
                    // map, 1 is drawn, 4 is removed, and 2 and 3 are left as they are.
                    int[] keysMarkerToDraw = poisId.Except(keys).ToArray(); //marker da disegnare
                    foreach (var id in keysMarkerToDraw)
                    {
                        // If the list repeats an id, the first Poi with it is drawn.
                        Poi pItem = pois.FirstOrDefault(p => p.id == id);
                        if (pItem != null)
                        {
                            DrawSinglePoiMarker(pItem);
                        }
                    }

                    int[] keysMarkerToBeRemoved = keys.Except(poisId).ToArray(); //marker da rimuovere
                    foreach (var poi in keysMarkerToBeRemoved)
                    {
                        // Removes the marker from the map before dropping its entry, so no marker
                        // is left on the map without an entry.
                        markerPoiIdDictionary[poi].Remove();
                        markerPoiIdDictionary.Remove(poi);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        public void DrawSinglePoiMarker(Poi item, bool highlighted = false)
        {
            // Title gets " >" when PoiHasDetail(Poi) is true. The icon is the default pin without
            // a type, the type id followed by "t" for a terminal Radiobus, and otherwise the type
            // id.
            MarkerOptions marker = new MarkerOptions();
            marker.SetPosition(new LatLng(item.lat, item.lon));
            if (PoiHasDetail(item))
            {
                marker.SetTitle($"{item.title} >");
            }
            else
            {                
                marker.SetTitle(item.title);
            }
            marker.SetSnippet(item.descr);
            if (item.PoiType == null)
            {
                marker.SetIcon(IconPoiType(string.Empty));
            }
            else if (item.IsTerminal() && item.PoiType.id == (int)PoiTypeID.Radiobus)
            {
                marker.SetIcon(IconPoiType($"{item.PoiType.id}t"));
            }
            else
            {
                marker.SetIcon(IconPoiType(item.PoiType.id.ToString()));
            }

            Marker m = m_map.AddMarker(marker);
            // Add throws if the id is already in the chosen dictionary; DrawMarkers avoids this by
            // drawing only ids not yet present.
            if (highlighted)
            {
                markerHighlightedPoiIdDictionary.Add(item.id, m);
            }
            else
            {
                markerPoiIdDictionary.Add(item.id, m);
            }
        }

        /// <summary>
        /// Disegna i marker dei PoiCustom
        /// </summary>
        /// <param name="customPoi">Lista dei PoiCustom da disegnare</param>
        public void DrawCustomPoiMarkers(List<CustomPoi> customPoi)
        {
            // Same reconciliation as DrawMarkers, but with string ids and
            // markerCustomPoiIdDictionary.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    string[] customPoisId = customPoi.Select(x => x.Id).ToArray();

                    string[] keys = markerCustomPoiIdDictionary.Keys.ToArray(); //marker presenti sulla mappa

                    // Only ids that are not yet on the map are drawn.
                    string[] keysMarkerToDraw = customPoisId.Except(keys).ToArray(); //marker da disegnare
                    foreach (var id in keysMarkerToDraw)
                    {
                        CustomPoi pItem = customPoi.FirstOrDefault(p => p.Id == id);
                        if (pItem != null)
                        {
                            DrawSingleCustomPoiMarker(pItem);
                        }
                    }

                    // Markers whose id is no longer in the list are removed from the map and from
                    // the dictionary.
                    string[] keysMarkerToBeRemoved = keys.Except(customPoisId).ToArray(); //marker da rimuovere
                    foreach (var poi in keysMarkerToBeRemoved)
                    {
                        markerCustomPoiIdDictionary[poi].Remove();
                        markerCustomPoiIdDictionary.Remove(poi);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }


        private void DrawSingleCustomPoiMarker(CustomPoi item)
        {
            MarkerOptions marker = new MarkerOptions();
            marker.SetPosition(new LatLng(item.Lat, item.Lon));

            // The overload for CustomPoi returns the detail URL itself. An empty or null URL means
            // a plain title, otherwise " >" is appended.
            if (string.IsNullOrEmpty(PoiHasDetail(item)))
            {
                marker.SetTitle(item.Title);
            }
            else
            {
                marker.SetTitle(item.Title + " >");
            }
            marker.SetSnippet(item.SubTitle);

            int drawableId = 0;
            try
            {
                // The icon is the drawable named by Brand. GetIdentifier returns 0 when no such
                // resource exists, and that is turned into an exception so the same catch picks
                // the "point_point" drawable.
                drawableId = Resources.GetIdentifier(item.Brand, "drawable", Android.App.Application.Context.PackageName);
                if (drawableId == 0) throw new Exception();
            }
            catch (Exception ex)
            {
                drawableId = Resources.GetIdentifier("point_point", "drawable", Android.App.Application.Context.PackageName);
                Console.WriteLine(ex.Message);
            }

            BitmapDescriptor icon = BitmapDescriptorFactory.FromResource(drawableId);
            marker.SetIcon(icon);

            Marker m = m_map.AddMarker(marker);
            // Keyed by the custom POI id, so the string overload of OpenMarkerBalloonAndCenterMap
            // and the info window handler can find it.
            markerCustomPoiIdDictionary.Add(item.Id, m);
        }

        public void DrawLayers(List<Layers> layer)
        {
            // Same reconciliation as DrawMarkers, applied to layer polylines in layerOnMap.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                int[] layersId = layer.Select(x => x.id).ToArray();

                int[] keys = layerOnMap.Keys.ToArray(); //marker presenti sulla mappa

                Color colour = Color.Brown;
                int[] keyLayerToDraw = layersId.Except(keys).ToArray(); //marker da disegnare
                foreach (var id in keyLayerToDraw)
                {
                    Layers pItem = layer.FirstOrDefault(p => p.id == id);
                    if (pItem != null)
                    {
                        try
                        {
                            // The "Features" entry of each layer's geoJson is read as one Feature,
                            // and its coordinates become a single polyline.
                            Feature geoJsonFeatureslayer = JsonConvert.DeserializeObject<Feature>(pItem.geoJson["Features"].ToString());

                            // Color comes from the layer's PoiType.layercolor through ParseColor,
                            // for example "#FF0000".
                            colour = new Color((int)Color.ParseColor(pItem.PoiType.layercolor));

                            PolylineOptions polylineOptions = GetPolylineOptions(geoJsonFeatureslayer, colour);

                            layerOnMap.Add(id, m_map.AddPolyline(polylineOptions));

                        }
                        catch (Exception ex)
                        {
                            // A layer that fails to parse or draw is skipped and printed, and the
                            // remaining layers are still drawn.
                            Console.WriteLine(ex.Message);
                        }


                    }
                }

                // Ids on the map that are missing from the new list have their polylines taken off
                // the map and their entries dropped.
                int[] keysMarkerToBeRemoved = keys.Except(layersId).ToArray(); //marker da rimuovere
                foreach (var poi in keysMarkerToBeRemoved)
                {
                    layerOnMap.FirstOrDefault(x => x.Key == poi).Value.Remove();
                    layerOnMap[poi].Remove();
                    layerOnMap.Remove(poi);
                }
            });
        }

        /// <summary>
        /// Evento chiamato al click sulla descrizione del marker d tipo Poi/Terminal o PoiCustom
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapOnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            int clickedMarkerPoiIdKey = 0;

            // Matches the tapped marker by Id. A default KeyValuePair means no match. A key of 0
            // is treated as no id, so nothing is reported for it.
            if (!markerPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id).Equals(default(KeyValuePair<int, Marker>)))
            {
                clickedMarkerPoiIdKey = markerPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id).Key;
                if (clickedMarkerPoiIdKey != 0)
                {
                    mCallback.OnMarkerInfoClicked(clickedMarkerPoiIdKey);
                }
            }
            else
            {
                // Highlighted markers are checked only when the marker is not among the normal POI
                // markers.
                var highlightedPoi = markerHighlightedPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id);
                if (!highlightedPoi.Equals(default(KeyValuePair<int, Marker>)))
                {
                    clickedMarkerPoiIdKey = markerHighlightedPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id).Key;
                    if (clickedMarkerPoiIdKey != 0)
                    {
                        mCallback.OnMarkerInfoClicked(clickedMarkerPoiIdKey);
                    }
                }
            }

            string clickedMarkerCustomPoiIdKey = string.Empty;

            // Custom POIs are checked separately from the int dictionaries. An empty string key is
            // not reported.
            var pair = markerCustomPoiIdDictionary.FirstOrDefault(x => x.Value.Id == e.Marker.Id);
            if (!pair.Equals(default(KeyValuePair<string, Marker>)))
            {
                clickedMarkerCustomPoiIdKey = pair.Key;
                if (clickedMarkerCustomPoiIdKey != string.Empty)
                {
                    mCallback.OnMarkerInfoClicked(clickedMarkerCustomPoiIdKey);
                }
            }
        }

        /// <summary>
        /// Evento chiamato al click su un marker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="markerClickEventArgs"></param>
        private void MapOnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            //salvo il marker selezionato
            openMarker = markerClickEventArgs.Marker;
            // Opens the tapped marker's info window and recenters on it at the current zoom,
            // keeping openMarker for ChangeMapView.
            openMarker.ShowInfoWindow();

            CenterMapView(openMarker.Position, MapZoom);
        }

        /// <summary>
        /// Evento al click su un punto della mappa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            Android.Util.Log.Info("GoogleMapFragment", "OnMapClick");
            // While temp polylines exist, a tap inside the bounding box of any one of them removes
            // all of them with their stops. Taps elsewhere are ignored and do not reach the
            // polyline callback.
            if (tempPolyline != null && tempPolyline.Count > 0)
            {
                Android.Util.Log.Info("GoogleMapFragment", "Removing tempPolyline");
                Boolean isInBoundingBox = false;
                foreach (Polyline polyline in tempPolyline)
                {
                    // The bounding box is a rectangle, so a tap anywhere inside the rectangle
                    // around a diagonal line counts as a hit.
                    if (GetBoundingBox(polyline).Contains(e.Point))
                    {
                        isInBoundingBox = true;
                    }
                }

                if (isInBoundingBox)
                {
                    tempPolyline.ForEach(x => x.Remove());
                    // Set to null after removal; the null check above then routes later taps to
                    // the polyline lookup.
                    tempPolyline = null;

                    tempStops.ForEach(marker =>
                    {
                        marker.Remove();
                        // Finds the marker's id by reference equality so that the stop also leaves
                        // markerPoiIdDictionary and can be drawn again.
                        var idPoi = markerPoiIdDictionary.FirstOrDefault(x => x.Value.Equals(marker)).Key;
                        markerPoiIdDictionary.Remove(idPoi);
                    });
                    tempStops = null;
                    return;
                }
            }
            else
            {
                WsLineeParameter key = null;
                if (polylineLineIdDict == null) return;
                foreach (KeyValuePair<WsLineeParameter, Polyline> pair in polylineLineIdDict)
                {
                    // Takes the first polyline, in dictionary order, whose bounding box contains
                    // the tap, so overlapping boxes favor the earlier entry.
                    if (GetBoundingBox(pair.Value).Contains(e.Point))
                    {
                        key = pair.Key;
                        break;
                    }
                }
                if (key != null)
                {
                    Android.Util.Log.Info("GoogleMapFragment", "mCallback.OnPolylineClicked: " + key.ToString());
                    mCallback.OnPolylineClicked(key);
                }
            }
        }

        /// <summary>
        /// Calcola il rettangolo di coordinate entro il quale è contenuto la linea polyline passata come parametro
        /// </summary>
        /// <param name="polyline">Polyline per il quale calcolare le coordinate</param>
        /// <returns></returns>
        private static LatLngBounds GetBoundingBox(Polyline polyline)
        {
            // Builds the smallest lat/lng rectangle that includes every vertex of the polyline.
            IList<LatLng> points = polyline.Points;
            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            foreach (LatLng latLng in points)
            {
                builder.Include(latLng);
            }
            return builder.Build();
        }

        /// <summary>
        /// Restituisce il {@link Color} dato una {@link Feature} in cui cercare la chiave passata come parametro
        /// </summary>
        /// <param name="lineFeature">Feature nella quale cercare i colori appartenenti alla stringa come parametro</param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Color GetLineColor(Feature lineFeature, string key)
        {
            try
            {
                // Expects text such as "rgb(255,0,0)", which gives an opaque red. A missing key, a
                // string that does not match or a value above 255 falls into the catch and gives
                // black.
                string[] color = GetColorFromString((string)lineFeature.Properties[key]);
                return new Color(
                    System.Convert.ToByte(color[0])
                    , System.Convert.ToByte(color[1])
                    , System.Convert.ToByte(color[2]));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new Color((int)Color.Black);
            }
        }

        /// <summary>
        /// Formatta una {@link PolylineOptions} in base alle proprietà della poliline stessa
        /// </summary>
        /// <param name="lineFeature">La feature contenente la polyline</param>
        /// <param name="colour">Il colore della polyline</param>
        /// <returns>La polyline formattata</returns>
        private static PolylineOptions GetPolylineOptions(Feature lineFeature, Color colour)
        {
            PolylineOptions polylineOptions = new PolylineOptions();
            // Every polyline is 7 px wide at z-index 2. Coordinates are [lon, lat] pairs swapped
            // into LatLng.
            polylineOptions.InvokeColor((int)colour);
            polylineOptions.InvokeWidth(7);
            polylineOptions.InvokeZIndex(2);
            foreach (double[] latLon in JsonConvert.DeserializeObject<List<double[]>>(lineFeature.Geometry.Coordinates.ToString()))
            {
                polylineOptions.Add(new LatLng(latLon[1], latLon[0]));
            }

            return polylineOptions;
        }

        /// <summary>
        /// Carica l'icona di un marker in base al tipo del POI rappresentato
        /// </summary>
        /// <param name="idPoiType">Id del tipo di POI</param>
        /// <returns>L'immagine relativa al tipo</returns>
        private BitmapDescriptor IconPoiType(string idPoiType)
        {
            // The default pin is loaded lazily once and reused for empty ids and for types with no
            // drawable.
            if (defaultPoiTypeIcon == null)
            {
                defaultPoiTypeIcon = BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_map_pin_baloon);
            }

            if (idPoiType.Equals(string.Empty))
            {
                return defaultPoiTypeIcon;
            }
            // Cache hit: the icon loaded earlier for this type id is returned.
            if (poiIcons.ContainsKey(idPoiType))
            {
                return poiIcons[idPoiType];
            }
            else
            {
                try
                {
                    Console.WriteLine("IMG BITMAP CACHE MISS");
                    // For example, type id "12" looks up the drawable "point_12". A result of 0 is
                    // turned into an exception so that the default pin is returned.
                    int idDrawable = Resources.GetIdentifier("point_" + idPoiType, "drawable", this.Context.PackageName);
                    if (idDrawable == 0) throw new Exception();
                    BitmapDescriptor icon = BitmapDescriptorFactory.FromResource(idDrawable);
                    poiIcons.Add(idPoiType, icon);
                    return icon;

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return defaultPoiTypeIcon;
                }
            }
        }

        /// <summary>
        /// Controlla se il Poi contiene il Detail
        /// </summary>
        /// <param name="geoJsonProperties"></param>
        /// <returns></returns>
        public static bool PoiHasDetail(Dictionary<string, object> geoJsonProperties)
        {
            // True when id_poi is present and id_poitype is absent. For example, {id_poi: 5} gives
            // true, and {id_poi: 5, id_poitype: 3} gives false.
            return !geoJsonProperties.ContainsKey("id_poitype") && geoJsonProperties.ContainsKey("id_poi");
        }

        private static bool PoiIsBusOrMetro(Poi p)
        {
            // True only for the Metro, FermateSup and Radiobus type ids; a null poi or type gives
            // false.
            return p != null && p.PoiType != null && (p.PoiType.id == (int)PoiTypeID.Metro || p.PoiType.id == (int)PoiTypeID.FermateSup || p.PoiType.id == (int)PoiTypeID.Radiobus);
        }

        public static bool PoiHasDetail(Poi poi)
        {
            // Bus and metro types always count as having details. Other types need a PoiType with
            // url_detail or a non-empty PoiJsonDetail.
            return PoiIsBusOrMetro(poi) || (poi.PoiType != null && (!string.IsNullOrEmpty(poi.PoiType.url_detail) || !string.IsNullOrEmpty(poi.PoiJsonDetail)));
        }

        public static string PoiHasDetail(CustomPoi poi)
        {
            // Returns the detail URL instead of a bool. Callers test whether it is empty.
            return poi.PoiType.url_detail;
        }

        public static string[] GetColorFromString(string input)
        {
            // Each "." matches exactly one separator, and the text must end right after ")".
            // "rgb(12,34,56)" gives ["12","34","56"], but "rgb(12, 34, 56)" fails because of the
            // spaces and returns null.
            var match = System.Text.RegularExpressions.Regex.Match(input, @"rgb\((\d+).(\d+).(\d+)\)$");
            if (@match.Success)
            {
                return new string[]
                {
                    (@match.Groups[1].Value),
                    (@match.Groups[2].Value),
                    (@match.Groups[3].Value),
                };
            }
            return null;
        }

        public void MapOnCameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            // Events are ignored until the map exists and the tagged map fragment is visible.
            if (m_map != null && MapFragmentExist())
            {
                // For example, with maxZtile 20 and a zoom of 20.5, the camera animates back to
                // 20. The callback still receives 20.5 for this event, and the next event reports
                // the corrected zoom.
                if (e.Position.Zoom > maxZtile)
                {
                    m_map.AnimateCamera(CameraUpdateFactory.ZoomTo(maxZtile));
                }

                // The visible region, read from the projection, is what the activity receives as
                // the bounding box.
                LatLngBounds bbox = m_map.Projection.VisibleRegion.LatLngBounds;
                double zoom = e.Position.Zoom;
                mCallback.OnMapCameraChange(bbox, zoom);
            }
        }

        /// <summary>
        /// Modifica il padding della mappa
        /// </summary>
        /// <param name="mapViewType">Middle per porre la mappa a metà, Open per estendere la mappa fino alla top bar</param>
        public void ChangeMapView(MapViewType mapViewType)
        {
            try
            {
                // The mode is stored even when the map or Bbox is not ready yet, but nothing is
                // applied in that case.
                this.mapViewType = mapViewType;
                if (m_map == null || Bbox == null)
                {
                    return;
                }
                switch (mapViewType)
                {
                    case MapViewType.Middle:
                        {
                            // Measured once, on first use. For example, a 1200 px container gives
                            // 600, and at a density of 2 the bottom padding becomes 600 - 100 =
                            // 500 px.
                            if (halfMapHeight == 0)
                            {
                                FrameLayout mapContainer = View.FindViewById<FrameLayout>(Resource.Id.mapContainer);
                                halfMapHeight = mapContainer.Height / 2;
                            }

                            if (mapType.Equals(MapTypes.Journey))
                            {
                                // Journey maps also get 90 px of top padding, while the other
                                // types keep the top edge at 0.
                                m_map.SetPadding(0, 90, 0, halfMapHeight - (int)Utility.DpToPixels(50));
                            }
                            else
                            {
                                m_map.SetPadding(0, 0, 0, halfMapHeight - (int)Utility.DpToPixels(50));
                            }

                            // The location layer is turned off while the map is half covered.
                            m_map.MyLocationEnabled = false;
                            break;
                        }
                    case MapViewType.Open:
                        {
                            // Same permission rule as in setup: always enabled below API 23, and
                            // on newer versions only with both location permissions granted.
                            if ((int)Build.VERSION.SdkInt < 23 || (Permission)Context.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Permission.Granted && (Permission)Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
                            {
                                m_map.MyLocationEnabled = true;
                            }
                            m_map.SetPadding(0, 0, 0, 0);
                            break;
                        }
                }
                // Refits the stored bounds inside the new padding with 50 px of margin, animated
                // over 500 ms.
                m_map.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(Bbox, 50), 500, null);

                // An info window that was open is reopened and recentered at the current zoom, so
                // it stays in the visible area.
                if (openMarker != null && openMarker.IsInfoWindowShown)
                {
                    openMarker.HideInfoWindow();
                    OpenMarkerBalloonAndCenterMap(openMarker, MapZoom);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            try
            {
                // The hosting context must implement IGoogleMap. If the cast fails, an
                // InvalidCastException naming the context is thrown.
                mCallback = (IGoogleMap)context;

            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(context + " must implement IGoogleMap" + e.Message);
            }
        }
    }
}
