/*
 * Shows the signed-in user's tickets in three tabs: in use, to use and used. Each refresh, whether
 * from OnStart or a pull on the swipe layout, deletes expired tickets from local storage. It then
 * builds the three categories in parallel: the in-use one from local storage, the other two from
 * the ticketing web service. ManageSegmetControll de-duplicates and sorts them, builds the tab
 * buttons and selects a tab, and TicketsSelector_ValueChanged binds that tab's tickets to the
 * list. A token created per load lets OnStop suppress the error alert of a load that is still
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using LorbeVo;
using LORRADEX.CoreShared;
using Xamarin.Essentials;
using System.Globalization;
using Newtonsoft.Json;
using LorbeVo.Adapters;
using LORRADEX.CoreShared.Utils;
using LORRADEX.BL.Entity;
using System.Threading.Tasks;
using System.Threading;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Content;
using AndroidX.Core.Content;
using Android.Animation;

namespace LorbeVo.MobileTicketing
{
    public class WalletTicketsFragment : ListFragment
    {
        /// <summary>
        /// Set by the background fetches and by LoadTableBiglietti's catch, read once in its
        /// finally block to decide on the error alert, then reset to false.
        /// </summary>
        private bool wSTicketingError;

        private TextView textNoTickets;
        private LinearLayout ticketsSelector;
        private LinearLayout layoutAcquista;
        private LinearLayout layoutSMS;
        private SwipeRefreshLayout swipeContainer;
        private ProgressBar ProgressBar;

        /// <summary>
        /// Categories currently shown, ordered by Type; while empty, the next ManageSegmetControll
        /// call rebuilds the tab buttons.
        /// </summary>
        private List<CustomTicket> customTickets;

        /// <summary>
        /// Copied from the source at each load so it can still be checked after CancelTasks has
        /// dropped the source.
        /// </summary>
        private CancellationToken cancellationToken;
        private CancellationTokenSource cancellationTokenSource;

        public static string JourneyID;
        public static string TariffID;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            customTickets = new List<CustomTicket>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // No root is passed, so the layout is inflated detached and the fragment attaches it.
            var view = inflater.Inflate(Resource.Layout.fragment_wallet_page_tickets, null);

            ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarWallet);

            ticketsSelector = view.FindViewById<LinearLayout>(Resource.Id.segmentControlTickets);
            layoutSMS = view.FindViewById<LinearLayout>(Resource.Id.layoutSMS);
            layoutAcquista = view.FindViewById<LinearLayout>(Resource.Id.layoutAcquista);

            var titleAcquista = view.FindViewById<TextView>(Resource.Id.textAcquista);
            var subTitleAcquista = view.FindViewById<TextView>(Resource.Id.textAcquistaSMS);

            titleAcquista.Text = LocalizedString.TitoloTestoLogin;
            subTitleAcquista.Text = LocalizedString.AcquistaTestoSMS;

            layoutAcquista.Click += LayoutAcquista_Click;
            layoutSMS.Click += LayoutSMS_Click;

            textNoTickets = (TextView)view.FindViewById(Resource.Id.lblNoRowFound);
            // The no-tickets label stays hidden until a selected category turns out to be empty.
            textNoTickets.Text = "";
            textNoTickets.Visibility = ViewStates.Gone;

            return view;
        }

        public override void OnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            swipeContainer = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
            swipeContainer.SetColorSchemeResources(Resource.Color.CorporateAccentColor);
            swipeContainer.Refresh += HandleRefresh;
            // HandleRefresh compares this tag with 33 to decide whether to track a "refresh"
            // analytics event, and resets it to 0 when it does.
            swipeContainer.Tag = 33;

            // A row tap opens that ticket's detail screen.
            ListView.ItemClick += Listview_ItemClick;
        }

        public override void OnStart()
        {
            base.OnStart(); 
            ShowProgressBar(false);

            // Starts a load every time the fragment becomes visible, reusing the pull-to-refresh
            // handler with the swipe layout as sender.
            HandleRefresh(swipeContainer, new EventArgs());

            FirebaseAnalyticsManager.TrackView(Activity, "wallet_home_tickets");
        }

        public override void OnResume()
        {
            base.OnResume();
            // The SMS purchase row follows a shared setting and is re-evaluated on each resume.
            layoutSMS.Visibility = SharedUtility.Instance().TicketingSMSEnabled ? ViewStates.Visible : ViewStates.Gone;
            // Re-applies tabs and selection to data already loaded, without a new fetch.
            if (customTickets.Count > 0) ManageSegmetControll(customTickets);
        }

        public override void OnStop()
        {
            base.OnStop();

            // Cancelling marks the current load's token, so its finally block skips the error
            // alert once the fragment has stopped.
            CancelTasks();

            swipeContainer.Refreshing = false;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.fragment_wallet, menu);
            menu.FindItem(Resource.Id.action_help_tickets).SetTitle(LocalizedString.Istruzioni);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_help_tickets)
            {
                Intent intent = new Intent(Activity, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.Istruzioni);
                // Italian help page only when the app language is exactly "it"; every other
                // language gets the English page.
                intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().TicketingTicketsHelpIT : SharedUtility.Instance().TicketingTicketsHelpEN);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void CancelTasks()
        {
            try
            {
                // Task.Run only honours the token before a task starts, so requests already in
                // flight still finish and still call ManageSegmetControll.
                if (cancellationTokenSource != null) cancellationTokenSource.Cancel();
                cancellationTokenSource = null;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        async void HandleRefresh(object sender, EventArgs e)
        {
            (sender as SwipeRefreshLayout).Refreshing = true;
            // With the tag still at its initial 33 no analytics event is sent; any other value
            // tracks one and sets the tag to 0.
            if ((int)((SwipeRefreshLayout)sender).Tag != 33)
            {
                FirebaseAnalyticsManager.TrackEvent(RequireContext(), "refresh", "wallet_home_tickets", "");
                ((SwipeRefreshLayout)sender).Tag = 0;
            }

            // Offline, only an alert is shown and the list keeps its current content; the spinner
            // is still cleared below.
            if (SharedUtility.IsConnectionAvailable()) await UpdateData();
            else ViewUtility.DisplayAlertNoConnection(RequireActivity());

            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        async void LayoutAcquista_Click(object sender, EventArgs e)
        {
            ShowProgressBar(true);

            var url = string.Empty;
            try
            {
                // On failure url stays empty, so the length check below opens nothing.
                url = await new WsTicketingController().GetShoppingCartUrlAsync();
            }
            catch (UnauthorizedAccessException)
            {
                // An authorization failure only flags the session as expired here, while the
                // wallet fetches log the user out instead.
                AppPreferences.SessionExpired = true;
            }
            catch (Exception ew)
            {
                FirebaseAnalyticsManager.TrackError(RequireContext(), "WalletTicketsFragment - GetShoppingCartKey" + ew.Message);
            }

            if (url.Length > 0)
            {
                // Adds customtab=Android to the cart URL before handing it to the in-app web view,
                // with a flag marking it as a wallet ticket purchase.
                url = url.AddQueryParameter("customtab", "Android");
                Intent i = new Intent(Activity, typeof(WebViewActivity));
                i.PutExtra("TITLE_Data", LocalizedString.AcquistaBiglietto);
                i.PutExtra("URL_Data", url);
                i.PutExtra("INAPP_WALLET_BUY_TICKET", true);
                StartActivity(i);
            }

            ShowProgressBar(false);
        }

        void LayoutSMS_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(DetailsActivity));
            intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.Fragments.BuyTicketSMSFragment);
            intent.PutExtra("DETAILS_TITLE", LocalizedString.AcquistaTestoSMS);
            // Opens the SMS purchase screen hosted by DetailsActivity, selected through the
            // FRAGMENT_ID extra.
            StartActivityForResult(intent, 0);
        }

        async Task UpdateData()
        {
            // Logged-out users get no load at all, so the tabs keep whatever they showed before.
            if (AppPreferences.IsUserLogged) await LoadTableBiglietti();
        }


        async Task LoadTableBiglietti()
        {
            // A new source per load; an earlier source is replaced without being cancelled.
            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;

            // Expired tickets are removed from local storage first, so the in-use query below
            // reads only what remains.
            LORRADEX.Core.BusinessLayer.Controller.Data.DataTicketController.DeleteTicketExpired();

            var TicketsFromWS = new List<CustomTicket>();
            try
            {
                Console.WriteLine("Start at {0}", DateTime.Now.ToLocalTime());
                // The three categories load concurrently, and each task adds exactly one
                // CustomTicket to the shared list under a lock, because List is not thread-safe.
                var task1 = Task.Run(() =>
                {
                    Console.WriteLine("Start 1 at {0}", DateTime.Now.ToLocalTime());
                    var ci = GetTicketInUseWallet();
                    lock (TicketsFromWS) TicketsFromWS.Add(ci);
                    Console.WriteLine("End 1 at {0}", DateTime.Now.ToLocalTime());
                }, cancellationToken);

                var task2 = Task.Run(async () =>
                {
                    Console.WriteLine("Start 2 at {0}", DateTime.Now.ToLocalTime());
                    var ci = await GetTicketingWallet();
                    lock (TicketsFromWS) TicketsFromWS.Add(ci);
                    Console.WriteLine("End 2 at {0}", DateTime.Now.ToLocalTime());
                }, cancellationToken);

                var task3 = Task.Run(async () =>
                {
                    Console.WriteLine("Start 3 at {0}", DateTime.Now.ToLocalTime());
                    var ci = await GetTicketingHystoryWallet();
                    lock (TicketsFromWS) TicketsFromWS.Add(ci);
                    Console.WriteLine("End 3 at {0}", DateTime.Now.ToLocalTime());
                }, cancellationToken);

                // If any task throws, WhenAll rethrows; TicketsFromWS then holds only the
                // categories that finished, and those are still shown by the finally block.
                await Task.WhenAll(task1, task2, task3);
                Console.WriteLine("End at {0}", DateTime.Now.ToLocalTime());
            }
            catch (Exception e)
            {
                // Covers exceptions escaping a task, such as a timestamp that DateTimeOffset.Parse
                // rejects in GetTicketInUseWallet or a task cancelled before it started.
                wSTicketingError = true;
                System.Console.Write(e.Message);
            }
            finally
            {
                // Runs on success and on failure alike, so the tabs always reflect whatever was
                // collected, even a partial set.
                ManageSegmetControll(TicketsFromWS);
                // The alert appears for a service error only when the load was not cancelled by
                // OnStop.
                if (!cancellationToken.IsCancellationRequested && wSTicketingError) ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.MsgTicketWSError);
                wSTicketingError = false;
            }
        }

        CustomTicket GetTicketInUseWallet()
        {
            List<LORRADEX.BL.Entity.Ticket> TicketInUso = new List<LORRADEX.BL.Entity.Ticket>(LORRADEX.Core.BusinessLayer.Controller.Data.DataTicketController.GetTickets());
            var TicketInUsoValidi = new List<Ticket>();

            // A ticket is in use while now lies strictly between its validation and expiration
            // timestamps, which are parsed with the invariant culture.
            if (TicketInUso != null && TicketInUso.Any())
            {
                TicketInUso.ForEach(x =>
                {
                    DateTimeOffset validationTime = DateTimeOffset.Parse(x.ValidationTimeStamp, CultureInfo.InvariantCulture);
                    DateTimeOffset expirationTime = DateTimeOffset.Parse(x.ExpirationTimeStamp, CultureInfo.InvariantCulture);

                    // DateTime.Now converts to a DateTimeOffset with the local offset. Example:
                    // validated 10:00, expiring 11:30, now 10:45 gives in use; at exactly 11:30 it
                    // is excluded.
                    if (DateTime.Now > validationTime && DateTime.Now < expirationTime) TicketInUsoValidi.Add(x);
                });
            }

            if (TicketInUsoValidi != null && TicketInUsoValidi.Any())
            {
                return new CustomTicket
                {
                    Title = LocalizedString.TicketInUso,
                    Type = TypeTicket.InUso,
                    NoDataMessage = LocalizedString.NoTicketsInUse,
                    Ticket = TicketInUsoValidi
                };
            }
            else
            {
                return new CustomTicket(LocalizedString.TicketInUso, TypeTicket.InUso, LocalizedString.NoTicketsInUse);
            }
        }

        async Task<CustomTicket> GetTicketingWallet()
        {
            // Offline or logged out, this returns the empty category at once instead of calling
            // the service.
            if (!SharedUtility.IsConnectionAvailable() || !AppPreferences.IsUserLogged) return new CustomTicket(LocalizedString.TicketDaUsare, TypeTicket.DaUsare, LocalizedString.NoTicketsToUse);

            List<LORRADEX.BL.Entity.Ticket> TicketDaUsare = new List<LORRADEX.BL.Entity.Ticket>();
            try
            {
                TicketDaUsare = await new WsTicketingController().GetTicketingWalletAsync();
            }
            catch (UnauthorizedAccessException ex)
            {
                // A 401-style failure logs the user out and yields an empty category, with no
                // error alert.
                AppPreferences.Logout(true);
                FirebaseAnalyticsManager.TrackError(Activity, "WalletTicketsFragment - " + ex.Message);
            }
            catch (Exception e)
            {
                // Other failures set the shared flag, so LoadTableBiglietti shows the generic
                // ticketing alert.
                wSTicketingError = true;
                FirebaseAnalyticsManager.TrackError(Context, "WalletTicketsFragment - " + e.Message);
            }

            // Null and empty results both become the no-data category, so the tab still appears
            // with its message.
            if (TicketDaUsare != null && TicketDaUsare.Any())
            {
                return new CustomTicket
                {
                    Title = LocalizedString.TicketDaUsare,
                    Type = TypeTicket.DaUsare,
                    NoDataMessage = LocalizedString.NoTicketsToUse,
                    Ticket = TicketDaUsare
                };
            }
            else
            {
                return new CustomTicket(LocalizedString.TicketDaUsare, TypeTicket.DaUsare, LocalizedString.NoTicketsToUse);
            }
        }

        async Task<CustomTicket> GetTicketingHystoryWallet()
        {
            if (!SharedUtility.IsConnectionAvailable() || !AppPreferences.IsUserLogged) return new CustomTicket(LocalizedString.TicketUsati, TypeTicket.Usati, LocalizedString.NoTicketsUsed);

            List<LORRADEX.BL.Entity.Ticket> TicketUsati = new List<LORRADEX.BL.Entity.Ticket>();
            try
            {
                TicketUsati = await new WsTicketingController().GetTicketingWalletHistoryAsync();
            }
            catch (UnauthorizedAccessException ex)
            {
                AppPreferences.Logout(true);
                FirebaseAnalyticsManager.TrackError(Activity, "WalletTicketsFragment - " + ex.Message);
            }
            catch (Exception e)
            {
                wSTicketingError = true;
                FirebaseAnalyticsManager.TrackError(Context, "WalletTicketsFragment - " + e.Message);
            }

            if (TicketUsati != null && TicketUsati.Any())
            {
                return new CustomTicket
                {
                    Title = LocalizedString.TicketUsati,
                    Type = TypeTicket.Usati,
                    NoDataMessage = LocalizedString.NoTicketsUsed,
                    Ticket = TicketUsati
                };
            }
            else
            {
                return new CustomTicket(LocalizedString.TicketUsati, TypeTicket.Usati, LocalizedString.NoTicketsUsed);
            }
        }

        void ManageSegmetControll(List<CustomTicket> ticketsFromWS)
        {
            if (Activity == null || ticketsFromWS == null || !IsAdded) return;
            // Keeps the first entry per Type and sorts by Type, so repeated categories collapse
            // into one tab. Example: Usati, InUso, Usati becomes InUso, Usati.
            ticketsFromWS = ticketsFromWS.GroupBy(g => g.Type).Select(s => s.First()).OrderBy(o => o.Type).ToList();

            // Buttons are built only while no categories are stored; later refreshes keep the
            // existing buttons and only replace the data.
            if (customTickets.Count == 0)
            {
                ticketsSelector.RemoveAllViews();

                for (var i = 0; i < ticketsFromWS.Count; ++i)
                {
                    var item = ticketsFromWS[i];

                    var txt = new Button(Activity);
                    // The tab's index is stored as its Tag and later cast to TypeTicket, so the
                    // position of each button must equal its category's numeric Type.
                    txt.Tag = i;
                    txt.Text = item.Title;
                    txt.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent, weight: 1f)
                    {
                        MarginStart = 3,
                        TopMargin = 4,
                        MarginEnd = 3,
                        BottomMargin = 4
                    };

                    // Auto-sizing the text between 10 and 12 in steps of 1 requires API level 26,
                    // so older devices keep the default size.
                    if ((int)Build.VERSION.SdkInt >= 26)
                    {
                        txt.SetAutoSizeTextTypeWithDefaults(Android.Widget.AutoSizeTextType.Uniform);
                        txt.SetAutoSizeTextTypeUniformWithConfiguration(10, 12, 1, 1);

                    }
                    txt.StateListAnimator = null;
                    txt.SetAllCaps(false);
                    txt.Click += TicketsSelector_ValueChanged;

                    ticketsSelector.AddView(txt);
                }
            }

            customTickets = ticketsFromWS;
            // Selects a tab through a throwaway Button: index 0 when the InUso category is missing
            // or its Ticket list is null, otherwise index 1.
            TicketsSelector_ValueChanged(new Button(Context) { Tag = customTickets.FirstOrDefault(x => x.Type == TypeTicket.InUso)?.Ticket == null ? 0 : 1 }, new EventArgs());
        }

        void TicketsSelector_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsAdded) return;
                // The Tag serves both as a Type value and as a child index, which is why
                // UnSelectAllButtonAndSelect can fetch the button by position.
                UnSelectAllButtonAndSelect((TypeTicket)(int)((Button)sender).Tag);

                // The category whose numeric Type matches the Tag feeds the adapter; when none
                // matches, the lookup below throws, and the catch only writes the message to the
                // console.
                var tickets = new TicketsItemsAdapter(Activity, customTickets.Where(x => (int)x.Type == (int)((Button)sender).Tag).FirstOrDefault());
                textNoTickets.Text = customTickets.Where(x => (int)x.Type == (int)((Button)sender).Tag).FirstOrDefault().NoDataMessage;

                // An empty category hides the list and shows its NoDataMessage instead.
                if (tickets != null && tickets.Count > 0)
                {
                    ListAdapter = tickets;
                    ListView.Visibility = ViewStates.Visible;
                    textNoTickets.Visibility = ViewStates.Gone;
                }
                else
                {
                    ListView.Visibility = ViewStates.Gone;
                    textNoTickets.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void UnSelectAllButtonAndSelect(TypeTicket pos)
        {
            // Every tab is first reset to accent text on a light background; the selected tab then
            // gets the colours swapped.
            for (int i = 0; i < ticketsSelector.ChildCount; i++)
            {
                ((Button)ticketsSelector.GetChildAt(i)).SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.CorporateAccentColor));
                ((Button)ticketsSelector.GetChildAt(i)).BackgroundTintList = ContextCompat.GetColorStateList(Context, Resource.Color.corporate_primary_light);
            }

            ((Button)ticketsSelector.GetChildAt((int)pos)).SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.corporate_primary_light));
            ((Button)ticketsSelector.GetChildAt((int)pos)).BackgroundTintList = ContextCompat.GetColorStateList(Context, Resource.Color.CorporateAccentColor);
        }

        void Listview_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            // Adapter items are wrapped in JavaObjectHandler, and only items whose Instance is a
            // Ticket open the detail screen.
            var item = (((sender as ListView).Adapter as TicketsItemsAdapter).GetItem(args.Position) as JavaObjectHandler);

            if (item != null && item.Instance is LORRADEX.BL.Entity.Ticket)
            {
                var obj = item.Instance as LORRADEX.BL.Entity.Ticket;

                Intent intent = new Intent(Activity, typeof(DetailsActivity));
                intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.Fragments.WalletTicketFragment);
                // The ticket travels to the detail screen as a JSON string, because the intent
                // carries only serializable extras.
                intent.PutExtra("DETAILS_TICKET", JsonConvert.SerializeObject(obj));
                intent.PutExtra("DETAILS_TITLE",LocalizedString.Biglietto);
                Activity.StartActivity(intent);
            }
        }

        protected void ShowProgressBar(bool show = true)
        {
            // Posts to the main thread, so callers may run on any thread; it does nothing before
            // the view has created the bar.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (ProgressBar != null) ProgressBar.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            });
        }
    }
}
