/*
 * Shows the details of one stop for one line. OnCreate reads the stop and line ids and the JSON
 * Status and Poi from the arguments, and OnViewCreated then builds the header, alert, wait-time,
 * timetable and footer sections from them. Data is reloaded on every OnStart and on
 * pull-to-refresh. For Radiobus lines a configured info page is loaded into the web view and the
 * wait-time section and refresh are turned off. For other lines the timetable is fetched once and
 * cached, the alert flag and stop status are fetched from web-service controllers on every load,
 * and the results are posted to the main thread. OnAttach must run before any footer From/To
 * click, and OnCreate must run before OnViewCreated.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using Android.Content;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Android.Content.PM;
using Xamarin.Essentials;
using Android.Webkit;

using Newtonsoft.Json;
using Uri = Android.Net.Uri;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;
using System.Collections.Generic;

using static Android.Resource;
using AndroidX.Core.View;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ConstraintLayout.Widget;
using Com.Airbnb.Lottie;
using AndroidX.Core.Content.Res;
using FFImageLoading;
using AndroidX.SwipeRefreshLayout.Widget;
using Newtonsoft.Json.Linq;
using static System.Net.WebRequestMethods;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// Expects a host that is a DetailsActivity, cast in OnCreate and in the click handlers, and
    /// that also implements IBusDetailsBusStop, cast in OnAttach.
    /// </summary>
    public class BusDetailsBusStopFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// The upper-cased class name serves as the log tag. OnDestroy logs under nameof instead,
        /// so its tag keeps the original casing.
        /// </summary>
        public static readonly string TAG = typeof(BusDetailsBusStopFragment).Name.ToUpper();
        /// <summary>
        /// Bundle keys. STOP_ID and LINE_ID hold plain strings, while STATUS and POI hold JSON text
        /// written by JsonConvert and read back in OnCreate.
        /// </summary>
        private const string STOP_ID = "stopId";
        private const string LINE_ID = "lineId";
        private const string STATUS = "status";
        private const string POI = "poi";

        /// <summary>
        /// Both ids are optional. When they are null, LoadData falls back to m_status.Stop and
        /// m_status.PoiLinea.line_id.
        /// </summary>
        private string m_stopId;
        private string m_lineId;
        /// <summary>
        /// Set by LoadData from the line-message request and passed to UpdateUI. If that request
        /// throws, the value from the previous successful load is kept.
        /// </summary>
        private bool m_isAlert = false;

        /// <summary>
        /// The host activity, cast in OnCreate. The cast throws InvalidCastException if the
        /// fragment sits in any other activity type.
        /// </summary>
        private DetailsActivity m_context;
        private Status m_status;

        private View m_view;

        /// <summary>
        /// Stores the stop id, the line id and the Status, but no POI key, so m_poi is left to its
        /// default by OnCreate.
        /// </summary>
        public static BusDetailsBusStopFragment NewInstance(string stopId, string lineId, Status status)
        {
            Log.Info(TAG, "NewInstance");

            var busDetailsBusStopFragment = new BusDetailsBusStopFragment();
            var bundle = new Bundle();
            bundle.PutString(STOP_ID, stopId);
            bundle.PutString(LINE_ID, lineId);
            // A Bundle cannot hold the Status object directly, so it travels as JSON. A null
            // status becomes the text "null", which deserializes back to null.
            bundle.PutString(STATUS, JsonConvert.SerializeObject(status));
            busDetailsBusStopFragment.Arguments = bundle;

            return busDetailsBusStopFragment;
        }

        /// <summary>
        /// Stores only Status and Poi, so LoadData later takes the stop and line ids from the
        /// Status fallbacks.
        /// </summary>
        public static BusDetailsBusStopFragment NewInstance(Status status, Poi poi)
        {
            Log.Info(TAG, "NewInstance");

            var busDetailsBusStopFragment = new BusDetailsBusStopFragment();
            var bundle = new Bundle();
            bundle.PutString(STATUS, JsonConvert.SerializeObject(status));
            bundle.PutString(POI, JsonConvert.SerializeObject(poi));
            busDetailsBusStopFragment.Arguments = bundle;

            return busDetailsBusStopFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            Log.Info(TAG, "OnCreate");
            base.OnCreate(savedInstanceState);
            m_context = (DetailsActivity)Activity;

            // Each key is read only when present, so a field whose key was not supplied by the
            // chosen NewInstance overload stays null.
            if (Arguments != null)
            {
                if (Arguments.ContainsKey(STOP_ID))
                {
                    m_stopId = Arguments.GetString(STOP_ID);
                }
                if (Arguments.ContainsKey(LINE_ID))
                {
                    m_lineId = Arguments.GetString(LINE_ID);
                }
                if (Arguments.ContainsKey(STATUS))
                {
                    string statusStr = Arguments.GetString(STATUS);
                    // An empty or missing string yields null without calling the deserializer.
                    m_status = !string.IsNullOrEmpty(statusStr) ? JsonConvert.DeserializeObject<Status>(statusStr) : null;
                }
                if (Arguments.ContainsKey(POI))
                {
                    string poiStr = Arguments.GetString(POI);
                    m_poi = !string.IsNullOrEmpty(poiStr) ? JsonConvert.DeserializeObject<Poi>(poiStr) : null;
                }
            }

            // Without this flag Android would not call OnCreateOptionsMenu for this fragment.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflating with a null parent means the layout_* attributes on the layout's root
            // element are not applied.
            m_view = inflater.Inflate(Resource.Layout.fragment_busdetails_busstop, null);
            // The progress bar is kept in a field because RunTaskLoadDataFromWS shows it, and
            // UpdateUI and LoadTimetableOnUI hide it again.
            pb = m_view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            return m_view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            layoutHeaderPoiTitle = m_view.FindViewById<LinearLayout>(Resource.Id.layoutHeaderPoiTitle);
            var titleView = m_view.FindViewById<TextView>(Resource.Id.textTitlePoi);
            var iconImage = m_view.FindViewById<ImageView>(Resource.Id.imageNav);
            // The drawable name is chosen by line type, for example "icon27" for a Radiobus line
            // and "icon11" otherwise, and is resolved by name at runtime. GetIdentifier returns 0
            // when no drawable has that name.
            var icon = "icon" + (m_status.PoiLinea.line_type == (int)Linee.LineType.Radiobus ? "27" : "11");
            iconImage.SetImageResource(m_context.ApplicationContext.Resources.GetIdentifier(icon, "drawable", m_context.PackageName));
            titleView.Text = m_status.PoiLinea.descr;
            // The header opens the map only when Utility.ShowMapLink is set. Otherwise the arrow
            // is made invisible, which still reserves its space, and no click handler is attached,
            // so the header does nothing.
            if (Utility.ShowMapLink)
            {
                layoutHeaderPoiTitle.Click += LayoutHeaderPoiTitle_Click;
            }
            else
            {
                m_view.FindViewById<ImageView>(Resource.Id.imageRightNav).Visibility = ViewStates.Invisible;
            }

            layoutAlert = m_view.FindViewById<LinearLayout>(Resource.Id.layoutAlert);
            var textAlert = m_view.FindViewById<TextView>(Resource.Id.textAlert);
            // HTMLFrom returns a TextView that replaces the local reference, and the click handler
            // is attached to that returned view rather than to layoutAlert.
            textAlert = Utility.HTMLFrom("<small>" + LocalizedString.Attenzione + "</small><br/>" +
                "<medium>" + LocalizedString.NewsMenu + "</medium>", textAlert);
            textAlert.Click += LayoutAlert_Click;

            layoutRealtime = m_view.FindViewById<LinearLayout>(Resource.Id.layoutRealtime);
            textRealtime = m_view.FindViewById<TextView>(Resource.Id.textRealtime);
            var textRealtimeTitle = m_view.FindViewById<TextView>(Resource.Id.textRealtimeTitle);
            textRealtimeTitle.Text = LocalizedString.TempoAttesa;

            // Radiobus lines hide the wait-time section from the start. RunTaskLoadData never
            // calls UpdateUI for them, so the section stays hidden.
            if (m_status.PoiLinea.line_type == (int)Linee.LineType.Radiobus)
            {
                layoutRealtime.Visibility = ViewStates.Gone;
            }

            layoutTimetable = m_view.FindViewById<LinearLayout>(Resource.Id.layoutTimetable);
            var textTimetable = m_view.FindViewById<TextView>(Resource.Id.textTimetable);
            textTimetable.Text = LocalizedString.Orario;
            webViewOrari = m_view.FindViewById<WebView>(Resource.Id.webViewOrari);
            // Keeps the web view out of focus traversal.
            webViewOrari.Focusable = false;

            var busDetailsBusstopFragmentFooterLayoutFrom = view.FindViewById<ConstraintLayout>(Resource.Id.busDetailsBusstopFragmentFooterLayoutFrom);
            // Each of the four footer buttons passes a fixed code, 1 to 4, which selects the
            // matching case in FooterActions.
            busDetailsBusstopFragmentFooterLayoutFrom.Click += delegate
            {
                FooterActions(1);
            };

            var busDetailsBusstopFragmentFooterTextFrom = view.FindViewById<TextView>(Resource.Id.busDetailsBusstopFragmentFooterTextFrom);
            busDetailsBusstopFragmentFooterTextFrom.Text = LocalizedString.DaQui;

            var busDetailsBusstopFragmentFooterLayoutTo = view.FindViewById<ConstraintLayout>(Resource.Id.busDetailsBusstopFragmentFooterLayoutTo);
            busDetailsBusstopFragmentFooterLayoutTo.Click += delegate
            {
                FooterActions(2);
            };

            var busDetailsBusstopFragmentFooterTextTo = view.FindViewById<TextView>(Resource.Id.busDetailsBusstopFragmentFooterTextTo);
            busDetailsBusstopFragmentFooterTextTo.Text = LocalizedString.Aqui;

            var busDetailsBusstopFragmentFooterLayoutFavourite = view.FindViewById<ConstraintLayout>(Resource.Id.busDetailsBusstopFragmentFooterLayoutFavourite);
            busDetailsBusstopFragmentFooterLayoutFavourite.Click += delegate
            {
                FooterActions(3);
            };

            var busDetailsBusstopFragmentFooterTextFavourite = view.FindViewById<TextView>(Resource.Id.busDetailsBusstopFragmentFooterTextFavourite);
            busDetailsBusstopFragmentFooterTextFavourite.Text = LocalizedString.Preferiti;

            imageFavourites = view.FindViewById<ImageView>(Resource.Id.busDetailsBusstopFragmentFooterImageViewFavourite);

            var busDetailsBusstopFragmentFooterLayoutRadiobus = view.FindViewById<ConstraintLayout>(Resource.Id.busDetailsBusstopFragmentFooterLayoutRadiobus);
            busDetailsBusstopFragmentFooterLayoutRadiobus.Click += delegate
            {
                FooterActions(4);
            };

            var busDetailsBusstopFragmentFooterTextRadiobus = view.FindViewById<TextView>(Resource.Id.busDetailsBusstopFragmentFooterTextRadiobus);
            busDetailsBusstopFragmentFooterTextRadiobus.Text = LocalizedString.RadiobusPrenota;

            // A null result means this poi and line pair is not a favourite. Both ids go through
            // Convert.ToInt32 before the lookup.
            m_favourite = DataFavouriteStopsController.GetFavouriteStopsByPoiAndLineId(Convert.ToInt32(m_poi.poi_object_id), Convert.ToInt32(m_status.PoiLinea.id));
            UpdateFavouritesButton();

            var swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.vehicleForDetailSwipeRefreshLayout);
            // Sets the colour of the pull-to-refresh spinner.
            swipeRefreshLayout.SetColorSchemeResources(new int[] { Resource.Color.refreshArrow });

            // Non-Radiobus lines hide the Radiobus booking button and get pull-to-refresh.
            // Radiobus lines keep the button, and their swipe gesture is disabled, so
            // HandleRefresh is never attached.
            if (m_status.PoiLinea.line_type != (int)Linee.LineType.Radiobus)
            {
                busDetailsBusstopFragmentFooterLayoutRadiobus.Visibility = ViewStates.Gone;
                swipeRefreshLayout.Refresh += HandleRefresh;
            }
            else
            {
                swipeRefreshLayout.Enabled = false;
            }

            // On Radiobus lines the timetable section is shown and clickable only at a terminal
            // stop, and it opens a PDF URL built from a template. On other lines the click handler
            // is always attached, but the section's visibility is left to LoadTimetableOnUI.
            if (m_status.PoiLinea.line_type == (int)Linee.LineType.Radiobus)
            {
                if (m_status.IsTerminal)
                {
                    layoutTimetable.Visibility = ViewStates.Visible;
                    layoutTimetable.Click += LoadTimetableRDQ_Click;
                }
            }
            else
            {
                layoutTimetable.Click += LoadTimetable_Click;
            }
        }

        /// <summary>
        /// Runs as an async void event handler. The spinner is stopped only after the load finishes
        /// or the no-connection alert is shown, and the `as` cast means sender must be the
        /// SwipeRefreshLayout.
        /// </summary>
        public async void HandleRefresh(object sender, EventArgs e)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await RunTaskLoadData();
                // The analytics event is recorded only after the awaited load has completed.
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "bus_waiting_time", "");
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }

            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Reloads every time the fragment starts, including on return from another activity.
        /// Because the timetable is cached, later loads only re-request the alert flag and the stop
        /// status.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();

            await RunTaskLoadData();
            // The view name is made unique per stop by appending poi_object_id.
            FirebaseAnalyticsManager.TrackView(Activity, "fermata_superficie_" + m_poi.poi_object_id);
        }

        public override void OnDestroy()
        {
            Log.Info(nameof(BusDetailsBusStopFragment), "OnDestroy");

            base.OnDestroy();
        }

        #region Methods
        private ImageView imageFavourites;
        private FavouriteStops m_favourite;
        private Poi m_poi;

        private LinearLayout layoutAlert;

        private LinearLayout layoutHeaderPoiTitle;

        private LinearLayout layoutTimetable;
        private LinearLayout layoutRealtime;

        private TextView textRealtime;

        private WebView webViewOrari;
        private Timetable timetable;

        /// <summary>
        /// Keeps the refresh and progress menu items so OnOptionsItemSelected can hand both to the
        /// activity. The instructions item is given a title but hidden.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.activity_stop_badge, menu);
            imageRefresh = menu.FindItem(Resource.Id.imageRefresh);
            progressBarRefresh = menu.FindItem(Resource.Id.progressBarRefresh);

            var instructions = menu.FindItem(Resource.Id.instructions);
            instructions.SetTitle(LocalizedString.Istruzioni);
            instructions.SetVisible(false);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        IMenuItem imageRefresh;
        IMenuItem progressBarRefresh;

        /// <summary>
        /// Only the refresh item is handled here, by delegating to DetailsActivity.RefreshObject.
        /// Every other item goes to the base implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.imageRefresh)
            {
                (this.Activity as DetailsActivity).RefreshObject(imageRefresh, progressBarRefresh);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Receives the footer codes wired in OnViewCreated, and unknown codes do nothing. Any
        /// exception is written to the console and swallowed, so a failing action does not crash
        /// the screen.
        /// </summary>
        protected void FooterActions(int sender)
        {
            try
            {
                switch (sender)
                {
                    case 1:
                        {
                            Log.Debug(TAG, "Clicked From");

                            mCallback.SetResultActivityForPath(new RequestPercorso(true, m_poi.title, m_poi.lat, m_poi.lon));
                            break;
                        }
                    case 2:
                        {
                            Log.Debug(TAG, "Clicked To");
                            mCallback.SetResultActivityForPath(new RequestPercorso(false, m_poi.title, m_poi.lat, m_poi.lon));
                            break;
                        }
                    case 3:
                        {
                            
                            Log.Debug(TAG, "Clicked Favourite");
                            // A null m_favourite marks the request as new. The value returned by
                            // FavouriteManager replaces m_favourite, and UpdateFavouritesButton
                            // then shows the filled star whenever it is non-null.
                            var isNew = false;
                            if (m_favourite == null)
                            {
                               isNew = true;
                            }
                            m_favourite = FavouriteManager.UpdateFavouritesStops(m_favourite,
                                                                     m_poi.poi_object_id,
                                                                    Convert.ToInt32(m_status.PoiLinea.id),
                                                                    m_poi.poi_type,
                                                                    isNew,
                                                                    true);
                            UpdateFavouritesButton();
                            break;
                        }
                    case 4:
                        {
                            Log.Debug(TAG, "Clicked Radiobus");

                            // A logged-in user goes straight to PercorsoRadiobusActivity with the
                            // line and the poi as JSON extras. Otherwise MainActivity is reopened
                            // with the Radiobus section preselected and ClearTop set, and the line
                            // and poi are left in SharedUtility's static fields.
                            if (AppPreferences.IsUserLogged)
                            {
                                var percorsoRadiobusActivityIntent = new Intent(Activity, typeof(PercorsoRadiobusActivity));
                                percorsoRadiobusActivityIntent.PutExtra("SELECTED_LINE", JsonConvert.SerializeObject(m_status.PoiLinea));
                                percorsoRadiobusActivityIntent.PutExtra("POI_FROM", JsonConvert.SerializeObject(m_poi));
                                StartActivityForResult(percorsoRadiobusActivityIntent, (int)Result.Ok);
                            }
                            else
                            {
                                MainActivity.lastSelectedSection = FragmentID.Radiobus;

                                var intent = new Intent(Context, typeof(MainActivity));
                                intent.AddFlags(ActivityFlags.ClearTop);
                                StartActivity(intent);
                                SharedUtility.line = m_status.PoiLinea;
                                SharedUtility.poiID = m_poi;
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Requires imageFavourites to have been found in OnViewCreated.
        /// </summary>
        protected void UpdateFavouritesButton()
        {
            if (m_favourite != null)
            {
                imageFavourites.SetImageResource(Resource.Drawable.icon_star_on);
            }
            else
            {
                imageFavourites.SetImageResource(Resource.Drawable.icon_star);
            }
        }

        /// <summary>
        /// Radiobus lines only load the info page, with no web-service call. Other lines await the
        /// web-service load, which also updates m_isAlert, and then pass both results to UpdateUI.
        /// </summary>
        public async Task RunTaskLoadData()
        {
            if (m_status.PoiLinea.line_type == (int)Linee.LineType.Radiobus)
            {
                LoadWebView();
            }
            else
            {
                var realTime = await RunTaskLoadDataFromWS();
                UpdateUI(realTime, m_isAlert);
            }
        }

        /// <summary>
        /// Asks the host DetailsActivity to show the map-title fragment, handing it the fragment's
        /// root view and the current status.
        /// </summary>
        protected void LayoutHeaderPoiTitle_Click(object sender, EventArgs e)
        {
            ((DetailsActivity)Activity).SetFragmentToShow((int)FragmentID.MapTitolo, m_view, m_status);
        }

        /// <summary>
        /// Opens a new DetailsActivity on the alert fragment, passing the line id and its HTML
        /// description.
        /// </summary>
        protected void LayoutAlert_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(DetailsActivity));
            intent.PutExtra("DETAILS_TITLE", LocalizedString.NewsMenu);
            intent.PutExtra("FRAGMENT_ID", (int)FragmentID.BusDetailsAlert);
            intent.PutExtra("LINE_ID", m_status.PoiLinea.line_id);
            intent.PutExtra("LINE_DESC_HTML", m_status.PoiLinea.descrHTML);
            StartActivity(intent);
        }

        /// <summary>
        /// The PDF link takes precedence over the HTML. For example, an empty LinkPdf with
        /// non-empty Html opens WebViewActivity in HTML mode without the IS_PDF extra. When both
        /// are empty, a "not available" alert is shown.
        /// </summary>
        protected void LoadTimetable_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(timetable.LinkPdf))
            {
                var intent = new Intent(m_context, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.Orario + " - " + m_poi.title);
                intent.PutExtra("IS_PDF", true);
                intent.PutExtra("ZOOM_OUT_CONTENT", true);
                intent.PutExtra("URL_Data", timetable.LinkPdf);
                StartActivity(intent);
            }
            else if (!string.IsNullOrEmpty(timetable.Html))
            {
                var intent = new Intent(m_context, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.Orario + " - " + m_poi.title);
                intent.PutExtra("ZOOM_OUT_CONTENT", true);
                intent.PutExtra("HTML_Data", timetable.Html);
                StartActivity(intent);
            }
            else
            {
                ViewUtility.DisplayAlert(m_context, LocalizedString.Attenzione,
                                                    LocalizedString.OrarioNotAvibile);
            }
        }

        /// <summary>
        /// The URL comes from the configured RadiobusTimetablePDFUrl template, with the line name
        /// as argument {0} and the poi_object_id as argument {1}. No connectivity check is made
        /// before opening it.
        /// </summary>
        protected void LoadTimetableRDQ_Click(object sender, EventArgs e)
        {
            FirebaseAnalyticsManager.TrackEvent(Activity, "info_radiobus_orari", m_status.PoiLinea.name, "");

            var intent = new Intent(m_context, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", LocalizedString.Orario + " " + m_status.PoiLinea.name);
            intent.PutExtra("IS_PDF", true);
            intent.PutExtra("ZOOM_OUT_CONTENT", true);
            intent.PutExtra("URL_Data", string.Format(SharedUtility.Instance().RadiobusTimetablePDFUrl, m_status.PoiLinea.name, m_poi.poi_object_id));
            StartActivity(intent);
        }
        #endregion

        #region AsyncTasks
        /// <summary>
        /// When offline, it shows the no-connection alert and returns an empty string, which
        /// UpdateUI treats as "hide the wait-time section". When online, it posts the progress bar
        /// to visible before awaiting LoadData.
        /// </summary>
        public async Task<string> RunTaskLoadDataFromWS()
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (pb != null)
                    {
                        pb.Visibility = ViewStates.Visible;
                    }
                });
                return await LoadData();
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
                return string.Empty;
            }
        }

        ProgressBar pb;

        /// <summary>
        /// All view changes are posted to the main thread. The try/catch covers only the posting,
        /// not the lambda, which runs later.
        /// </summary>
        protected void UpdateUI(string realTime, bool isAlert)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
               {
                   // An empty or null wait time hides the section, and any other text is shown as
                   // is. The null checks cover a view that has not been created.
                   if (string.IsNullOrEmpty(realTime) && layoutRealtime != null)
                   {
                       layoutRealtime.Visibility = ViewStates.Gone;
                   }
                   else if (layoutRealtime != null)
                   {
                       layoutRealtime.Visibility = ViewStates.Visible;
                       textRealtime.Text = realTime;
                   }

                   if (layoutAlert != null)
                   {
                       layoutAlert.Visibility = isAlert ? ViewStates.Visible : ViewStates.Gone;
                   }
                   FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "waiting_time", "");
                   if (pb != null)
                   {
                       pb.Visibility = ViewStates.Gone;
                   }
               });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Makes three requests one after another, each in its own try/catch, so one failure does
        /// not stop the others. Each failure is reported to analytics.
        /// </summary>
        protected async Task<string> LoadData()
        {
            // The timetable is fetched once per fragment instance. If the fetch fails, the field
            // stays null and the next load tries again.
            if (timetable == null)
            {
                var stopId = m_stopId ?? m_status.Stop.ToString();
                try
                {
                    timetable = await new WsStopController().GetAsyncTimetable(stopId);
                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(Activity, "BusDetailsBusStopFragment - GetAsyncTimetable" + ex.Message);
                }
                finally
                {
                    // Runs whether or not the request threw, but updates the UI only when a
                    // timetable was actually obtained.
                    if (timetable != null)
                    {
                        LoadTimetableOnUI();
                    }
                }
            }

            var lineId = m_lineId ?? m_status.PoiLinea.line_id;
            try
            {
                // If this request throws, m_isAlert keeps its earlier value.
                m_isAlert = await new WsMessageController().GetAsyncMessageLinea(lineId);
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "BusDetailsBusStopFragment - GetMessageLinea" + ex.Message);
            }

            List<Status> listStatus = null;
            try
            {
                listStatus = await new WsPoiController().GetAsyncPoiStatus(m_poi.id.ToString());
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "BusDetailsBusStopFragment - LoadStatusData" + ex.Message);
            }

            return listStatus != null && listStatus.Any() ? listStatus
                                                            .FirstOrDefault(x => x.Line == m_status.PoiLinea.id)
                                                            ?.RealTime : string.Empty;
        }

        /// <summary>
        /// A null or false IsPdf renders timetable.Html inline in the web view. A true IsPdf only
        /// reveals the timetable section, so the user opens the PDF through LoadTimetable_Click.
        /// The progress bar is hidden in both cases.
        /// </summary>
        protected void LoadTimetableOnUI()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (timetable.IsPdf == null || (bool)!timetable.IsPdf)
                    {
                        webViewOrari.Visibility = ViewStates.Visible;
                        webViewOrari.SetWebViewClient(new MyWebViewClient(Activity));
                        webViewOrari.VerticalScrollBarEnabled = false;
                        webViewOrari.HorizontalScrollBarEnabled = false;
                        webViewOrari.Settings.JavaScriptEnabled = true;
                        webViewOrari.Settings.BuiltInZoomControls = false;
                        webViewOrari.Settings.SetSupportZoom(false);
                        webViewOrari.Settings.DisplayZoomControls = false;
                        // The base URL lets relative references inside the HTML resolve. The
                        // history URL is left empty.
                        webViewOrari.LoadDataWithBaseURL("https://timetable-backend.example", timetable.Html, "text/html", "UTF-8", "");
                    }
                    else
                    {
                        layoutTimetable.Visibility = ViewStates.Visible;
                    }

                    if (pb != null)
                    {
                        pb.Visibility = ViewStates.Gone;
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Used only for Radiobus lines. It runs directly on the calling thread, with no
        /// main-thread posting, and MyWebViewClient hides the progress bar once the page finishes.
        /// </summary>
        protected void LoadWebView()
        {
            try
            {
                webViewOrari.Visibility = ViewStates.Visible;
                webViewOrari.SetWebViewClient(new MyWebViewClient(Activity));
                webViewOrari.VerticalScrollBarEnabled = false;
                webViewOrari.HorizontalScrollBarEnabled = false;
                webViewOrari.Settings.JavaScriptEnabled = true;
                webViewOrari.Settings.BuiltInZoomControls = false;
                webViewOrari.Settings.SetSupportZoom(false);
                webViewOrari.Settings.DisplayZoomControls = false;

                // MixedContentMode exists only from API 21. Compatibility mode lets a secure page
                // load some insecure subresources.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    webViewOrari.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
                }

                string url;
                // The page is chosen by stop kind and language. Any language other than "it", for
                // example "fr", gets the EN variant.
                if (m_status.IsTerminal)
                {
                    url = AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().RadiobusCapolineaInfoIT : SharedUtility.Instance().RadiobusCapolineaInfoEN;
                }
                else
                {
                    url = AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().RadiobusFermataInfoIT : SharedUtility.Instance().RadiobusFermataInfoEN;
                }

                webViewOrari.LoadUrl(url);
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Binds mCallback as soon as the fragment is attached, so FooterActions cases 1 and 2 can
        /// call the host. A host that does not implement the interface fails here with a
        /// descriptive InvalidCastException.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                mCallback = (IBusDetailsBusStop)context;

            }
            catch (InvalidCastException ex)
            {
                throw new InvalidCastException(context?.ToString() + " must implement IBusDetailsBusStop" + ex.Message);
            }
        }


        IBusDetailsBusStop mCallback;
        /// <summary>
        /// Implemented by the host activity, which receives the From/To route request built from
        /// this stop's poi.
        /// </summary>
        public interface IBusDetailsBusStop
        {
            void SetResultActivityForPath(RequestPercorso request);
        }



        /// <summary>
        /// Hides the progress bar when a page finishes loading. It looks the bar up in the
        /// activity's view hierarchy rather than using the fragment's pb field.
        /// </summary>
        private class MyWebViewClient : WebViewClient
        {
            private Activity m_activity;
            public MyWebViewClient(Activity activity)
            {
                m_activity = activity;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                try
                {
                    // The bar may not be found, so the posted action checks for null before hiding
                    // it.
                    var pb = m_activity.FindViewById<ProgressBar>(Resource.Id.progressBar);
                    MainThread.BeginInvokeOnMainThread(() =>
                   {
                       if (pb != null)
                       {
                           pb.Visibility = ViewStates.Gone;
                       }
                   });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
        #endregion
    }
}
