/*
 * Loads a status record with its branches and the user's reservations from a web controller and
 * shows them together in one swipe-to-refresh list. A reload starts on every resume, on a swipe or
 * from the refresh menu item. SwipeContainer_Refresh toggles the busy indicator, checks
 * connectivity and awaits UpdateData. UpdateData sorts both lists and passes them to
 * UpdateTableView, which on the main thread builds a new adapter, re-adds the header and rebinds
 * the click handler. The adapter orders rows as description, reservations, then branches, and the
 * click handler maps positions back with the same order shifted by one for the header row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace LorbeVo
{
    /// <summary>
    /// Preserve with AllMembers stops the Xamarin linker from stripping members that are only
    /// reached by reflection or from Java. The fragment owns the refresh UI and the current
    /// adapter, and replaces the adapter on every data update.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LORRADEXPointHomeFragment : ListFragment
    {
        /// <summary>
        /// Assigned only in OnCreateOptionsMenu; ShowActivityIndicator shows this item or
        /// progressBarRefresh, never both.
        /// </summary>
        protected IMenuItem imageRefresh;
        protected IMenuItem progressBarRefresh;
        protected SwipeRefreshLayout swipeContainer;
        /// <summary>
        /// Kept so SetupHeaderView can remove the previous header before adding a new one.
        /// </summary>
        protected View headerView;

        /// <summary>
        /// ListView_ItemClick reads its lists, so clicks resolve against the rows currently drawn.
        /// </summary>
        protected LORRADEXPointHomeAdapter lorradexPointAdapter;

        /// <summary>
        /// Static, so it is shared by every instance; UpdateData resets it to 0 and then sets it to
        /// the fetched booking count.
        /// </summary>
        public static int NumberOfReservation = 0;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag OnCreateOptionsMenu is not called, and the refresh menu items stay
            // unassigned.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View mView = inflater.Inflate(Resource.Layout.atmpoint_home_layout, null);

            // Set up refresh control.
            swipeContainer = mView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeContainer);
            swipeContainer.SetColorSchemeResources(Resource.Color.colorAccentAndroid);
            swipeContainer.Refresh += SwipeContainer_Refresh;
            // SwipeContainer_Refresh reads this tag to decide whether to log a refresh analytics
            // event.
            swipeContainer.Tag = 33;

            return mView;
        }

        public override void OnResume()
        {
            base.OnResume();

            FirebaseAnalyticsManager.TrackView(this.Activity, "atmpoint_home");

            // The container is passed as sender because the handler casts the sender to read its
            // Tag.
            SwipeContainer_Refresh(swipeContainer, new EventArgs());
        }

        public override void OnDestroyView()
        {
            // Stops the spinner and restores the menu icons before the view is torn down.
            ShowActivityIndicator(false);
            base.OnDestroyView();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.options_menu, menu);

            imageRefresh = menu.FindItem(Resource.Id.action_refresh);
            progressBarRefresh = menu.FindItem(Resource.Id.action_progress_refresh);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_refresh:
                    SwipeContainer_Refresh(swipeContainer, new EventArgs());
                    return true;
                case Resource.Id.action_info:
                    ShowInfoFragment();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Async void because it doesn't return a task to its callers. UpdateData catches its own
        /// exceptions, so control always reaches the final ShowActivityIndicator(false). When
        /// offline, only the no-connection alert is shown and the list keeps its old data.
        /// </summary>
        private async void SwipeContainer_Refresh(object sender, EventArgs e)
        {
            if ((int)(((SwipeRefreshLayout)sender).Tag) != 33)
            {
                FirebaseAnalyticsManager.TrackEvent(this.Activity, "refresh", "atmpoint_home", "");
                ((SwipeRefreshLayout)sender).Tag = 0;
            }
            ShowActivityIndicator(true);
            if (SharedUtility.IsConnectionAvailable())
                await UpdateData();
            else
                ViewUtility.DisplayAlertNoConnection(this.Activity);

            ShowActivityIndicator(false);
        }

        async System.Threading.Tasks.Task UpdateData()
        {
            LORRADEXPointStatus lorradexPointStatus = null;
            List<Reservation> userBookings = null;

            try
            {
                // Reset before fetching, so a failed fetch leaves the count at 0 and not at a
                // stale value.
                NumberOfReservation = 0;
                lorradexPointStatus = await (new WsLORRADEXPointController()).GetLORRADEXPointAsync();
                // The list is reordered only when branches exist, sorted ascending by SequenceId,
                // which is the order GetView draws them in.
                if (lorradexPointStatus.Branches != null && lorradexPointStatus.Branches.Count > 0)
                {
                    lorradexPointStatus.Branches = lorradexPointStatus.Branches.OrderBy(x => x.SequenceId).ToList();
                }
                // The nested try keeps a bookings failure from discarding the status already
                // fetched; the list then shows no reservations.
                try
                {
                    userBookings = await (new WsLORRADEXPointController()).GetTicketsAsync();
                    if (userBookings != null && userBookings.Count > 0)
                    {
                        NumberOfReservation = userBookings.Count;
                        // Oldest booking first; the detail screen picks reservations by this
                        // sorted index.
                        userBookings = userBookings.OrderBy(x => x.BookingDate).ToList();
                    }
                }
                catch (ArgumentException ae)
                {
                    Console.WriteLine(ae.Message);
                    // The exception message is used as the alert text, or a generic message when
                    // the message is empty.
                    ViewUtility.DisplayAlert(this.Activity, LocalizedString.Attenzione, String.IsNullOrEmpty(ae.Message) ? LocalizedString.MsgErrorGeneric : ae.Message);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            catch (ArgumentException ae)
            {
                Console.WriteLine(ae.Message);
                ViewUtility.DisplayAlert(this.Activity, LocalizedString.Attenzione, String.IsNullOrEmpty(ae.Message) ? LocalizedString.MsgErrorGeneric : ae.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // Reached after any failure too, with whatever was fetched; either argument may be
            // null.
            UpdateTableView(userBookings, lorradexPointStatus); //set data
        }

        void UpdateTableView(List<Reservation> userBookings, LORRADEXPointStatus lorraDexPointStatus)
        {
            // Adapter and header changes must run on the UI thread, and UpdateData may resume
            // elsewhere after its awaits.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    lorradexPointAdapter = new LORRADEXPointHomeAdapter(this.Activity, userBookings, lorraDexPointStatus);
                    ListView.Adapter = lorradexPointAdapter;

                    SetupHeaderView(this.Activity, this.ListView);

                    // Unsubscribing first keeps each refresh from adding another handler, which
                    // would open the detail screen more than once per tap.
                    ListView.ItemClick -= ListView_ItemClick;
                    ListView.ItemClick += ListView_ItemClick;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        void SetupHeaderView(Android.App.Activity activity, ListView listView)
        {
            LayoutInflater layoutInflater = (LayoutInflater)activity.GetSystemService(Android.Content.Context.LayoutInflaterService);

            // Without this removal every refresh would stack another header above the list.
            listView.RemoveHeaderView(headerView);
            headerView = layoutInflater.Inflate(Resource.Layout.afm_list_header_layout, null);
            headerView.SetBackgroundColor(Color.White);
            headerView.FindViewById<TextView>(Resource.Id.LabelText).Text = LocalizedString.LorradexPoint;
            listView.SetHeaderDividersEnabled(false);
            listView.AddHeaderView(headerView);
        }

        void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The count comes from lorradexPointAdapter, so it matches the rows currently shown.
            int numberOfReservation = (lorradexPointAdapter.reservations != null) ? lorradexPointAdapter.reservations.Count : 0;
            // The header takes position 0 and the description position 1, so reservations span
            // positions 2 to n+1. Example: with 2 reservations, positions 2 and 3 open
            // reservations[0] and reservations[1], and position 4 falls to the branch case.
            if (e.Position > 1 && numberOfReservation > 0 && (e.Position - 1) <= numberOfReservation)
            {
                //Reservation Detail
                Android.Content.Intent intent = new Android.Content.Intent(this.Activity, typeof(DetailsActivity));
                intent.PutExtra("FRAGMENT_ID", (int)AppUtility.FragmentIds.LorradexPointTicket);
                intent.PutExtra("ATMPOINT_RESERVATION", JsonConvert.SerializeObject(lorradexPointAdapter.reservations[e.Position - 2]));
                intent.PutExtra("DETAILS_TITLE", LocalizedString.LorradexPointTicket);

                this.Activity.StartActivityForResult(intent, 0);
            }
            else if ((e.Position > 1) && numberOfReservation >= 0)
            {
                //Atmpoint branch
                Android.Content.Intent intent = new Android.Content.Intent(this.Activity, typeof(DetailsActivity));
                intent.PutExtra("FRAGMENT_ID", (int)AppUtility.FragmentIds.LorradexPointDetails);
                // Branch index is position minus reservations minus 2. With 2 reservations,
                // position 4 gives Branches[0].
                intent.PutExtra("LORRADEX_POINT", JsonConvert.SerializeObject(lorradexPointAdapter.lorraDexPointStatus.Branches[e.Position - numberOfReservation - 2]));
                intent.PutExtra("DETAILS_TITLE", lorradexPointAdapter.lorraDexPointStatus.Branches[e.Position - numberOfReservation - 2].Name);

                this.Activity.StartActivityForResult(intent, 0);
            }
        }

        protected void ShowActivityIndicator(bool show)
        {
            // Runs on the UI thread. Any exception, such as from menu items not yet assigned by
            // OnCreateOptionsMenu, is logged and not thrown.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (show)
                    {
                        swipeContainer.Refreshing = true;
                        imageRefresh.SetVisible(false);
                        progressBarRefresh.SetVisible(true);
                    }
                    else
                    {
                        swipeContainer.Refreshing = false;
                        imageRefresh.SetVisible(true);
                        progressBarRefresh.SetVisible(false);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        protected void ShowInfoFragment()
        {
            Android.Content.Intent intent = new Android.Content.Intent(this.Activity, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", LocalizedString.Info);
            // Chooses the Italian help URL when the app language is "it", and the English one
            // otherwise.
            intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().AccodamiHelpIT : SharedUtility.Instance().AccodamiHelpEN);

            this.StartActivity(intent);
        }
    }

    /// <summary>
    /// Presents the fetched status and reservations as one flat list, with the layout chosen by
    /// position in GetView.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LORRADEXPointHomeAdapter : BaseAdapter<Object>
    {
        readonly Android.App.Activity m_context;

        public List<Reservation> reservations;
        public LORRADEXPointStatus lorraDexPointStatus;

        public LORRADEXPointHomeAdapter(Android.App.Activity context, List<Reservation> userBookings, LORRADEXPointStatus lorraDexPointStatus)
            : base()
        {
            this.m_context = context;
            this.reservations = userBookings;
            this.lorraDexPointStatus = lorraDexPointStatus;
        }

        /// <summary>
        /// Rows are the description (always 1 when the status is set), then the branches, then
        /// the reservations. Example: a description, 3 branches and 2 bookings give 6 rows.
        /// </summary>
        public override int Count
        {
            get
            {
                // When the status is null only the bookings are counted. Example: a status with 3
                // branches and 2 bookings gives 1 + 3 + 2 = 6 rows.
                int counter = 0;
                if (lorraDexPointStatus != null)
                {
                    // GetView always draws position 0 as the description row, so it is always counted.
                    counter += 1;

                    if (lorraDexPointStatus.Branches != null && lorraDexPointStatus.Branches.Count > 0)
                    {
                        counter += lorraDexPointStatus.Branches.Count;
                    }
                }

                if (reservations != null)
                {
                    counter += reservations.Count;
                }

                return counter;
            }
        }

        public override Object this[int position]
        {
            // Items are never looked up through this indexer; callers read reservations and
            // lorraDexPointStatus directly.
            get { return null; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Zero when the list is null or empty, so the row ranges below start right after the
            // description.
            int numberOfReservation = (reservations != null && reservations.Count > 0) ? reservations.Count : 0;
            if (position == 0) //Description
            {
                // A new view is inflated on every call; convertView is overwritten and never
                // reused.
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                convertView.SetBackgroundColor(Color.White);
                convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = lorraDexPointStatus.ViewDescription;
                convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = ViewStates.Gone;
                convertView.FindViewById<ImageView>(Resource.Id.imageViewIcon).Visibility = ViewStates.Gone;
                convertView.FindViewById<ImageView>(Resource.Id.chevronImageView).Visibility = ViewStates.Gone;
            }
            else if (numberOfReservation > 0 && position <= numberOfReservation)
            {
                // Reservation rows start at position 1, so the list index is position - 1.
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_subtitle_layout, parent, false);
                convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = String.Format("{0}: {1}", LocalizedString.LorradexPointTicket, reservations[position - 1].Service.BranchName);
                convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Text = reservations[position - 1].BookingDateToString;
            }
            else //Branches
            {
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                // Branches follow the reservations. Example: with 2 reservations, position 3 gives
                // Branches[3 - 2 - 1] = Branches[0].
                convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = lorraDexPointStatus.Branches[position - numberOfReservation - 1].Name;
                convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Text = lorraDexPointStatus.Branches[position - numberOfReservation - 1].LongDescription;
                // The second line is hidden when a branch has no long description, so the row
                // shows only its name.
                convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = (String.IsNullOrEmpty(lorraDexPointStatus.Branches[position - numberOfReservation - 1].LongDescription)) ? ViewStates.Gone : ViewStates.Visible;
            }
            return convertView;
        }
    }
}
