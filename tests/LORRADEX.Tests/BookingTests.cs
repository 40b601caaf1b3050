/*
 * Drives the app through a text shell to book, list and cancel radiobus rides and to book and
 * delete LORRADEX Point tickets. Each check reads a screen dump returned by shell.Run, or the
 * app's toasts and dialogs, and some also ask the web controllers directly. Each test runs inside
 * TestApp.Run, which hands it the shell. All three radiobus tests sign in first, and NewRide moves
 * the server's service clock to 23:00 before it fills the booking form.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using LORRADEX.CoreShared;
using LorbeVo;
using Xunit;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Radiobus rides and LORRADEX Point bookings, as a user makes them.
    /// </summary>
    public class BookingTests
    {
        /// <summary>
        /// Runs the sign-in call on a pool thread and blocks until it ends, so every later step
        /// starts after sign-in has finished.
        /// </summary>
        static void SignIn() => Task.Run(() => new WsMembershipController().GetValidateUserAsync("anna.bianchi@example.com", "Tram-2024")).Wait();

        /// <summary>Opens a new radiobus booking, going from the first stop to the second at the given time.</summary>
        static void NewRide(StandIn.Shell shell, DateTime pickup)
        {
            SignIn();
            // The service runs from 22:00 to 02:00: at noon it is opened for this booking.
            using (var http = new HttpClient())
                http.PostAsync(TestServer.Start() + "/test/rdq-time?at=23:00", null).Result.EnsureSuccessStatusCode();
            Assert.Contains("RadiobusHomeFragment", shell.Run("menu nav_radiobus"));
            shell.Run("tap radiobusNuovaPrenotazione");
            shell.Run("item radiobusLinea 0");
            shell.Run("item radiobusA 1");
            // The form takes the date as yyyy-MM-dd and the time as HH:mm, so a 23:50 pickup is
            // typed as 23:50. The booking is left unconfirmed, so callers must answer the dialog.
            shell.Run("type radiobusData " + pickup.ToString("yyyy-MM-dd"));
            shell.Run("type radiobusOra " + pickup.ToString("HH:mm"));
            shell.Run("tap radiobusPrenota");
        }

        [Fact]
        public void RadiobusRideIsBookedListedAndCancelled() => TestApp.Run(shell =>
        {
            // Six days ahead at 23:50 falls inside the 22:00 to 02:00 service window, so the
            // booking goes through.
            var pickup = DateTime.Today.AddDays(6).AddHours(23).AddMinutes(50);
            NewRide(shell, pickup);
            var list = shell.Run("dialog " + LocalizedString.Si);
            Assert.Contains(LocalizedString.RadiobusPostPrenotazione, Device.Toasts);
            Assert.Contains("RadiobusHomeFragment", list);
            // The shell prints texts in quotes, so the row reads: time, from-label, first stop,
            // to-label, second stop.
            Assert.Contains("23:50\" \"" + LocalizedString.Da + "\" \"Borgo Orientale\" \"" + LocalizedString.A + "\" \"Piazza del Mercato\"", list);

            Assert.Contains("DettaglioPrenotazioneActivity", shell.Run("item radiobusPrenotazioni 0"));
            shell.Run("tap prenotazioneAnnulla");
            Assert.Contains("RadiobusHomeFragment", shell.Run("dialog " + LocalizedString.Si));
            // Reads the reservations straight from the web controller, and AuthUserAsync must come
            // before GetReservationsAsync.
            var rides = Task.Run(async () => { var c = new WsRDQController(); await c.AuthUserAsync(); return (await c.GetReservationsAsync()).Data; }).Result;
            // Single fails on zero or several rides at that pickup time. The cancelled ride stays
            // in the list, flagged as cancelled.
            Assert.True(rides.Single(r => r.PickupTime == pickup).IsCancellata());
        });

        [Fact]
        public void RadiobusRideOutsideTheServiceTimeIsRefused() => TestApp.Run(shell =>
        {
            NewRide(shell, DateTime.Today.AddDays(1).AddHours(12));
            Assert.Equal(LocalizedString.RaduobusAlertDate2, Device.TopDialog?.Message);
        });

        [Fact]
        public void RadiobusBookingIsRefusedOutsideTheServiceHours() => TestApp.Run(shell =>
        {
            // No service clock is set here, so tapping for a new booking brings up the
            // not-authorized message, which is dismissed with OK.
            SignIn();
            shell.Run("menu nav_radiobus");
            Assert.Contains(LocalizedString.RadiobusNotAuthorized, shell.Run("tap radiobusNuovaPrenotazione"));
            Assert.Contains("RadiobusHomeFragment", shell.Run("dialog OK"));
        });

        [Fact]
        public void PointTicketIsBookedShownAndDeleted() => TestApp.Run(shell =>
        {
            shell.Run("menu nav_lorradex_point");
            shell.Run("item List 2");
            shell.Run("item List 1");
            // The second day (the first may be today, too close to be cancelled), then its first slot.
            shell.Run("item List 1");
            // Sets the count on the open dialog's NumberPicker directly, then button1 confirms it.
            Device.TopDialog.ContentView.FindViewById<NumberPicker>(Resource.Id.numberPicker).Value = 1;
            shell.Run("tap button1");
            shell.Run("item List 2");
            shell.Run("tap button1");
            shell.Run("tap lorradexPointSearchButton");
            var ticket = shell.Run("dialog " + LocalizedString.Si);
            Assert.Contains("LORRADEXPointTicketFragment", ticket);
            Assert.Contains("textViewPrinterCode \"B", ticket);

            var booked = LocalizedString.LorradexPointTicket + ": Point Stazione Nord";
            Assert.Contains(booked, shell.Run("back"));
            shell.Run("item List 1");
            shell.Run("tap textViewPrenota");
            Assert.DoesNotContain(booked, shell.Run("dialog " + LocalizedString.Si));
            // Once the only ticket is deleted, the controller returns null rather than an empty
            // list.
            Assert.Null(Task.Run(() => new WsLORRADEXPointController().GetTicketsAsync()).Result);
        });

        [Fact]
        public void PointBookingPastUserMaxTicketsIsRefused() => TestApp.Run(shell =>
        {
            Task.Run(async () =>
            {
                var c = new WsLORRADEXPointController();
                // Takes the slots of all days for these ids, flattened into one list, and books
                // the first three through the controller.
                var slots = (await c.GetBookingSlotAsync(2, 21)).SelectMany(d => d.Slots).ToList();
                for (int i = 0; i < 3; i++)
                    await c.PostBookingAsync(2, 21, new BookRequest { BookingDateFrom = slots[i].StartTime, BookingDateTo = slots[i].EndTime });
            }).Wait();

            Assert.Contains("(6 rows)", shell.Run("menu nav_lorradex_point"));
            shell.Run("item List 5");
            shell.Run("item List 1");
            // Choosing a date past the user's maximum shows this alert, and the date screen stays
            // closed.
            Assert.Equal(LocalizedString.LorradexPointPrenotazioneMax, Device.TopDialog?.Message);
            Assert.DoesNotContain("LORRADEXPointDetailDateFragment", shell.Screen());
        });
    }
}
