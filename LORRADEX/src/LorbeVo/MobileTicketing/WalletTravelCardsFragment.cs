/*
 * Shows the logged-in user's travel cards as a pull-to-refresh list inside a wallet screen, with
 * links to add a card, open a reserved-area web page and open help. OnStart calls HandleRefresh,
 * which runs UpdateData, then LoadTableBiglietti, then GetTravelCardsWallet on a background task;
 * the single resulting CustomTicket is cached in customTickets and drawn by UpdateTableViewData.
 * GetTravelCardsWallet and LoadTableBiglietti share the wSTicketingError flag and the cancellation
 * token, and OnStop cancels through CancelTasks. Taps on list items and adapter events open
 * DetailsActivity or a WebViewActivity purchase page.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace LorbeVo.MobileTicketing
{
       public class WalletTravelCardsFragment : ListFragment
       {
              /// <summary>
              /// Set when the card service fails, either inside GetTravelCardsWallet or by an
              /// exception reaching LoadTableBiglietti; read and cleared in LoadTableBiglietti's
              /// finally block, so it spans exactly one load.
              /// </summary>
              bool wSTicketingError;
              TextView textNoTickets;
              LinearLayout layoutAggiungiTessera, layoutAggiungiTesseraVirtuale, layoutSito;
              AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeContainer;
              ProgressBar ProgressBar;
              /// <summary>
              /// Last loaded list, replaced as a whole after each load; OnResume redraws from it,
              /// and GetTravelCardsWallet returns its first item when a call is cancelled.
              /// </summary>
              List<CustomTicket> customTickets;
              /// <summary>
              /// Copied from the source when a load starts, so it still reports cancellation after
              /// CancelTasks has set the source to null.
              /// </summary>
              CancellationToken cancellationToken;
              CancellationTokenSource cancellationTokenSource;

              public static String JourneyID;
              public static String TariffID;

              public override void OnCreate(Bundle savedInstanceState)
              {
                     base.OnCreate(savedInstanceState);
                     // Needed for OnCreateOptionsMenu to be called and the help item to appear.
                     HasOptionsMenu = true;
                     // Created here so OnResume and the Count check in GetTravelCardsWallet find
                     // an empty list rather than null before the first load.
                     customTickets = new List<CustomTicket>();
              }

              public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
              {
                     base.OnCreateView(inflater, container, savedInstanceState);
                     View view = inflater.Inflate(Resource.Layout.fragment_wallet_travel_cards, null);

                     ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
                     layoutAggiungiTessera = view.FindViewById(Resource.Id.layoutAggiungiTessera) as LinearLayout;
                     layoutAggiungiTesseraVirtuale = view.FindViewById(Resource.Id.layoutAggiungiTesseraVirtuale) as LinearLayout;
                     layoutSito = view.FindViewById(Resource.Id.layoutSito) as LinearLayout;

                     TextView textAggiungiTesseraVirtuale = view.FindViewById(Resource.Id.textAggiungiTesseraVirtuale) as TextView;
                     TextView textAggiungiTessera = view.FindViewById(Resource.Id.textAggiungiTessera) as TextView;
                     TextView textSitoLink = view.FindViewById(Resource.Id.textSitoLink) as TextView;

                     textAggiungiTesseraVirtuale.Text = LocalizedString.AbbonamentiVirtualiAggiungiTessera;
                     textAggiungiTessera.Text = LocalizedString.AbbonamentiAggiungiTessera;
                     textSitoLink.Text = LocalizedString.AreaRiservataSito;

                     layoutAggiungiTessera.Click += LayoutAggiungiTessera_Click;
                     layoutSito.Click += LayoutSito_Click;

                     textNoTickets = view.FindViewById<TextView>(Resource.Id.textNoTickets);
                     textNoTickets.Text = LocalizedString.NoTravelCards;

                     // Hidden until UpdateTableViewData decides between the list and this message.
                     textNoTickets.Visibility = ViewStates.Gone;

                     return view;
              }

              public override void OnViewCreated(View view, Bundle savedInstanceState)
              {
                     base.OnViewCreated(view, savedInstanceState);

                     swipeContainer = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.refresher);
                     swipeContainer.SetColorSchemeResources(Resource.Color.colorPrimary);
                     swipeContainer.Refresh += HandleRefresh;
                     // HandleRefresh sends the "refresh" analytics event only when the tag is not
                     // 33, and then sets it to 0.
                     swipeContainer.Tag = 33; //to track refresh from swipe or from update event

                     ListView.ItemClick += Listview_ItemClick;
              }

              public override void OnStart()
              {
                     base.OnStart();

                     // Only the swipe spinner shows during the load; the progress bar is kept for
                     // the renew flow.
                     ShowProgressBar(false);
                     // The container is passed as sender because HandleRefresh casts its sender to
                     // SwipeRefreshLayout and turns its spinner on and off.
                     HandleRefresh(swipeContainer, new System.EventArgs());
                     FirebaseAnalyticsManager.TrackView(Activity, "wallet_home_travel_cards");
              }

              public override void OnResume()
              {
                     base.OnResume();
                     // Redraws the cached cards without a network call, so a return from another
                     // activity shows data at once; OnStart has already started a fresh load.
                     if (customTickets != null && customTickets.Count > 0)
                     {
                            UpdateTableViewData(customTickets);
                     }
              }

              public override void OnStop()
              {
                     base.OnStop();
                     // Cancels a running load so its finally block skips the error alert once the
                     // fragment is no longer visible.
                     CancelTasks();
                     swipeContainer.Refreshing = false;
              }

              public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
              {
                     inflater.Inflate(Resource.Menu.hamburger_menu_underpage, menu);
                     // The shared underpage menu's URL item is retitled as the instructions entry.
                     menu.FindItem(Resource.Id.action_url).SetTitle(LocalizedString.Istruzioni);
                     base.OnCreateOptionsMenu(menu, inflater);
              }

              public override bool OnOptionsItemSelected(IMenuItem item)
              {
                     if (item.ItemId == Resource.Id.action_url)
                     {
                            Intent web = new Intent(Activity, typeof(WebViewActivity));
                            web.PutExtra("TITLE_Data", LocalizedString.Istruzioni);
                            // Only the language code "it" gets the Italian help page; every other
                            // language gets the English one.
                            web.PutExtra("URL_Data", (AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().TicketingTravelCardsHelpIT : SharedUtility.Instance().TicketingTravelCardsHelpEN));
                            StartActivity(web);
                            return true;
                     }
                     else
                     {
                            return base.OnOptionsItemSelected(item);
                     }
              }

              /// <summary>
              /// Cancels the current load, if any, and drops the source; exceptions are only logged
              /// so OnStop always continues.
              /// </summary>
              void CancelTasks()
              {
                     try
                     {
                            if (cancellationTokenSource != null)
                            {
                                   cancellationTokenSource.Cancel();
                            }
                            cancellationTokenSource = null;
                     }
                     catch (Exception e)
                     {
                            Console.WriteLine(e.Message);
                     }
              }

              /// <summary>
              /// Async void event handler shared by the swipe gesture and OnStart. It shows the
              /// spinner, loads only when a connection exists (otherwise an alert is shown and the
              /// list keeps its old content), and hides the spinner after the await. A logged-out
              /// user gets no load at all because UpdateData returns at once.
              /// </summary>
              async void HandleRefresh(object sender, System.EventArgs e)
              {
                     (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = true;
                     if ((int)((AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)sender).Tag != 33)
                     {
                            FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "wallet_home_travel_cards", "");
                            ((AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)sender).Tag = 0;
                     }
                     if (SharedUtility.IsConnectionAvailable())
                     {
                            await UpdateData();
                     }
                     else
                     {
                            ViewUtility.DisplayAlertNoConnection(Activity);
                     }
                     (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = false;
              }

              private void LayoutAggiungiTessera_Click(object sender, EventArgs e)
              {
                     Intent details = new Intent(Activity, typeof(AddTravelCardActivity));
                     // Opens the add-card screen with request code 0.
                     StartActivityForResult(details, 0);
              }

              private void LayoutSito_Click(object sender, EventArgs e)
              {
                     // With no connection the tap does nothing and shows no alert.
                     if (SharedUtility.IsConnectionAvailable())
                     {
                            Intent web = new Intent(Activity, typeof(WebViewActivity));
                            web.PutExtra("TITLE_Data", LocalizedString.AreaRiservataSitoTitle);
                            web.PutExtra("URL_Data", (AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().AreaRiservataInfoIT : SharedUtility.Instance().AreaRiservataInfoEN));
                            StartActivity(web);
                     }
              }

              private async Task UpdateData()
              {
                     if (AppPreferences.IsUserLogged)
                     {
                            await LoadTableBiglietti();
                     }
              }

              /// <summary>
              /// Each call creates a new token source, so CancelTasks only reaches the most recent
              /// load.
              /// </summary>
              private async Task LoadTableBiglietti()
              {
                     cancellationTokenSource = new CancellationTokenSource();
                     cancellationToken = cancellationTokenSource.Token;

                     List<CustomTicket> newCustomTickets = new List<CustomTicket>();
                     try
                     {
                            // The fetch runs on the thread pool; the token passed to Task.Run only
                            // stops the delegate from starting and is not handed to the service
                            // call.
                            Task taskCards = Task.Run(async () =>
                            {
                                   var titoloCards = await GetTravelCardsWallet();
                                   // Adds at most one CustomTicket, so the cached list has zero or
                                   // one item.
                                   newCustomTickets.Add(titoloCards);
                            }, cancellationToken);

                            await Task.WhenAll(taskCards);

                     }
                     catch (Exception e)
                     {
                            wSTicketingError = true;
                            Console.Write(e.Message);
                     }
                     finally
                     {
                            // Runs on success and failure alike, so a failed load replaces the
                            // cache with an empty list and UpdateTableViewData shows the
                            // NoTicketsToUse message.
                            customTickets = newCustomTickets;
                            UpdateTableViewData(customTickets);
                            // Example: the service throws a generic exception,
                            // GetTravelCardsWallet sets the flag and returns an empty placeholder,
                            // the list shows NoTravelCards and this alert appears; after OnStop
                            // the alert is suppressed.
                            if (!cancellationToken.IsCancellationRequested && wSTicketingError)
                            {
                                   ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.MsgTravelCardsWSError);
                            }
                            wSTicketingError = false;
                     }
              }

              /// <summary>
              /// Runs inside the Task.Run in LoadTableBiglietti, so it is off the UI thread. Every
              /// path returns a CustomTicket: either with cards, the cached first item after a
              /// cancellation, or an empty placeholder.
              /// </summary>
              private async Task<CustomTicket> GetTravelCardsWallet()
              {
                     // Checked again because the connection or login can change between
                     // HandleRefresh and this call.
                     if (!(SharedUtility.IsConnectionAvailable() && AppPreferences.IsUserLogged))
                     {
                            return new CustomTicket(LocalizedString.Abbonamenti, TypeTicket.Tessere, LocalizedString.NoTravelCards);
                     }

                     // Pre-set so that if GetCards throws, the check below still has a non-null
                     // object to test.
                     CardsList cardsList = new CardsList();

                     try
                     {
                            cardsList = await new WsTravelCardController().GetCards(false);
                     }
                     catch (UnauthorizedAccessException ex)
                     {
                            // An authorization failure logs the user out and falls through to
                            // return the empty placeholder.
                            AppPreferences.Logout(true, null);
                            FirebaseAnalyticsManager.TrackError(Activity, "WalletTravelCardsFragment - " + ex.Message);
                     }
                     catch (TaskCanceledException tce)
                     {
                            Console.Write(tce.Message);
                            // Keeps the cards already on screen when the call is cancelled; with
                            // an empty cache it falls through to the placeholder.
                            if (customTickets.Count > 0)
                            {
                                   return customTickets.ElementAt(0);
                            }
                     }
                     catch (Exception ex)
                     {
                            wSTicketingError = true;
                            FirebaseAnalyticsManager.TrackError(Context, "WalletTravelCardsFragment - " + ex.Message);
                     }

                     // Cards are shown only when the list, its Cards and at least one card are
                     // present; any other case gives the placeholder with the NoTravelCards
                     // message.
                     if (cardsList != null && cardsList.Cards != null && cardsList.Cards.Count() > 0)
                     {
                            return new CustomTicket()
                            {
                                   Title = LocalizedString.Abbonamenti,
                                   Type = TypeTicket.Tessere,
                                   NoDataMessage = LocalizedString.NoTravelCards,
                                   Card = cardsList.Cards,
                            };

                     }
                     else
                     {
                            return new CustomTicket(LocalizedString.Abbonamenti, TypeTicket.Tessere, LocalizedString.NoTravelCards);
                     }
              }

              void UpdateTableViewData(List<CustomTicket> customTickets)
              {
                     // Loads can finish after the fragment is detached, when Activity and the
                     // views are unusable, so drawing is skipped.
                     if (!IsAdded)
                     {
                            return;
                     }

                     // A new adapter is built on each call and its renew and QR events are wired
                     // to this fragment.
                     TravelCardsItemsAdapter travelCardsItemsAdapter = new TravelCardsItemsAdapter(Activity, customTickets);
                     travelCardsItemsAdapter.RenewSelectionChanged += TicketsItemsAdapter_RenewSelectionChanged;
                     travelCardsItemsAdapter.QRSelectionChanged += TicketsItemsAdapter_QRSelectionChanged;

                     // An empty or null list means the load itself failed, so the generic message
                     // is used; otherwise the ticket's own empty-state text is prepared.
                     if (customTickets == null || customTickets.Count == 0)
                     {
                            textNoTickets.Text = LocalizedString.NoTicketsToUse;
                     }
                     else
                     {
                            textNoTickets.Text = customTickets.FirstOrDefault().NoDataMessage;
                     }

                     // Visibility follows the adapter's Count; when it is zero the previous
                     // adapter is kept but hidden behind the message.
                     if (travelCardsItemsAdapter != null && travelCardsItemsAdapter.Count > 0)
                     {
                            ListAdapter = travelCardsItemsAdapter;
                            ListView.Visibility = ViewStates.Visible;
                            textNoTickets.Visibility = ViewStates.Gone;
                     }
                     else
                     {
                            ListView.Visibility = ViewStates.Gone;
                            textNoTickets.Visibility = ViewStates.Visible;
                     }
              }

              void Listview_ItemClick(object sender, ListView.ItemClickEventArgs args)
              {
                     // List items come wrapped in JavaObjectHandler; only those holding an
                     // ExtendedCard open details.
                     var customTicket = ListAdapter.GetItem(args.Position) as JavaObjectHandler;
                     if (customTicket != null && customTicket.Instance is ExtendedCard)
                     {
                            // The card is handed over through a static field on the detail
                            // fragment, since the intent only carries the fragment id and title.
                            TravelCardDetailFragment.extendedCard = customTicket.Instance as ExtendedCard;
                            Intent details = new Intent(Activity, typeof(DetailsActivity));
                            details.PutExtra("FRAGMENT_ID", (int)FragmentId.TravelCardsMyCards);
                            details.PutExtra("DETAILS_TITLE", LocalizedString.AbbonamentiTessera);
                            Activity.StartActivity(details);
                     }
              }


              /// <summary>
              /// Async void adapter handler that gets a purchase URL for renewing the selected card
              /// and opens it in a web view; without a connection it does nothing.
              /// </summary>
              private async void TicketsItemsAdapter_RenewSelectionChanged(object sender, EventArgs e)
              {
                     if (SharedUtility.IsConnectionAvailable())
                     {
                            try
                            {
                                   ShowProgressBar(true);

                                   // The cast through object compiles for any argument type; a
                                   // non-RenewEventArgs value throws InvalidCastException, which
                                   // the general catch below logs.
                                   RenewEventArgs selectedTicket = (RenewEventArgs)(object)e;

                                   var url = await new WsTravelCardController().GetUrlPurchase(selectedTicket.Card as ExtendedCard);
                                   // if a tariff is selected, add tariffId in url
                                   if (selectedTicket.ContractSelected != null &&
                                       selectedTicket.ContractSelected.TariffID != 0)
                                   {
                                          // A TariffID of 0 means no tariff; for example, TariffID
                                          // 12 adds TariffId=12 to the purchase URL.
                                          url = url.AddQueryParameter("TariffId", selectedTicket.ContractSelected.TariffID.ToString());
                                   }

                                   Intent acquisto = new Intent(Activity, typeof(WebViewActivity));
                                   acquisto.PutExtra("TITLE_Data", LocalizedString.AbbonamentiAcquista);
                                   acquisto.PutExtra("URL_Data", url);
                                   // Marks the web view as an in-app wallet purchase.
                                   acquisto.PutExtra("INAPP_WALLET_BUY_TICKET", true);
                                   StartActivity(acquisto);
                            }
                            catch (ArgumentException ex)
                            {
                                   // Argument errors from the controller are shown to the user
                                   // with their message, or with a generic message when it is
                                   // empty.
                                   ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) ? LocalizedString.MsgErrorGeneric : ex.Message);
                            }
                            catch (Exception ex)
                            {
                                   // Other failures are only logged, with no alert.
                                   Console.WriteLine(ex.Message);
                            }
                            finally
                            {
                                   // Hides the bar on every path, including after errors.
                                   ShowProgressBar(false);
                            }
                     }
              }

              void TicketsItemsAdapter_QRSelectionChanged(object sender, EventArgs e)
              {
                     // RequireActivity throws if the fragment is not attached, rather than passing
                     // null to the Intent.
                     Intent details = new Intent(RequireActivity(), typeof(DetailsActivity));
                     details.PutExtra("FRAGMENT_ID", (int)FragmentId.VirtualCardsMyQR);
                     details.PutExtra("DETAILS_TITLE", LocalizedString.AbbonamentiVirtualiQR);
                     RequireActivity().StartActivity(details);
              }

              /// <summary>
              /// Posts to the main thread so the load and renew code can call it from any thread;
              /// the null check covers calls made before OnCreateView has set the bar.
              /// </summary>
              protected void ShowProgressBar(bool show = true)
              {
                     MainThread.BeginInvokeOnMainThread(() =>
                     {
                            if (ProgressBar != null)
                                   ProgressBar.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
                     });
              }
       }
}
