/*
 * OnCreate builds the screen once from the JSON extra. After the user confirms in a dialog,
 * Annulla asks the reservation service to delete the booking. The details form one multi-line
 * text: date, pickup, drop-off, seats with an optional wheelchair note, and the label of the first
 * status check that holds. A null answer or an error shows an alert and leaves the screen open. An
 * unauthorized error logs the user out and closes the screen.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace LorbeVo
{
    /// <summary>
    /// One radiobus reservation, given as JSON in DETAILS_RESERVETION (by the reservations list
    /// and by MainActivity.ShowPushRadiobus). A request still to be planned or a booking accepted
    /// can be cancelled.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DettaglioPrenotazioneActivity : AppCompatActivity
    {
        /// <summary>
        /// Set once in OnCreate; Annulla later reads its TripID.
        /// </summary>
        protected ReservationResultData prenotazione;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.dettaglio_prenotazione);

            // The extra must hold a reservation's JSON, because the lines below read prenotazione
            // without a null check.
            prenotazione = JsonConvert.DeserializeObject<ReservationResultData>(Intent.GetStringExtra("DETAILS_RESERVETION"));
            // When the service has no name, the title gets an empty string in place of the trimmed
            // service name.
            Title = string.Format(LocalizedString.RadiobusDettaglioTitle, prenotazione.Service?.Name == null ? "" : prenotazione.ServiceTrimmed());

            // Status texts numbered as the list's labels (RadiobusHomeAdapter).
            string status = prenotazione.IsDaPianificare() ? LocalizedString.RadiobusPrenotazioneStatus1
                : prenotazione.IsInserita() ? LocalizedString.RadiobusPrenotazioneStatus2
                : prenotazione.IsNonInserita() || prenotazione.IsRifiutata() ? LocalizedString.RadiobusPrenotazioneStatus3
                : prenotazione.IsMancatoAppuntamento() ? LocalizedString.RadiobusPrenotazioneStatus4
                : prenotazione.IsCancellata() ? LocalizedString.RadiobusPrenotazioneStatus5 : "";
            // A null Pickup or DropOff leaves only the "Da" or "A" label on its line. For example,
            // Seats 2 with Wheelchairs true gives the persons label, ": 2, " and the wheelchair
            // text.
            FindViewById<TextView>(Resource.Id.prenotazioneDettaglio).Text = string.Join("\n",
                prenotazione.FormatDate(),
                LocalizedString.Da + " " + prenotazione.Pickup?.Name,
                LocalizedString.A + " " + prenotazione.DropOff?.Name,
                LocalizedString.RadiobusPersone + ": " + prenotazione.Seats + (prenotazione.Wheelchairs ? ", " + LocalizedString.PortatoriHandicap : ""),
                status);

            var buttonAnnulla = FindViewById<Button>(Resource.Id.prenotazioneAnnulla);
            // The click handler captures this flag, so the dialog message matches the button text
            // set below.
            bool richiesta = prenotazione.IsDaPianificare();
            // The button shows only for a request still to be planned or an inserted booking.
            // Every other status hides it.
            buttonAnnulla.Visibility = richiesta || prenotazione.IsInserita() ? ViewStates.Visible : ViewStates.Gone;
            buttonAnnulla.Text = richiesta ? LocalizedString.AnnullaRichiesta : LocalizedString.AnnullaPrenotazione;
            // The dialog reuses the button's text as its title, and No just closes the dialog.
            buttonAnnulla.Click += (sender, e) => new AlertDialog.Builder(this)
                .SetTitle(buttonAnnulla.Text)
                .SetMessage(richiesta ? LocalizedString.AnnullaRichiestaAlert : LocalizedString.AnnullaPrenotazioneAlert)
                .SetPositiveButton(LocalizedString.Si, (s, a) => Annulla())
                .SetNegativeButton(LocalizedString.No, (s, a) => { })
                .Show();

            FirebaseAnalyticsManager.TrackView(this, "radiobus_dettaglio_prenotazione");
        }

        /// <summary>
        /// DELETE reservation with the trip id; the screen closes when the server accepts it.
        /// </summary>
        async void Annulla()
        {
            try
            {
                // A null answer from the service counts as a failure, so the screen stays open
                // after the alert.
                if (await new WsRDQController().DeleteReservationAsync(prenotazione.TripID) == null)
                {
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
                    return;
                }
                // The screen closes only after the server has accepted the deletion.
                RunOnUiThread(Finish);
            }
            catch (UnauthorizedAccessException)
            {
                // An unauthorized answer logs the user out through this activity and closes the
                // screen without an alert.
                AppPreferences.Logout(true, this);
                RunOnUiThread(Finish);
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(this, "DettaglioPrenotazioneActivity - Annulla" + ex.Message);
                // The exception's own message is shown when it has one; otherwise the generic
                // error text is shown.
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) ? LocalizedString.MsgErrorGeneric : ex.Message);
            }
        }
    }
}
