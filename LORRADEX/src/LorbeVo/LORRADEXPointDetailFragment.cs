/*
 * Shows the details of one branch in a list with a header, reloading it from the web service on
 * every resume, on pull-to-refresh and from the refresh menu item. The branch arrives as JSON in
 * the fragment arguments, is replaced by the fetched detail, sorted, and handed to a new
 * LORRADEXPointDetailAdapter on the main thread. Tapping a bookable service row either opens a
 * dialog to pick a subservice or starts DetailsActivity directly, passing the branch, service and
 * choice as JSON extras. The spinner and the refresh/progress menu items are toggled together
 * around each load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using Google.Android.Material.Dialog;
using Newtonsoft.Json;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using Xamarin.Essentials;

namespace LorbeVo
{
    public class LORRADEXPointDetailFragment : ListFragment
    {
        protected IMenuItem imageRefresh;
        protected IMenuItem progressBarRefresh;

        protected SwipeRefreshLayout swipeContainer;
        protected View headerView;
        protected TextView lastUpdateTextView;
        protected LORRADEXPointDetailAdapter lorradexPointAdapter;

        protected Branch branch;

        /// <summary>
        /// The branch is stored as JSON under the ATMPOINT key. OnCreate reads it back, so branch
        /// stays null if that argument is missing.
        /// </summary>
        public static LORRADEXPointDetailFragment NewInstance(Branch lorradexPointDetail)
        {
            var f = new LORRADEXPointDetailFragment();
            var args = new Bundle();
            args.PutString("ATMPOINT", JsonConvert.SerializeObject(lorradexPointDetail));
            f.Arguments = args;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Needed for OnCreateOptionsMenu to run, which assigns the refresh menu items that
            // ShowActivityIndicator toggles.
            HasOptionsMenu = true;
            if (Arguments != null && Arguments.ContainsKey("ATMPOINT"))
            {
                this.branch = JsonConvert.DeserializeObject<Branch>(Arguments.GetString("ATMPOINT"));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fim_atmpoint_details_list, null);

            lastUpdateTextView = view.FindViewById<TextView>(Resource.Id.lastUpdateTextView);
            lastUpdateTextView.Text = LocalizedString.AggiornamentoInCorso;
            swipeContainer = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeContainer);
            swipeContainer.SetColorSchemeResources(new int[] { Resource.Color.primaryPre });

            //MANAGE PULL TO REFRESH
            swipeContainer.Refresh += SwipeContainer_Refresh;
            swipeContainer.Tag = 33; // 33 flag -> viene richiamato automaticamente in ONRESUME() per aggiornamento dati in UI

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Each resume logs a screen view and then reloads the data through the same path as a
            // manual refresh.
            FirebaseAnalyticsManager.TrackView(this.Activity, "atmpoint_dettaglio");

            SwipeContainer_Refresh(swipeContainer, new System.EventArgs());
        }

        public override void OnDestroyView()
        {
            // Clears the spinner and restores the refresh icon before the view goes away, in case
            // a load is still running.
            ShowActivityIndicator(false);
            base.OnDestroyView();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.refresh, menu);

            imageRefresh = menu.FindItem(Resource.Id.refresh);
            progressBarRefresh = menu.FindItem(Resource.Id.progress_bar_refresh);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.refresh:
                    SwipeContainer_Refresh(swipeContainer, new System.EventArgs());
                    return true;
                case Resource.Id.info:
                    ShowInfoFragment();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The refresh is tracked as a user action only when the container's Tag is not 33. Every
        /// caller passes swipeContainer as sender, so the Tag set in OnCreateView decides this.
        /// Because the method is async void, no exception reaches the caller; UpdateData catches
        /// its own.
        /// </summary>
        private async void SwipeContainer_Refresh(object sender, System.EventArgs e)
        {
            //TRACKING AZIONE SOLO SE CHIAMATO DA AZIONE UTENTE
            if ((int)((SwipeRefreshLayout)sender).Tag != 33)
            {
                FirebaseAnalyticsManager.TrackEvent(this.Activity, "refresh", "atmpoint_dettaglio", "");
                ((SwipeRefreshLayout)sender).Tag = 0;
            }

            // The indicator is switched off again after the awaited load finishes or after the
            // no-connection alert is shown.
            ShowActivityIndicator(true);

            //CHECK CONNECTION
            if (SharedUtility.IsConnectionAvailable())
            {
                await UpdateData();
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(base.Activity);
            }

            ShowActivityIndicator(false);
        }

        private async Task UpdateData()
        {
            try
            {
                // Needs the current branch Id; the result replaces branch only when not null, and the
                // adapter is then built from branch.
                var detail = await new WsLORRADEXPointController().GetLORRADEXPointDetailAsync(branch.Id);
                if (detail != null)
                    branch = detail;

                // Services are sorted by SequenceId so adapter positions follow that order. The
                // click handler relies on the same order when it maps list positions back to
                // services.
                if (branch != null && branch.Services != null && branch.Services.Count > 0)
                {
                    branch.Services = branch.Services.OrderBy(x => x.SequenceId).ToList();
                }

                UpdateTableView(branch);
            }
            catch (ArgumentException ex)
            {
                System.Console.WriteLine(ex.Message);
                // An ArgumentException's message is shown to the user, falling back to the generic
                // error text when the message is empty. Any other exception is only written to the
                // console.
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) ? LocalizedString.MsgErrorGeneric : ex.Message);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void UpdateTableView(Branch branch)
        {
            // Posts the UI work to the main thread; exceptions inside are logged rather than
            // thrown.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // A new adapter is built on every refresh rather than updating the previous
                    // one.
                    lorradexPointAdapter = new LORRADEXPointDetailAdapter(base.Activity, branch);
                    ListView.Adapter = lorradexPointAdapter;

                    //SET HEADER VIEW
                    SetupHeaderView(Activity, ListView);

                    //ACTION
                    ListView.ItemClick -= ListView_ItemClick;
                    // Removing the handler first keeps exactly one subscription, however many
                    // times the table is refreshed.
                    ListView.ItemClick += ListView_ItemClick;

                    //ULTIMO AGGIORNAMENTO
                    lastUpdateTextView.Text = DateExtension.FormattedLastUpdateString(DateTime.Now);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            });

        }

        private void SetupHeaderView(Android.App.Activity activity, ListView listView)
        {
            var inflater = (LayoutInflater)activity.GetSystemService(Android.App.Activity.LayoutInflaterService);
            // The previous header is removed before the new one is added, so repeated refreshes
            // keep a single header. The texts come from the branch field.
            listView.RemoveHeaderView(headerView);
            headerView = inflater.Inflate(Resource.Layout.fim_atmpoint_details_list_header_row_item, null);
            headerView.SetBackgroundColor(Color.White);

            headerView.FindViewById<TextView>(Resource.Id.titleTextView).Text = branch.Name;
            headerView.FindViewById<TextView>(Resource.Id.subtitleTextView).Text = branch.Description;

            listView.SetHeaderDividersEnabled(false);
            listView.AddHeaderView(headerView);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Position 0 is the header view and position 1 is the adapter's description row, so
            // services start at 2. For example, position 3 maps to Services[1].
            if (e.Position > 1)
            {
                // The reservation cap is checked before anything else, even for services that are
                // not bookable.
                if (LORRADEXPointHomeFragment.NumberOfReservation >= SharedUtility.Instance().UserMaxTickets)
                {
                    ViewUtility.DisplayAlert(base.Activity, LocalizedString.Attenzione, LocalizedString.LorradexPointPrenotazioneMax);
                    return;
                }

                // The service index is kept in ListView.Tag so the dialog callback below can read
                // it after this handler has returned.
                ListView.Tag = e.Position - 2;
                if (!lorradexPointAdapter.tableItems.Services.ElementAtOrDefault(e.Position - 2).Bookable)
                    return;

                var services = lorradexPointAdapter.tableItems.Services.ElementAtOrDefault(e.Position - 2).Services;
                // With subservices, the user picks one from a list of their Descr values before
                // booking. Without them, DetailsActivity is started with the service alone.
                if (services.Count > 0)
                {
                    List<string> branchItemServices = new List<string>();
                    foreach (Subservice Subservice in services)
                    {
                        branchItemServices.Add(Subservice.Descr);
                    }

                    var alert = new MaterialAlertDialogBuilder(base.Activity);

                    alert.SetNegativeButton(LocalizedString.Annulla, Dismiss);
                    alert.SetItems(branchItemServices.ToArray(), (sender1, e1) =>
                    {
                        // The choice is checked against the subservice count of the service whose
                        // index is in the Tag; an out-of-range index only dismisses.
                        if (e1.Which < lorradexPointAdapter.tableItems.Services.ElementAt((int)ListView.Tag).Services.Count)
                        {
                            var intent = new Intent(base.Activity, typeof(DetailsActivity));
                            intent.PutExtra("FRAGMENT_ID", (int)FragmentId.LORRADEXPointDetailFragment);
                            intent.PutExtra("LORRADEX_POINT", JsonConvert.SerializeObject(branch));
                            intent.PutExtra("LORRADEX_POINT_SERVICE", JsonConvert.SerializeObject(lorradexPointAdapter.tableItems.Services.ElementAt((int)ListView.Tag)));
                            // The selected subservice is added as a further JSON extra. The result
                            // is delivered to the host activity under the
                            // LorradexPointDetailBooking request code.
                            intent.PutExtra("LORRADEX_POINT_SUBSERVICE", JsonConvert.SerializeObject(lorradexPointAdapter.tableItems.Services.ElementAt((int)ListView.Tag).Services.ElementAt(e1.Which)));
                            intent.PutExtra("DETAILS_TITLE", LocalizedString.LorradexPointTicket);

                            Dismiss(sender1, e1);
                            ((Android.App.Activity)base.Activity).StartActivityForResult(intent, (int)MainRequestCode.LorradexPointDetailBooking);
                        }
                        else
                        {
                            Dismiss(sender1, e1);
                        }
                    });
                    alert.Show();
                }
                else
                {
                    var intent = new Intent(base.Activity, typeof(DetailsActivity));
                    intent.PutExtra("FRAGMENT_ID", (int)FragmentId.LORRADEXPointDetailFragment);
                    intent.PutExtra("LORRADEX_POINT", JsonConvert.SerializeObject(branch));
                    intent.PutExtra("LORRADEX_POINT_SERVICE", JsonConvert.SerializeObject(lorradexPointAdapter.tableItems.Services.ElementAt((int)ListView.Tag)));
                    intent.PutExtra("DETAILS_TITLE", LocalizedString.LorradexPointTicket);
                    ((Android.App.Activity)base.Activity).StartActivityForResult(intent, (int)MainRequestCode.LorradexPointDetailBooking);
                }
            }
        }

        /// <summary>
        /// No-op click handler, used for the cancel button and called before starting the booking.
        /// </summary>
        void Dismiss(object senderConfirm, Android.Content.DialogClickEventArgs eConfirm)
        {

        }

        protected void ShowActivityIndicator(bool show)
        {
            // The spinner and progress item are shown while the refresh icon is hidden, and the
            // reverse. If the menu items are not yet assigned, the resulting exception is logged.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    swipeContainer.Refreshing = show;
                    imageRefresh.SetVisible(!show);
                    progressBarRefresh.SetVisible(show);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            });
        }

        protected void ShowInfoFragment()
        {
            var intent = new Intent(base.Activity, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", LocalizedString.Info);
            // The Italian help page is used only when the app language is exactly "it"; any other
            // value gets the English page.
            intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().AccodamiHelpIT : SharedUtility.Instance().AccodamiHelpEN);
            this.StartActivity(intent);
        }
    }
}
