/*
 * Shows one ticket's details in a fragment and lets the user validate it to get a scannable QR
 * code. The ticket arrives as JSON in the fragment arguments, is replaced by its stored copy when
 * the view loads, and is then shown either as unvalidated (placeholder QR), live (countdown plus
 * generated QR) or expired (buy-again button). A tap on the QR frame, or the start of the fragment
 * for an already validated live ticket, calls the ticketing web service; the returned validation
 * data is written onto the ticket, saved, and the view is rebuilt from it. A half-second timer
 * drives the countdown and rebuilds the view once the ticket expires. Screen brightness is raised
 * while the fragment is started and restored when it stops.
 */
using System;
using c = LORRADEX.CoreShared;
using Android.OS;
using Android.Views;
using Android.Widget;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Newtonsoft.Json;
using System.Timers;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using Xamarin.Essentials;
using Google.Android.Material.Dialog;
using LORRADEX.CoreShared;
using Action = System.Action;
using LORRADEX.CoreShared.Utils;
using Android.Graphics;
using System.Globalization;
using FFImageLoading;
using AndroidX.AppCompat.App;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using Android.Content;

namespace LorbeVo.MobileTicketing
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    public class TicketDettFragment : Fragment
    {
        /// <summary>
        /// Bundle key under which NewInstance stores the ticket JSON and OnCreate reads it back.
        /// </summary>
        public const string TICKET = "ticket";
        /// <summary>
        /// Ticket on screen; LoadViewInfo swaps in the stored copy and ConvalidaTicketAsync writes
        /// validation results onto it.
        /// </summary>
        private Ticket ticket;
        /// <summary>
        /// Countdown timer; LiveTicketCounter creates a new one on each live load, and it is
        /// stopped at expiry and in OnDetach.
        /// </summary>
        private Timer expirationTimer;
        /// <summary>
        /// True only once a generated QR bitmap is set on the image; false while the expired-QR
        /// image is shown. OnQrTapped ignores taps while it is true.
        /// </summary>
        private bool qrInView;

        private View view;
        private ImageView qrImageView;
        private ImageView qrGifImageView;
        private ProgressBar progressBar;
        private NestedScrollView rootView;
        /// <summary>
        /// Window brightness saved before forcing full brightness, restored when the fragment
        /// stops.
        /// </summary>
        private float brightness;

        /// <summary>
        /// Context captured on attach and cleared on detach; used for error tracking after awaited
        /// service calls.
        /// </summary>
        private Context mContext;


        /// <summary>
        /// Passing null yields a fragment with no arguments, so OnCreate leaves the ticket field
        /// unset.
        /// </summary>
        public static TicketDettFragment NewInstance(Ticket item)
        {
            var fragment = new TicketDettFragment();
            if (item != null)
            {
                var data = new Bundle();
                data.PutString(TICKET, JsonConvert.SerializeObject(item));
                fragment.Arguments = data;
            }
            return fragment;
        }

        

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed for OnCreateOptionsMenu to be called and the instructions item to appear.
            this.HasOptionsMenu = true;
            if (Arguments != null && Arguments.ContainsKey(TICKET))
            {
                // The ticket is a fresh object built from JSON, so later changes to it do not
                // reach the caller's instance.
                ticket = JsonConvert.DeserializeObject<Ticket>(Arguments.GetString(TICKET));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The inflated view is kept in a field because StyleView, LoadViewInfo and the timer
            // callback find child views through it.
            view = inflater.Inflate(Resource.Layout.fragment_ticket_layout, null);
            
            return view;
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // StyleView must run first: it sets qrImageView, qrGifImageView and rootView, which
            // LoadViewInfo and CheckTicket use.
            StyleView();
            LoadViewInfo();
            
        }

        public override void OnStart()
        {
            base.OnStart();
            // The offline alert does not stop the start sequence; ConvalidaTicketAsync checks
            // connectivity again and alerts on its own.
            if (!c.Utils.SharedUtility.IsConnectionAvailable()) ViewUtility.DisplayAlertNoConnection(RequireActivity());
            // Paired with ManageScreenBrightness(false) in OnStop.
            ManageScreenBrightness(true);
            c.FirebaseAnalyticsManager.TrackView(RequireContext(), "wallet_ticket");
            // Runs every time the fragment starts, so a validated live ticket gets fresh QR data
            // each time it comes back on screen.
            GetQR();
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            if (context is Android.App.Activity activity)
                mContext = activity;
            else
                mContext = context;
        }

        public override void OnStop()
        {
            base.OnStop();
            ManageScreenBrightness(false);
        }

        

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.ticketing_menu, menu);
            menu.FindItem(Resource.Id.action_info).SetTitle(c.LocalizedString.Istruzioni);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_info:
                    var language = AppPreferences.LanguageApp;
                    // Only the language code "it" selects the Italian help page; any other
                    // language gets the English one.
                    var url = language == "it" ? SharedUtility.Instance().TicketingTicketsHelpIT : SharedUtility.Instance().TicketingTicketsHelpEN;
                    // WebViewActivity reads the title and address from the TITLE_Data and URL_Data
                    // extras.
                    var intent = new Intent(Activity, typeof(WebViewActivity));                 
                    intent.PutExtra("TITLE_Data", c.LocalizedString.Istruzioni);
                    intent.PutExtra("URL_Data", url);
                    StartActivity(intent);
                    return true;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnDetach()
        {
            base.OnDetach();
            // Cached QR data for all tickets is cleared when the fragment leaves its activity,
            // and the counter stops ticking on the view that is gone.
            DataTicketController.ClearAllQRCodeData();
            expirationTimer?.Stop();
            mContext = null;
        }

        private void ManageScreenBrightness(bool toMax)
        {
            if (toMax)
            {
                // Keep-screen-on is set only for a ticket with no expiry or one not yet expired,
                // but brightness is raised either way; a ticket that expired an hour ago gets full
                // brightness and the screen may still sleep.
                if (ticket.ExpirationTimeStamp == null || DateTimeOffset.Parse(ticket.ExpirationTimeStamp, CultureInfo.InvariantCulture) >= DateTimeOffset.UtcNow)
                    Activity.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
                var attributes = Activity.Window.Attributes;
                // Saving before overwriting lets OnStop put back the user's level;
                // ScreenBrightness 1 means full brightness.
                brightness = attributes.ScreenBrightness;
                attributes.ScreenBrightness = 1;
                Activity.Window.Attributes = attributes;
            }
            else
            {
                // Clearing the flag has no effect if it was never set, so this runs without
                // checking the ticket.
                Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                var attributes = Activity.Window.Attributes;
                attributes.ScreenBrightness = brightness;
                Activity.Window.Attributes = attributes;
            }
        }

        private void StyleView()
        {
            // Cached for ShowProgressBar and for the scroll-to-top at the end of CheckTicket.
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            rootView = view.FindViewById<NestedScrollView>(Resource.Id.root_view);

            view.FindViewById<Button>(Resource.Id.buy_again).Text = LocalizedString.BuyAgain;
            view.FindViewById<Button>(Resource.Id.buy_again).Click += BuyAgainButton_TouchUpInside;
            // Hidden at first; only CheckTicket's expired branch makes it visible.
            view.FindViewById<Button>(Resource.Id.buy_again).Visibility = ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.qr_alive).Text = LocalizedString.TicketResidua;
            view.FindViewById<TextView>(Resource.Id.t_partitaIva).Text = LocalizedString.PartitaIva;

            // Taps on the QR frame start the validation flow in OnQrTapped.
            view.FindViewById<FrameLayout>(Resource.Id.qr_frame).Click += OnQrTapped;
            qrImageView = view.FindViewById<ImageView>(Resource.Id.qr_image);
            qrGifImageView = view.FindViewById<ImageView>(Resource.Id.qr_gif);
            // The animated overlay stays hidden until a timer tick finds time remaining.
            qrGifImageView.Visibility = ViewStates.Gone;
            ImageService.Instance.LoadCompiledResource("qr_anim").Into(qrGifImageView);
        }

        private void LoadViewInfo()
        {
            // When a stored copy with this mobile id exists it wins, since it holds validation
            // data saved by ConvalidaTicketAsync.
            var dbTicket = DataTicketController.GetTicketByMobileID(ticket);
            ticket = dbTicket ?? ticket;

            view.FindViewById<TextView>(Resource.Id.t_title).Text = ticket.Description;
            // EventTotalJourney of 0 uses the plain duration text; any other value uses the carnet
            // text with the journey count. Newlines are turned into spaces so the label reads as
            // one line.
            view.FindViewById<TextView>(Resource.Id.ticket_concessione_orario_label).Text = (ticket.EventTotalJourney == 0
                ? String.Format(LocalizedString.TicketDurata, ticket.DurationDescription) : String.Format(LocalizedString.TicketDurataCarnet, ticket.EventTotalJourney, ticket.DurationDescription)).Replace("\n", " ");
            // "F" gives two decimals in the current culture, so a price of 1.5 shows as "1.50", or
            // "1,50" under an Italian culture.
            view.FindViewById<TextView>(Resource.Id.tariff).Text = String.Format(LocalizedString.TicketCosto, ((double)ticket.Price).ToString("F"));
            view.FindViewById<TextView>(Resource.Id.cost).Text = ticket.TestoStampa ?? String.Empty;
            view.FindViewById<TextView>(Resource.Id.pnr).Text = ticket.MobileTicketId;
            view.FindViewById<TextView>(Resource.Id.instructions).Text = ticket.Instruction;

            view.FindViewById<Button>(Resource.Id.buy_again).Visibility = ViewStates.Gone;

            // A ticket counts as unvalidated when its validation timestamp equals
            // TicketingWalletSince or it has no expiry; it gets the static placeholder QR and no
            // timing rows.
            if (ticket.ValidationTimeStamp == SharedUtility.Instance().TicketingWalletSince || ticket.ExpirationTimeStamp == null)
            {
                qrImageView.SetImageResource(AppPreferences.LanguageApp == "it" ? Resource.Drawable.qr_code_it : Resource.Drawable.qr_code_en);

                view.FindViewById<TextView>(Resource.Id.ticket_expiry).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.qr_alive).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.count_time).Visibility = ViewStates.Gone;
            }
            else
            {
                // Timestamps are stored as strings and parsed with the invariant culture; display
                // below uses the current culture's short date.
                var valTimeSpamp = DateTimeOffset.Parse(ticket.ValidationTimeStamp, CultureInfo.InvariantCulture);
                var expTimeStamp = DateTimeOffset.Parse(ticket.ExpirationTimeStamp, CultureInfo.InvariantCulture);

                // Argument order in the format: validation time, validation date, expiry time,
                // expiry date.
                view.FindViewById<TextView>(Resource.Id.ticket_expiry).Text = string.Format(
                    LocalizedString.TicketDettValidita,
                    valTimeSpamp.ToString("HH:mm"),
                    valTimeSpamp.ToString("d"),
                    expTimeStamp.ToString("HH:mm"),
                    expTimeStamp.ToString("d"));

                view.FindViewById<TextView>(Resource.Id.ticket_expiry).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.qr_alive).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.count_time).Visibility = ViewStates.Visible;
                // Large size for the running countdown; the expired branch of CheckTicket shrinks
                // it to 23 for its message.
                view.FindViewById<TextView>(Resource.Id.count_time).TextSize = 33;

                CheckTicket(expTimeStamp);
            }
        }

        private void CheckTicket(DateTimeOffset ValExpirationTimeStamp)
        {
            // DateTimeOffset compares absolute instants, so the parsed offset does not matter
            // against UtcNow.
            if (ValExpirationTimeStamp > DateTimeOffset.UtcNow)
            {
                LiveTicketCounter();
                // Tickets with no validations left that need a new QR show the expired-QR image
                // instead of generating one; qrInView false lets a tap revalidate.
                if (ticket.MaxValidationsAllowed == 0 && ticket.NeedsNewQR)
                {
                    qrImageView.SetImageResource(AppPreferences.LanguageApp == "it" ? Resource.Drawable.qr_code_scaduto_it : Resource.Drawable.qr_code_scaduto_en);
                    qrInView = false;
                }
                else 
                {
                    DownloadQRCode();
                }
            }
            else
            {
                // Carnet tickets hide the validity line once expired; others keep it.
                view.FindViewById<TextView>(Resource.Id.ticket_expiry).Visibility = ticket.TariffType == "CARNET" ? ViewStates.Gone : ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.count_time).Text = LocalizedString.TicketValiditaTerminata;
                view.FindViewById<TextView>(Resource.Id.count_time).TextSize = 23;

                view.FindViewById<TextView>(Resource.Id.pnr).Text = string.Format(LocalizedString.TicketPNR, ticket.MobileTicketId);

                view.FindViewById<Button>(Resource.Id.buy_again).Visibility = ViewStates.Visible;

                view.FindViewById<TextView>(Resource.Id.qr_alive).Visibility = ViewStates.Gone;
                view.FindViewById<FrameLayout>(Resource.Id.qr_frame).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.cost).Visibility = ViewStates.Gone;
                qrImageView.Visibility = ViewStates.Gone;
            }
            // The content above may have changed height, so the view returns to the top.
            rootView.ScrollTo(0, 0);
        }

        private void LiveTicketCounter()
        {
            // Stops the running timer so that after repeated LoadViewInfo calls only the new timer
            // updates the counter.
            if (expirationTimer != null && expirationTimer.Enabled) expirationTimer.Stop();
            // System.Timers raises Elapsed off the UI thread, hence the dispatch below; a 500 ms
            // interval sees each second change at least once.
            expirationTimer = new Timer(500);
            expirationTimer.Elapsed += (object s, ElapsedEventArgs e) =>
            {
                if (ticket.ExpirationTimeStamp == null) return;
                // The expiry string is parsed again on every tick, so expiry changes made by
                // ConvalidaTicketAsync are picked up.
                var difference = DateTimeOffset.Parse(ticket.ExpirationTimeStamp, CultureInfo.InvariantCulture) - DateTimeOffset.Now;
                MainThread.BeginInvokeOnMainThread(() =>
                {

                    if (difference.Ticks > 0)
                    {
                        qrGifImageView.Visibility = ViewStates.Visible;
                        // With days, 1 day 2 h 5 min 9 s shows "1:2:05:09"; without, 2 h 5 min 9 s
                        // shows "2:05:09". Hours are not padded.
                        view.FindViewById<TextView>(Resource.Id.count_time).Text = difference.Days > 0 ? string.Format("{0}:{1}:{2:d2}:{3:d2}", difference.Days, difference.Hours, difference.Minutes, difference.Seconds) : string.Format("{0}:{1:d2}:{2:d2}", difference.Hours, difference.Minutes, difference.Seconds);
                        // Replaces a QR shown earlier with the expired-QR image once the ticket
                        // needs a new code.
                        if (ticket.MaxValidationsAllowed == 0 && ticket.NeedsNewQR && qrInView)
                        {
                            qrImageView.SetImageResource(AppPreferences.LanguageApp == "it" ? Resource.Drawable.qr_code_scaduto_it : Resource.Drawable.qr_code_scaduto_en);
                            qrInView = false;
                        }    
                    }
                    else
                    {
                        qrGifImageView.Visibility = ViewStates.Gone;
                        // At zero, rebuilding sends CheckTicket down the expired branch, which
                        // shows the buy-again button.
                        LoadViewInfo();
                        expirationTimer.Stop();
                        expirationTimer.Enabled = false;
                    }
                });
            };
            expirationTimer.Enabled = true;
        }
        

        private void DownloadQRCode()
        {      
            // The size is read on the main thread and passed to GenerateQR to size the bitmap.
            float width = 0;
            float height = 0;
            MainThread.BeginInvokeOnMainThread(() => {
                width = qrImageView.Width;
                height = qrImageView.Height;
            });
            // The continuation runs off the UI thread; only the dispatched block touches the image
            // view. If GenerateQR faults, the continuation does not run and qrInView stays false.
            ticket.GenerateQR(width,height).ContinueWith((Task<Bitmap> bitmap) =>
            {
                MainThread.BeginInvokeOnMainThread(() => {
                    qrImageView.SetImageBitmap(bitmap.Result);
                    qrInView = true;
                });
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        private async void GetQR()
        {
            // Only a validated ticket with an expiry still in the future is revalidated here;
            // unvalidated tickets wait for a tap.
            if (ticket.ValidationTimeStamp != SharedUtility.Instance().TicketingWalletSince &&
                ticket.ExpirationTimeStamp != null && DateTimeOffset.Parse(ticket.ExpirationTimeStamp,
                CultureInfo.InvariantCulture) > DateTimeOffset.UtcNow)
            {
                // No re-validation notice on this silent refresh.
                await ConvalidaTicketAsync(false);
            }
        }
        

        private async void BuyAgainButton_TouchUpInside(object sender, EventArgs e)
        {
            if (c.Utils.SharedUtility.IsConnectionAvailable())
            {
                //Disable button
                ((Button)sender).Enabled = false;
                ShowProgressBar();
                var url = string.Empty;
                var title = string.Empty;

                try
                {
                    // An ArgumentException shows its message to the user; other failures are only
                    // logged. Either way the address stays empty and no page opens.
                    url = await new c.WsTicketingController().GetShoppingCartUrlAsync();
                    title = c.LocalizedString.AcquistaBiglietto;

                    if (url.Length > 0)
                    {
                        // The fare id is appended so the cart opens on the same fare as this
                        // ticket.
                        url = url.AddQueryParameter("TariffId", ticket.TariffId.ToString());
                    }
                }
                catch (ArgumentException ex)
                {
                    ViewUtility.DisplayAlert(Activity, c.LocalizedString.Attenzione,
                    string.IsNullOrEmpty(ex.Message) ? c.LocalizedString.MsgErrorGeneric : ex.Message);
                }
                catch (Exception ex)
                {
                    c.FirebaseAnalyticsManager.TrackError(Activity, "WalletHomeFragment - GetShoppingCartKey" + ex.Message);
                }

                if (url.Length > 0)
                {
                    url = url.AddQueryParameter("customtab", "Android");
                    var intent = new Intent(Activity, typeof(WebViewActivity));
                    intent.PutExtra("TITLE_Data", title);
                    intent.PutExtra("URL_Data", url);
                    // Flags the web view that it was opened for an in-app purchase from the
                    // wallet.
                    intent.PutExtra("INAPP_WALLET_BUY_TICKET", true);
                    StartActivity(intent);
                }

                // Both catches swallow their exceptions, so the spinner is hidden and the button
                // re-enabled after success or failure.
                ShowProgressBar(false);
                ((Button)sender).Enabled = true;
            }
        }

        private async void OnQrTapped(object sender, EventArgs e)
        {
            // While a generated QR is shown, taps do nothing; the frame is disabled during
            // validation to block repeated taps.
            if (qrInView) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                view.FindViewById<FrameLayout>(Resource.Id.qr_frame).Enabled = false;
            });
            await ConvalidaTicket();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                view.FindViewById<FrameLayout>(Resource.Id.qr_frame).Enabled = true;
            });
        }

        /// <summary>
        /// Shows a non-cancellable dialog with an image read from src, falling back to the bundled
        /// placeholder QR when the file decodes to null or src is empty; the positive button runs
        /// action.
        /// </summary>
        private void ShowActionSheet(string title, string message, string okButton, string src, Action action)
        {
            var view = LayoutInflater.From(Activity).Inflate(Resource.Layout.qr_usage_alert_view, null, false);
            var imageBitmap = BitmapFactory.DecodeFile(src);
            if (imageBitmap == null || String.IsNullOrEmpty(src))
                imageBitmap = BitmapFactory.DecodeResource(RequireContext().Resources, AppPreferences.LanguageApp == "it" ? Resource.Drawable.qr_code_it : Resource.Drawable.qr_code_en);
            view.FindViewById<ImageView>(Resource.Id.qrCodeImage).SetImageBitmap(imageBitmap);

            var dialog = new MaterialAlertDialogBuilder(Activity);
            dialog.SetCancelable(false);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetView(view);
            dialog.SetPositiveButton(okButton, (s, e) =>
            {
                action.Invoke();
            });
            dialog.Create().Show();
        }

        /// <summary>
        /// An unvalidated ticket first asks for confirmation; for the first three confirmations
        /// (TutorialQR 0, 1, 2) a usage sheet follows and its button starts validation. A validated
        /// ticket is revalidated at once, with a notice.
        /// </summary>
        private async Task ConvalidaTicket()
        {
            if (ticket.ValidationTimeStamp == SharedUtility.Instance().TicketingWalletSince || ticket.ExpirationTimeStamp == null)
            {
                if (AppPreferences.TutorialQR < 3)
                {
                    try
                    {
                        // Counted when the prompt is shown, whatever the answer; starting from 2
                        // it becomes 3, and later taps get the plain confirmation only.
                        AppPreferences.TutorialQR = AppPreferences.TutorialQR + 1;
                        ViewUtility.DisplayAlert(Activity, c.LocalizedString.Convalida,
                                        c.LocalizedString.ConvalitaTicket, c.LocalizedString.Si, c.LocalizedString.No, () =>
                        {
                            ShowActionSheet(c.Utils.SharedUtility.Instance().TicketingText.QRUsageTitle.ToStringLocalized(),
                                        c.Utils.SharedUtility.Instance().TicketingText.QRUsageMessage.ToStringLocalized(), c.LocalizedString.Capito,
                                        c.Utils.SharedUtility.Instance().TicketingText.QRUsageImagePath, async () =>
                            {
                                await ConvalidaTicketAsync(false);
                            });
                        }, null);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    ViewUtility.DisplayAlert(Activity, c.LocalizedString.Convalida,
                                c.LocalizedString.ConvalitaTicket, c.LocalizedString.Si, c.LocalizedString.No, async () =>
                    {
                        await ConvalidaTicketAsync(false);
                    }, null);
                }
            }
            else
            {
                await ConvalidaTicketAsync(true);
            }
        }

        /// <summary>
        /// Calls the ticketing service with the ticket's ids and tariff type; a null result changes
        /// nothing. UnauthorizedAccessException is only logged, a ValidationException shows its
        /// message, and any other error shows a generic message. The spinner is hidden in finally
        /// on every path.
        /// </summary>
        internal async Task ConvalidaTicketAsync(bool showAlert)
        {
            if (c.Utils.SharedUtility.IsConnectionAvailable())
            {
                ShowProgressBar();
                try
                {
                    ValidateTicket validTicket = null;
                    validTicket = await new c.WsTicketingController().GetValidateTicketAsync(ticket.MobileTicketId, ticket.ValidationGuid, AppPreferences.AppValidationGuid, ticket.TariffType);

                    if (validTicket != null)
                    {
                        // "o" is the round-trip format, so the value parses back with its offset.
                        ticket.LastValidationTimeStamp = DateTimeOffset.Now.ToString("o");
                        ticket.QrCodeData = validTicket.QrCodeData;
                        // An expiry already on the ticket is kept; only a missing one is filled
                        // from the service.
                        if (ticket.ExpirationTimeStamp == null)
                            ticket.ExpirationTimeStamp = validTicket.ExpirationTimeStamp;
                        ticket.ValidationTimeStamp = validTicket.ValidationTimeStamp;
                        ticket.ValidationGuid = validTicket.ValidationGuid;
                        ticket.EventTotalJourney = validTicket.EventTotalJourney;
                        // Saved before the refresh because LoadViewInfo reloads the stored copy;
                        // the QR and view are refreshed only when the save reports at least one
                        // row.
                        if (DataTicketController.InsertOrUpdateTicket(ticket) > 0)
                        {
                            DownloadQRCode();
                            // Dispatched to the main thread because the awaited call may resume
                            // elsewhere; the rebuild also restarts the countdown.
                            MainThread.BeginInvokeOnMainThread(LoadViewInfo);

                            if (showAlert)
                            {
                                ViewUtility.DisplayAlert(RequireActivity(), c.LocalizedString.Attenzione, c.LocalizedString.RiconvalidaTicket);
                            }
                        }
                    }
                }
                catch (System.UnauthorizedAccessException ex)
                {
                    c.FirebaseAnalyticsManager.TrackError(mContext, "TicketDetailsFragment - " + ex.Message);
                }
                catch (ValidationException ex)
                {
                    c.FirebaseAnalyticsManager.TrackError(mContext, "TicketDetailsFragment - ConvalidaTicket" + ex.Message);
                    ViewUtility.DisplayAlert(RequireActivity(), c.LocalizedString.Attenzione, ex.Message);
                }
                catch (Exception ex)
                {
                    c.FirebaseAnalyticsManager.TrackError(mContext, "TicketDetailsFragment - ConvalidaTicket" + ex.Message);
                    ViewUtility.DisplayAlert(RequireActivity(), c.LocalizedString.Attenzione, c.LocalizedString.ImpossibileConvTicket);
                }
                finally
                {
                    ShowProgressBar(false);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(RequireActivity());
            }

        }

        private void TravelCardPhoto_Click(object sender, EventArgs e)
        {
            
        }
        
        /// <summary>
        /// Can be called from any thread because the change is dispatched to the main thread; the
        /// null check covers calls made before StyleView.
        /// </summary>
        private void ShowProgressBar(bool show = true)
        {
            MainThread.BeginInvokeOnMainThread(() => {
                if (progressBar != null) progressBar.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            });
        }
    }
}
