/*
 * An Android fragment that searches transit stops by typed text and, while no search is shown,
 * lists the user's recent stops in the same list view. Each text change of three or more trimmed
 * characters that differs from the last term cancels the previous search and starts a new one on a
 * background thread after a half-second pause. LoadListPoiInTable shows results in two passes:
 * first stops and their lines from the local database, then live status rows from a web call that
 * replace them. A click is routed by which adapter is attached: recents and stop-name rows go to
 * the host through IFindStop, and other rows save a recent entry and open DetailsActivity. The
 * host must be a MainActivity that implements IFindStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using LorbeVo.GlobalItems;
using AndroidX.Fragment.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

namespace LorbeVo.Fragments
{
    public class FindStopFragment : Fragment
    {
        /// <summary>
        /// This one list view shows either recentsAdapter or stopAdapter, and click handling
        /// depends on which of the two is attached.
        /// </summary>
        protected ListView listViewStop;
        protected FindStopAdapter stopAdapter;
        protected FavouritesItemsRecentiAdapter recentsAdapter;
        protected EditText filterEditText;
        protected LinearLayout layoutRecents;
        protected View mainView;

        protected MainActivity m_context; // Context.

        /// <summary>
        /// Set to true when a search starts and to false by the cross button; it is public and
        /// never read in this class.
        /// </summary>
        public bool FilterIsActive = false;

        /// <summary>
        /// Holds the last term that started a search, so a text change that trims to the same term
        /// does not run the search again.
        /// </summary>
        protected string searchTerm = string.Empty;

        /// <summary>
        /// Replaced on each new search; its token is copied into the token field and checked by
        /// LoadListPoiInTable before and after the web call.
        /// </summary>
        CancellationTokenSource tokenSource = null;
        CancellationToken token;

        public interface IFindStop
        {
            void ShowAroundMeFragment(Poi poi);
            void OnPoiSelected(Poi poi);
        }

        /// <summary>
        /// Set in OnAttach and used to hand selected stops back to the host.
        /// </summary>
        IFindStop mCallback;

        /// <summary>
        /// Cancelling and dropping the source lets the next search create a fresh one; with no
        /// search running it does nothing.
        /// </summary>
        protected void CancelTasks()
        {

            if (tokenSource != null)
                tokenSource.Cancel();

            tokenSource = null;

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The cast requires the host to be MainActivity; m_context is later used for
            // RunOnUiThread calls that may come from background threads.
            m_context = (MainActivity)this.Activity;
            stopAdapter = new FindStopAdapter(m_context);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            mainView = inflater.Inflate(Resource.Layout.fragment_find_stop, null);

            return mainView;

        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            filterEditText = (EditText)view.FindViewById(Resource.Id.editTextFilterTextSearch);
            filterEditText.Hint = LocalizedString.PlaceholderFermata;
            filterEditText.TextChanged += FilterEditText_TextChanged;

            var textViewRecentiTitle = (TextView)view.FindViewById(Resource.Id.textViewRecentiTitle);
            textViewRecentiTitle.Text = LocalizedString.Recenti;

            layoutRecents = (LinearLayout)view.FindViewById(Resource.Id.LinearLayoutRecents);
            // The recents title row starts hidden at zero height; LoadRecents raises it to 30dp
            // only when there are recents, and LoadListViewStop sets it back to zero.
            layoutRecents.LayoutParameters.Height = 0;

            var buttonCrossCancel = (ImageButton)view.FindViewById(Resource.Id.ic_delBtn);
            buttonCrossCancel.Click += ButtonCrossCancel_Click;

            listViewStop = (ListView)view.FindViewById(Resource.Id.listvw_Stop);
            listViewStop.ItemClick += ListStop_ItemClick;

            LoadRecents();
        }

        public override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(
                Activity,
                "cerca_fermata");
        }

        /// <summary>
        /// Clearing searchTerm as well as the text means typing the same term again starts a new
        /// search instead of being ignored.
        /// </summary>
        protected void ButtonCrossCancel_Click(object sender, EventArgs e)
        {

            filterEditText.Text = string.Empty;
            filterEditText.ClearFocus();
            searchTerm = string.Empty;

            FilterIsActive = false;

            if (stopAdapter.Count > 0)
            {
                stopAdapter.ClearData();
                // Detaching the stop adapter makes the list empty until LoadRecents attaches the
                // recents adapter, if there are any recents.
                listViewStop.Adapter = null;
            }

            LoadRecents();
            Utility.HideSoftKeyboard(Activity);

        }

        protected void ListStop_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {

            if (listViewStop.Adapter == null || stopAdapter == null)
            {
                return;
            }

            // In recents mode the position indexes recentsAdapter; the POI is looked up by its id,
            // and if none is found the click does nothing.
            if (listViewStop.Adapter is FavouritesItemsRecentiAdapter)
            {
                var poi = DataPoiController.GetPoiById(recentsAdapter[args.Position].idPoi);

                if (poi != null)
                    mCallback.OnPoiSelected(poi);

                return;
            }

            // In search mode stop-name header rows open the around-me view, while line and
            // turnstile rows fall through to record a recent entry and open details.
            var selectedItem = stopAdapter[args.Position];

            //Poi data
            if (selectedItem.myTypeRow == TypeRow.PoiName)
            {
                Utility.HideSoftKeyboard(Activity);
                mCallback.ShowAroundMeFragment(selectedItem.myPoi);
                return;
            }

            //Insert or update into Recenti table
            try
            {
                Recenti recenti = new Recenti();

                bool isUpdate = false;

                // An existing entry for the same POI only gets its view time refreshed, so each
                // stop keeps a single recent entry and moves to the top of the recents order.
                var reWithPoi = DataRecentiController.GetRecentiByPoiId(selectedItem.myPoi);
                if (reWithPoi != null)
                {
                    recenti = reWithPoi;
                    recenti.DataVisualizzazione = DateTime.Now;
                    isUpdate = true;
                }
                else
                {
                    recenti.descr = selectedItem.myPoi.title;
                    recenti.indFermata = true;
                    recenti.indSee = true;
                    recenti.lat = selectedItem.myPoi.lat;
                    recenti.lon = selectedItem.myPoi.lon;
                    recenti.idPoi = selectedItem.myPoi.id;
                    recenti.id_Poi = selectedItem.myPoi.poi_id;
                    recenti.id_PoiType = selectedItem.myPoi.poi_type;
                }

                if (!isUpdate)
                    DataRecentiController.InsertRecenti(recenti);
                else
                    DataRecentiController.UpdateRecenti(recenti);

            }
            catch (Exception ex)
            {
                // A failure to save the recent entry is only reported, and the details screen
                // still opens.
                FirebaseAnalyticsManager.TrackError(
                    Activity,
                    "FindStopFragment - ListStop_ItemClick" + ex.Message);
            }

            //Details
            Intent intent = new Intent(Activity, typeof(DetailsActivity));

            // Tram and bus rows open the transition view with the row's Status serialized as JSON;
            // any other POI type passes its own type id as the fragment id.
            if (selectedItem.myPoi.PoiType.id == (int)PoiTypeId.Tram || selectedItem.myPoi.PoiType.id == (int)PoiTypeId.Bus)
            {
                intent.PutExtra("FRAGMENT_ID", TransizioneStatusFragment.TransizioneViewFragment);
                intent.PutExtra("LINE_STATUS", JsonConvert.SerializeObject(selectedItem.myStatus));
            }
            else
                intent.PutExtra("FRAGMENT_ID", selectedItem.myPoi.PoiType.id);

            intent.PutExtra("POI", JsonConvert.SerializeObject(selectedItem.myPoi));
            intent.PutExtra("DETAILS_TITLE", selectedItem.myPoi.title);
            StartActivityForResult(intent, 0);

        }

        protected async void FilterEditText_TextChanged(object sender, TextChangedEventArgs args)
        {

            var s = filterEditText.Text.Trim();

            // Example: "  ab " trims to "ab", which is too short, so nothing happens and the
            // current list stays; typing "abc" twice in a row searches only once.
            var flag = (s.Length >= 3 && searchTerm != s);

            if (flag)
            {

                searchTerm = s;

                FilterIsActive = true;

                try
                {

                    // Cancelling before creating the new source leaves only the newest search's
                    // token uncancelled.
                    CancelTasks();

                    tokenSource = new CancellationTokenSource();
                    token = tokenSource.Token;

                    await Task.Run(() =>
                    {

                        List<Poi> result = null;

                        // The pause is not interrupted by cancellation, but searchTerm is read
                        // after it, so the query uses the term current at that moment.
                        Thread.Sleep(500);
                        result = DataPoiController.GetPoisFermate(SharedUtility.Instance().PoiStops, searchTerm).ToList();

                        if (result != null)
                        {
                            Console.WriteLine("slept");

                            // LoadListPoiInTable is async void, so this task completes when that
                            // method reaches its first await; its UI updates are posted through
                            // RunOnUiThread.
                            LoadListPoiInTable(
                                result,
                                token);
                        }

                    }, token);



                }
                catch (Exception ex)
                {
                    // Errors are only reported to analytics, and the list keeps whatever it showed
                    // before.
                    FirebaseAnalyticsManager.TrackError(
                        Activity,
                        "FindStopFragment - FilterEditText_TextChanged" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Results are shown in two passes. The first pass lists stops and their lines from the
        /// local database straight away. The second pass replaces that list with live status rows
        /// once the web call returns. An empty or null list empties the list and makes no web call.
        /// </summary>
        public async void LoadListPoiInTable(List<Poi> listPoi, CancellationToken ct)
        {

            // First pass: rows are built only from the local database, so they can be shown
            // without a network.
            List<CustomStatusPoi> m_listPoiItemsInternal = new List<CustomStatusPoi>();

            // Load fermate from DB
            if (listPoi != null && listPoi.Count > 0)
            {

                listPoi.ToList().ForEach(poi =>
                {
                    CustomStatusPoi RowPoi = new CustomStatusPoi
                    {
                        myTypeRow = TypeRow.PoiName,
                        myStatus = null,
                        myPoi = poi
                    };

                    m_listPoiItemsInternal.Add(RowPoi);

                    // Each POI contributes a header row followed by one Details row per stored
                    // line, with Stop set to the line record's id as an integer. Example: a stop
                    // with two lines gives three rows.
                    var stops = DataPoiLineeController.GetItemsByPoiId(poi.id).ToList();
                    if (stops != null && stops.Count > 0)
                    {
                        stops.ForEach(x => {
                            var rowItem = new CustomStatusPoi
                            {
                                myTypeRow = TypeRow.Details,
                                myStatus = new Status
                                {
                                    Title = x.descr,
                                    Line = x.line_id,
                                    Stop = Convert.ToInt32(x.id),
                                },
                                myPoi = poi
                            };

                            m_listPoiItemsInternal.Add(rowItem);
                        });
                    }
                });
            }

            // The local rows are shown before the connectivity check, so an offline user still
            // sees them; an empty or null input shows an empty list.
            LoadListViewStop(m_listPoiItemsInternal);

            // Without a connection an alert is shown, the local rows stay on screen and no web
            // call is made.
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
                return;
            }

            try
            {
                List<CustomStatusPoi> m_listPoiItems = new List<CustomStatusPoi>();

                // If a newer search or OnDestroyView has cancelled the token, this pass stops
                // before the web call and the newer search's results are left alone.
                if (ct.IsCancellationRequested)
                    return;

                if (listPoi != null && listPoi.Count > 0)
                {

                    // A single call fetches status for all POIs in the result list.
                    var listPoiStatus = await new WsPoiController().GetAsyncAllPoiStatus(listPoi, ct, false);

                    if (ct.IsCancellationRequested)
                        return;

                    if (listPoiStatus != null)
                    {
                        listPoiStatus.ForEach(itemStatus =>
                        {
                            // Each returned status is matched back to its POI by id.
                            Poi Poi = listPoi.SingleOrDefault(x => x.id == itemStatus.poi_id);

                            var RowPoi = new CustomStatusPoi
                            {
                                myTypeRow = TypeRow.PoiName,
                                myStatus = null,
                                myPoi = Poi
                            };

                            // Adds are posted to the UI thread in the order they are built, so
                            // rows keep the header-then-details order.
                            m_context.RunOnUiThread(() =>
                            {

                                m_listPoiItems.Add(RowPoi);
                            });

                            if (itemStatus.status != null && itemStatus.status.Count > 0)
                            {

                                // A turnstile-monitor POI whose first status has entry points gets
                                // one Tornello row per entry point; every other POI gets one
                                // Details row per status.
                                if (Poi.PoiType.id == (int)PoiTypeId.MonitoraTornello && (itemStatus.status.Count > 0 && itemStatus.status[0].CountEntryPoint > 0))
                                {
                                    var g = itemStatus.status[0];

                                    foreach (var tornello in g.EntryPoints)
                                    {
                                        m_context.RunOnUiThread(() =>
                                        {
                                            m_listPoiItems.Add(new CustomStatusPoi
                                            {
                                                myTypeRow = TypeRow.Tornello,
                                                myEntryPoint = tornello,
                                                myPoi = Poi
                                            });
                                        });
                                    }

                                }
                                else
                                {

                                    itemStatus.status.ForEach(x =>
                                    {
                                        m_context.RunOnUiThread(() =>
                                        {
                                            m_listPoiItems.Add(new CustomStatusPoi
                                            {
                                                myTypeRow = TypeRow.Details,
                                                myStatus = x,
                                                myPoi = Poi
                                            });
                                        });

                                    });
                                }
                            }

                        });

                        // This second pass replaces the local rows; if the web call returns null,
                        // the local rows stay.
                        LoadListViewStop(m_listPoiItems);
                    }

                }

            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(
                    Activity,
                    "FindStopFragment - LoadListPoiInTable" + ex.Message);
            }

        }

        /// <summary>
        /// Posting to the UI thread makes this callable from the background search thread; showing
        /// results also hides the recents header.
        /// </summary>
        protected void LoadListViewStop(List<CustomStatusPoi> list)
        {
            m_context.RunOnUiThread(() =>
            {
                stopAdapter.ReplaceAllItems(list);
                layoutRecents.LayoutParameters.Height = 0;
                listViewStop.Adapter = stopAdapter;
            });
        }

        /// <summary>
        /// Only stop entries are loaded, newest first, capped at twice RecentsCountMax. Example:
        /// with RecentsCountMax at 5, at most 10 recents are shown.
        /// </summary>
        protected void LoadRecents()
        {
            //Load recent stops from DB
            var recentsItems = DataRecentiController.GetRecentis()
                                                    .Where(x => x.indFermata)
                                                    .OrderByDescending(x => x.DataVisualizzazione)
                                                    .Take(SharedUtility.Instance().RecentsCountMax * 2)
                                                    .ToList();

            if (recentsItems != null && recentsItems.Count > 0)
            {
                var itemRecenti = new FavouritesType
                {
                    Type = TableTypeSeach.Recenti,
                    title = LocalizedString.Recenti,
                    listRecenti = recentsItems
                };

                recentsAdapter = new FavouritesItemsRecentiAdapter(Activity, itemRecenti.listRecenti);
            }

            // The header and recents adapter are shown only when there are recents; otherwise the
            // list keeps whatever adapter it already has.
            if (recentsAdapter != null && recentsAdapter.Count > 0)
            {
                layoutRecents.LayoutParameters.Height = Utility.DpToPixelsInt(30);
                listViewStop.Adapter = recentsAdapter;
            }

        }

        public override void OnDestroyView()
        {
            // Cancelling here makes the cancellation checks in LoadListPoiInTable skip web updates
            // that finish after the view is gone.
            CancelTasks();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {

            // The adapters are created in OnCreate, not with the view, so they are disposed here
            // rather than in OnDestroyView.
            stopAdapter?.Dispose();
            recentsAdapter?.Dispose();

            if (listViewStop != null)
                listViewStop.ItemClick -= ListStop_ItemClick;

            base.OnDestroy();
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                // A host that does not implement IFindStop fails here with a message that names
                // the context.
                mCallback = (IFindStop)context;
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(context + " must implement IFindStop" + e.Message);
            }
        }
    }
}
