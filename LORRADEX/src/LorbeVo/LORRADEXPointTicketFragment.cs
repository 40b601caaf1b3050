/*
 * Shows the detail of one queue booking as a list: a header with the ticket picture and printer
 * code, then four or five fixed rows that LORRADEXPointTicketAdapter fills from a Reservation. The
 * reservation arrives as JSON in the fragment arguments and is drawn once in OnViewCreated. It is
 * then fetched again from the web service on every OnResume, pull to refresh or menu refresh. Each
 * successful fetch replaces the reservation field and rebuilds the header and adapter on the main
 * thread, while a null fetch result or a confirmed cancellation closes the hosting DetailsActivity
 * through OnBackPressed. ShowActivityIndicator toggles the refresh spinner and the two menu items
 * together around each fetch.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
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
    /// Detail screen for one booking. It is rebuilt from the JSON argument and refreshed from the
    /// service on every resume.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LORRADEXPointTicketFragment : ListFragment
    {
        /// <summary>
        /// Set in OnCreateOptionsMenu and toggled with progressBarRefresh by ShowActivityIndicator;
        /// until the menu exists both are null.
        /// </summary>
        protected IMenuItem imageRefresh;
        protected IMenuItem progressBarRefresh;
        protected SwipeRefreshLayout swipeContainer;
        protected View headerView;
        /// <summary>
        /// Shows "update in progress" until the first UpdateTableView writes the draw time.
        /// </summary>
        protected TextView lastUpdateTextView;
        /// <summary>
        /// Tapping it asks to cancel the booking; UpdateTableView shows it only when the booking is
        /// cancellable.
        /// </summary>
        protected TextView prenotaTextView;

        /// <summary>
        /// The booking being shown; UpdateData overwrites it with each fetched copy, and every draw
        /// reads whatever it holds at that moment.
        /// </summary>
        protected Reservation reservation;
        /// <summary>
        /// Builds the fragment with the booking stored as JSON in its arguments, so OnCreate can
        /// rebuild it after the system recreates the fragment.
        /// </summary>
        public static LORRADEXPointTicketFragment NewInstance(Reservation reservation)
        {
            LORRADEXPointTicketFragment lorradexPointTicketFragment = new LORRADEXPointTicketFragment();

            Bundle bundle = new Bundle();
            // The reservation travels as JSON under the same key the home list uses in its intent
            // extra, so the two keys must stay equal.
            bundle.PutString("ATMPOINT_RESERVATION", JsonConvert.SerializeObject(reservation));
            lorradexPointTicketFragment.Arguments = bundle;

            return lorradexPointTicketFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // The argument is expected here, because OnCreateView and UpdateData read members of
            // reservation without a null check.
            if (Arguments != null && Arguments.ContainsKey("ATMPOINT_RESERVATION"))
            {
                // The JSON round trip gives this fragment its own Reservation object, separate
                // from the one passed to NewInstance.
                reservation = JsonConvert.DeserializeObject<Reservation>(Arguments.GetString("ATMPOINT_RESERVATION"));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent; the fragment manager attaches the returned view.
            View mView = inflater.Inflate(Resource.Layout.atmpoint_ticket, null);

            prenotaTextView = mView.FindViewById<TextView>(Resource.Id.textViewPrenota);
            prenotaTextView.Text = LocalizedString.AnnullaPrenotazione;
            // The handler is attached once per view creation, so a recreated view gets a fresh
            // TextView with a single handler.
            prenotaTextView.Click += LORRADEXPointTicketFragment_Click;
            // This is the reverse of the visibility set in UpdateTableView; UpdateTableView runs
            // right after, from OnViewCreated, and sets the final visibility.
            prenotaTextView.Visibility = (reservation.IsReservationCancellable) ? ViewStates.Gone : ViewStates.Visible;

            lastUpdateTextView = mView.FindViewById<TextView>(Resource.Id.LastUpdateLorradexPointTicket);
            // Placeholder text until UpdateTableView runs on the main thread.
            lastUpdateTextView.Text = LocalizedString.AggiornamentoInCorso;

            // Set up refresh control.
            swipeContainer = mView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeContainer);
            swipeContainer.SetColorSchemeResources(Resource.Color.colorAccentAndroid);
            swipeContainer.Refresh += SwipeContainer_Refresh;
            // SwipeContainer_Refresh unboxes Tag as an int, so Tag must hold a boxed int before
            // the first refresh; the tracking branch there runs only when the tag holds a value
            // other than 33.
            swipeContainer.Tag = 33;

            return mView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
         {
            // Runs after OnCreateView, so the fields read by UpdateTableView are already set.
            base.OnViewCreated(view, savedInstanceState);
 
            // Draws the ticket from the argument data at once, before the refresh in OnResume
            // brings newer values.
            UpdateTableView();
        }

        public override void OnResume()
        {
            base.OnResume();

            FirebaseAnalyticsManager.TrackView(this.Activity, "atmpoint_dettaglio_bigletto");

            // Calls the refresh handler directly, so the fetch runs each time the screen returns
            // to the foreground.
            SwipeContainer_Refresh(swipeContainer, new EventArgs());
        }

        public override void OnDestroyView()
        {
            // Clears the spinner so a fetch still running does not leave the menu in its loading
            // state.
            ShowActivityIndicator(false);
            base.OnDestroyView();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Shares the menu resource with the home list, so both screens expose refresh and info
            // items with the same ids.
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
                    // The menu refresh passes swipeContainer as sender, so it goes through the
                    // same tag check as a pull to refresh.
                    SwipeContainer_Refresh(swipeContainer, new EventArgs());
                    return true;
                case Resource.Id.action_info:
                    ShowInfoFragment();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Being async void, the handler returns to its caller at the first await; UpdateData
        /// catches its own exceptions, so none escape here.
        /// </summary>
        private async void SwipeContainer_Refresh(object sender, EventArgs e)
        {
            if ((int)(((SwipeRefreshLayout)sender).Tag) != 33)
            {
                FirebaseAnalyticsManager.TrackEvent(this.Activity, "refresh", "atmpoint_dettaglio_bigletto", "");
                ((SwipeRefreshLayout)sender).Tag = 0;
            }
            ShowActivityIndicator(true);
            // With no connection the old drawing stays and only an alert is shown.
            if (SharedUtility.IsConnectionAvailable())
                await UpdateData();
            else
                ViewUtility.DisplayAlertNoConnection(this.Activity);

            // Runs after the await, or straight after the alert, so the spinner is hidden
            // whichever branch ran.
            ShowActivityIndicator(false);
        }

        /// <summary>
        /// Uses the Id of the reservation currently held, which came first from the arguments and
        /// then from the last successful fetch.
        /// </summary>
        async Task UpdateData()
        {
            try
            {
                // The fetched ticket replaces the local one. A null result means the booking no
                // longer exists, so the screen is closed instead of drawn.
                reservation = await (new WsLORRADEXPointController()).GetTicketAsync(reservation.Id);
                if (reservation != null)
                {
                    UpdateTableView(); //set data
                }
                else
                {
                    ((DetailsActivity)this.Activity).OnBackPressed();
                }
            }
            catch (ArgumentException ae)
            {
                // An ArgumentException carries a message meant for the user; an empty message
                // falls back to the generic error text.
                Console.WriteLine(ae.Message);
                ViewUtility.DisplayAlert(this.Activity, LocalizedString.Attenzione, String.IsNullOrEmpty(ae.Message) ? LocalizedString.MsgErrorGeneric : ae.Message);
            }
            catch (Exception ex)
            {
                // Any other failure is only logged, leaving reservation and the screen as they
                // were.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds header, cancel text and rows from the current reservation; the work is posted
        /// to the main thread because callers may run after an await.
        /// </summary>
        private void UpdateTableView()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The timestamp is taken when the UI update runs, so it shows the time of
                    // drawing rather than the time of the fetch.
                    lastUpdateTextView.Text = DateTime.Now.FormattedLastUpdateString();
                    // Final visibility rule for the cancel text: shown only while the booking can
                    // still be cancelled.
                    prenotaTextView.Visibility = (reservation.IsReservationCancellable) ? ViewStates.Visible : ViewStates.Gone;
                    // A new adapter is built each time, holding the reservation as it is now, so
                    // the rows match the header drawn in the same pass.
                    LORRADEXPointTicketAdapter lorradexPointTicketAdapter = new LORRADEXPointTicketAdapter(this.Activity, reservation);
                    // The header is set before the adapter is attached; SetupHeaderView removes
                    // the previous header first, so refreshes do not stack headers.
                    SetupHeaderView(this.Activity, this.ListView);
                    ListView.Adapter = lorradexPointTicketAdapter;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the header with one built from the current reservation; headerView keeps the
        /// last header so the next call can remove it.
        /// </summary>
        void SetupHeaderView(Android.App.Activity activity, ListView listView)
        {
            LayoutInflater layoutInflater = (LayoutInflater)activity.GetSystemService(Android.Content.Context.LayoutInflaterService);

            listView.RemoveHeaderView(headerView);
            headerView = layoutInflater.Inflate(Resource.Layout.atmpoint_ticket_header_layout, null);
            headerView.SetBackgroundColor(Color.White);
            headerView.FindViewById<TextView>(Resource.Id.LabelText).Text = LocalizedString.LorradexPointPrenotazioneTitolo;
            // The ticket picture switches when the booking has been called.
            headerView.FindViewById<ImageView>(Resource.Id.ticketImageView).SetImageResource((reservation.Called) ? Resource.Drawable.atmpoint_ticket_called : Resource.Drawable.atmpoint_ticket);
            // Convert.ToString turns the printer code into the text shown on the ticket picture.
            headerView.FindViewById<TextView>(Resource.Id.textViewPrinterCode).Text = Convert.ToString(reservation.PrinterCode);
            listView.SetHeaderDividersEnabled(false);
            listView.AddHeaderView(headerView);
        }

        /// <summary>
        /// When the booking is no longer cancellable, the tap only redraws the screen, which hides
        /// the cancel text.
        /// </summary>
        void LORRADEXPointTicketFragment_Click(object sender, EventArgs e)
        {
            // Reads the reservation held now, which can be older than the service state until the
            // next fetch.
            if (reservation.IsReservationCancellable)
            {
                // Asks for confirmation with the booked slot in the message; the first callback
                // runs on Yes, the second on No.
                LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert(this.Activity, LocalizedString.Attenzione, String.Format(LocalizedString.LorradexPointPrenotazioneAnnulla, reservation.BookingDateSlotToString), LocalizedString.Si, LocalizedString.No, async () =>
                {
                    // Connectivity is checked again at confirmation time, since the dialog may
                    // stay open for a while.
                    if (SharedUtility.IsConnectionAvailable())
                    {
                        try
                        {
                            // A true result closes the screen, and the home list reloads in its
                            // OnResume. A false result shows a generic error. Exceptions are only
                            // logged.
                            bool res = await (new WsLORRADEXPointController()).DeleteTicketAsync(reservation.Id);
                            if (res == true)
                            {
                                ((DetailsActivity)this.Activity).OnBackPressed();
                            }
                            else
                            {
                                ViewUtility.DisplayAlert(this.Activity, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                    else
                    {
                        // Without a connection nothing is sent and the screen stays open.
                        ViewUtility.DisplayAlertNoConnection(this.Activity);
                    }
                }, () =>
                {
                    // The No button callback only clears the refresh indicators.
                    this.ShowActivityIndicator(false);
                });
            }
            else
            {
                UpdateTableView();
            }
        }

        /// <summary>
        /// Posts the change to the main thread so background callers can use it; any exception
        /// inside, such as the menu items not yet being set, is caught and logged.
        /// </summary>
        protected void ShowActivityIndicator(bool show)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (show)
                    {
                        // Showing sets the swipe spinner, hides the refresh icon and shows the
                        // progress item; hiding reverses all three.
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

        /// <summary>
        /// Opens the help page in a web view; the language setting "it" picks the Italian address,
        /// and any other value picks the English one.
        /// </summary>
        protected void ShowInfoFragment()
        {
            Android.Content.Intent intent = new Android.Content.Intent(this.Activity, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", LocalizedString.Info);
            intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().AccodamiHelpIT : SharedUtility.Instance().AccodamiHelpEN);

            this.StartActivity(intent);
        }
    }

    /// <summary>
    /// Draws a fixed set of labelled rows for one booking; every row reads from the same
    /// Reservation.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LORRADEXPointTicketAdapter : BaseAdapter<Reservation>
    {
        readonly Android.App.Activity m_context;
        /// <summary>
        /// Set once in the constructor; a fresh fetch needs a new adapter to show newer data.
        /// </summary>
        Reservation reservation;

        public LORRADEXPointTicketAdapter(Android.App.Activity context, Reservation reservation)
            : base()
        {
            this.m_context = context;
            this.reservation = reservation;
        }

        /// <summary>
        /// Row count: positions 0 to 3 always, position 4 only when BookingDateToday is true.
        /// </summary>
        public override int Count
        {
            get
            {
                // The fifth row, the last number called, is shown only when the booking date is
                // today.
                return (reservation.BookingDateToday) ? 5 : 4;
            }
        }

        /// <summary>
        /// Every position maps to the same single booking.
        /// </summary>
        public override Reservation this[int position]
        {
            get { return reservation; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Each call inflates a fresh row from the layout and does not reuse convertView; positions
        /// are mapped to rows by the switch below.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            switch (position)
            {
                // Where: the branch name in bold black over the branch description.
                case 0: //Dove
                    convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                    convertView.SetBackgroundColor(Color.White);
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = LocalizedString.LorradexPointPrenotazioneDove;
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).SetTypeface(null, TypefaceStyle.Bold);
                    convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = ViewStates.Gone;
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Visibility = ViewStates.Visible;
                    // Passes the branch description to TwoLinesInDetailTextLabel, which reads its
                    // Length.
                    TwoLinesInDetailTextLabel(convertView.FindViewById<TextView>(Resource.Id.textViewPrenota), reservation.Service.BranchName, reservation.Service.BranchDescription);
                    convertView.FindViewById<ImageView>(Resource.Id.imageViewIcon).SetImageResource(Resource.Drawable.atmpoint);
                    convertView.FindViewById<ImageView>(Resource.Id.chevronImageView).Visibility = ViewStates.Gone;
                    break;
                // When: the booked date and slot as one formatted string.
                case 1: //Quando
                    convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                    convertView.SetBackgroundColor(Color.White);
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = LocalizedString.LorradexPointPrenotazioneQuando;
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).SetTypeface(null, TypefaceStyle.Bold);
                    convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = ViewStates.Gone;
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Visibility = ViewStates.Visible;
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Text = reservation.BookingDateSlotToString;
                    convertView.FindViewById<ImageView>(Resource.Id.imageViewIcon).SetImageResource(Resource.Drawable.document);
                    convertView.FindViewById<ImageView>(Resource.Id.chevronImageView).Visibility = ViewStates.Gone;
                    break;
                // Service: the service name over the description held on the reservation itself,
                // not on its Service.
                case 2: //Servizio
                    convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                    convertView.SetBackgroundColor(Color.White);
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = LocalizedString.LorradexPointPrenotazioneServizio;
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).SetTypeface(null, TypefaceStyle.Bold);
                    convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = ViewStates.Gone;
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Visibility = ViewStates.Visible;
                    TwoLinesInDetailTextLabel(convertView.FindViewById<TextView>(Resource.Id.textViewPrenota), reservation.Service.Name, reservation.ServiceDescription);
                    convertView.FindViewById<ImageView>(Resource.Id.imageViewIcon).SetImageResource(Resource.Drawable.phone);
                    convertView.FindViewById<ImageView>(Resource.Id.chevronImageView).Visibility = ViewStates.Gone;
                    break;
                // Queue: the number of people ahead, taken from QueueLength.
                case 3: //Numero in coda
                    convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                    convertView.SetBackgroundColor(Color.White);
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = LocalizedString.LorradexPointPrenotazioneCoda;
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).SetTypeface(null, TypefaceStyle.Bold);
                    convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = ViewStates.Gone;
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Visibility = ViewStates.Visible;
                    // A queue length of -1 is shown as an empty value instead of the number.
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Text = reservation.QueueLength == -1 ? string.Empty : reservation.QueueLength.ToString();
                    convertView.FindViewById<ImageView>(Resource.Id.imageViewIcon).SetImageResource(Resource.Drawable.people);
                    convertView.FindViewById<ImageView>(Resource.Id.chevronImageView).Visibility = ViewStates.Gone;
                    break;
                // Last called: the last ticket code issued for the service; this row exists only
                // when Count is 5.
                case 4: //Ultimo chiamato
                    convertView = m_context.LayoutInflater.Inflate(Resource.Layout.rounded_white_layout, parent, false);
                    convertView.SetBackgroundColor(Color.White);
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).Text = LocalizedString.LorradexPointPrenotazioneUltimoNumChiamato;
                    convertView.FindViewById<TextView>(Resource.Id.textViewTitle).SetTypeface(null, TypefaceStyle.Bold);
                    convertView.FindViewById<TextView>(Resource.Id.textViewLongDescription).Visibility = ViewStates.Gone;
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Visibility = ViewStates.Visible;
                    // A null or empty code is shown as an empty string.
                    convertView.FindViewById<TextView>(Resource.Id.textViewPrenota).Text = string.IsNullOrEmpty(reservation.Service.LastTicketCode) ? string.Empty : reservation.Service.LastTicketCode;
                    convertView.FindViewById<ImageView>(Resource.Id.imageViewIcon).SetImageResource(Resource.Drawable.volume);
                    convertView.FindViewById<ImageView>(Resource.Id.chevronImageView).Visibility = ViewStates.Gone;
                    break;
                default:
                    // Positions beyond the rows counted in Count return no view.
                    return null;
            }
            return convertView;
        }

        /// <summary>
        /// The first line, name plus newline, is black and bold. The whole text is aligned to the
        /// opposite side, and the TextView is then centred.
        /// </summary>
        private TextView TwoLinesInDetailTextLabel(TextView textView, string branchName, string branchDescription)
        {
            // Joins name and description with one newline, so the name part ends one character
            // before the description starts.
            string allText = branchName + "\n" + branchDescription;
            var spannableString = new SpannableString(allText);
            // Length of the name plus the newline. Example: "Abc" and "De" give "Abc\nDe", length
            // 6, so 6 - 1 - 2 = 3, which spans "Abc". The description must not be null, because
            // its Length is read.
            int branchNameAndSeparatorLength = allText.Length - 1 - branchDescription.Length;
            // ExclusiveExclusive keeps the span from growing if text is later inserted at its
            // ends.
            spannableString.SetSpan(new ForegroundColorSpan(Color.Black), 0, branchNameAndSeparatorLength, SpanTypes.ExclusiveExclusive); //Black
            spannableString.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, branchNameAndSeparatorLength, SpanTypes.ExclusiveExclusive); //Bold
            // Opposite alignment covers the whole text, both lines.
            spannableString.SetSpan(new AlignmentSpanStandard(Android.Text.Layout.Alignment.AlignOpposite), 0, allText.Length, SpanTypes.ExclusiveExclusive);
            textView.SetText(spannableString, TextView.BufferType.Spannable);
            textView.TextAlignment = TextAlignment.Center;
            // Returns the same TextView it was given; the callers ignore it.
            return textView;
        }
    }
}
