/*
 * Booking screen for one service at one branch. NewInstance stores the branch, service and
 * optional subservice as JSON in the fragment arguments, and OnCreate restores them. Every resume
 * and every refresh from swipe or menu fetches the bookable slots and drops a chosen date or time
 * that is no longer offered. It then rebuilds the list adapter and header on the main thread.
 * Tapping the date or time row opens SlotDialogFragment, whose ValueChanged callback stores the
 * choice and redraws. The book button asks for confirmation, posts the booking and opens
 * DetailsActivity with the reservation the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using Xamarin.Essentials;
using Console = System.Console;
using Google.Android.Material.Dialog;
using AndroidX.Core.Content;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using Object = Java.Lang.Object;
using ARGB = Android.Graphics.Color;

namespace LorbeVo
{
    public class LORRADEXPointDetailDateFragment : ListFragment
    {
        protected IMenuItem imageRefresh;
        protected IMenuItem progressBarRefresh;
        protected SwipeRefreshLayout swipeContainer;
        protected View headerView;
        protected LORRADEXPointDetailDateAdapter lorraDexPointDetailDateAdapter;
        /// <summary>
        /// Load state: 0 before and during a fetch, 1 after success, 2 after an ArgumentException,
        /// 3 after any other error. Only 0 is checked, in HandleRowSelectionChanged.
        /// </summary>
        int dataHasLoaded = 0;
        protected Branch branch;
        protected Service service;
        protected Subservice subservice;
        protected List<AvailableSlots> availableSlots;
        protected SlotDialogFragment slotDialogFragment;
        /// <summary>
        /// Passed by ref to the adapter constructor in UpdateTableView; the adapter is recreated
        /// after every change, so the list always shows these two fields.
        /// </summary>
        protected AvailableSlots SelectedDate;
        protected Slot SelectedHourAndDate;
        /// <summary>
        /// The "please wait" alert opened when a row is tapped during loading. While it is set, the
        /// end of a load closes it and opens the date picker automatically.
        /// </summary>
        AlertDialog caricaWaiting;

        /// <summary>
        /// The three argument keys must match the ones OnCreate reads back.
        /// </summary>
        public static LORRADEXPointDetailDateFragment NewInstance(Branch lorradexPointDetail, Service lorradexPointService, Subservice lorradexPointSubservice)
        {
            var frag = new LORRADEXPointDetailDateFragment();

            var args = new Bundle();
            args.PutString("ATMPOINT", JsonConvert.SerializeObject(lorradexPointDetail));
            args.PutString("LORRADEX_POINT_SERVICE", JsonConvert.SerializeObject(lorradexPointService));
            args.PutString("LORRADEX_POINT_SUBSERVICE", JsonConvert.SerializeObject(lorradexPointSubservice));
            frag.Arguments = args;
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;

            // A missing key leaves the matching field null; subservice may be null, and both the
            // header and the booking request handle that case.
            if (Arguments != null)
            {
                if (Arguments.ContainsKey("ATMPOINT"))
                {
                    branch = JsonConvert.DeserializeObject<Branch>(Arguments.GetString("ATMPOINT"));
                }
                if (Arguments.ContainsKey("LORRADEX_POINT_SERVICE"))
                {
                    service = JsonConvert.DeserializeObject<Service>(Arguments.GetString("LORRADEX_POINT_SERVICE"));
                }
                if (Arguments.ContainsKey("LORRADEX_POINT_SUBSERVICE"))
                {
                    subservice = JsonConvert.DeserializeObject<Subservice>(Arguments.GetString("LORRADEX_POINT_SUBSERVICE"));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.lorradex_point_details_fragment2, null);

            view.FindViewById<TextView>(Resource.Id.lorradexPointSearchButton).Text = LocalizedString.LorradexPointPrenota;
            // The same button label and handler are reattached each time the view is inflated.
            view.FindViewById<TextView>(Resource.Id.lorradexPointSearchButton).Click += LORRADEXPointDetailDateFragment_Click;

            swipeContainer = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeContainer);
            swipeContainer.SetColorSchemeResources(Resource.Color.LORRADEX_Green);
            swipeContainer.Refresh += SwipeContainer_Refresh;
            // SwipeContainer_Refresh sends its refresh analytics event only when the sender's tag
            // differs from 33.
            swipeContainer.Tag = (Object)33;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Closes any slot picker still registered under its tag before reloading, because the
            // new slot list can change and the picker's row indices refer to the old one.
            foreach (var item in Activity.SupportFragmentManager.Fragments.Where(item => item.Tag == "SlotDialogFragment"))
            {
                ((SlotDialogFragment)item).Dismiss();
            }

            FirebaseAnalyticsManager.TrackView(Activity, "atmpoint_dettaglio_data");
            // Each resume reloads the slots.
            SwipeContainer_Refresh(swipeContainer, new EventArgs());
        }

        public override void OnDestroyView()
        {
            // Stops the refresh spinner so it is not left running when the view goes away.
            ShowActivityIndicator(false);
            base.OnDestroyView();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.ticket_menu, menu);
            // ShowActivityIndicator uses these two items; until the menu is created they are null
            // and the error is caught there.
            imageRefresh = menu.FindItem(Resource.Id.ticketsAndTransportRefreshButton);
            progressBarRefresh = menu.FindItem(Resource.Id.ticketsAndTransportRefreshProgressButton);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ticketsAndTransportRefreshButton:
                    SwipeContainer_Refresh(swipeContainer, new EventArgs());
                    return true;
                case Resource.Id.infoButton:
                    ShowInfoFragment();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Async void event handler. Errors from the web call are caught inside UpdateData, and the
        /// indicator is switched off whether or not a connection was available.
        /// </summary>
        private async void SwipeContainer_Refresh(object sender, EventArgs e)
        {
            // Unboxes the Java tag to an int, so the tag must always hold an integer.
            if ((int)((SwipeRefreshLayout)sender).Tag != 33)
            {
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "atmpoint_dettaglio_data", "");
                ((SwipeRefreshLayout)sender).Tag = (Object)0;
            }
            ShowActivityIndicator(true);
            if (SharedUtility.IsConnectionAvailable())
            {
                await UpdateData();
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
            ShowActivityIndicator(false);
        }

        private async Task UpdateData()
        {
            try
            {
                dataHasLoaded = 0;
                // The slots depend only on the branch id and service id; the subservice is used
                // only when booking.
                availableSlots = await new WsLORRADEXPointController().GetBookingSlotAsync(branch.Id, service.Id);
                dataHasLoaded = 1;
                // Dismisses the wait alert but leaves the field set, so UpdateTableView still sees
                // it and opens the date picker for the user who tapped during loading.
                if (caricaWaiting != null)
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        caricaWaiting.Dismiss();
                    });
                }
                // The previous date survives only if the new list still contains an entry with the
                // same Date.
                if (SelectedDate == null || !availableSlots.Exists(x => x.Date == SelectedDate.Date))
                {
                    SelectedDate = null;
                }
                // The previous time survives only if its date survived and that date's slots
                // contain one with the same ToString text. The earlier checks mean FirstOrDefault
                // finds an entry whenever this expression is reached.
                if (SelectedDate == null || SelectedHourAndDate == null || availableSlots.Where(x => x.Date == SelectedDate.Date).ToList().FirstOrDefault().Slots.Where(q => q.ToString() == SelectedHourAndDate.ToString()).Count() == 0)
                {
                    SelectedHourAndDate = null;
                }
                UpdateTableView();
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException's own message is shown when it is non-empty; the wait alert
                // is left as it is on this path.
                dataHasLoaded = 2;
                Console.WriteLine(ex.Message);
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, (string.IsNullOrEmpty(ex.Message)) ? LocalizedString.MsgErrorGeneric : ex.Message);
            }
            catch (Exception ex)
            {
                dataHasLoaded = 3;
                Console.WriteLine(ex.Message);
                // Clearing the field before dismissing keeps a later UpdateTableView from opening
                // the picker automatically after a failure.
                var waiting = caricaWaiting;
                caricaWaiting = null;
                if (waiting != null)
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        waiting.Dismiss();
                    });
                }
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
            }
        }

        /// <summary>
        /// Posted to the main thread because it is called after awaits and from the picker
        /// callback. The adapter is rebuilt from scratch so it reflects the current selections.
        /// </summary>
        void UpdateTableView()
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    lorraDexPointDetailDateAdapter = new LORRADEXPointDetailDateAdapter(Activity, ref SelectedDate, ref SelectedHourAndDate);
                    ListView.Adapter = lorraDexPointDetailDateAdapter;

                    SetupHeaderView(Activity, ListView);

                    // Removing before adding keeps exactly one ItemClick subscription however
                    // often the list is rebuilt.
                    ListView.ItemClick -= ListView_ItemClick;
                    ListView.ItemClick += ListView_ItemClick;
                    if (caricaWaiting != null)
                    {
                        // The nested post runs after the rebuild has finished. Position 2 opens
                        // the date picker as if the user had tapped the date row.
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            caricaWaiting.Dismiss();
                            HandleRowSelectionChanged(2);
                        });
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                };
            });
        }

        private void SetupHeaderView(Android.App.Activity activity, ListView listView)
        {
            LayoutInflater inflater = (LayoutInflater)activity.GetSystemService(Android.App.Activity.LayoutInflaterService);
            // The old header is removed before a new one is inflated, so repeated rebuilds never
            // stack headers. The header occupies list position 0.
            listView.RemoveHeaderView(headerView);
            headerView = inflater.Inflate(Resource.Layout.lorradex_point_details_header_fragment, null);
            headerView.SetBackgroundColor(ARGB.White);

            headerView.FindViewById<TextView>(Resource.Id.txtLorradexPointTitle).Text = branch.Name;
            headerView.FindViewById<TextView>(Resource.Id.txtLorradexPointAddress).Text = branch.Description;
            headerView.FindViewById<TextView>(Resource.Id.txtLorradexPointSubServiceTitle).Text = subservice?.Descr ?? "";
            // The subservice line is hidden when there is no subservice description.
            headerView.FindViewById<TextView>(Resource.Id.txtLorradexPointSubServiceTitle).Visibility = string.IsNullOrEmpty(headerView.FindViewById<TextView>(Resource.Id.txtLorradexPointSubServiceTitle).Text) ? ViewStates.Gone : ViewStates.Visible;
            listView.SetHeaderDividersEnabled(false);
            listView.AddHeaderView(headerView);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            HandleRowSelectionChanged(e.Position);
        }

        /// <summary>
        /// Example: position 2 lists every available date as text. Position 3 lists the times of
        /// the selected date. Position 3 with no date chosen, or position 1, shows the "select a
        /// date first" alert. Position 0, the header, or an empty slot list shows the no-slots
        /// alert.
        /// </summary>
        private void HandleRowSelectionChanged(int pos)
        {
            // A tap during loading only opens a wait alert and keeps it in caricaWaiting, so the
            // end of the load can close it and continue.
            if (dataHasLoaded == 0)
            {
                caricaWaiting = LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.CaricaWaiting);
                return;
            }
            if (pos > 0 && availableSlots != null && availableSlots.Count > 0)
            {
                List<string> Items = new List<string>();
                if (pos == 2)
                {
                    Items = availableSlots.Select(item => item.ToString()).ToList();
                }
                else if (pos == 3 && SelectedDate != null)
                {
                    Items.AddRange(availableSlots.Where(x => x.Date == SelectedDate.Date).FirstOrDefault().Slots.Select(item => item.ToString()));
                }
                else
                {
                    ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.LorradexPointPrenotazioneSelezionaDataError);
                    return;
                }
                // The second argument tells the dialog whether it is choosing a date, and the
                // callback below reads it back to know which field to set.
                slotDialogFragment = new SlotDialogFragment(Items, pos == 2)
                {
                    Cancelable = false,
                };
                // Fires on every wheel move and again on either dialog button, each time reading
                // the dialog's current SelectedRow.
                slotDialogFragment.ValueChanged += (sender, e) => { SelectValueFromPicker(slotDialogFragment.SelectedRow, slotDialogFragment.IsSelectingDate); };
                slotDialogFragment.Show(Activity.SupportFragmentManager, "SlotDialogFragment");
                // Cleared so a later reload does not reopen the picker automatically.
                caricaWaiting = null;
            }
            else
            {
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.LorradexPointPrenotazioniNoSlot);
            }
        }

        /// <summary>
        /// A SelectedRow of -1 means the wheel was never moved, so index 0 is used; for example,
        /// pressing OK without scrolling picks the first entry shown.
        /// </summary>
        private void SelectValueFromPicker(int SelectedRow, bool isSelectingDate)
        {
            SelectedRow = SelectedRow == -1 ? 0 : SelectedRow;

            if (isSelectingDate)
            {
                SelectedDate = availableSlots.ElementAt(SelectedRow);
                // A new date invalidates the chosen time, because times belong to one date.
                SelectedHourAndDate = null;
            }
            else
            {
                // Times are only offered after a date is chosen, so SelectedDate is set whenever
                // this branch runs.
                SelectedHourAndDate = availableSlots.Where(x => x.Date == SelectedDate.Date).FirstOrDefault().Slots.ElementAt(SelectedRow);
            }

            UpdateTableView();
        }

        private void LORRADEXPointDetailDateFragment_Click(object sender, EventArgs e)
        {
            // The date is checked before the time, so the user is asked for the date first.
            if (SelectedDate == null)
            {
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.LorradexPointPrenotazioneSelezionaData);
                return;
            }

            if (SelectedHourAndDate == null)
            {
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.LorradexPointPrenotazioneSelezionaOra);
                return;
            }

            // The confirmation shows the slot's extended text. Yes runs the booking with the
            // indicator on; No only hides the indicator.
            LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert(Activity,
                LocalizedString.LorradexPoint,
                string.Format(LocalizedString.LorradexPointPrenotaText, SelectedHourAndDate.ToStringExtended())
                , LocalizedString.Si,
                LocalizedString.No,
                async () => {
                    ShowActivityIndicator(true);
                    FirebaseAnalyticsManager.TrackView(Activity, "atmpoint_stacca_biglietto");
                    await ReserveAsync();
                    ShowActivityIndicator(false);
                }, () => {
                    ShowActivityIndicator(false);
                });
        }

        /// <summary>
        /// Books the selected time range and adds the subservice key only when a subservice exists.
        /// On success it opens DetailsActivity with the serialized reservation and the booking
        /// fragment id. Failures only show an alert, using the ArgumentException message when there
        /// is one.
        /// </summary>
        private async Task ReserveAsync()
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    var bookRequest = new BookRequest
                    {
                        BookingDateFrom = SelectedHourAndDate.StartTime,
                        BookingDateTo = SelectedHourAndDate.EndTime
                    };
                    if (subservice != null)
                    {
                        bookRequest.SubService = subservice.Key;
                    }
                    var Reservation = await new WsLORRADEXPointController().PostBookingAsync(branch.Id, service.Id, bookRequest);
                    var intent = new Android.Content.Intent(Activity, typeof(DetailsActivity));
                    intent.PutExtra("FRAGMENT_ID", (int)DetailsFragmentType.LORRADEXPointBookng);
                    intent.PutExtra("ATMPOINT_RESERVATION", JsonConvert.SerializeObject(Reservation));
                    intent.PutExtra("DETAILS_TITLE", LocalizedString.LorradexPointTicket);
                    Activity.StartActivityForResult(intent, 0);
                }
                catch (ArgumentException ex)
                {
                    Console.WriteLine(ex.Message);
                    ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, (string.IsNullOrEmpty(ex.Message)) ? LocalizedString.MsgErrorGeneric : ex.Message);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }

        /// <summary>
        /// Posted to the main thread. Exceptions, such as the menu items not existing yet, are
        /// written to the console and do not crash the screen.
        /// </summary>
        protected void ShowActivityIndicator(bool show)
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(new System.Action(() =>
            {
                try
                {
                    swipeContainer.Refreshing = show;
                    imageRefresh.SetVisible(!show);
                    progressBarRefresh.SetVisible(show);


                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }));
        }

        protected void ShowInfoFragment()
        {
            var browserIntent = new Android.Content.Intent(Activity, typeof(WebViewActivity));
            browserIntent.PutExtra("TITLE_Data", LocalizedString.Info);
            // Uses the Italian help page when the app language is "it" and the English one for any
            // other language.
            browserIntent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().AccodamiHelpIT : SharedUtility.Instance().AccodamiHelpEN);
            StartActivity(browserIntent);
        }
    }
}
