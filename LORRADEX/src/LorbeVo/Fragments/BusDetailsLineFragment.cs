/*
 * Shows one bus line's stops in a list beside a map of the line's route. Phones get a sliding
 * panel and tablets a fixed two-pane layout. A Status serialized into the fragment arguments is
 * restored in OnCreate. OnViewCreated then binds the views, fills the stop list from local data
 * and starts the asynchronous route download, which creates a GoogleMapPoiFragment under a fixed
 * tag. List taps and panel movements drive that map fragment once it exists. The public
 * isNotCanonicalPath flag switches both the stop list and the route request, so it has to be set
 * before the view is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.OS;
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
using LorbeVo.Adapters;
using Cheesebaron.SlidingUpPanel;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    public class BusDetailsLineFragment : Fragment
    {
        private const string STATUS = "status";
        private const string ALERT = "alert";
        public SlidingUpPanelLayout slidingLayout;

        /// <summary>
        /// Read by LoadBusStopList and LoadPolylineOnMap. True selects the stops whose sort is 0
        /// and the non-canonical route; false selects the stops with a nonzero sort and the regular
        /// route.
        /// </summary>
        public bool isNotCanonicalPath = false;

        bool isTabletDevice;
        /// <summary>
        /// Starts from the ALERT argument, but LoadBusStopList overwrites it with the line's
        /// message check whenever that call succeeds.
        /// </summary>
        bool m_isAlert;
        Status m_status;
        ListView listBusStop;
        BusDetailsLineAdapter busStopAdapter;
        FrameLayout layoutMap;
        LinearLayout tabletLayout, layoutSlidePanel;

        TextView textHeader;

        /// <summary>
        /// Null until LoadPolylineOnMap receives a route, so the panel handlers check it before
        /// use.
        /// </summary>
        GoogleMapPoiFragment m_mapFragment;

        CancellationTokenSource tokenSource;

        /// <summary>
        /// Stores the status as JSON in the arguments bundle, so OnCreate can restore it even when
        /// the system recreates the fragment from its saved arguments.
        /// </summary>
        public static BusDetailsLineFragment NewInstance(Status status, bool alert)
        {
            Log.Info("BusDetailsLineFragment", "NewInstance");
            var fragment = new BusDetailsLineFragment();
            var args = new Bundle();
            args.PutString(STATUS, JsonConvert.SerializeObject(status));
            args.PutBoolean(ALERT, alert);
            fragment.Arguments = args;
            return fragment;
        }

        /// <summary>
        /// Wraps a bare line id in a Status whose only set property is Line, then stores it the
        /// same way as the other overload.
        /// </summary>
        public static BusDetailsLineFragment NewInstance(int lineId, bool alert)
        {
            Log.Info("BusDetailsLineFragment", "NewInstance");
            var fragment = new BusDetailsLineFragment();
            var status = new Status
            {
                Line = lineId
            };
            var args = new Bundle();
            args.PutString(STATUS, JsonConvert.SerializeObject(status));
            args.PutBoolean(ALERT, alert);
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            Log.Info("BusDetailsLineFragment", "OnCreate");
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                if (Arguments.ContainsKey(ALERT))
                {
                    m_isAlert = Arguments.GetBoolean(ALERT);
                }

                // A missing key or an empty string leaves m_status null.
                if (Arguments.ContainsKey(STATUS))
                {
                    string status = Arguments.GetString(STATUS);
                    m_status = !string.IsNullOrEmpty(status) ? JsonConvert.DeserializeObject<Status>(status) : null;
                }
            }
            HasOptionsMenu = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Log.Info("BusDetailsLineFragment", "OnCreateView");
            base.OnCreateView(inflater, container, savedInstanceState);
            // Only one of tabletLayout and slidingLayout is inflated and the other stays null. The
            // later null checks on slidingLayout rely on this to skip panel work on tablets.
            isTabletDevice = ViewUtility.IsTabletDevice;
            if (isTabletDevice)
            {
                tabletLayout = (LinearLayout) inflater.Inflate(Resource.Layout.bus_details_layout_tablet, null);
            }
            else
            {
                slidingLayout = (SlidingUpPanelLayout) inflater.Inflate(Resource.Layout.bus_details_layout_sliding, null);
            }

            return isTabletDevice ? tabletLayout : (View)slidingLayout;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Read again here; both reads come from the same ViewUtility property, so the branch
            // matches the layout inflated in OnCreateView.
            isTabletDevice = ViewUtility.IsTabletDevice;
            if (isTabletDevice)
            {
                layoutMap = tabletLayout.FindViewById<FrameLayout>(Resource.Id.mapLayout);
                layoutSlidePanel = tabletLayout.FindViewById<LinearLayout>(Resource.Id.layoutSlidePanel);
                textHeader = tabletLayout.FindViewById<TextView>(Resource.Id.textHeader);
                listBusStop = tabletLayout.FindViewById<ListView>(Resource.Id.listBusStop);
            }
            else
            {
                // These handlers switch the map between views as the panel moves. OnDestroy
                // removes them before it disposes the layout.
                slidingLayout.PanelAnchored += PanelAnchored;
                slidingLayout.PanelExpanded += PanelExpanded;
                slidingLayout.PanelCollapsed += PanelCollapsed;

                slidingLayout.ShadowDrawable = ContextCompat.GetDrawable(Context,
                    Resource.Drawable.above_shadow_sliding);
                slidingLayout.CoveredFadeColor = Color.Transparent;
                // SlidingLayoutMiddle reuses this same anchor point, so the panel opens to the
                // position configured here.
                slidingLayout.AnchorPoint = Utility.AnchorPoint();

                layoutMap = slidingLayout.FindViewById<FrameLayout>(Resource.Id.mapLayout);
                layoutSlidePanel = slidingLayout.FindViewById<LinearLayout>(Resource.Id.layoutSlidePanel);

                textHeader = slidingLayout.FindViewById<TextView>(Resource.Id.textHeader);
                listBusStop = slidingLayout.FindViewById<ListView>(Resource.Id.listBusStop);
            }

            layoutMap.SetBackgroundColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.divider)));
            layoutSlidePanel.SetBackgroundColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.background_map)));
            textHeader.Text = m_status.PoiLinea.descr;
            listBusStop.ItemClick += ListBusStop_ItemClick;
            // LoadPolylineOnMap is async void and handles its own errors, so this catch mainly
            // covers LoadBusStopList. Its failures are only reported to analytics, and the header
            // text stays in place.
            try
            {
                LoadBusStopList(m_status.PoiLinea.line_type);
                LoadPolylineOnMap();
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "BusDetailsLineFragment - OnCreate" + ex.Message);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(Activity, "mappa_linea_superficie_" + m_status.PoiLinea.name);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_details, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            Activity.InvalidateOptionsMenu();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item is null)
            {
                return false;
            }

            try
            {
                // Preferences open only when a connection is available, but the item is reported
                // as handled either way.
                if (item.ItemId == Resource.Id.action_preferences)
                {
                    if (SharedUtility.IsConnectionAvailable())
                    {
                        m_mapFragment.OpenPreferences(null, null);
                    }
                    return true;
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Cancel is skipped when the source is null; the field is cleared in both cases.
            CancelTasks();

            if (busStopAdapter != null)
            {
                busStopAdapter.Dispose();
                busStopAdapter = null;
            }

            m_status = null;

            // slidingLayout is null on tablets, so this block only runs for the phone layout.
            if (slidingLayout != null)
            {
                slidingLayout.PanelAnchored -= PanelAnchored;
                slidingLayout.PanelExpanded -= PanelExpanded;
                slidingLayout.PanelCollapsed -= PanelCollapsed;
                slidingLayout.Dispose();
            }
        }

        void CancelTasks()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }
            tokenSource = null;
        }

        /// <summary>
        /// Collapsing the panel enlarges the map to its open view, but only when online. Anchoring
        /// the panel returns the map to the middle view.
        /// </summary>
        public void PanelCollapsed(object s, SlidingUpPanelEventArgs e)
        {
            if (m_mapFragment != null && SharedUtility.IsConnectionAvailable())
            {
                m_mapFragment.ChangeMapView(GoogleMapPoiFragment.MapViewType.Open);
            }
        }

        public void PanelAnchored(object s, SlidingUpPanelEventArgs e)
        {
            if (m_mapFragment != null)
            {
                m_mapFragment.ChangeMapView(GoogleMapPoiFragment.MapViewType.Middle);
            }
        }

        public void PanelExpanded(object s, SlidingUpPanelEventArgs e)
        {
            //do nothing just for completeness
        }

        void ListBusStop_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The cast assumes every row is an ItemTableBusStop, including the separator and
            // alternative-path rows that AddSpecialItem appends. Those special rows are told apart
            // by their title.
            var item = (GlobalItems.ItemTableBusStop)busStopAdapter[e.Position];
            if (item == null)
            {
                return;
            }

            switch (item.title)
            {
                // Opens a new details screen for the same line with LINE_IS_NOT_CANONICAL_PATH
                // set. ClearTop removes any activities above an existing DetailsActivity in the
                // task.
                case "ALT_PATH":
                    Intent intent = new Intent(Activity, typeof(DetailsActivity));
                    intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.FragmentType.BusDetailsLine);
                    intent.PutExtra("LINE_ID", m_status.PoiLinea.id.ToString());
                    intent.PutExtra("DETAILS_TITLE", m_status.PoiLinea.name + " - " + LORRADEX.CoreShared.LocalizedString.PercorsoAlt);
                    intent.PutExtra("LINE_IS_NOT_CANONICAL_PATH", true);
                    intent.AddFlags(ActivityFlags.ForwardResult);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                    return;
                case "SEPARATOR":
                    return;
            }

            // Tapping an ordinary stop collapses the panel and centres the map at zoom 16 on that
            // stop's POI. This happens only when online and when the tagged map fragment is
            // visible and has a view.
            if (SharedUtility.IsConnectionAvailable() && IsMapFragmentReady())
            {
                SlidingLayoutBottom();
                m_mapFragment.OpenMarkerBalloonAndCenterMapFromIdPoi(item.poi.id, 16f);

            }
        }

        void LoadBusStopList(int LineType)
        {
            // Rows with sort 0 belong to the alternative path; the rest form the canonical path in
            // sort order. For example, sorts 0, 3, 1, 2 give the canonical list 1, 2, 3 and set
            // isAlternativePath, so the alternative-path row gets appended.
            var listPoiLinea = DataPoiLineeController.GetPoisLinea(Convert.ToInt32(m_status.PoiLinea.id));
            if ((listPoiLinea != null) && listPoiLinea.Any())
            {
                List<PoiLinea> _listPoiLinea = null;
                var isAlternativePath = false;

                if (isNotCanonicalPath)
                {
                    _listPoiLinea = listPoiLinea.Where(x => x.sort == 0).ToList();
                }
                else
                {
                    _listPoiLinea = listPoiLinea
                     .Where(x => x.sort != 0)
                     .OrderBy(x => x.sort).ToList();

                    // Computed only for the canonical path, so the alternative screen never offers
                    // a further alternative-path row.
                    isAlternativePath = listPoiLinea.Any(x => x.sort == 0);                    
                }

                if (_listPoiLinea != null && _listPoiLinea.Count > 0)
                {
                    var allPois = DataPoiController.GetPoiByPoiIds(_listPoiLinea.Select(t => t.poi_id).ToArray(), "");

                    List<GlobalItems.ItemTableBusStop> listPois;

                    // The join is inner, so a stop whose poi_id gets no POI back from
                    // GetPoiByPoiIds is dropped. For radiobus lines the stops are sorted by title
                    // and then resorted by the terminal flag. LINQ ordering is stable, so
                    // terminals come first and each group keeps title order. Other lines keep the
                    // order of _listPoiLinea.
                    if (LineType == (int)Linee.LineType.Radiobus) listPois = _listPoiLinea.Join(allPois,
                                                                  fermate => fermate.poi_id,
                                                                  poi => poi.id,
                                                                  (fermate, poi) => new GlobalItems.ItemTableBusStop { sort = fermate.sort, poi = poi, terminal = fermate.IsTerminal() })
                                                               .OrderBy(x => x.poi.title)
                                                               .OrderByDescending(x => x.terminal).ToList();
                    else listPois = _listPoiLinea.Join(allPois,
                                                       c => c.poi_id,
                                                       o => o.id,
                                                       (c, o) => new GlobalItems.ItemTableBusStop { sort = c.sort, poi = o }).ToList();

                    if (isNotCanonicalPath)
                    {
                        // Every stop on the alternative path has sort 0, so these stops are shown
                        // alphabetically instead.
                        listPois = listPois.OrderBy(x => x.poi.title).ToList();
                    }

                    // An adapter is created only when at least one stop matched; otherwise the
                    // list is left without one.
                    busStopAdapter = new BusDetailsLineAdapter(Activity);

                    try
                    {
                        // If the message check throws, m_isAlert keeps the value from the ALERT
                        // argument.
                        m_isAlert = new WsMessageController().GetMessageLinea(m_status.PoiLinea.line_id);
                    }
                    catch (Exception ex)
                    {
                        FirebaseAnalyticsManager.TrackError(Activity, "BusDetailsLineFragment - GetMessageLinea" + ex.Message);
                    }
                    if (m_isAlert)
                    {
                        // The banner and its tap handler are added before the stop rows.
                        busStopAdapter.AddAlertBanner();
                        busStopAdapter.AlertSelectionChanged += BusStopAdapter_AlertSelectionChanged;
                    }
                   
                    busStopAdapter.AddListData(listPois.Cast<object>().ToList());

                    // The separator and alternative-path row go after all stops. A tap on the
                    // latter is handled by the ALT_PATH case in ListBusStop_ItemClick.
                    if (isAlternativePath)
                    {
                        busStopAdapter.AddSpecialItem(null, TypeRow.Separator);
                        busStopAdapter.AddSpecialItem(LORRADEX.CoreShared.LocalizedString.PercorsoAlt, TypeRow.AlternativePath);
                    }

                    //finally set the adapter for the list
                    listBusStop.Adapter = busStopAdapter;
                }
            }
        }
        /// <summary>
        /// Opens the line's news page in DetailsActivity, passing the line_id and the line
        /// description.
        /// </summary>
        private void BusStopAdapter_AlertSelectionChanged(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(DetailsActivity));
            intent.PutExtra("DETAILS_TITLE", LORRADEX.CoreShared.LocalizedString.NewsMenu);
            intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.FragmentType.WebUrlLine);
            intent.PutExtra("LINE_ID", m_status.PoiLinea.line_id);
            intent.PutExtra("LINE_DESC_HTML", m_status.PoiLinea.descr);
            StartActivity(intent);
        }
        /// <summary>
        /// Downloads the route for the current path type. When a route comes back, it swaps a new
        /// map fragment into mapLayout under the tag that IsMapFragmentReady looks up. When
        /// offline, it shows the no-connection alert instead. In every case it then moves the phone
        /// panel to the anchor point; on tablets that call does nothing because slidingLayout is
        /// null.
        /// </summary>
        async void LoadPolylineOnMap()
        {
            LineaPolyline route = null;
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    if (isNotCanonicalPath)
                    {
                        route = await new WsLineeController().GetAsyncLineaPolyLineNonCanonico(new WsLineeParameter()
                        {
                            line_id = m_status.PoiLinea.id.ToString()
                        });
                    }
                    else
                    {
                        route = await new WsLineeController().GetAsyncLineaPolyLine(new WsLineeParameter()
                        {
                            line_id = m_status.PoiLinea.id.ToString()
                        });
                    }

                    if (route != null)
                    {
                        // The route reaches the map fragment as JSON, the same way the status
                        // reaches this fragment.
                        m_mapFragment = GoogleMapPoiFragment.NewInstance(LorbeVo.Fragments.GoogleMapPoiFragment.MapTypes.Line, JsonConvert.SerializeObject(route));
                        Activity.SupportFragmentManager.BeginTransaction()
                           .Replace(Resource.Id.mapLayout, m_mapFragment, "GoogleMapPoiFragment")
                           .Commit();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    FirebaseAnalyticsManager.TrackError(Activity, "BusDetailsLineFragment - LoadPolylineOnMap" + ex.Message);
                }
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    ViewUtility.DisplayAlertNoConnection(Activity);
                });
            }
            SlidingLayoutMiddle();
        }
        /// <summary>
        /// This tag must match the one used in the Replace call in LoadPolylineOnMap.
        /// </summary>
        bool IsMapFragmentReady()
        {
            var fragment = Activity.SupportFragmentManager.FindFragmentByTag("GoogleMapPoiFragment");

            return fragment != null && fragment.IsVisible && fragment.View != null;
        }
        /// <summary>
        /// Posted to the main thread because it can run after the await in LoadPolylineOnMap.
        /// </summary>
        void SlidingLayoutMiddle()
        {
            if (slidingLayout != null && Activity != null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    slidingLayout.ExpandPane(Utility.AnchorPoint());
                });
            }
        }

        void SlidingLayoutBottom()
        {
            if (slidingLayout != null && Activity != null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    slidingLayout.CollapsePane();
                });
            }
        }
    }
}
