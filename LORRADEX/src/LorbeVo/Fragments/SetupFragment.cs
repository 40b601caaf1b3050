/*
 * Builds the settings screen: push notification tags in a list, account actions that depend on
 * login state, a tracking consent switch, a language choice and version details. OnCreateView and
 * OnViewCreated create the list and keep the root view. OnStart then fills in the texts and wires
 * the taps through SetupView, where each tappable view carries an int Tag that SetupFragment_Click
 * maps to one action. Logout, reset and a language change all end in CloseView, which finishes the
 * host activity with a Canceled result and Home as the section to show, and logs the user out
 * first when asked.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.MobileTicketing;
using Xamarin.Essentials;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using System;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using static AndroidX.AppCompat.Widget.Toolbar;
using static Android.Views.View;
using static Android.Widget.AdapterView;

namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    public class SetupFragment : Fragment
    {
        /// <summary>
        /// The class name in upper case, "SETUPFRAGMENT".
        /// </summary>
        public static readonly string TAG = typeof(SetupFragment).Name.ToUpper();

        #region --- Properties ---

        protected ListView listviewPush;
        /// <summary>
        /// Root view saved in OnViewCreated. SetupView looks up every control from it, so it must
        /// not run before that.
        /// </summary>
        protected View view;
        protected ProgressBar progressBar;
        /// <summary>
        /// Login state captured when the view is created; OnStart compares it with the current
        /// state to detect a login made from this screen.
        /// </summary>
        private bool IsUserLogged;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // This local shadows the view field, which is set only later, in OnViewCreated.
            View view = inflater.Inflate(Resource.Layout.fragment_setup, null);

            listviewPush = view.FindViewById<ListView>(Resource.Id.listviewPush);
            // Header and footer are added before OnViewCreated sets the adapter. The list is
            // passed as parent only for layout params; the rows are not attached to it.
            listviewPush.AddHeaderView(inflater.Inflate(Resource.Layout.item_setup_header, listviewPush, false));
            listviewPush.AddFooterView(inflater.Inflate(Resource.Layout.item_setup_footer, listviewPush, false));
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressbar);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            this.view = view;
            // One row for each tag in PushNotificationsManager.NotificationTags.
            listviewPush.Adapter = new SetupAdapter(Activity, PushNotificationsManager.NotificationTags);
            IsUserLogged = AppPreferences.IsUserLogged;

        }

        /// <summary>
        /// Refreshes texts and visibility from AppPreferences on each start, so changes made in
        /// activities opened from here appear when the user returns.
        /// </summary>
        void SetupView()
        {
            // SetupView runs on every OnStart: the taps' handlers of an earlier start go first.
            foreach (var id in new[] { Resource.Id.buttonArea, Resource.Id.buttonLogout, Resource.Id.notLoggedLogin, Resource.Id.notLoggedRegister, Resource.Id.buttonReset, Resource.Id.trackingFooter, Resource.Id.layoutLanguage })
                view.FindViewById<View>(id).Click -= SetupFragment_Click;
            // The localized format is filled with app version, build, database version and last
            // update time, in that order.
            view.FindViewById<TextView>(Resource.Id.versionTextview).Text = string.Format(LocalizedString.Versione, AppInfo.Version, AppInfo.BuildString, AppPreferences.DBVersion.ToString(), AppPreferences.UpdateServiceLastUpdated.FormatDateInText());
            view.FindViewById<TextView>(Resource.Id.NotificationLabel).Text = LocalizedString.PushNotifications;
            view.FindViewById<TextView>(Resource.Id.profileName).Text = AppPreferences.IsUserLogged ? AppPreferences.User.FullName : string.Empty;
            view.FindViewById<TextView>(Resource.Id.profileEmail).Text = AppPreferences.IsUserLogged ? AppPreferences.User.Email : string.Empty;

            view.FindViewById<TextView>(Resource.Id.buttonArea).Text = LocalizedString.AreaRiservataModificaDati;
            // The Tag values 0 to 6 set in this method are the cases in SetupFragment_Click, so a
            // new button also needs a new, unused value there.
            view.FindViewById<TextView>(Resource.Id.buttonArea).Tag = 0;
            view.FindViewById<TextView>(Resource.Id.buttonArea).Click += SetupFragment_Click;

            view.FindViewById<TextView>(Resource.Id.buttonLogout).Text = LocalizedString.Logout;
            view.FindViewById<TextView>(Resource.Id.buttonLogout).Tag = 2;
            view.FindViewById<TextView>(Resource.Id.buttonLogout).Click += SetupFragment_Click;

            view.FindViewById<TextView>(Resource.Id.notLoggedText).Text = SharedUtility.Instance().TicketingText.Login.ToStringLocalized();

            view.FindViewById<TextView>(Resource.Id.notLoggedLogin).Text = LocalizedString.Login;
            view.FindViewById<TextView>(Resource.Id.notLoggedLogin).Tag = 1;
            view.FindViewById<TextView>(Resource.Id.notLoggedLogin).Click += SetupFragment_Click;

            view.FindViewById<TextView>(Resource.Id.notLoggedRegister).Text = LocalizedString.Registrazione;
            view.FindViewById<TextView>(Resource.Id.notLoggedRegister).Tag = 3;
            view.FindViewById<TextView>(Resource.Id.notLoggedRegister).Click += SetupFragment_Click;

            view.FindViewById<TextView>(Resource.Id.buttonReset).Text = LocalizedString.Reset;
            view.FindViewById<TextView>(Resource.Id.buttonReset).Tag = 6;
            view.FindViewById<TextView>(Resource.Id.buttonReset).Click += SetupFragment_Click;

            // Exactly one of the logged-in and not-logged-in containers is visible.
            view.FindViewById<LinearLayout>(Resource.Id.containerLogged).Visibility = AppPreferences.IsUserLogged ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<LinearLayout>(Resource.Id.containerNotLogged).Visibility = AppPreferences.IsUserLogged ? ViewStates.Gone : ViewStates.Visible;

            view.FindViewById<TextView>(Resource.Id.trackingLabel).Text = LocalizedString.TracciamentoHeader;
            view.FindViewById<TextView>(Resource.Id.trackingCell).Text = LocalizedString.TracciamentoCella;
            view.FindViewById<TextView>(Resource.Id.trackingFooter).TextFormatted = CreateSpannableString(LocalizedString.TracciamentoFooter, LocalizedString.TracciamentoFooterURLText);
            view.FindViewById<TextView>(Resource.Id.trackingFooter).Tag = 4;
            view.FindViewById<TextView>(Resource.Id.trackingFooter).Click += SetupFragment_Click;

            var tracciamentoSwitch = view.FindViewById<SwitchCompat>(Resource.Id.donationSwitch);
            // When no preference is stored, tracking shows as allowed.
            tracciamentoSwitch.Checked = AppPreferences.CanTrackActivity ?? true;
            view.FindViewById<SwitchCompat>(Resource.Id.donationSwitch).CheckedChange += (b, c) =>
            {
                AppPreferences.CanTrackActivity = tracciamentoSwitch.Checked;
            };

            view.FindViewById<TextView>(Resource.Id.textViewLanguageLabel).Text = LocalizedString.Language;
            // An empty preference means automatic language; "it" shows Italian and any other value
            // shows English.
            view.FindViewById<TextView>(Resource.Id.textViewLanguageContent).Text = AppPreferences.UserLanguageApp == "" ? LocalizedString.LanguageAuto : (AppPreferences.UserLanguageApp == "it" ? LocalizedString.LanguageIT : LocalizedString.LanguageEN);
            view.FindViewById<ConstraintLayout>(Resource.Id.layoutLanguage).Tag = 5;
            view.FindViewById<ConstraintLayout>(Resource.Id.layoutLanguage).Click += SetupFragment_Click;
        }

        public override void OnStart()
        {
            base.OnStart();
            // SetupView runs on every OnStart and adds the CheckedChange handler each time.
            this.SetupView();
            PushNotificationsManager.Register(RequireContext());
            // True when the user was logged out at view creation and is logged in now, as after
            // returning from LoginActivity; the screen then closes without a logout. Otherwise the
            // visit is reported to analytics.
            if (!IsUserLogged && AppPreferences.IsUserLogged)
                this.CloseView(false);
            else
                FirebaseAnalyticsManager.TrackView(this.Activity, "impostazioni");
        }

        /// <summary>
        /// Joins the two strings and underlines only the second. For "See " and "details" the span
        /// runs from 4 to 11, and ExclusiveExclusive keeps text inserted at either edge out of the
        /// span.
        /// </summary>
        protected SpannableString CreateSpannableString(string first, string second)
        {
            var spannableString = new SpannableString(string.Format("{0}{1}", first, second));
            spannableString.SetSpan(new Android.Text.Style.UnderlineSpan(), first.Length, spannableString.Length(), SpanTypes.ExclusiveExclusive);
            return spannableString;
        }

        private void SetupFragment_Click(object sender, EventArgs e)
        {
            // The Tag set in SetupView chooses the action; an unknown value does nothing.
            switch ((int)(sender as View).Tag)
            {
                default:
                    break;
                case 0: // area riservato
                    {
                        Intent intent = new Intent(Activity, typeof(AreaRiservataActivity));
                        // Reserved area and login are both started for a result with request code
                        // 0.
                        StartActivityForResult(intent, 0);
                        break;
                    }
                case 1: // login
                    {
                        Intent intent = new Intent(Activity, typeof(LoginActivity));
                        // Tells LoginActivity which section to come back to: Home.
                        intent.PutExtra("CALLBACK_FRAGMENT_ID", (int)FragmentID.Home);

                        StartActivityForResult(intent, 0);
                        break;
                    }
                case 2: // logout
                    {
                        LogoutButton();
                        break;
                    }

                case 3: // registrazione
                    {
                        var intent = new Intent(RequireActivity(), typeof(WebViewActivity));
                        intent.PutExtra("TITLE_Data", LocalizedString.Registrazione);
                        // The membership URL is a format string that is filled with the app
                        // language.
                        intent.PutExtra("URL_Data", string.Format(SharedUtility.Instance().TicketingMembershipUrl, AppPreferences.LanguageApp));
                        intent.PutExtra("INAPP_WALLET_REGISTRATION", true);
                        StartActivity(intent);
                        break;
                    }
                case 4: // tracciamento
                    {
                        // The page opens in an external browser; the returned task is not awaited,
                        // so the handler returns at once.
                        Browser.OpenAsync(LocalizedString.TracciamentoFooterURL, BrowserLaunchMode.External);
                        break;
                    }
                case 5:
                    {
                        // Once the language alert calls back, the activity closes and the user
                        // stays logged in.
                        ViewUtility.DisplayLanguageAlert(RequireActivity(), () =>
                        {
                            CloseView(false);
                        }); 
                        break;
                    }

                case 6: // reset
                    {
                        ResetButton();
                        break;
                    }
            
            }
        }
     
        /// <summary>
        /// A ticket in use blocks logout before any confirmation. Otherwise, once the user
        /// confirms, WsMembershipController logs out and CloseView also clears the local session.
        /// </summary>
        void LogoutButton()
        {
            if (DataTicketController.TickedInUsed)
            {
                ViewUtility.DisplayAlert(RequireActivity(), LocalizedString.Attenzione, LocalizedString.TicketMessageInUso);
                return;
            }

            ViewUtility.DisplayAlert(RequireActivity(), LocalizedString.Attenzione, LocalizedString.SeiSicuro, LocalizedString.Si, LocalizedString.No, async () =>
            {
                await new WsMembershipController().LogoutUserAsync();
                this.CloseView(true);
            });
        }
        /// <summary>
        /// Unlike logout, the ticket-in-use check runs only after the user confirms. Logout,
        /// database reset and CloseView then follow in that order, with each async step awaited.
        /// </summary>
        void ResetButton()
        {
            ViewUtility.DisplayAlert(RequireActivity(), LocalizedString.Attenzione, LocalizedString.ResetConfirm, LocalizedString.Si, LocalizedString.No, async () =>
            {
                if (DataTicketController.TickedInUsed)
                {
                    ViewUtility.DisplayAlert(RequireActivity(), LocalizedString.Attenzione, LocalizedString.ResetTicketInUso);
                    return;
                }

                await new WsMembershipController().LogoutUserAsync();
                await this.ResetDatabase();
                this.CloseView(true);
            });
        }

        /// <summary>
        /// Failures are reported to analytics and not rethrown, so the caller still closes the view
        /// after a failed reset.
        /// </summary>
        protected async Task ResetDatabase()
        {
            try
            {
                FirebaseAnalyticsManager.TrackEvent(RequireContext(), "task", "reset", "");
                await Inizializzazione.ResetAPP();
            }
            catch(Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(RequireContext(), $"SetUpFragment - ResetDB{ex.Message}");
            }
        }

        /// <summary>
        /// Marshalled to the main thread because the dialog callbacks call it after awaits. With
        /// doLogout it also calls AppPreferences.Logout. In both cases MainActivity is set to show
        /// Home, and the activity finishes with a Canceled result that carries the intent.
        /// </summary>
        private void CloseView(bool doLogout)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (doLogout)
                    AppPreferences.Logout(false, Activity);

                var intent = new Intent(Activity, typeof(MainActivity));
                MainActivity.lastSelectedSection = FragmentID.Home;
                Activity.SetResult(Android.App.Result.Canceled, intent);
                Activity.Finish();
            });
        }
    }
}
