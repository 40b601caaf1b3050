/*
 * Signs a user in through WsMembershipController and also offers web registration and a
 * password-recovery dialog. OnCreate reads CALLBACK_FRAGMENT_ID, which defaults to Home, and binds
 * the inputs. LoginButton_Click checks the input and the connection, then calls
 * GetValidateUserAsync. It turns a failed LoginStatus into a localized message. On success it
 * registers push, may open the server's alert page, sets MainActivity.lastSelectedSection and
 * finishes. Recovery_Click opens a dialog whose button passes the trimmed email to
 * RecoveryPassword, which checks the address and asks the server to mail a new password.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LORRADEX.Localization;

namespace LorbeVo.MobileTicketing
{
    /// <summary>
    /// Sign-in. CALLBACK_FRAGMENT_ID names the section to show after a sign-in; as elsewhere in
    /// the app, the caller gets Canceled with a MainActivity intent and the section set in
    /// MainActivity.lastSelectedSection, so the main screen rebuilds it for the signed-in user.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : AppCompatActivity
    {
        /// <summary>
        /// The views are fields because the handlers read them after OnCreate, and user also fills
        /// in the recovery dialog.
        /// </summary>
        EditText user, password;
        Button loginButton;
        /// <summary>
        /// The section is kept as an int because the intent extra carries it that way; it is cast
        /// back to FragmentID on success.
        /// </summary>
        int callbackFragmentId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            Title = LocalizedString.Login;
            // Without the extra, the section is Home, so a sign-in started from anywhere else
            // without it returns to the home screen.
            callbackFragmentId = Intent.GetIntExtra("CALLBACK_FRAGMENT_ID", (int)FragmentID.Home);

            user = FindViewById<EditText>(Resource.Id.loginUser);
            password = FindViewById<EditText>(Resource.Id.loginPassword);
            loginButton = FindViewById<Button>(Resource.Id.loginButton);
            var register = FindViewById<TextView>(Resource.Id.loginRegister);
            var recovery = FindViewById<TextView>(Resource.Id.loginRecovery);

            user.Hint = LocalizedString.AreaRiservataMail;
            password.Hint = LocalizedString.AreaRiservataPassword;
            loginButton.Text = LocalizedString.Login;
            register.Text = LocalizedString.Registrazione;
            loginButton.Click += LoginButton_Click;
            register.Click += Register_Click;
            recovery.Text = LocalizedString.MsgRecoveryPassword;
            recovery.Click += Recovery_Click;
        }

        protected override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(this, "login");
        }

        private void Register_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", LocalizedString.Registrazione);
            // TicketingMembershipUrl is a format string whose {0} receives the app language.
            intent.PutExtra("URL_Data", string.Format(SharedUtility.Instance().TicketingMembershipUrl, AppPreferences.LanguageApp));
            intent.PutExtra("INAPP_WALLET_REGISTRATION", true);
            StartActivity(intent);
        }

        /// <summary>
        /// "Forgot your password?": asks for the email (the one typed to sign in comes filled in).
        /// </summary>
        private void Recovery_Click(object sender, EventArgs e)
        {
            // The dialog content is inflated with no parent, because the dialog attaches it
            // through SetView.
            var view = LayoutInflater.Inflate(Resource.Layout.dialog_recovery_password, null);
            var email = view.FindViewById<EditText>(Resource.Id.recoveryEmail);
            email.Hint = LocalizedString.AreaRiservataMail;
            // The text is copied when the dialog opens, so later edits in the dialog do not change
            // the sign-in field.
            email.Text = user.Text;
            new AlertDialog.Builder(this)
                .SetTitle(LocalizedString.MsgRecoveryPassword)
                .SetMessage(LocalizedString.TestoInfoRecoveryPassword)
                .SetView(view)
                .SetPositiveButton(LocalizedString.BtnPasswordRecovery, (s, a) => RecoveryPassword(email.Text?.Trim() ?? ""))
                .SetNegativeButton(LocalizedString.Annulla, (s, a) => { })
                .Show();
        }

        /// <summary>
        /// The server mails a new password to a known address; an unknown one answers not found (null).
        /// </summary>
        private async void RecoveryPassword(string email)
        {
            // An address that fails IsValidEmail stops here, before any connection check or server
            // call.
            if (!email.IsValidEmail())
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.EmailNotValid);
                return;
            }
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(this);
                return;
            }
            try
            {
                var result = await new WsMembershipController().RecoveryPasswordAsync(email);
                // Comparing with true treats a null result as a failure. An unknown address and
                // IsEmailSent false therefore both show the negative message.
                if (result?.IsEmailSent == true)
                    ViewUtility.DisplayAlert(this, LocalizedString.MsgTitleRecoveryPasswordPositiveResult, string.Format(LocalizedString.MsgRecoveryPasswordPositiveResult, email), false);
                else
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgRecoveryPasswordNegativeResult);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the user sees only the generic text.
                FirebaseAnalyticsManager.TrackError(this, "LoginActivity - RecoveryPassword " + ex.Message);
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
            }
        }

        private async void LoginButton_Click(object sender, EventArgs e)
        {
            // The user name is checked for whitespace and sent trimmed. The password is only
            // checked for empty and is sent as typed, because spaces may be part of it.
            if (string.IsNullOrWhiteSpace(user.Text))
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.UserObbligatorio);
                return;
            }
            if (string.IsNullOrEmpty(password.Text))
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.PasswordObbligato);
                return;
            }
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(this);
                return;
            }

            // The button is disabled for the call only. It is enabled again before the status is
            // checked, including after an exception.
            loginButton.Enabled = false;
            // The status starts as GenericError, so an exception leaves a failure status and a
            // null message, which shows the status-99 text.
            var status = LoginStatus.GenericError;
            Message message = null;
            try
            {
                var result = await new WsMembershipController().GetValidateUserAsync(user.Text.Trim(), password.Text);
                // A null result throws here and is caught below, so it is handled like any other
                // failed sign-in.
                status = result.LoginStatus;
                message = result.Message;
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(this, "LoginActivity - " + ex.Message);
            }
            loginButton.Enabled = true;

            if (status != LoginStatus.Success)
            {
                // The server's status picks the text: ValidateUserStatus1 (wrong email or
                // password) to 4, or 99 for any other failure.
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, ("ValidateUserStatus" + (int)status).Translate() ?? Localize.ValidateUserStatus99.Translate());
                return;
            }

            // The push tags include the signed-in user's (card_ and rdq_ tags).
            PushNotificationsManager.Register(this);
            // The alert page opens only when the server sends an AlertText. It is started before
            // Finish, so it stays in front after this screen closes.
            if (!string.IsNullOrEmpty(message?.AlertText))
            {
                var alert = new Intent(this, typeof(WebViewActivity));
                alert.PutExtra("TITLE_Data", message.AlertTitle);
                alert.PutExtra("HTML_Data", message.AlertText);
                StartActivity(alert);
            }
            // The section is set before Finish so it is in place when MainActivity handles the
            // result. For example, an extra of (int)FragmentID.Tickets makes the main screen
            // rebuild Tickets.
            MainActivity.lastSelectedSection = (FragmentID)callbackFragmentId;
            SetResult(Result.Canceled, new Intent(this, typeof(MainActivity)));
            Finish();
        }
    }
}
