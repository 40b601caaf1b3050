/*
 * Shows the details of a metro stop: its status rows, optional lift rows, a timetable row and
 * turnstile rows, plus footer actions. NewInstance passes the Poi as JSON in the arguments Bundle,
 * and OnCreate deserializes it and caches the host as a DetailsActivity. OnViewCreated wires the
 * header, the footer buttons and pull-to-refresh. OnActivityCreated hooks the list click and
 * starts the first load. Every load cancels the previous token and runs LoadStatusData on a pool
 * thread. LoadStatusData fetches the stop status and, on the main thread, fills the header, stores
 * the line data on the host and rebuilds the adapter through LoadList. The host must implement
 * IMetroDetails, which OnAttach enforces, for the route footer actions.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using LorbeVo.Adapters;
using Android.Content;
using AndroidX.ConstraintLayout.Widget;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;
using Xamarin.Essentials;
using System.Collections.Generic;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.BL.Entity;
using Android.Util;

namespace LorbeVo.Fragments
{
    public class MetroDetailsFragment : ListFragment
    {

        /// <summary>
        /// Log tag: the class name in upper case.
        /// </summary>
        public static readonly string TAG = typeof(MetroDetailsFragment).Name.ToUpper();
        /// <summary>
        /// Bundle key for the JSON-serialized Poi.
        /// </summary>
        const string POI = "poi";

        private string m_stop;
        private string m_title;
        private string m_lineId;
        /// <summary>
        /// Becomes true only after a load returns at least one status entry; until then the
        /// timetable row shows an alert instead of opening a page.
        /// </summary>
        private bool isTimetableAvailable;
        private MetroDetailsAdapter metroAdapter;
        /// <summary>
        /// The host activity, cast once in OnCreate; the line id and HTML description from a load
        /// are written onto it.
        /// </summary>
        private DetailsActivity m_context;
        /// <summary>
        /// Null when the stop is not a favourite; the favourite footer button adds or removes based
        /// on this.
        /// </summary>
        private FavouriteStops m_favourite;
        private Poi m_poi;
        private View m_view;
        private TextView textHeaderPoi, textAlert;
        private LinearLayout layoutHeaderDetails;

        /// <summary>
        /// Replaced on every load, so cancelling the previous source makes an older load stop at
        /// its next cancellation check.
        /// </summary>
        CancellationTokenSource tokenSource;
        CancellationToken token;

        IMenuItem imageRefresh, progressBarRefresh;
        ProgressBar pb;
        LinearLayout layoutAlert;
        ImageView imageFavourites;
        IMetroDetails mCallback;

        /// <summary>
        /// Lets the host receive a route request built from this stop when From here or To here is
        /// tapped.
        /// </summary>
        public interface IMetroDetails
        {
            void SetResultActivityForPath(RequestPercorso request);
        }

        /// <summary>
        /// The Poi travels as a JSON string in the arguments, so it can be rebuilt when the
        /// fragment is recreated from its Bundle.
        /// </summary>
        public static MetroDetailsFragment NewInstance(Poi poi)
        {

            Log.Info(TAG, "NewInstance");

            MetroDetailsFragment dialogFragment = new MetroDetailsFragment();

            Bundle bundle = new Bundle();
            bundle.PutString(POI, JsonConvert.SerializeObject(poi));
            dialogFragment.Arguments = bundle;

            return dialogFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Throws InvalidCastException if the host is not a DetailsActivity.
            m_context = (DetailsActivity)Activity;
            m_poi = Arguments != null && Arguments.ContainsKey(POI) ? JsonConvert.DeserializeObject<Poi>(Arguments.GetString(POI)) : null;
            m_title = m_poi.title;
            // Without this, OnCreateOptionsMenu is not called and the refresh action never
            // appears.
            HasOptionsMenu = true;

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            m_view = inflater.Inflate(Resource.Layout.metro_details, null);
            // The progress bar is looked up here, so it is already set when the first load in
            // OnActivityCreated toggles it.
            pb = m_view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            return m_view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            ImageView imgTop = view.FindViewById<ImageView>(Resource.Id.img_top_list);
            // The drawable is resolved by name at runtime through the package resources.
            imgTop.SetImageResource(m_context.ApplicationContext.Resources.GetIdentifier("icon10", "drawable", m_context.PackageName));

            layoutHeaderDetails = view.FindViewById<LinearLayout>(Resource.Id.linear_header_bus_details);
            textHeaderPoi = view.FindViewById<TextView>(Resource.Id.text_header_bus_number);
            textAlert = view.FindViewById<TextView>(Resource.Id.text_alert);
            layoutAlert = view.FindViewById<LinearLayout>(Resource.Id.linear_alert);

            // When map links are off, the header gets no click handler and the map icon is hidden
            // but still takes its space (Invisible rather than Gone).
            if (Utility.ShowMapLink)
            {
                textHeaderPoi.Click += (object s, EventArgs e) =>
                {
                    m_context.SetFragmentToShow((int)EnumFragment.DetailsMapBusFragment, view);
                };
            }
            else
                view.FindViewById<ImageView>(Resource.Id.img_map).Visibility = ViewStates.Invisible;

            metroAdapter = new MetroDetailsAdapter(Activity);
            // The saved favourite is looked up by the numeric object id; Convert.ToInt32 throws if
            // poi_object_id does not parse as an Int32.
            m_favourite = DataFavouriteStopsController.GetFavouriteStopsByPoiId(Convert.ToInt32(m_poi.poi_object_id));
            view.FindViewById<ConstraintLayout>(Resource.Id.linear_from_here).Click += (object sender, EventArgs e) =>
            {
                FooterActions((int)ActionFooterDetails.FromHere);
            };
            view.FindViewById<TextView>(Resource.Id.text_from_here).Text = LocalizedString.DaQui;
            view.FindViewById<ConstraintLayout>(Resource.Id.linear_to_here).Click += (object sender, EventArgs e) =>
            {
                FooterActions((int)ActionFooterDetails.ToHere);
            };
            view.FindViewById<TextView>(Resource.Id.text_to_here).Text = LocalizedString.Aqui;
            view.FindViewById<ConstraintLayout>(Resource.Id.linear_favourite).Click += (object sender, EventArgs e) =>
            {
                FooterActions((int)ActionFooterDetails.Favourite);
            };
            view.FindViewById<TextView>(Resource.Id.text_favourite).Text = LocalizedString.Preferiti;
            imageFavourites = view.FindViewById<ImageView>(Resource.Id.image_favourite);
            // The radio bus action is hidden here; its case in FooterActions only logs.
            view.FindViewById<ConstraintLayout>(Resource.Id.linear_radiobus).Visibility = ViewStates.Gone;

            // Must come after imageFavourites is found, because UpdateFavouritesButton sets that
            // view's image.
            CheckFavourites();

            SwipeRefreshLayout refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher_layout);

            refresher.SetColorSchemeResources(Resource.Color.colorPrimary);
            // Pull-to-refresh reloads without the full-page progress bar; see HandleRefresh.
            refresher.Refresh += HandleRefresh;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Removing before adding leaves exactly one handler if OnActivityCreated runs again on
            // the same ListView.
            ListView.ItemClick -= ListView_ItemClick;
            ListView.ItemClick += ListView_ItemClick;

            // The first load shows the page progress bar and is not awaited.
            RunTaskLoadDataFromWS(true);
        }

        public override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(Activity, "fermata_metro_" + m_poi.poi_object_id);
        }

        public override void OnDestroy()
        {
            // Stops a load that is still waiting on the service, so it exits at its next check.
            CancelTasks();
            base.OnDestroy();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_details, menu);
            // Both items are kept so the host's RefreshObject can swap the refresh icon with its
            // progress item.
            imageRefresh = menu.FindItem(Resource.Id.action_refresh);
            progressBarRefresh = menu.FindItem(Resource.Id.action_progress_refresh);

            menu.FindItem(Resource.Id.action_search).SetVisible(false);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_refresh)
            {
                (Activity as DetailsActivity).RefreshObject(imageRefresh, progressBarRefresh);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        void FooterActions(int sender)
        {
            try
            {

                switch (sender)
                {
                    case (int)ActionFooterDetails.FromHere:
                        Android.Util.Log.Debug(TAG, "Clicked From");
                        // From here passes true and To here passes false, each with the stop's
                        // title and coordinates; the host decides what to do with the request.
                        mCallback.SetResultActivityForPath(new RequestPercorso(true, m_poi.title, m_poi.lat, m_poi.lon));
                        break;
                    case (int)ActionFooterDetails.ToHere:
                        Android.Util.Log.Debug(TAG, "Clicked To");
                        mCallback.SetResultActivityForPath(new RequestPercorso(false, m_poi.title, m_poi.lat, m_poi.lon));
                        break;
                    case (int)ActionFooterDetails.Favourite:
                        Android.Util.Log.Debug(TAG, "Clicked Favourite");
                        bool isToAdd = false;
                        // No saved favourite means the tap adds one, otherwise it removes it. The
                        // returned object becomes the new state and the star is redrawn from the
                        // same flag.
                        if (m_favourite == null)
                            isToAdd = true;
                        m_favourite = FavouriteManager.UpdateFavouritesStops(m_favourite, m_poi.poi_object_id, 0, m_poi.poi_type, isToAdd, true);
                        UpdateFavouritesButton(isToAdd);
                        break;
                    case (int)ActionFooterDetails.RadioBus:
                        Android.Util.Log.Debug(TAG, "Clicked Radiobus");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from an action is only written to the console.
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Sets the star to match whether the stop was already a favourite when the view was built.
        /// </summary>
        void CheckFavourites()
        {
            if (m_favourite != null)
            {
                UpdateFavouritesButton(true);
                return;
            }
            UpdateFavouritesButton(false);
        }

        /// <summary>
        /// true shows the yellow star for a favourite stop, false the plain star.
        /// </summary>
        public void UpdateFavouritesButton(bool toAdd)
        {
            if (toAdd)
                imageFavourites.SetImageResource(Resource.Drawable.icon_star_yellow);
            else
                imageFavourites.SetImageResource(Resource.Drawable.icon_favorite_star);
        }

        /// <summary>
        /// When offline, nothing loads and an alert is shown; in both branches the swipe spinner is
        /// switched off at the end.
        /// </summary>
        private async void HandleRefresh(object sender, EventArgs e)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await RunTaskLoadDataFromWS(false);
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "metro_waiting_time", "");
            }
            else
                ViewUtility.DisplayAlertNoConnection(Activity);

            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Each call cancels the previous load and creates a fresh token. Task.Run also gets the
        /// token, so work that is already cancelled is not started.
        /// </summary>
        public async Task RunTaskLoadDataFromWS(bool loaderPageEnabled)
        {
            CancelTasks();
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
            await Task.Run(() => { LoadStatusData(token, loaderPageEnabled); }, token);
        }

        /// <summary>
        /// Runs on a pool thread. Cancellation is checked before and after the network call, and
        /// every view change is posted to the main thread.
        /// </summary>
        private async void LoadStatusData(CancellationToken ct, bool loaderPageEnabled)
        {
            try
            {
                if (ct.IsCancellationRequested)
                    return;
                if (loaderPageEnabled)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (pb != null)
                            pb.Visibility = ViewStates.Visible;
                    });
                }

                WsPoiController poiController = new WsPoiController();
                var listStatus = await poiController.GetAsyncPoiStatus(m_poi.id.ToString());

                // A result that arrives after a newer load or OnDestroy has cancelled the token is
                // discarded.
                if (ct.IsCancellationRequested)
                    return;

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // A null status leaves the list as it was. An empty list still rebuilds the
                    // adapter, with only the detail, timetable and turnstile rows that LoadList
                    // adds.
                    if (listStatus != null)
                    {
                        if (listStatus.Count > 0)
                        {
                            // The header is expanded to 60 dp only when status data exists.
                            layoutHeaderDetails.LayoutParameters.Height = Utility.DpToPixelsInt(60);
                            textHeaderPoi.Text = listStatus[0].PoiLinea.descr;

                            // The first status entry supplies the line id and HTML description
                            // stored on the host, plus the stop and line id used by the timetable
                            // and news actions.
                            m_context.lineId = listStatus[0].Line.Value.ToString();
                            m_context.lineDescHTML = listStatus[0].PoiLinea.descrHTML;
                            m_stop = listStatus[0].Stop.ToString();
                            isTimetableAvailable = true;
                            m_lineId = listStatus[0].PoiLinea.line_id;

                            WsMessageController requestNews = new WsMessageController();
                            // If the line has messages, an alert strip is shown. The handler is
                            // removed before being added, so repeated refreshes leave exactly one.
                            if (requestNews.GetMessageLinea(m_lineId))
                            {
                                var html = "<small>" + LocalizedString.Attenzione + "</small><br/><medium>" + LocalizedString.NewsMenu + "</medium>";
                                // The field is replaced with the view returned by HTMLFrom.
                                textAlert = Utility.HTMLFrom(html, textAlert);
                                layoutAlert.Visibility = ViewStates.Visible;
                                layoutAlert.Click -= TapOnAlert;
                                layoutAlert.Click += TapOnAlert;
                            }
                        }

                        // Clearing before LoadList stops a refresh from appending a second copy of
                        // the rows.
                        metroAdapter.RemoveAllData();
                        LoadList(listStatus);
                        ListAdapter = metroAdapter;
                    }
                });

                if (loaderPageEnabled)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (pb != null)
                            pb.Visibility = ViewStates.Gone;
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the page progress bar is also hidden, so it does not stay visible.
                FirebaseAnalyticsManager.TrackError(Activity, "MetroDetailsFragment - GetAsyncPoiStatus" + ex.Message);
                if (loaderPageEnabled)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (pb != null)
                            pb.Visibility = ViewStates.Gone;
                    });
                }
            }
        }

        /// <summary>
        /// Opens a new DetailsActivity on the line news fragment, using the line id from the last
        /// successful load.
        /// </summary>
        void TapOnAlert(object sender, EventArgs e)
        {
            Intent DetailsIntent = new Intent(Activity, typeof(DetailsActivity));
            DetailsIntent.PutExtra("DETAILS_TITLE", LocalizedString.NewsMenu);
            DetailsIntent.PutExtra("FRAGMENT_ID", (int)EnumFragment.LinesNewsFragment);
            DetailsIntent.PutExtra("LINE_ID", m_lineId);
            StartActivity(DetailsIntent);
        }

        /// <summary>
        /// Adds rows in this order: a header and the status rows when there are any, one row per
        /// entry of the Poi's JSON detail, the timetable row, then one turnstile row per entry
        /// point of the first status.
        /// </summary>
        void LoadList(List<Status> items)
        {
            if (items.Count > 0)
            {
                metroAdapter.AddHeader(string.Empty);
                metroAdapter.AddListData(items);
            }

            if (m_poi.Poidetail != null)
            {
                // Each key/value pair becomes a row showing its value: the keys "Lift" or
                // "Ascensore" give a TypeRow.Ascensore row, and any other key a TypeRow.Montascale
                // row.
                var enumerator = JsonConvert.DeserializeObject<Dictionary<string, string>>(m_poi.PoiJsonDetail).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Key == "Lift" || enumerator.Current.Key == "Ascensore")
                        metroAdapter.AddSpecialItem(enumerator.Current.Value, 0, TypeRow.Ascensore);
                    else
                        metroAdapter.AddSpecialItem(enumerator.Current.Value, 0, TypeRow.Montascale);
                }
            }

            metroAdapter.AddSpecialItem(LocalizedString.Orario, 0, TypeRow.TimeTable);

            if (items.Count > 0 && items[0].CountEntryPoint > 0)
            {
                // Entry points are read only from the first status entry.
                foreach (EntryPoint e in items[0].EntryPoints)
                {
                    metroAdapter.AddSpecialItem(string.Empty, 0, TypeRow.Tornello, e);
                }
            }
        }

        void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var adapter = metroAdapter[e.Position];

            // Rows are told apart by their Title strings; a tap on any other row does nothing.
            if (adapter.Title == "TIMETABLE")
            {
                if (isTimetableAvailable)
                {
                    // The timetable page address is built from the app language and the stop read
                    // in the last load.
                    var urlb = string.Format("https://backend.example/v1/{0}/stop/timetable/{1}", AppPreferences.LanguageApp, m_stop);
                    var titlep = m_title;
                    // Long titles are cut to 22 characters before the suffix is added; for
                    // example, a 30-character title keeps its first 22 characters, then " - " and
                    // the timetable label.
                    if (titlep.Length > 22)
                    {
                        titlep = titlep.Substring(0, 22);
                    }
                    titlep = titlep + " - " + LocalizedString.Orario;


                    ShowWebActivity(titlep, urlb);
                    FirebaseAnalyticsManager.TrackView(Activity, "orario_metro");
                }
                else
                {
                    ViewUtility.DisplayAlert(m_context, LocalizedString.Attenzione, LocalizedString.OrarioNotAvibile);
                }
            }
            else if (adapter.Title == "TORNELLO" && adapter.EntryPoints.Count > 0)
            {
                // Only the first entry point held by the tapped row is opened.
                var url = adapter.EntryPoints[0].Url;
                ShowWebActivity(LocalizedString.OrarioPerViaggiare, url);
                FirebaseAnalyticsManager.TrackView(Activity, "orario_metro");
            }

        }

        /// <summary>
        /// descr is the address loaded by the web view activity; ZOOM_OUT_CONTENT is always sent as
        /// true.
        /// </summary>
        public void ShowWebActivity(string title, string descr)
        {
            Intent webIntent = new Intent(m_context, typeof(WebViewActivity));
            webIntent.PutExtra("TITLE_Data", title);
            webIntent.PutExtra("ZOOM_OUT_CONTENT", true);
            webIntent.PutExtra("URL_Data", descr);
            StartActivity(webIntent);
        }

        /// <summary>
        /// The field is cleared so the next RunTaskLoadDataFromWS creates a fresh source; a second
        /// call with no load running does nothing.
        /// </summary>
        void CancelTasks()
        {
            if (tokenSource != null)
                tokenSource.Cancel();
            tokenSource = null;
        }

        /// <summary>
        /// A host that does not implement IMetroDetails fails here at attach time, with a message
        /// naming the context, rather than later on a footer tap.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            try
            {
                mCallback = (IMetroDetails)context;
            }
            catch (InvalidCastException e)
            {
                throw new System.InvalidCastException(context + " must implement IMetroDetails" + e.Message);
            }
        }
    }
}
