/*
 * Shows live bus statuses for one stop (a Poi passed as JSON in the fragment arguments) in a list,
 * with footer actions to plan a route from or to the stop and to pick favourite lines. OnCreate
 * restores the Poi, OnViewCreated wires the footer and the favourites icon, and
 * OnViewStateRestored starts the first web-service load; swipe-to-refresh repeats it. Each load
 * cancels the previous one through a shared CancellationTokenSource, and results reach the adapter
 * only on the main thread. The host must be a DetailsActivity and implement IBusDetails, as
 * OnCreate and OnAttach cast it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Google.Android.Material.Dialog;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace LorbeVo.Fragments
{
    public class BusDetailsFragment : ListFragment
    {
        /// <summary>
        /// Bundle key under which NewInstance stores the serialized Poi and OnCreate reads it back.
        /// </summary>
        private const string POI = "poi";

        /// <summary>
        /// Log tag: the type name in upper case, "BUSDETAILSFRAGMENT".
        /// </summary>
        public static readonly string TAG = typeof(BusDetailsFragment).Name.ToUpper();

        Android.Views.View m_view;
        private BusDetailsAdapter busAdapter;
        /// <summary>
        /// Host activity. LoadStatusData writes lineId and lineDescHTML on it, and
        /// ListView_ItemClick asks it to switch fragments.
        /// </summary>
        DetailsActivity m_context = null;
        FavouriteStops m_favourite = null;
        Poi m_poi;
        /// <summary>
        /// Source for the load in progress. RunTaskLoadDataFromWS cancels it and replaces it, so a
        /// response that arrives late sees its token cancelled and is dropped.
        /// </summary>
        CancellationTokenSource tokenSource;
        CancellationToken token;

        /// <summary>
        /// Loading spinner. It is shown in OnViewStateRestored and hidden only when a non-empty
        /// status list arrives.
        /// </summary>
        ProgressBar pb;
        ImageView imageFavourites;
        /// <summary>
        /// Refresh and progress menu items, handed to the activity's RefreshObject when refresh is
        /// tapped.
        /// </summary>
        IMenuItem imageRefresh;
        IMenuItem progressBarRefresh;

        /// <summary>
        /// Factory method. The Poi goes into the argument bundle as a JSON string, and OnCreate
        /// deserializes it again.
        /// </summary>
        public static BusDetailsFragment NewInstance(Poi poi)
        {
           
            Log.Info(TAG, "NewInstance");
            var c = new BusDetailsFragment();
            var b = new Bundle();
            b.PutString(BusDetailsFragment.POI, JsonConvert.SerializeObject(poi));
            c.Arguments = b;
            return c;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
         
            Log.Info(TAG, "OnCreate");
            base.OnCreate(savedInstanceState);

            // The direct cast throws InvalidCastException if the host is any other activity type.
            m_context = (DetailsActivity)this.Activity;
            // m_poi stays null when there are no arguments or the key is absent.
            m_poi = Arguments != null && Arguments.ContainsKey(POI) ? JsonConvert.DeserializeObject<Poi>(Arguments.GetString(POI)) : null;
            Log.Info(TAG, "POI: " + Arguments.GetString(POI));

            // Without this, OnCreateOptionsMenu is not called and the refresh item never appears.
            HasOptionsMenu = true;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            
            Log.Info(TAG, "OnCreateView");
            m_view = inflater.Inflate(Resource.Layout.list_bus_details, null);

            pb = m_view.FindViewById<ProgressBar>(Resource.Id.pb_loading_bus);

            return m_view;
        }

        public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);


            // The adapter is created here but is assigned to ListAdapter only once data arrives in
            // LoadStatusData.
            busAdapter = new BusDetailsAdapter(this.Activity);


            var refresher = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swiperefresher);
            refresher.SetColorSchemeResources(Resource.Color.colorAccent);
            refresher.Refresh += HandleRefresh;

            // The footer areas map to FooterActions codes: 1 is from, 2 is to, 3 is favourites.
            view.FindViewById<ConstraintLayout>(Resource.Id.clFrom).Click += delegate
                {
                    FooterActions(1);
                };
            view.FindViewById<TextView>(Resource.Id.tvDaQui).Text = LocalizedString.DaQui;
            view.FindViewById<ConstraintLayout>(Resource.Id.clTo).Click += delegate
                          {
                              FooterActions(2);
                          };
            view.FindViewById<TextView>(Resource.Id.tvAqui).Text = LocalizedString.Aqui;
            view.FindViewById<ConstraintLayout>(Resource.Id.clFavourite).Click += delegate
                          {
                              FooterActions(3);
                          };
            view.FindViewById<TextView>(Resource.Id.tvPreferiti).Text = LocalizedString.Preferiti;
            imageFavourites = view.FindViewById<ImageView>(Resource.Id.imag_favourites);

            // The taxi/radiobus area is hidden, so code 4 of FooterActions is not wired to any
            // view here.
            view.FindViewById<ConstraintLayout>(Resource.Id.cTaxiRadiobus).Visibility = ViewStates.Gone;

            // Favourites are keyed by poi_object_id, while line lookups use m_poi.id.
            m_favourite = DataFavouriteStopsController.GetFavouriteStopsByPoiId(System.Convert.ToInt32(m_poi.poi_object_id));

            CheckFavourites();
        }

        public override void OnStart()
        {
            base.OnStart();
            // The screen name is a fixed prefix plus poi_object_id; for example, 123 gives
            // "fermata_di_linea_superficie_123".
            FirebaseAnalyticsManager.TrackView(this.Activity, "fermata_di_linea_superficie_" + m_poi.poi_object_id);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Removing the handler before adding it leaves exactly one handler after repeated
            // OnResume calls.
            ListView.ItemClick -= ListView_ItemClick;
            ListView.ItemClick += ListView_ItemClick;

        }

        /// <summary>
        /// async void lifecycle override: control returns to Android at the first await. Load
        /// errors are caught inside RunTaskLoadDataFromWS.
        /// </summary>
        public async override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            if (pb != null)
            {
                pb.Visibility = ViewStates.Visible;
            }


            await RunTaskLoadDataFromWS();
        }

        public override void OnDestroy()
        {
            Log.Info(TAG, "OnDestroy");
            base.OnDestroy();
            // Cancels any load in flight, so its result is not posted to the list after
            // destruction.
            CancelTasks();
            if (busAdapter != null)
            {
                busAdapter.Dispose();
            }

        }

        #region Menù Refresh

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_orafermate, menu);
            imageRefresh = menu.FindItem(Resource.Id.action_refresh);
            progressBarRefresh = menu.FindItem(Resource.Id.action_progress);

            IMenuItem action_info = menu.FindItem(Resource.Id.action_info);
            // The info action from the shared menu is hidden on this screen.
            action_info.SetVisible(false);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Menu refresh is delegated to the activity, which gets both items so it can swap the
            // icon for the progress indicator.
            if (item.ItemId == Resource.Id.action_refresh)
            {
                (this.Activity as DetailsActivity).RefreshObject(this.imageRefresh, this.progressBarRefresh);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion
        /// <summary>
        /// Sets the footer icon from whether any line at this stop is a favourite. For example,
        /// states false, true, false give Contains(true) = true, so the check icon is shown.
        /// </summary>
        void CheckFavourites()
        {
            List<Stop> linee = DataPoiLineeController.GetItemsByPoiId(Convert.ToInt32(m_poi.id)).ToList();
            bool[] selected = new bool[linee.Count()];
            int count = 0;
            foreach (Stop l in linee)
            {
                var il = DataLineeController.GetLineaById(l.line_id);

                selected[count] = FavouriteManager.IsFavouriteStop(Convert.ToInt32(m_poi.poi_object_id), l.line_id);
                count++;
            }
            UpdateFavouritesButton(selected.Contains(true));
        }

        void FooterActions(int sender)
        {
            try
            {
                switch (sender)
                {
                    case 1: //FROM
                        Log.Debug(TAG, "Clicked From");
                        // true is passed for FROM and false for TO (case 2), together with the
                        // stop's title and coordinates, to the host through mCallback.
                        mCallback.SetResultActivityForPath(new RequestPercorso(true, m_poi.title, m_poi.lat, m_poi.lon));
                        break;

                    case 2: //TO
                        Log.Debug(TAG, "Clicked To");

                        mCallback.SetResultActivityForPath(new RequestPercorso(false, m_poi.title, m_poi.lat, m_poi.lon));
                        break;

                    case 3: //FAVOURITES
                        Log.Debug(TAG, "Clicked FavouriteS");

                        // Dialog labels: radiobus lines show descr, other lines show "line_id -
                        // veletta"; for example, 64 and "X" give "64 - X". The ritems, selected
                        // and linee arrays share one index order.
                        List<Stop> linee = DataPoiLineeController.GetItemsByPoiId(Convert.ToInt32(m_poi.id)).ToList();
                        string[] ritems = new string[linee.Count()];
                        bool[] selected = new bool[linee.Count()];
                        int count = 0;
                        foreach (Stop l in linee)
                        {
                            var il = DataLineeController.GetLineaById(l.line_id);
                            ritems[count] = il.line_type == (int)Linee.LineType.Radiobus ? il.descr : il.line_id + " - " + il.veletta;
                            selected[count] = FavouriteManager.IsFavouriteStop(Convert.ToInt32(m_poi.poi_object_id), l.line_id);
                            count++;
                        }

                        var builder = new MaterialAlertDialogBuilder(m_context);
                        builder.SetTitle(LocalizedString.SelezionaLineePreferite);
                        // Ticking a box only changes the local selected array. Nothing is saved
                        // until OK, so dismissing the dialog discards the changes.
                        builder.SetMultiChoiceItems(ritems, selected, (s, e) =>
                        {
                            selected[e.Which] = e.IsChecked;
                        });
                        builder.SetPositiveButton(LocalizedString.OK, (b, c) =>
                        {
                            // count is reset so that selected[count++] walks linee in the same
                            // order used to build the dialog.
                            count = 0;
                            foreach (Stop l in linee)
                            {
                                var f = DataFavouriteStopsController.GetFavouriteStopsByPoiAndLineId(Convert.ToInt32(m_poi.poi_object_id), l.line_id);
                                // Every line gets an update call with its final checked state, not
                                // only the lines that were changed.
                                FavouriteManager.UpdateFavouritesStops(f, m_poi.poi_object_id, l.line_id, m_poi.poi_type, selected[count++], false);
                            }
                            UpdateFavouritesButton(selected.Contains(true));
                        });
                        builder.Create().Show();

                        break;

                    case 4: //TAXI RADIOBUS
                        Log.Debug(TAG, "Clicked Radiobus");
                        break;

                }
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }

        /// <summary>
        /// true shows the check icon (at least one favourite line); false shows the add icon.
        /// </summary>
        public void UpdateFavouritesButton(bool toAdd)
        {
            if (toAdd)
            {
                imageFavourites.SetImageResource(Resource.Drawable.ic_check_grey600_48dp);
            }
            else
            {
                imageFavourites.SetImageResource(Resource.Drawable.ic_add_favourites);
            }
        }

        #region Common

        /// <summary>
        /// Swipe handler. The spinner is stopped in both branches, after the load finishes or after
        /// the no-connection alert.
        /// </summary>
        async void HandleRefresh(object sender, EventArgs e)
        {

            if (SharedUtility.IsConnectionAvailable())
            {
                await RunTaskLoadDataFromWS();
                // Tracked after the awaited load returns; load errors are swallowed inside it, so
                // this also runs after a failed fetch.
                FirebaseAnalyticsManager.TrackEvent(this.Activity, "refresh", "bus_waiting_time", "");
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(this.Activity);

            }
            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Cancels the previous load, creates a fresh token and awaits LoadStatusData. Exceptions
        /// are reported to Firebase instead of being thrown to callers.
        /// </summary>
        public async System.Threading.Tasks.Task RunTaskLoadDataFromWS()
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    CancelTasks();

                    tokenSource = new CancellationTokenSource();
                    token = tokenSource.Token;
                    await LoadStatusData(token);
                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(this.Activity, "BusDetailsFragment - RunTaskLoadDataFromWS" + ex.Message);
                }

            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(this.Activity);

            }
        }

        /// <summary>
        /// Fetches statuses for m_poi.id from the web service, then posts the list update to the UI
        /// thread. A null m_poi skips the fetch.
        /// </summary>
        async System.Threading.Tasks.Task LoadStatusData(CancellationToken ct)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    //Background work here
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    if (m_poi != null)
                    {
                        List<Status> listStatus = null;

                        try
                        {
                            // A failed fetch is only logged and leaves listStatus null, so the UI
                            // step below changes nothing and the spinner stays visible.
                            listStatus = await new WsPoiController().GetAsyncPoiStatus(m_poi.id.ToString());
                        }
                        catch (Exception ex) { Console.WriteLine(ex.Message); }

                        // Checked again after the await: if CancelTasks ran in the meantime (a
                        // newer refresh or OnDestroy), this result is dropped.
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }
                        // The adapter and views are touched only on the main thread.
                        MainThread.BeginInvokeOnMainThread(delegate
                       {
                           // A null or empty result leaves the list shown before unchanged.
                           if (listStatus != null && listStatus.Count > 0)
                           {
                               // Clears the adapter before adding, so a refresh replaces the rows
                               // instead of appending.
                               busAdapter.RemoveAllData();
                               busAdapter.AddListData(listStatus);
                               this.ListAdapter = busAdapter;


                               // The first status's line and its HTML description are stored on
                               // the activity.
                               m_context.lineId = listStatus[0].Line.Value.ToString();
                               m_context.lineDescHTML = listStatus[0].PoiLinea.descrHTML;
                               if (pb != null)
                               {
                                   pb.Visibility = ViewStates.Gone;
                               }
                           }

                       });
                    }

                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(this.Activity, "BusDetailsFragment - LoadStatusData" + ex.Message);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(this.Activity);

            }
        }


        void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Opens the stop detail for the tapped status, passing the Poi along. Exceptions
                // are only written to the console.
                m_context.SetFragmentToShow(DetailsActivity.BusDetailsBusStop, busAdapter[e.Position], m_poi);
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }

        /// <summary>
        /// Cancels the current source, if any, and clears the field. With no source set, it only
        /// resets the field.
        /// </summary>
        void CancelTasks()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }
            tokenSource = null;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Contract the host activity implements to receive origin and destination requests from
        /// the footer.
        /// </summary>
        public interface IBusDetails
        {
            void SetResultActivityForPath(RequestPercorso request);
        }

        IBusDetails mCallback;

        /// <summary>
        /// The interface is checked at attach time, so a host that lacks it fails at once with a
        /// message naming the context.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                mCallback = (IBusDetails)context;
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidCastException(context + " must implement IBusDetails" + ex.Message);
            }
        }
        #endregion
    }
}
