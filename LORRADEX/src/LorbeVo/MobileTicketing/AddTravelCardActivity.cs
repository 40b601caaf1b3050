/*
 * Adds a physical travel card by sending its serial, identity number and fiscal code through
 * WsTravelCardController.AddCard. OnCreate binds the three inputs and the add button, and OnStart
 * logs the screen view. Aggiungi_Click builds the card from the trimmed input, checks it locally
 * and checks the connection, then calls the server with the button disabled. A status containing
 * "OK" returns Ok and closes. Any other outcome shows an alert, except an
 * UnauthorizedAccessException, which signs the user out and closes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo.MobileTicketing
{
    /// <summary>
    /// Adds a physical travel card to the user's account. WalletTravelCardsFragment reloads its
    /// list when it starts again, so an added card returns Ok with an intent (MainActivity reads
    /// the data of every Ok result).
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddTravelCardActivity : AppCompatActivity
    {
        /// <summary>
        /// These are kept as fields because Aggiungi_Click reads them long after OnCreate has
        /// returned.
        /// </summary>
        EditText seriale, numeroIdentificativo, codiceFiscale;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_add_travel_card);
            Title = LocalizedString.AbbonamentiAggiungiTessera;

            seriale = FindViewById<EditText>(Resource.Id.tesseraSeriale);
            numeroIdentificativo = FindViewById<EditText>(Resource.Id.tesseraNumeroIdentificativo);
            codiceFiscale = FindViewById<EditText>(Resource.Id.tesseraCodiceFiscale);
            var aggiungi = FindViewById<Button>(Resource.Id.tesseraAggiungi);

            seriale.Hint = LocalizedString.AbbonamentiTesseraSeriale;
            numeroIdentificativo.Hint = LocalizedString.AbbonamentiTesseraNumeroIdentificativo;
            codiceFiscale.Hint = LocalizedString.AbbonamentiTesseraCodiceFiscale;
            aggiungi.Text = LocalizedString.AbbonamentiAggiungi;
            aggiungi.Click += Aggiungi_Click;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The view is logged on every start, so coming back from another screen counts again.
            FirebaseAnalyticsManager.TrackView(this, "wallet_add_travel_card");
        }

        /// <summary>
        /// An async void handler has no caller to receive its exceptions, so the server call's
        /// failures are caught inside the method.
        /// </summary>
        private async void Aggiungi_Click(object sender, EventArgs e)
        {
            // Spaces pasted around each value are trimmed. The fiscal code is also upper-cased
            // with the invariant culture, so "abc" is sent as "ABC" whatever the device's locale.
            var card = new SimpleCard()
            {
                SerialNo = seriale.Text.Trim(),
                SaleDevice = numeroIdentificativo.Text.Trim(),
                FiscalCode = codiceFiscale.Text.Trim().ToUpperInvariant()
            };
            // 9-character serial, 16-character tax code and an identity number, else no call.
            if (!card.IsValid)
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.AbbonamentiErroreAggiunta);
                return;
            }
            // The connection is checked after validation, so bad input gets its own message even
            // when offline.
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(this);
                return;
            }

            ((Button)sender).Enabled = false;
            // The button stays disabled during the call, so a second tap cannot send the same card
            // twice. It is enabled again after every caught outcome.
            try
            {
                var status = await new WsTravelCardController().AddCard(card);
                FirebaseAnalyticsManager.TrackEvent(this, "travel_card", "add", status);
                // The match is case-insensitive and may fall anywhere in the string, so both "ok"
                // and "Status OK" count as success. A null status counts as failure.
                if (status != null && status.Contains("OK", StringComparison.OrdinalIgnoreCase))
                {
                    Toast.MakeText(this, LocalizedString.AbbonamentiTesseraAggiunta, ToastLength.Long).Show();
                    // SetResult is called before Finish so that the caller receives this result.
                    SetResult(Result.Ok, new Intent(this, typeof(MainActivity)));
                    Finish();
                }
                else
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.AbbonamentiErroreAggiunta);
            }
            catch (ArgumentException ex)
            {
                // A 400 carries the server's error_description, meant for the user.
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) ? LocalizedString.MsgErrorGeneric : ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                // As in the card list: a 401 the refresh could not mend ends the session.
                AppPreferences.Logout(true, this);
                // The error is still logged after Logout(true, this), and the screen then closes
                // instead of showing an alert.
                FirebaseAnalyticsManager.TrackError(this, "AddTravelCardActivity - " + ex.Message);
                Finish();
            }
            catch (Exception ex)
            {
                // Any other failure, such as a network error, shows only the generic text, while
                // its message goes to the log.
                FirebaseAnalyticsManager.TrackError(this, "AddTravelCardActivity - " + ex.Message);
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
            }
            ((Button)sender).Enabled = true;
        }
    }
}
