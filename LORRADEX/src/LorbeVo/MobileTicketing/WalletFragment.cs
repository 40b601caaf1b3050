/*
 * Builds a wallet landing screen in one of two modes, chosen by a FragmentID that is kept both in
 * a field and in the Arguments bundle. OnCreate restores the id from the bundle, and OnCreateView
 * fills one shared layout with either ticket text or travel-card text from SharedUtility. The
 * click handlers open the login, SMS purchase or help screens; the login handler passes the id
 * along. OnStart logs the view and shows the expired-session warning when the flag is set.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using AndroidX.Fragment.App;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;

namespace LorbeVo.MobileTicketing
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    /// <summary>
    /// Wallet landing page. FragmentID.Tickets shows ticket text with the optional SMS purchase
    /// entry; any other id shows the travel-card text.
    /// </summary>
    public class WalletFragment : Fragment
    {
        private FragmentID fragmentID;
        /// <summary>
        /// Derived from fragmentID, so it is recomputed wherever fragmentID is assigned, both in
        /// the constructor and in OnCreate.
        /// </summary>
        private bool isTicketView = false;

        /// <summary>
        /// Android needs this parameterless constructor to re-create the fragment. The fields then
        /// hold their defaults until OnCreate reads the Arguments bundle.
        /// </summary>
        public WalletFragment()
        {
        }

        public WalletFragment(FragmentID fragmentID)
        {
            this.fragmentID = fragmentID;
            isTicketView = fragmentID == FragmentID.Tickets;
            // The id is stored as an int under "WALLET_FRAGMENT_ID", so it survives re-creation
            // through the parameterless constructor.
            var args = new Bundle();
            args.PutInt("WALLET_FRAGMENT_ID", (int)fragmentID);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without the key, the fields keep their current values. A fragment built with no
            // arguments keeps isTicketView false and so shows the travel-card text.
            if (Arguments != null && Arguments.ContainsKey("WALLET_FRAGMENT_ID"))
            {
                fragmentID = (FragmentID)Arguments.GetInt("WALLET_FRAGMENT_ID");
                isTicketView = fragmentID == FragmentID.Tickets;
            }
            // Without this flag, the fragment's options menu callbacks are not invoked.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Returns no view when there is no parent container.
            if (container == null)
            {
                return null;
            }

            // Inflated with a null root, so the container is used only for the null check above
            // and not as the parent.
            var view = inflater.Inflate(Resource.Layout.MarketFragment, null);

            var waletTitle = view.FindViewById<TextView>(Resource.Id.walletTitle);
            var tessereItem = view.FindViewById<TextView>(Resource.Id.tessereItem);
            var textViewLogin = view.FindViewById<TextView>(Resource.Id.textViewLogin);

            var smsTitle = view.FindViewById<TextView>(Resource.Id.smsTitle);
            var smsItem = view.FindViewById<TextView>(Resource.Id.smsItem);
            var buttonSMS = view.FindViewById<LinearLayout>(Resource.Id.buttonSMS);
            var smsActionButtonTextView = view.FindViewById<TextView>(Resource.Id.smsActionButtonTextView);

            if (isTicketView)
            {
                waletTitle.Text = LocalizedString.AcquistaTestoBiglietti;
                // In ticket mode the body and SMS texts come from the shared TicketingText
                // singleton, localized at display time.
                tessereItem.Text = SharedUtility.Instance().TicketingText.Ticket.ToStringLocalized();
                smsTitle.Text = LocalizedString.TitoloTestoLoginSMS;
                smsItem.Text = SharedUtility.Instance().TicketingText.SMS.ToStringLocalized();
                // The SMS click handler is attached only in ticket mode. In travel-card mode the
                // button is hidden and has no handler.
                buttonSMS.Click += HandleLayoutSMS_Click;
                smsActionButtonTextView.Text = LocalizedString.AcquistaTestoSMS;

                // All three SMS views follow TicketingSMSEnabled together.
                smsTitle.Visibility = SharedUtility.Instance().TicketingSMSEnabled ? ViewStates.Visible : ViewStates.Gone;
                smsItem.Visibility = SharedUtility.Instance().TicketingSMSEnabled ? ViewStates.Visible : ViewStates.Gone;
                buttonSMS.Visibility = SharedUtility.Instance().TicketingSMSEnabled ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                waletTitle.Text = LocalizedString.AcquistaTestoAbbonamenti;
                tessereItem.Text = SharedUtility.Instance().TicketingText.TravelCard.ToStringLocalized();
                smsTitle.Visibility = ViewStates.Gone;
                smsItem.Visibility = ViewStates.Gone;
                buttonSMS.Visibility = ViewStates.Gone;
            }

            textViewLogin.Text = LocalizedString.LoginButton;
            textViewLogin.Click += HandleLayoutLogin_Click;

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            FirebaseAnalyticsManager.TrackView(Activity, "wallet");

            // Warns once about an expired session; the flag is cleared only when the user presses
            // OK.
            if (AppPreferences.SessionExpired)
            {
                // OnStart runs each time the fragment becomes visible, so this alert reappears on
                // every start until its OK callback clears the flag.
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.ValidateUserStatusUnauthorizedAccessException, LocalizedString.OK, () =>
                {
                    AppPreferences.SessionExpired = false;
                });
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.action_menu, menu);
            menu.FindItem(Resource.Id.action_help).SetTitle(LocalizedString.Istruzioni);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_help)
            {
                // The help menu item opens WebViewActivity with the same title and URL extras that
                // the other WebViewActivity launchers use.
                var intent = new Intent(Activity, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.Istruzioni);
                // Only "it" gets the Italian help page; every other language gets the English one.
                intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().TicketingWalletHelpIT : SharedUtility.Instance().TicketingWalletHelpEN);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void HandleLayoutLogin_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(LoginActivity));
            // The login screen receives this fragment's id so it can return to the matching wallet
            // view.
            intent.PutExtra("CALLBACK_FRAGMENT_ID", (int)fragmentID);
            // The login screen is started for a result with request code 0, the same code the SMS
            // handler uses.
            StartActivityForResult(intent, 0);
        }

        private void HandleLayoutSMS_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(DetailsActivity));
            // The SMS purchase flow is hosted in DetailsActivity, which receives
            // FragmentID.walleSms as an int together with its title.
            intent.PutExtra("FRAGMENT_ID", (int)FragmentID.walleSms);
            intent.PutExtra("DETAILS_TITLE", LocalizedString.AcquistaTestoSMS);
            StartActivityForResult(intent, 0);
        }
    }
}
