/*
 * Collects one radiobus reservation and submits it. OnCreate binds the views, presets the pickers
 * to the next pickup time and works out the preselected line and pickup stop from the extras or
 * the static fields, which it then clears. It stops unless the service is active, then signs in,
 * loads the lines and fills the line spinner. Picking a line loads its stops from the local
 * database and fetches its service time. The book button checks the choice with PickupError and
 * asks for confirmation, and Prenota sends it. The shared lists lines and stops are what the
 * spinners show, so a spinner position indexes them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace LorbeVo
{
    /// <summary>
    /// Books a radiobus ride: the line (lines call), its stops (network database), day and time
    /// within the line's service time (servicetime call), seats and wheelchair, then reservation.
    /// Extras: SELECTED_LINE (a Linee as JSON, or a LinesResultData) and POI_FROM (a Poi as JSON)
    /// preselect the line and the pickup stop.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PercorsoRadiobusActivity : AppCompatActivity
    {
        /// <summary>
        /// Line chosen on the journey map by a signed-out user; like SharedUtility.line and
        /// SharedUtility.poiID (from the stop screen) it preselects the next booking, then is cleared.
        /// </summary>
        public static Linee linea;

        protected Spinner spinnerLinea, spinnerDa, spinnerA, spinnerPersone;
        protected TextView textOrario;
        protected DatePicker datePicker;
        protected TimePicker timePicker;
        protected CheckBox checkCarrozzina;
        /// <summary>
        /// Filled once in OnCreate. A spinnerLinea position is an index into this list.
        /// </summary>
        protected List<LinesResultData> lines = new List<LinesResultData>();
        /// <summary>
        /// spinnerDa and spinnerA are both built from this list in this order, so a position in
        /// either spinner is an index into it.
        /// </summary>
        protected List<Poi> stops = new List<Poi>();
        /// <summary>
        /// Null until the selected line's service time arrives, and null for a line without
        /// ServiceId. PickupError skips the time-window check when it is null.
        /// </summary>
        protected ServiceTimeResultData serviceTime;
        /// <summary>
        /// The stop to preselect as pickup; 0 when neither POI_FROM nor SharedUtility.poiID gave
        /// one.
        /// </summary>
        protected int poiFromId;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.percorso_radiobus);
            Title = LocalizedString.RadiobusPrenotaButton;

            spinnerLinea = FindViewById<Spinner>(Resource.Id.radiobusLinea);
            textOrario = FindViewById<TextView>(Resource.Id.radiobusOrarioServizio);
            spinnerDa = FindViewById<Spinner>(Resource.Id.radiobusDa);
            spinnerA = FindViewById<Spinner>(Resource.Id.radiobusA);
            datePicker = FindViewById<DatePicker>(Resource.Id.radiobusData);
            timePicker = FindViewById<TimePicker>(Resource.Id.radiobusOra);
            spinnerPersone = FindViewById<Spinner>(Resource.Id.radiobusPersone);
            checkCarrozzina = FindViewById<CheckBox>(Resource.Id.radiobusCarrozzina);
            var buttonPrenota = FindViewById<Button>(Resource.Id.radiobusPrenota);

            checkCarrozzina.Text = LocalizedString.PortatoriHandicap;
            buttonPrenota.Text = LocalizedString.RadiobusPrenota;
            buttonPrenota.Click += ButtonPrenota_Click;
            // Seat choices run from "1" to RadiobusMaxSeats. A maximum of 4 gives 1 to 4, and a
            // maximum of 0 or less still gives the single entry "1". ButtonPrenota_Click turns a
            // position back into a count by adding 1.
            spinnerPersone.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem,
                Enumerable.Range(1, Math.Max(1, SharedUtility.Instance().RadiobusMaxSeats)).Select(x => x.ToString()).ToList());

            var next = ReservationData.NextPickupTimeAvaible();
            // DatePicker months are zero-based, so a March date is set as month 2.
            datePicker.UpdateDate(next.Year, next.Month - 1, next.Day);
            timePicker.Hour = next.Hour;
            timePicker.Minute = next.Minute;

            // The static linea wins over SharedUtility.line, and 0 means no preselection. A
            // SELECTED_LINE extra, checked next, overrides both.
            int lineaId = linea?.id ?? SharedUtility.line?.id ?? 0;
            // SELECTED_LINE is a Linee (id) from the map and the stop screen; a LinesResultData
            // carries the same id as line_id.
            if (JToken.Parse(Intent.GetStringExtra("SELECTED_LINE") ?? "null") is JObject selected)
            {
                // "id" is tried before "line_id", and a JSON object with neither gives 0. An
                // absent extra parses as a JSON null, which is not a JObject, so lineaId keeps its
                // earlier value.
                lineaId = (int?)(selected["id"] ?? selected["line_id"]) ?? 0;
            }
            var poiFrom = Intent.GetStringExtra("POI_FROM");
            // A POI_FROM extra takes precedence over SharedUtility.poiID.
            poiFromId = poiFrom != null ? JsonConvert.DeserializeObject<Poi>(poiFrom)?.id ?? 0 : SharedUtility.poiID?.id ?? 0;
            // These are cleared before any await, so a later booking screen is not preselected
            // with this one's line or stop.
            linea = null;
            SharedUtility.line = null;
            SharedUtility.poiID = null;

            try
            {
                var controller = new WsRDQController();
                // A new booking only while the service is active.
                if (!await controller.ServiceActiveAsync())
                {
                    // Finish is passed as the alert's action, so dismissing the alert closes the
                    // screen.
                    LORRADEX.CoreShared.Utils.ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.RadiobusNotAuthorized, LocalizedString.OK, Finish);
                    return;
                }
                await controller.AuthUserAsync();
                // A null result keeps the current, empty list.
                lines = await controller.GetLinesAsync() ?? lines;
            }
            catch (UnauthorizedAccessException)
            {
                // Signs out and closes the screen without filling any spinner.
                AppPreferences.Logout(true, this);
                RunOnUiThread(Finish);
                return;
            }
            catch (Exception ex)
            {
                // Any other failure shows the error, and the spinner is still filled below with
                // whatever lines holds, possibly nothing.
                ShowError(ex);
            }

            RunOnUiThread(() =>
            {
                spinnerLinea.Adapter = new ScegliLineaAdapter(this, lines);
                spinnerLinea.ItemSelected += SpinnerLinea_ItemSelected;
                int i = lines.FindIndex(x => x.LineId == lineaId);
                // Position 0 is already the default, and -1 (line not found) leaves it.
                if (i > 0)
                {
                    spinnerLinea.SetSelection(i);
                }
            });
        }

        /// <summary>
        /// Fills both stop lists with the chosen line's stops and fetches its service time.
        /// </summary>
        async void SpinnerLinea_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var line = lines[spinnerLinea.SelectedItemPosition];
            // Duplicate stop ids are dropped, so a stop that the line lists twice is offered once.
            // A null lookup gives an empty list.
            var poiIds = (DataPoiLineeController.GetPoisLinea(line.LineId) ?? Enumerable.Empty<PoiLinea>()).Select(x => x.poi_id).Distinct().ToArray();
            stops = (DataPoiController.GetPoiByPoiIds(poiIds) ?? Enumerable.Empty<Poi>()).OrderBy(x => x.title).ToList();
            var titles = stops.Select(x => x.title).ToList();
            spinnerDa.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, titles);
            spinnerA.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, titles);
            int from = stops.FindIndex(x => x.id == poiFromId);
            // As with the line, only a match past position 0 needs selecting.
            if (from > 0)
            {
                spinnerDa.SetSelection(from);
            }

            // Reset before the fetch, so the previous line's window is never used to check a
            // pickup on this line.
            serviceTime = null;
            textOrario.Text = "";
            if (line.ServiceId == null)
            {
                // With no ServiceId the booking button refuses the line, so there is no service
                // time to fetch.
                return;
            }
            try
            {
                var result = await new WsRDQController().GetServiceTimeAsync(line.ServiceId.Value);
                serviceTime = result?.Data;
                // Shows the two strings exactly as the server sent them, for example "Orario:
                // 07:00 - 21:30".
                RunOnUiThread(() => textOrario.Text = serviceTime == null ? "" : LocalizedString.Orario + ": " + serviceTime.StatTime + " - " + serviceTime.LastScheduleTime);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void ButtonPrenota_Click(object sender, EventArgs e)
        {
            // SelectedItemPosition is -1 when a spinner has no selection.
            int line = spinnerLinea.SelectedItemPosition, from = spinnerDa.SelectedItemPosition, to = spinnerA.SelectedItemPosition;
            // Picking the same stop as both pickup and drop-off is refused with the same message
            // as a missing choice.
            if (line < 0 || from < 0 || to < 0 || from == to || lines[line].ServiceId == null)
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.RaduobusAlertPath1);
                return;
            }

            // The chosen date plus the picker's hour and minute, with seconds at zero. A 14:30
            // pick gives that day at 14:30:00.
            var pickup = datePicker.DateTime.Date.Add(new TimeSpan(timePicker.Hour, timePicker.Minute, 0));
            // The current time is passed in, so PickupError reads no clock of its own.
            var error = PickupError(pickup, DateTime.Now, serviceTime, SharedUtility.Instance().RadiobusServiceMaxBookDays);
            if (error != null)
            {
                ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, error);
                return;
            }

            var reservation = new ReservationData
            {
                ServiceID = lines[line].ServiceId.Value,
                PickupStopID = stops[from].id,
                DropoffStopID = stops[to].id,
                PickupTime = pickup,
                Seats = spinnerPersone.SelectedItemPosition + 1,
                Wheelchair = checkCarrozzina.Checked
            };
            // Nothing is sent until the user answers Si. No just closes the dialog.
            new AlertDialog.Builder(this)
                .SetTitle(LocalizedString.RadiobusPrenota)
                .SetMessage(LocalizedString.RadiobusConfirmPrenotazione)
                .SetPositiveButton(LocalizedString.Si, (s, a) => Prenota(reservation))
                .SetNegativeButton(LocalizedString.No, (s, a) => { })
                .Show();
        }

        /// <summary>
        /// The text that refuses a pickup, or null: a day before today or past the days that can
        /// be booked (maxBookDays, 0 = no limit), a time outside the service's first to last
        /// pickup (the span may cross midnight), a time already gone. An unknown service time is
        /// left to the server.
        /// </summary>
        public static string PickupError(DateTime pickup, DateTime now, ServiceTimeResultData serviceTime, int maxBookDays)
        {
            // && binds tighter than ||, so the day limit applies only when maxBookDays > 0. With
            // 7, today plus 7 days is accepted and today plus 8 is refused.
            if (pickup.Date < now.Date || maxBookDays > 0 && pickup.Date > now.Date.AddDays(maxBookDays))
            {
                return LocalizedString.RaduobusAlertDate1;
            }
            var t = pickup.TimeOfDay;
            // If either bound fails to parse, the window check is skipped. With 06:00 to 20:00
            // both ends are accepted. With 22:00 to 02:00 (start after last) the span crosses
            // midnight: 23:30 and 01:00 pass, 03:00 fails.
            if (serviceTime != null && TimeSpan.TryParse(serviceTime.StatTime, out var start) && TimeSpan.TryParse(serviceTime.LastScheduleTime, out var last)
                && !(start <= last ? t >= start && t <= last : t >= start || t <= last))
            {
                return LocalizedString.RaduobusAlertDate2;
            }
            // Only a time already gone today is left here, because earlier days were refused
            // above. The checks run in order: date first, then window, then past.
            return pickup < now ? LocalizedString.RaduobusAlertDate3 : null;
        }

        async void Prenota(ReservationData reservation)
        {
            try
            {
                // A null response counts as a failure and gets the generic message.
                if (await new WsRDQController().InsertReservationAsync(reservation) == null)
                {
                    ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, LocalizedString.MsgErrorGeneric);
                    return;
                }
                FirebaseAnalyticsManager.TrackEvent(this, "prenotazione_radiobus", reservation.ServiceID.ToString(), "");
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, LocalizedString.RadiobusPostPrenotazione, ToastLength.Long).Show();
                    // Closing returns to the caller. RadiobusHomeFragment reloads its list on
                    // resume, so the new reservation shows.
                    Finish();
                });
            }
            catch (UnauthorizedAccessException)
            {
                AppPreferences.Logout(true, this);
                // The same sign-out as in OnCreate, for a session that expires while booking.
                RunOnUiThread(Finish);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// The server's refusal (the text of its ExceptionMessage) or a generic message.
        /// </summary>
        void ShowError(Exception ex)
        {
            FirebaseAnalyticsManager.TrackError(this, "PercorsoRadiobusActivity - " + ex.Message);
            // An empty message falls back to RadiobusNonDisponibile.
            ViewUtility.DisplayAlert(this, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) ? LocalizedString.RadiobusNonDisponibile : ex.Message);
        }
    }
}
