/*
 * Shows the user's saved addresses, stops, points of interest and paths in one list, where each
 * kind is a titled section of a single sectioned adapter. Saved records come from local data
 * controllers, and live status for stops and POIs is fetched over the network. A reload always
 * runs PrepareLoadFavouritesInfo (shows the progress bar and creates an empty adapter) and then
 * LoadFavouritesInfo (fills the sections, binds the adapter and toggles the empty text); OnResume,
 * swipe refresh, SetSelectionRows and the adapter's remove event trigger that pair. One
 * CancellationTokenSource is shared by the status requests; OnPause and OnStop cancel it and null
 * it, and OnResume recreates it. Item clicks are routed by the wrapped object's type, either to
 * the hosting activity through the IFavourites callback captured in OnAttach or to
 * DetailsActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using LORRADEX.CoreShared.Utils;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.Core.BusinessLayer.Controller;
using System.Threading.Tasks;
using System.Threading;
using static Android.Views.Animations.Animation;
using static Android.Graphics.BlurMaskFilter;
using LORRADEX.BL.Entity;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using LORRADEX.CoreShared;
using LorbeVo.GlobalItems;
using LorbeVo.Adapters;
using static LORRADEX.Core.BusinessLayer.Controller.Data.DataFavouriteAddressesController;

namespace LorbeVo.Fragments
{
    public class FavouritesFragment : ListFragment
    {
        /// <summary>
        /// Replaced on every load by PrepareLoadFavouritesInfo, so the instance created in OnCreate
        /// is discarded before any section is added to it.
        /// </summary>
        FavouritesSectionedListAdapter favSectionsAdapter = null;
        private MainActivity m_context;
        private LinearLayout layoutForListView;
        /// <summary>
        /// Set at the end of each successful load to whether the bound adapter has any rows.
        /// </summary>
        public bool FavouritesArePresent;
        public bool FavouritesSelectOption = true;
        TextView textNoPreferiti;
        ProgressBar pb;
        /// <summary>
        /// Supplies the token for every status request in LoadFavouritesInfo; it is cancelled,
        /// disposed and set to null in OnPause and OnStop, and recreated in OnResume when null.
        /// </summary>
        CancellationTokenSource tokenUpdateSource;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The hosting activity must be MainActivity or this cast throws; m_context is later
            // used to open POI details and to hide the soft keyboard.
            m_context = (MainActivity)Activity;

            favSectionsAdapter = new FavouritesSectionedListAdapter(m_context);
            tokenUpdateSource = new CancellationTokenSource();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
           Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base call's result is discarded; the inflated fragment_pref layout must contain
            // the progress bar, list layout, empty text and swipe container looked up here and in
            // OnViewCreated, plus the list view that ListFragment.ListView returns.
            var rootView = inflater.Inflate(Resource.Layout.fragment_pref, null);

            pb = rootView.FindViewById<ProgressBar>(Resource.Id.progressBar);
            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            layoutForListView = view.FindViewById<LinearLayout>(Resource.Id.layoutForListView);

            textNoPreferiti = view.FindViewById<TextView>(Resource.Id.tv_no_preferiti);
			// The empty-state text is shown or hidden at the end of LoadFavouritesInfo depending
			// on the adapter's row count.
			textNoPreferiti.Text = LocalizedString.NoPreferiti;

            // Refresher Code
            var swipeRefresher = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeContainer);
            swipeRefresher.SetColorSchemeResources(Resource.Color.colorPrimary);
            // HandleRefresh casts the sender back to SwipeRefreshLayout to stop its spinner, so
            // this handler must only be attached to that widget.
            swipeRefresher.Refresh += HandleRefresh;
        }

        public override void OnStart()
        {
            base.OnStart();
            LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackView(base.Activity, "preferiti");
        }
        /// <summary>
        /// Refresh the adapter if is connected
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">EventHandler</param>
        protected async void HandleRefresh(object sender, EventArgs e)
        {
            // The spinner is turned off in both branches, and in the online branch only after the
            // awaited load finishes.
            if (SharedUtility.IsConnectionAvailable())
            {
                PrepareLoadFavouritesInfo();
                await LoadFavouritesInfo();
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "bookmarks", "");
            }
            else
                LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlertNoConnection(Activity);

            (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = false;
        }
        /// <summary>
        /// Prepare all the Favourite Information
        /// </summary>
        protected void PrepareLoadFavouritesInfo()
        {
            // FindViewById can return null when the layout lacks the id, so the progress bar is
            // treated as optional here and at the end of the load.
            if (pb != null)
                pb.Visibility = ViewStates.Visible;

            // A fresh adapter is needed because LoadFavouritesInfo only appends sections; reusing
            // the old one would duplicate every section on each reload.
            favSectionsAdapter = new FavouritesSectionedListAdapter(Activity);

        }
        /// <summary>
        /// Load all the Favourite Information
        /// </summary>
        /// <returns></returns>
        protected async Task LoadFavouritesInfo()
        {
            try
            {
                // Both favourite lists are read from the local store before any await, so later
                // cleanup works on this snapshot.
                var FavouriteStops = DataFavouriteStopsController.GetFavouriteStops().ToList();
                var FavouritePois = DataFavouritePoisController.GetFavouritePois().ToList();

                // The id and type arrays are built from the same list in the same order, so each
                // id stays paired with its type.
                var FavPois = DataPoiController.GetPoisByPoiObjectIdsFiltered(FavouritePois.Select(x => x.Poi_id).ToArray(), FavouritePois.Select(x => x.Poi_type.ToString()).ToArray()).ToList();

                List<PoiStatus> listMarkersStatus = null;
                List<PoiStatus> listMarkersStatusFavouritePois = null;
                // Any on a string is true for any non-empty string, so an empty favourites string
                // skips both the stop status request and the whole stops section below.
                string favouritesStop = FavouriteManager.FavoritesString();
                if (favouritesStop.Any())
                {
                    // The token is read from tokenUpdateSource at this point; the status list
                    // stays null when the request is not made.
                    listMarkersStatus = await GetListFavouriteStopStatus(favouritesStop, tokenUpdateSource.Token);
                }

                if (FavouritePois != null && FavouritePois.Any())
                {
                    listMarkersStatusFavouritePois = await GetListPoiStatus(FavPois, tokenUpdateSource.Token);
                }

                // The address section needs no network data; sections are added in the order
                // addresses, stops, POIs and paths.
                var favAddresses = DataFavouriteAddressesController.GetFavouriteAddresses().ToList();
                if (favAddresses != null && favAddresses.Count > 0)
                {
                    var fstypeAddress = new FavouritesType { Type = TableTypeSeach.Preferiti, title = LocalizedString.Indirizzo, listAddresses = favAddresses };
                    favSectionsAdapter.AddSection(fstypeAddress.title, new FavouriteItemsAddressesAdapter(Activity, this, fstypeAddress.listAddresses));
                }

                if (favouritesStop.Any())
                {

                    // The Poi and line rows for the saved stops are fetched so that stale
                    // favourites can be detected and each status can be matched to its Poi.
                    var pois = DataPoiController.GetPoisByPoiObjectIds(FavouriteStops.Select(x => x.Poi_id).ToArray()).ToList();

                    var linee = DataLineeController.GetLineeByIds(FavouriteStops.Select(x => x.Line_id).ToArray()).ToList();
                    //remove linee cancellate
                    try
                    {
                        // Deletes from the store every saved stop whose Poi no longer exists; for
                        // example, with saved Poi_id 5 and 7 and only object id 5 returned, the
                        // record for 7 is deleted, while the in-memory FavouriteStops list is left
                        // unchanged.
                        foreach (FavouriteStops p in FavouriteStops.Where(p => !pois.Any(p2 => Convert.ToInt32(p2.poi_object_id) == p.Poi_id)).ToList())
                        {
                            DataFavouriteStopsController.DeleteFavouriteStops(p.Id);
                        }

                        // A Line_id of 0 is excluded, so a stop saved without a line is kept even
                        // though no line matches it; a conversion failure ends both loops and is
                        // only logged below.
                        foreach (FavouriteStops p in FavouriteStops.Where(p => !linee.Any(p2 => Convert.ToInt32(p2.id) == p.Line_id) && p.Line_id != 0).ToList())
                        {
                            DataFavouriteStopsController.DeleteFavouriteStops(p.Id);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    // Flattened row list: each status yields a PoiName header row, followed by
                    // either one Tornello row per entry point or one Details row per status item.
                    var poiStatus = new List<CustomStatusPoi>();

                    if (listMarkersStatus != null && listMarkersStatus.Any() && pois != null && pois.Any())
                    {
                        listMarkersStatus.ForEach(itemStatus =>
                        {

                            // Poi can be null when the status refers to an id not in pois; such a
                            // status entry is skipped so the rest of the list still loads.
                            var Poi = pois.FirstOrDefault(x => x.id == itemStatus.poi_id);
                            if (Poi == null)
                                return;

                            poiStatus.Add(new CustomStatusPoi() { myTypeRow = TypeRow.PoiName, myStatus = null, myPoi = Poi });

                            if (itemStatus.status != null && itemStatus.status.Any())
                            {
                                // For example, an elevator whose first status reports
                                // CountEntryPoint 2 yields a header plus two Tornello rows, and
                                // any further status items for it are not shown.
                                if (Poi.PoiType.id == (int)PoiCategoryEnum.Ascensore && itemStatus.status.Count > 0 && itemStatus.status[0].CountEntryPoint > 0)
                                {
                                    foreach (var ep in itemStatus.status[0].EntryPoints)
                                    {
                                        poiStatus.Add(new CustomStatusPoi() { myTypeRow = TypeRow.Tornello, myEntryPoint = ep, myPoi = Poi });
                                    }
                                }
                                else
                                {
                                    itemStatus.status.ForEach(x =>
                                    {
                                        poiStatus.Add(new CustomStatusPoi() { myTypeRow = TypeRow.Details, myStatus = x, myPoi = Poi });
                                    });
                                }
                            }
                        });
                    }

                    // The stops section is added only when at least one row was produced, so stops
                    // whose status did not match any Poi add nothing.
                    if (poiStatus != null && poiStatus.Any())
                    {
                        var fstypeFermata = new FavouritesType { Type = TableTypeSeach.Preferiti, title = LocalizedString.Fermate, listFermate = poiStatus };
                        favSectionsAdapter.AddSection(fstypeFermata.title, new FavouritesItemsFermataAdapter(Activity, fstypeFermata.listFermate));
                    }
                }

                if (FavouritePois != null && FavouritePois.Any())
                {
                    //remove pois cancellati
                    try
                    {
                        // Deletes saved POIs missing from FavPois; here poi_object_id is compared
                        // directly with Poi_id without conversion, and any failure is only logged.
                        foreach (FavouritePois p in FavouritePois.Where(p => !FavPois.Any(p2 => p2.poi_object_id == p.Poi_id)).ToList())
                        {
                            DataFavouritePoisController.DeleteFavouritePois(p.Id);
                        }
                    }
                    catch (Exception exx)
                    {
                        Console.WriteLine(exx);
                    }

                    // Same row layout as the stops section, but every status item becomes a
                    // Details row, with no entry-point branch.
                    var poiStatus = new List<CustomStatusPoi>();
                    if (listMarkersStatusFavouritePois != null && listMarkersStatusFavouritePois.Any() && FavPois != null && FavPois.Any())
                    {
                        listMarkersStatusFavouritePois.ForEach(itemStatus =>
                        {
                            var Poi = FavPois.FirstOrDefault(x => x.id == itemStatus.poi_id);

                            poiStatus.Add(new CustomStatusPoi() { myTypeRow = TypeRow.PoiName, myStatus = null, myPoi = Poi });

                            if (itemStatus.status != null && itemStatus.status.Any())
                            {
                                itemStatus.status.ForEach(x =>
                                {
                                    poiStatus.Add(new CustomStatusPoi() { myTypeRow = TypeRow.Details, myStatus = x, myPoi = Poi });
                                });
                            }
                        });
                    }

                    if (poiStatus != null && poiStatus.Any())
                    {
                        // The POI section reuses the stop row adapter because both sections hold
                        // CustomStatusPoi rows.
                        var fstypePoi = new FavouritesType { Type = TableTypeSeach.Preferiti, title = LocalizedString.Poi, listFermate = poiStatus };
                        favSectionsAdapter.AddSection(fstypePoi.title, new FavouritesItemsFermataAdapter(Activity, fstypePoi.listFermate));
                    }
                }

                // Saved paths come only from the local store, so this section is built even when
                // no status was fetched.
                var recentiPercorso = DataRecentiPercorsoController.GetPreferitiPercorsos().ToList();
                if (recentiPercorso != null && recentiPercorso.Count > 0)
                {
                    var fstypePercorso = new FavouritesType { Type = TableTypeSeach.Percorso, title = LocalizedString.Percorso, listRecentiPercorso = recentiPercorso };
                    favSectionsAdapter.AddSection(fstypePercorso.title, new FavouritesItemsPercorsoAdapter(this.Activity, fstypePercorso.listRecentiPercorso));
                }

                // The handler is attached to the adapter created for this load; removing an entry
                // raises it and triggers a full reload through OnRemoveFavourite.
                favSectionsAdapter.OnRemoveFavourite += OnRemoveFavourite;
                // Binding happens only here; if an exception is thrown earlier, the adapter from
                // the previous load stays on screen.
                ListAdapter = favSectionsAdapter;

                // The adapter's row count alone decides between the list and the empty-state text.
                if (favSectionsAdapter != null && favSectionsAdapter.Count > 0)
                {
                    FavouritesArePresent = true;
                    textNoPreferiti.Visibility = ViewStates.Gone;
                }
                else
                {
                    FavouritesArePresent = false;
                    textNoPreferiti.Visibility = ViewStates.Visible;
                }
                if (pb != null)
                    pb.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                // Any failure in the load, including a null token source after OnPause, ends up
                // here and is only logged.
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Get the poi status
        /// </summary>
        /// <param name="pois">List of favourite pois</param>
        /// <param name="token">Cancellation Token</param>
        /// <returns></returns>
        protected async Task<List<PoiStatus>> GetListPoiStatus(List<Poi> pois, CancellationToken token)
        {
            // Returns null without calling the service when the token is already cancelled, and
            // callers then build no status rows.
            List<PoiStatus> listMarkersStatus = null;
            if (!token.IsCancellationRequested)
            {
                var wsController = new WsPoiController();
                listMarkersStatus = await wsController.GetAsyncAllPoiStatus(pois, token, false);
            }

            return listMarkersStatus;
        }

        /// <summary>
        /// Get the favourite Stops status
        /// </summary>
        /// <param name="stopsArray">Favourite stops</param>
        /// <param name="token">Cancellation Token</param>
        /// <returns></returns>
        protected async Task<List<PoiStatus>> GetListFavouriteStopStatus(string stopsArray, CancellationToken token)
        {
            // Same pattern as GetListPoiStatus: it returns null when cancelled, and the favourite
            // stops are passed as one string rather than as Poi objects.
            List<PoiStatus> listMarkersStatus = null;
            if (!token.IsCancellationRequested)
            {
                var wsController = new WsPoiController();
                listMarkersStatus = await wsController.GetAsyncAllFavouriteStopsStatus(stopsArray, token, false);
            }

            return listMarkersStatus;
        }
        /// <summary>
        /// Shows the details Fragment of Favourites
        /// </summary>
        public async override void OnResume()
        {
            base.OnResume();
            // OnPause and OnStop leave the source null, so a new one must exist before
            // LoadFavouritesInfo reads its token.
            if (tokenUpdateSource == null)
                tokenUpdateSource = new CancellationTokenSource();
            try
            {
                if (SharedUtility.IsConnectionAvailable())
                {
                    PrepareLoadFavouritesInfo();
                    await LoadFavouritesInfo();
                    // Removing before adding keeps exactly one subscription across repeated
                    // resumes; this runs only after a successful online load, so an offline resume
                    // leaves no click handler.
                    ListView.ItemClick -= ListFavourites_ItemClick;
                    ListView.ItemClick += ListFavourites_ItemClick;
                }
                else
                    LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlertNoConnection(Activity);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            // Repeats the OnPause cleanup; after OnPause the source is already null, so the null
            // checks turn the second pass into a no-op.
            if (ListView != null)
                ListView.ItemClick -= ListFavourites_ItemClick;

            if (tokenUpdateSource != null)
            {
                tokenUpdateSource.Cancel();
                tokenUpdateSource.Dispose();
            }
            tokenUpdateSource = null;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Cancell asynk task
            if (tokenUpdateSource != null)
            {
                // Cancelling stops status requests that are still in flight, and a later load
                // cannot use this source because the field is cleared.
                tokenUpdateSource.Cancel();
                tokenUpdateSource.Dispose();
            }
            tokenUpdateSource = null;

            if (ListView != null)
                ListView.ItemClick -= ListFavourites_ItemClick;
        }

        /// <summary>
        /// Shows the view of the selected items in List
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="args">EventHandler</param>
        protected void ListFavourites_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            // Adapter items wrap the entity in JavaObjectHandler; dispatch is by the runtime type
            // of Instance, and unknown types are ignored.
            var item = ((sender as ListView).Adapter as FavouritesSectionedListAdapter).GetItem(args.Position) as JavaObjectHandler;
            if (item != null)
            {
                if (item.Instance is FavouriteStops)
                {
                    OnFavouriteStopSelectedItemClick(item.Instance as FavouriteStops);
                }
                else if (item.Instance is RecentiPercorso)
                {
                    OnFavouritesPathItemClick(item.Instance as RecentiPercorso);
                }
                else if (item.Instance is FavouriteAddresses)
                {
                    OnFavouriteAddressSelectedItemClick(item.Instance as FavouriteAddresses);
                }
                else if (item.Instance is CustomStatusPoi)
                {
                    OnFavouritePoiSelectedItemClick(item.Instance as CustomStatusPoi);
                }
            }
        }

        public void OnFavouritesPathItemClick(RecentiPercorso item)
        {
            // Reopens the saved path by wrapping it in a new RequestPercorso for the host.
            mCallback.ShowPathFragment(new RequestPercorso(item)); ;
        }

        public void OnFavouriteAddressSelectedItemClick(FavouriteAddresses item)
        {
            // Starts a path request toward the saved address using its user description and
            // coordinates.
            mCallback.ShowPathFragment(new RequestPercorso(false, item.DescrUtente, item.Lat, item.Lon));
        }

        /// <summary>
        /// Item click of Fragment of favourite.
        /// </summary>
        /// <param name="item">FavouriteStops item</param>
        public void OnFavouriteStopSelectedItemClick(FavouriteStops item)
        {
            // Resolves the stored Poi_id to its Poi and passes its id to the host; the lookup
            // result is used without a null check.
            var poi = DataPoiController.GetPoiById(item.Poi_id);
            mCallback.OnPoiSelected(poi.id);
        }

        public void OnFavouritePoiSelectedItemClick(CustomStatusPoi item)
        {
            // Header rows show the POI on the map; status rows open details instead.
            if (item.myTypeRow != TypeRow.PoiName)
            {
                if (item.myPoi.PoiType.id == (int)PoiCategoryEnum.Linea || item.myPoi.PoiType.id == (int)PoiCategoryEnum.Linea_Regionale)
                {
                    Intent intent = new Intent(this.Activity, typeof(DetailsActivity));
                    if (item.myPoi.PoiType.id == (int)PoiCategoryEnum.Linea || item.myPoi.PoiType.id == (int)PoiCategoryEnum.Linea_Regionale)
                    {
                        // The line status is serialized to JSON so that DetailsActivity can
                        // rebuild it from the intent.
                        intent.PutExtra("FRAGMENT_ID", (int)DetailsFragmentType.LineDetailsFragment);
                        intent.PutExtra("LINE_STATUS", JsonConvert.SerializeObject(item.myStatus));
                    }
                    else
                    {
                        intent.PutExtra("FRAGMENT_ID", item.myPoi.PoiType.id);
                    }
                    intent.PutExtra("POI", JsonConvert.SerializeObject(item.myPoi));
                    intent.PutExtra("DETAILS_TITLE", item.myPoi.title);

                    // Started through the fragment with request code 0, so any result is delivered
                    // to this fragment.
                    this.StartActivityForResult(intent, 0);
                }
                else
                {
                    //To Start new Activity dialog
                    m_context.ShowDetailsOfPoi(item.myPoi.id);
                }
            }
            else
            {
                // The keyboard is hidden before the host switches to the map fragment.
                Utility.HideSoftKeyboard(this.m_context);
                // Shows in the Map Fragment
                mCallback.ShowAroundMeFragment(item.myPoi);
            }
        }

        /// <summary>
        /// Opens the favourite edit screen in DetailsActivity and passes the address as JSON under
        /// DETAILS_FAVOURITES.
        /// </summary>
        public void OnFavouritesEditItemClick(FavouriteAddresses item)
        {
            Intent intent = new Intent(this.Activity, typeof(DetailsActivity));
            intent.PutExtra("FRAGMENT_ID", (int)DetailsFragmentType.FavouritesDetailsFragment);
            intent.PutExtra("DETAILS_TITLE", LocalizedString.Preferiti.ToString());
            intent.PutExtra("DETAILS_FAVOURITES", JsonConvert.SerializeObject(item));
            this.Activity.StartActivity(intent);
        }

        /// <summary>
        /// Reloads all sections when a connection is available and does nothing when offline.
        /// </summary>
        public async void SetSelectionRows(bool selectIsOn)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                PrepareLoadFavouritesInfo();
                await LoadFavouritesInfo();
            }
        }

        public void ShowDisplayOptionButton()
        {
            // Each call shrinks the list layout height again by 48 dp converted to pixels, then
            // tells the adapter to redraw its rows.
            layoutForListView.LayoutParameters.Height -= Utility.DpToPixelsInt(48);
            if (favSectionsAdapter != null)
                favSectionsAdapter.NotifyDataSetChanged();
        }

        public void HideDisplayOptionButton()
        {
        }

        /// <summary>
        /// Raised by the adapter after an entry is removed; it reloads every section, or shows the
        /// no-connection alert when offline.
        /// </summary>
        async void OnRemoveFavourite(object sender, EventArgs e)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                PrepareLoadFavouritesInfo();
                await LoadFavouritesInfo();
            }
            else
                LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlertNoConnection(Activity);
        }

        /// <summary>
        /// Create an interface to return values to Activity
        /// </summary>
        public interface IFavourites
        {
            /// <summary>
            /// Implemented by the hosting activity and reached through mCallback, which OnAttach
            /// assigns.
            /// </summary>
            void OnPoiSelected(int poi);
            void ShowAroundMeFragment(Poi poi);
            void ShowPathFragment(RequestPercorso request);
        }

        IFavourites mCallback;
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // Attach this context to the IFavourites callback
            try
            {
                // The context must implement IFavourites; otherwise the cast failure is rethrown
                // with the context's description in the message.
                mCallback = (IFavourites)context;
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(context + " must implement IFavourites" + e.Message);
            }
        }
    }
}
