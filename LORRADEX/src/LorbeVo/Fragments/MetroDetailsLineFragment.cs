/*
 * Shows one metro line's details: a map of the line's polyline and an HTML description in a
 * WebView, either side by side on tablets or inside a sliding-up panel on phones. NewInstance
 * stores the line id and HTML in Arguments, and OnCreate reads them back. OnCreateView inflates
 * the layout for the device type and posts the fragment itself as a runnable, so Run anchors the
 * panel once the view is attached. OnViewCreated binds the views, starts the asynchronous polyline
 * load under a token that OnDestroyView cancels, loads the HTML, and shows a tappable alert strip
 * when the line has messages. Links in the HTML that contain "inapp" come back through
 * OnClickFromHtmlPoi, which collapses the panel and centres the map on that POI.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using Cheesebaron.SlidingUpPanel;
using Newtonsoft.Json;
using System;
using System.Threading;
using Android.Util;
using Android.Views;

using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Android.Runtime;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using Android.Views.TextClassifiers;

namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
	public class MetroDetailsLineFragment : AndroidX.Fragment.App.Fragment, Java.Lang.IRunnable
    {
        const string LINE_ID = "line_id";
        const string HTML = "html";

        /// <summary>
        /// Sends every navigation inside the description WebView through HandleUrlLoading.
        /// </summary>
        private class myWebViewClient : WebViewClient
        {
            private MetroDetailsLineFragment m_context;
            public myWebViewClient(MetroDetailsLineFragment context)
            {
                m_context = context;
            }

            /// <summary>
            /// Older Android versions call this string-URL overload, so it feeds the same handler
            /// as the request overload.
            /// </summary>
            [System.Obsolete]
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                return HandleUrlLoading(view, url);
            }

            /// <summary>
            /// On API 24 and later this overload is called; it turns the request URI into a string
            /// so both overloads share one path.
            /// </summary>
            [Android.Annotation.TargetApi(Value = (int)Android.OS.BuildVersionCodes.N)]
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                return HandleUrlLoading(view, request.Url.ToString());
            }

            private bool HandleUrlLoading(WebView view, String url)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (url.Contains("inapp"))
                    {
                        m_context.OnClickFromHtmlPoi(url.Substring("inapp://".Length));
                    }
                    else
                    {
                        view.LoadUrl(url);
                    }
                });

                // Returning true tells the WebView that this client handled the navigation, so the
                // WebView does not load the URL itself. Only the explicit LoadUrl in the else
                // branch loads a page.
                return true;
            }
        }

        /// <summary>
        /// Java-exported object whose openpoi method, under that Java name, only shows a toast with
        /// the id it receives.
        /// </summary>
        private class JS2CS : Java.Lang.Object
        {
            Context context;

            public JS2CS(Context context)
            {
                this.context = context;
            }

            [Java.Interop.Export("openpoi")]
            public void OpenPoi(Java.Lang.String id)
            {
                Toast.MakeText(context, "JavaScript id: " + id, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Set only in the phone layout and null on tablets. SlidingLayoutMiddle and
        /// SlidingLayoutBottom check for null before touching the panel.
        /// </summary>
        public Cheesebaron.SlidingUpPanel.SlidingUpPanelLayout slidingLayout;

        private string m_lineId;
        private string m_html;
        private string m_lineName;
        /// <summary>
        /// The line_id of the Linee record, as distinct from m_lineId passed in the arguments. It
        /// is used for the message lookup and forwarded by TapOnAlert.
        /// </summary>
        private string line_id_alert;
        bool isTabletDevice;
        private DetailsActivity m_context;
        private FrameLayout layoutMap;
        private LinearLayout tabletLayout;
        private LinearLayout layoutSlidePanel;
        private TextView textHeader;
        private WebView m_webView;
        private TextView textAlert;
        private LinearLayout layoutAlert;
        /// <summary>
        /// Created in OnViewCreated and cancelled, then set to null, by CancelTasks.
        /// LoadPolylineOnMap receives only the token.
        /// </summary>
        private CancellationTokenSource tokenSource;
        private CancellationToken token;
        private GoogleMapPoiFragment m_mapFragment;
        private LineaPolyline line;
        private ImageView imageViewArrowSlide;

        /// <summary>
        /// Arguments survive when the system recreates the fragment, and OnCreate reads them back
        /// under the same keys.
        /// </summary>
        public static MetroDetailsLineFragment NewInstance(string lineId, string html)
        {
            Log.Info("MetroDetailsLineFragment", "NewInstance");
            var fragment = new MetroDetailsLineFragment();
            var args = new Bundle();
            args.PutString(LINE_ID, lineId);
            args.PutString(HTML, html);
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Throws if the fragment is hosted by any activity other than DetailsActivity.
            // SlidingLayoutMiddle later uses m_context for RunOnUiThread.
            m_context = (DetailsActivity)Activity;
            m_lineId = Arguments.GetString(LINE_ID);
            m_html = Arguments.GetString(HTML);

            HasOptionsMenu = false;
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            isTabletDevice = ViewUtility.IsTabletDevice;

            if (isTabletDevice)
            {
                tabletLayout = (LinearLayout)inflater.Inflate(Resource.Layout.tablet_layout_metro_details_line, null, false);
                // Queues Run on the view's message queue, so the panel is anchored after the view
                // is attached, not during inflation.
                tabletLayout.Post(this);
                return tabletLayout;
            }
            else
            {
                slidingLayout = (SlidingUpPanelLayout)inflater.Inflate(Resource.Layout.fragment_text_details, null, false);
                slidingLayout.Post(this);
                return slidingLayout;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            isTabletDevice = LORRADEX.CoreShared.Utils.ViewUtility.IsTabletDevice;

            if (isTabletDevice)
            {
                // Both layout variants use the same view ids, so the same fields are bound from
                // either root.
                layoutMap = tabletLayout.FindViewById<FrameLayout>(2131296773);
                layoutSlidePanel = tabletLayout.FindViewById<LinearLayout>(2131296790);
                textHeader = tabletLayout.FindViewById<TextView>(2131297173);
                m_webView = tabletLayout.FindViewById<WebView>(2131297333);
                textAlert = tabletLayout.FindViewById<TextView>(2131297163);
                layoutAlert = tabletLayout.FindViewById<LinearLayout>(2131296747);
            }
            else
            {
                // Sets the panel's look and anchor point and subscribes the state events that
                // drive the map mode and the arrow rotation. OnDestroy detaches these handlers.
                slidingLayout.ShadowDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.above_sliding_panel_shadow);
                slidingLayout.CoveredFadeColor = Color.Transparent;
                slidingLayout.AnchorPoint = Utility.AnchorPoint();
                slidingLayout.PanelAnchored += PanelAnchored;
                slidingLayout.PanelExpanded += PanelExpanded;
                slidingLayout.PanelCollapsed += PanelCollapsed;
                imageViewArrowSlide = (ImageView)view.FindViewById(Resource.Id.imageViewArrowSlide);

                layoutMap = slidingLayout.FindViewById<FrameLayout>(2131296773);
                layoutSlidePanel = slidingLayout.FindViewById<LinearLayout>(2131296790);
                textHeader = slidingLayout.FindViewById<TextView>(2131297173);
                m_webView = slidingLayout.FindViewById<WebView>(2131297333);
                textAlert = slidingLayout.FindViewById<TextView>(2131297163);
                layoutAlert = slidingLayout.FindViewById<LinearLayout>(2131296747);
            }

            layoutMap.SetBackgroundColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.webview_background_color)));
            layoutSlidePanel.SetBackgroundColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.white_color)));

            // Cancellation
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;

            // Not awaited (async void), so LoadWebView and the line lookup below run while the
            // polyline request is still in flight.
            LoadPolylineOnMap(layoutMap, token);
            LoadWebView();

            // Convert.ToInt32 turns a null id into 0 and throws on non-numeric text.
            Linee line = DataLineeController.GetLineaById(Convert.ToInt32(m_lineId));
            line_id_alert = line.line_id;
            m_lineName = line.name;
            textHeader.Text = line.descr;
            bool isMessageLinea = false;
            // If the message check fails, the error goes to analytics and isMessageLinea stays
            // false, so the alert stays hidden.
            try
            {
                isMessageLinea = new WsMessageController().GetMessageLinea(line_id_alert);
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "MetroDetailsLineFragment - GetMessageLinea" + ex.Message);
            }

            if (isMessageLinea)
            {
                // The view returned by HTMLFrom replaces the textAlert reference.
                textAlert = Utility.HTMLFrom("<small>" + LocalizedString.Attenzione + "</small><br/><medium>" + LocalizedString.NewsMenu + "</medium>", textAlert);
                layoutAlert.Visibility = ViewStates.Visible;
                layoutAlert.Click += TapOnAlert;
            }
        }

        /// <summary>
        /// Opens a new DetailsActivity with LineDetailsFragment for this line's news, forwarding
        /// the alert line id and the same description HTML.
        /// </summary>
        private void TapOnAlert(object sender, EventArgs e)
        {
            var details_intent = new Intent(Activity, typeof(DetailsActivity));
            details_intent.PutExtra("DETAILS_TITLE", LocalizedString.NewsMenu);
            details_intent.PutExtra("FRAGMENT_ID", (int)FragmentsUtils.FragmentEnum.LineDetailsFragment);
            details_intent.PutExtra("LINE_ID", line_id_alert);
            details_intent.PutExtra("LINE_DESC_HTML", m_html);
            StartActivity(details_intent);
        }

        /// <summary>
        /// Skipped when the layout has no WebView. JavaScript is enabled so scripts in the HTML
        /// run. The client is set before the content loads, so even the first tapped link goes
        /// through HandleUrlLoading. The HTML is loaded with an empty base URL and an empty history
        /// URL.
        /// </summary>
        private void LoadWebView()
        {
            if (m_webView != null)
            {
                m_webView.Settings.JavaScriptEnabled = true;
                m_webView.SetWebViewClient(new myWebViewClient(this));
                m_webView.LoadDataWithBaseURL("", m_html, "text/html", "UTF-8", "");
                m_webView.VerticalScrollBarEnabled = true;
                m_webView.HorizontalScrollBarEnabled = false;
                m_webView.Settings.BuiltInZoomControls = false;
                m_webView.Settings.SetSupportZoom(false);
                m_webView.ScrollBarStyle = ScrollbarStyles.InsideInset;
                m_webView.ScrollbarFadingEnabled = true;
            }
        }

        /// <summary>
        /// Collapsed gives the map the Open view, but only with a connection. The arrow points at
        /// -90 when collapsed or anchored and at 90 when expanded.
        /// </summary>
        public void PanelCollapsed(object s, SlidingUpPanelEventArgs e)
        {
            if (m_mapFragment != null && SharedUtility.IsConnectionAvailable())
            {
                m_mapFragment.ChangeMapView(GoogleMapPoiFragment.MapViewType.Open);
            }
            if (imageViewArrowSlide != null)
                imageViewArrowSlide.Rotation = -90f;
        }

        /// <summary>
        /// Anchored switches the map to the Middle view whether or not a connection is available.
        /// </summary>
        public void PanelAnchored(object s, SlidingUpPanelEventArgs e)
        {
            if (m_mapFragment != null)
            {
                m_mapFragment.ChangeMapView(GoogleMapPoiFragment.MapViewType.Middle);
            }
            if (imageViewArrowSlide != null)
                imageViewArrowSlide.Rotation = -90f;
        }

        public void PanelExpanded(object s, SlidingUpPanelEventArgs e)
        {
            if (imageViewArrowSlide != null)
                imageViewArrowSlide.Rotation = 90f;
        }

        /// <summary>
        /// m_lineName is set in OnViewCreated, which runs before OnStart, so the tracked screen
        /// name includes the line name.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(Activity, "mappa_metro_" + m_lineName);
        }

        /// <summary>
        /// Setting the source to null after cancelling makes a second call do nothing. The token
        /// already given to LoadPolylineOnMap stays cancelled.
        /// </summary>
        private void CancelTasks()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }
            tokenSource = null;
        }

        // Il metodo che viene invocato quando la view viene create (al termine di OnCreateView)
        public void Run()
        {
            SlidingLayoutMiddle();
        }

        /// <summary>
        /// Checks the token before the request, after it returns, and after the map fragment is
        /// committed, so a view destroyed mid-request stops before it touches fragments or the
        /// panel. Exceptions only go to the console. When no polyline comes back, m_mapFragment
        /// stays null; the panel handlers and OnClickFromHtmlPoi check for that.
        /// </summary>
        private async void LoadPolylineOnMap(FrameLayout layout, CancellationToken ct)
        {
            try
            {
                if (ct.IsCancellationRequested)
                    return;

                line = await new WsLineeController().GetAsyncLineaPolyLine(new WsLineeParameter { line_id = m_lineId });

                if (ct.IsCancellationRequested)
                    return;

                if (line != null)
                {
                    // Passes the polyline to the map fragment as JSON text and puts that fragment
                    // in the map container in place of whatever was there.
                    m_mapFragment = GoogleMapPoiFragment.NewInstance(GoogleMapPoiFragment.MapTypes.Line, JsonConvert.SerializeObject(line));
                    Activity.SupportFragmentManager.BeginTransaction().Replace(layout.Id, m_mapFragment, "GoogleMapPoiFragment").Commit();
                }

                if (ct.IsCancellationRequested)
                    return;

                // Anchors the panel again once the map is in place, as Run did after layout.
                SlidingLayoutMiddle();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Has an effect only with the phone layout. ExpandPane with the anchor point opens the
        /// panel to the anchor instead of fully.
        /// </summary>
        private void SlidingLayoutMiddle()
        {
            if (slidingLayout != null)
            {
                m_context.RunOnUiThread(() =>
                {
                    slidingLayout.ExpandPane(Utility.AnchorPoint());
                });
            }
        }

        private void SlidingLayoutBottom()
        {
            if (slidingLayout != null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    slidingLayout.CollapsePane();
                });
            }
        }

        public void OnClickFromHtmlPoi(String poiId)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                if (m_mapFragment != null)
                {
                    SlidingLayoutBottom();
                    m_mapFragment.OpenMarkerBalloonAndCenterMapFromIdPoi(Convert.ToInt32(poiId), 16); //Recupero il Lat-Lng dal poi
                }
            }
        }

        /// <summary>
        /// Cancels before the base teardown, so a pending polyline load stops before it can replace
        /// fragments in a view that is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            CancelTasks();
            base.OnDestroyView();
        }

        /// <summary>
        /// Detaches the handlers added in OnViewCreated and disposes the panel. The tablet layout
        /// has no panel to release.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (slidingLayout != null)
            {
                slidingLayout.PanelAnchored -= PanelAnchored;
                slidingLayout.PanelExpanded -= PanelExpanded;
                slidingLayout.PanelCollapsed -= PanelCollapsed;
                slidingLayout.Dispose();
            }
        }

        /// <summary>
        /// OnCreate sets HasOptionsMenu to false, and while that holds the framework does not call
        /// this method.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.map_options_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            ((Activity)Activity).InvalidateOptionsMenu();
        }

        /// <summary>
        /// The realtime-settings item opens the map preferences when online and is reported as
        /// handled even when offline. Other items go to the base class, and any exception returns
        /// false.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                if (item == null && m_mapFragment == null)
                    return false;

                if (item.ItemId == Resource.Id.menu_realtime_setting)
                {
                    if (SharedUtility.IsConnectionAvailable())
                    {
                        m_mapFragment.OpenPreferences(null, null);
                    }

                    return true;
                }

                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }
    }
}
