/*
 * Lets the signed-in user edit the profile held in AppPreferences.User and manage the account
 * through WsMembershipController. OnCreate binds every field and button and shows the cached user
 * at once. It then awaits GetUserAsync and calls ShowUser again, which only picks up the server's
 * data if that call stores it in AppPreferences.User. The save, change-password and delete actions
 * each check their input and the connection before calling the server. Their exceptions go through
 * ShowError, which logs them and picks either the server's message or the generic text. Saving and
 * deleting close the screen on success, while a password change stays and clears its fields.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo.MobileTicketing
{
    /// <summary>
    /// The user's area: shows the cached profile, refreshes it from the server, saves name,
    /// surname and phone, changes the password and deletes the profile. SetupFragment redraws the profile on return.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AreaRiservataActivity : AppCompatActivity
    {
        /// <summary>
        /// The views are kept as fields because ShowUser and the click handlers use them after
        /// OnCreate.
        /// </summary>
        TextView email;
        EditText nome, cognome, telefono, passwordCorrente, passwordNuova, passwordRipeti;

        /// <summary>
        /// Everything before the first await runs at once, so the screen is complete with the
        /// cached data before the network call returns.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_area_riservata);
            Title = LocalizedString.AreaRiservataModificaDati;

            email = FindViewById<TextView>(Resource.Id.areaEmail);
            nome = FindViewById<EditText>(Resource.Id.areaNome);
            cognome = FindViewById<EditText>(Resource.Id.areaCognome);
            telefono = FindViewById<EditText>(Resource.Id.areaTelefono);
            passwordCorrente = FindViewById<EditText>(Resource.Id.areaPasswordCorrente);
            passwordNuova = FindViewById<EditText>(Resource.Id.areaPasswordNuova);
            passwordRipeti = FindViewById<EditText>(Resource.Id.areaPasswordRipeti);
            var salva = FindViewById<Button>(Resource.Id.areaSalva);
            var cambiaPassword = FindViewById<Button>(Resource.Id.areaCambiaPassword);
            var deleteUser = FindViewById<Button>(Resource.Id.areaDeleteUser);

            nome.Hint = LocalizedString.AreaRiservataNome;
            cognome.Hint = LocalizedString.AreaRiservataCognome;
            telefono.Hint = LocalizedString.AreaRiservataNumeroDiTelefono;
            passwordCorrente.Hint = LocalizedString.AreaRiservataPasswordCorrentePlaceholder;
            passwordNuova.Hint = LocalizedString.AreaRiservataPasswordNuovaPlaceholder;
            passwordRipeti.Hint = LocalizedString.AreaRiservataPasswordRipetiPlaceholder;
            salva.Text = LocalizedString.Salva;
            cambiaPassword.Text = LocalizedString.AreaRiservataCambiaPassword;
            salva.Click += Salva_Click;
            cambiaPassword.Click += CambiaPassword_Click;
            deleteUser.Text = LocalizedString.DeleteUser;
            deleteUser.Click += DeleteUser_Click;

            // The cached user is shown at once, then replaced by the server's copy when online.
            ShowUser();
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    // The returned value is discarded; the ShowUser that follows reads
                    // AppPreferences.User again.
                    await new WsMembershipController().GetUserAsync();
                    ShowUser();
                }
                catch (Exception ex)
                {
                    // A failed refresh is only logged, and the cached values stay on screen.
                    FirebaseAnalyticsManager.TrackError(this, "AreaRiservataActivity - GetUser " + ex.Message);
                }
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(this, "area_riservata");
        }

        void ShowUser()
        {
            // With no cached user, each field is set to null and shows empty.
            var user = AppPreferences.User;
            email.Text = user?.Email;
            nome.Text = user?.FirstName;
            cognome.Text = user?.LastName;
            telefono.Text = user?.CellPhoneNumber;
        }

        private async void Salva_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty for all three fields. The email is only
            // displayed, so it is not checked here.
            if (string.IsNullOrWhiteSpace(nome.Text) || string.IsNullOrWhiteSpace(cognome.Text) || string.IsNullOrWhiteSpace(telefono.Text))
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.AreaRiservataAlertMancanzaDati);
                return;
            }
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(this);
                return;
            }

            // Starting from the cached user keeps its other properties, such as Email, in the
            // request. With no cached user, a new User carries only the three typed values.
            var user = AppPreferences.User ?? new User();
            user.FirstName = nome.Text.Trim();
            user.LastName = cognome.Text.Trim();
            user.CellPhoneNumber = telefono.Text.Trim();
            ((Button)sender).Enabled = false;
            // The button is disabled during the call so the profile is not sent twice. It is
            // enabled again after any caught outcome.
            try
            {
                var result = await new WsMembershipController().SetUserAsync(user);
                // Only a non-null result whose Result is true closes the screen; false or null
                // shows the generic error.
                if (result != null && result.Result)
                    Finish();
                else
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
            }
            catch (Exception ex)
            {
                ShowError("SetUser", ex);
            }
            ((Button)sender).Enabled = true;
        }

        private async void CambiaPassword_Click(object sender, EventArgs e)
        {
            // Passwords are only checked for null or empty and are sent untrimmed, because spaces
            // may be part of a password.
            if (string.IsNullOrEmpty(passwordCorrente.Text) || string.IsNullOrEmpty(passwordNuova.Text) || string.IsNullOrEmpty(passwordRipeti.Text))
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.AreaRiservataAlertMancanzaDati);
                return;
            }
            // The comparison is exact, so "abc" and "abc " count as different and are refused
            // here.
            if (passwordNuova.Text != passwordRipeti.Text)
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.AreaRiservataPasswordDontMatch);
                return;
            }
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(this);
                return;
            }

            ((Button)sender).Enabled = false;
            try
            {
                // Only the current and new passwords are sent; the repeated one exists just for
                // the local check above.
                var result = await new WsMembershipController().ChangePasswordAsync(new ChangePassword() { CurrentPassword = passwordCorrente.Text, NewPassword = passwordNuova.Text });
                if (result != null && result.Result)
                {
                    // The fields are cleared only on success, so after a failure the user can
                    // correct them and try again.
                    passwordCorrente.Text = passwordNuova.Text = passwordRipeti.Text = string.Empty;
                    ViewUtility.DisplayAlert(this, LocalizedString.AreaRiservataModificaPasswordTitle, LocalizedString.AreaRiservataCambiaPasswordAlert, false);
                }
                else
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
            }
            catch (Exception ex)
            {
                ShowError("ChangePassword", ex);
            }
            ((Button)sender).Enabled = true;
        }

        /// <summary>
        /// Refused while a ticket is in use, as logout is; else asked twice, then the profile is
        /// deleted and the user signed out.
        /// </summary>
        private void DeleteUser_Click(object sender, EventArgs e)
        {
            if (DataTicketController.TickedInUsed)
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.DeleteUserTicket);
                return;
            }
            // The first alert's callback opens the second alert, and the second's callback is
            // DeleteUser, so the profile is deleted only after both confirmations.
            LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert(this, LocalizedString.DeleteUser, LocalizedString.DeleteUserMesagge, LocalizedString.Si, LocalizedString.No, () =>
                LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert(this, LocalizedString.DeleteUser, LocalizedString.DeleteUserMesaggeConfirm, LocalizedString.DeleteUserButton, LocalizedString.Annulla, DeleteUser));
        }

        private async void DeleteUser()
        {
            // The connection is checked after both confirmations, right before the call that needs
            // it.
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(this);
                return;
            }
            try
            {
                // On true, the local session is ended with Logout(false, this) before the screen
                // closes. On false, the user stays signed in and sees the generic error.
                if (await new WsMembershipController().DeletUserAsync())
                {
                    AppPreferences.Logout(false, this);
                    Finish();
                }
                else
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
            }
            catch (Exception ex)
            {
                ShowError("DeleteUser", ex);
            }
        }

        /// <summary>
        /// A 500 reaches here with the server's ExceptionMessage, meant for the user; the
        /// controller's own "--ResponseCode:" messages are not, and give the generic text.
        /// </summary>
        void ShowError(string call, Exception ex)
        {
            // The log line names the failing call, for example "AreaRiservataActivity - SetUser "
            // followed by the message.
            FirebaseAnalyticsManager.TrackError(this, "AreaRiservataActivity - " + call + " " + ex.Message);
            // Worked cases: an empty message shows the generic text, and so does a message
            // containing "--ResponseCode: 404". Any other message, such as a server's
            // ExceptionMessage, is shown as it is.
            ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) || ex.Message.Contains("--ResponseCode:") ? LocalizedString.MsgErrorGeneric : ex.Message);
        }
    }
}
