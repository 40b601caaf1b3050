/*
 * Covers sign-in, the reserved area, tickets, purchase and travel cards, as a user steps through
 * them in the shell against the test web service. Tests that do not exercise login itself sign in
 * through SignIn, which calls the membership controller directly and stores the session the
 * screens then read. Row finds a list row's number by its text, so steps pick rows by content
 * instead of by position. Some tests seed the service or the local database first, and then check
 * the screen, the stored preferences or the service's answer.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using StandIn;
using Xunit;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Sign-in and the user's area; tickets, purchase and travel cards, as a user goes through them.
    /// </summary>
    public class WalletTests
    {
        /// <summary>
        /// Runs the sign-in on a pool thread and blocks until it ends; Task.Run keeps the async
        /// call's continuations off the thread that is waiting.
        /// </summary>
        static void SignIn(string user, string password) => Task.Run(() => new WsMembershipController().GetValidateUserAsync(user, password)).Wait();

        /// <summary>The number of the list row that shows the text.</summary>
        static string Row(string screen, string text) => Regex.Match(screen, @"\[(\d+)\][^\n]*" + Regex.Escape(text)).Groups[1].Value;

        [Fact]
        public void SignInFromTheWalletRightAndWrong() => TestApp.Run(shell =>
        {
            shell.Run("menu nav_tickets");
            shell.Run("tap textViewLogin");
            // Tapping login with empty fields shows the user-required message.
            Assert.Contains(LocalizedString.UserObbligatorio, shell.Run("tap loginButton"));
            shell.Run("dialog OK");
            shell.Run("type loginUser mario.rossi@example.com");
            shell.Run("type loginPassword Treno2025!");
            // A wrong password shows the service's error and keeps the user signed out.
            Assert.Contains("Email o password non corretti", shell.Run("tap loginButton"));
            Assert.False(AppPreferences.IsUserLogged);
            shell.Run("dialog OK");
            shell.Run("type loginPassword Treno2024!");
            // The correct password opens the tickets and stores the user name.
            Assert.Contains("fragments: WalletTicketsFragment", shell.Run("tap loginButton"));
            Assert.Equal("mario.rossi@example.com", AppPreferences.Username);
        });

        [Fact]
        public void ProfileAreaSavesThePhoneAndLogoutEndsTheSession() => TestApp.Run(shell =>
        {
            shell.Run("menu item_Profilo");
            shell.Run("tap notLoggedLogin");
            shell.Run("type loginUser mario.rossi@example.com");
            shell.Run("type loginPassword Treno2024!");
            // Signing in from the profile returns to the home fragment.
            Assert.Contains("fragments: HomeFragment", shell.Run("tap loginButton"));
            shell.Run("menu item_Profilo");
            shell.Run("tap buttonArea");
            shell.Run("type areaTelefono +39 333 7654321");
            shell.Run("tap areaSalva");
            // The area reads the user from the server again.
            Assert.Contains("\"+39 333 7654321\"", shell.Run("tap buttonArea"));
            shell.Run("back");
            var ask = shell.Run("tap buttonLogout");
            Assert.Contains(LocalizedString.SeiSicuro, ask);
            Assert.DoesNotContain("open)", ask);
            // Confirming the logout returns home and clears the session.
            Assert.Contains("fragments: HomeFragment", shell.Run("dialog " + LocalizedString.Si));
            Assert.False(AppPreferences.IsUserLogged);
        });

        [Fact]
        public void PasswordRecoveryAnswersAKnownEmailAndNotAnUnknownOne() => TestApp.Run(shell =>
        {
            shell.Run("menu item_Profilo");
            shell.Run("tap notLoggedLogin");
            shell.Run("tap loginRecovery");
            shell.Run("type recoveryEmail mario.rossi.example.com");
            // An email without an at sign is rejected as not valid.
            Assert.Contains(LocalizedString.EmailNotValid, shell.Run("dialog " + LocalizedString.BtnPasswordRecovery));
            shell.Run("dialog OK");
            shell.Run("tap loginRecovery");
            shell.Run("type recoveryEmail mario.rossi@example.com");
            // A known email gets the positive message with the address filled in, and an unknown
            // one later gets the negative message.
            Assert.Contains(string.Format(LocalizedString.MsgRecoveryPasswordPositiveResult, "mario.rossi@example.com"), shell.Run("dialog " + LocalizedString.BtnPasswordRecovery));
            shell.Run("dialog OK");
            shell.Run("tap loginRecovery");
            shell.Run("type recoveryEmail nessuno@example.com");
            Assert.Contains(LocalizedString.MsgRecoveryPasswordNegativeResult, shell.Run("dialog " + LocalizedString.BtnPasswordRecovery));
        });

        [Fact]
        public void ProfileDeletionIsRefusedWithATicketInUseThenDone() => TestApp.Run(shell =>
        {
            SignIn("luca.verdi@example.com", "Metro-2024");
            // A ticket that expires in an hour counts as in use and blocks deletion; moving its
            // expiry a minute into the past lets the deletion go ahead.
            var ticket = new Ticket { MobileTicketId = "T1", ExpirationTimeStamp = System.DateTime.Now.AddHours(1).ToString("s") };
            DataTicketController.InsertOrUpdateTicket(ticket);
            shell.Run("menu item_Profilo");
            shell.Run("tap buttonArea");
            Assert.Contains(LocalizedString.DeleteUserTicket, shell.Run("tap areaDeleteUser"));
            shell.Run("dialog OK");
            ticket.ExpirationTimeStamp = System.DateTime.Now.AddMinutes(-1).ToString("s");
            DataTicketController.InsertOrUpdateTicket(ticket);
            shell.Run("tap areaDeleteUser");
            shell.Run("dialog " + LocalizedString.Si);
            // Deletion takes two confirmations, after which the profile shows the not-logged
            // container.
            Assert.Contains("containerNotLogged", shell.Run("dialog " + LocalizedString.DeleteUserButton));
            Assert.False(AppPreferences.IsUserLogged);
            // The account no longer exists on the service, so signing in with the same credentials
            // fails.
            Assert.NotEqual(LoginStatus.Success, Task.Run(() => new WsMembershipController().GetValidateUserAsync("luca.verdi@example.com", "Metro-2024")).Result.LoginStatus);
        });

        [Fact]
        public void PasswordIsChangedOnlyWithTheCurrentOneAndTwoEqualNewOnes() => TestApp.Run(shell =>
        {
            SignIn("anna.bianchi@example.com", "Tram-2024");
            shell.Run("menu item_Profilo");
            shell.Run("tap buttonArea");
            shell.Run("type areaPasswordCorrente Tram-2024");
            shell.Run("type areaPasswordNuova Bus-2025");
            shell.Run("type areaPasswordRipeti Bus-2026");
            // Different new and repeated passwords are refused before the current one is checked.
            Assert.Contains(LocalizedString.AreaRiservataPasswordDontMatch, shell.Run("tap areaCambiaPassword"));
            shell.Run("dialog OK");
            shell.Run("type areaPasswordRipeti Bus-2025");
            shell.Run("type areaPasswordCorrente Tram-2023");
            // A wrong current password is refused with the service's message.
            Assert.Contains("Password attuale errata", shell.Run("tap areaCambiaPassword"));
            shell.Run("dialog OK");
            shell.Run("type areaPasswordCorrente Tram-2024");
            // With all three fields correct, the change alert shows.
            Assert.Contains(LocalizedString.AreaRiservataCambiaPasswordAlert, shell.Run("tap areaCambiaPassword"));

            var membership = new WsMembershipController();
            // Signing in with the new password proves that the change reached the service.
            Assert.Equal(LoginStatus.Success, Task.Run(() => membership.GetValidateUserAsync("anna.bianchi@example.com", "Bus-2025")).Result.LoginStatus);
            // The stand-in user gets the password back for the other tests.
            Assert.True(Task.Run(() => membership.ChangePasswordAsync(new ChangePassword { CurrentPassword = "Bus-2025", NewPassword = "Tram-2024" })).Result.Result);
        });

        [Fact]
        public void WalletListsTheTicketsAndValidationIsRefusedOrValid() => TestApp.Run(shell =>
        {
            // Seeds the user's wallet on the test service with two tickets, one whose single
            // validation is already used and one that is unused.
            using (var http = new HttpClient())
                http.PostAsync(TestServer.Start() + "/test/wallet?email=mario.rossi@example.com", new StringContent(
                    "[{\"Description\":\"Biglietto esaurito\",\"Price\":2.2,\"MaxValidationsAllowed\":1,\"Validations\":1},{\"Description\":\"Biglietto nuovo\",\"Price\":2.2,\"MaxValidationsAllowed\":1}]",
                    Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            SignIn("mario.rossi@example.com", "Treno2024!");
            var list = shell.Run("menu nav_tickets");
            // Rows are picked by description, so the test does not depend on their order in the
            // list.
            shell.Run("item list " + Row(list, "Biglietto esaurito"));
            shell.Run("tap qr_frame");
            shell.Run("dialog " + LocalizedString.Si);
            // Validating the used-up ticket shows the no-validations message and puts no ticket in
            // use.
            Assert.Contains("Convalide esaurite", shell.Run("dialog " + LocalizedString.Capito));
            shell.Run("dialog OK");
            Assert.False(DataTicketController.TickedInUsed);

            shell.Run("back");
            shell.Run("item list " + Row(list, "Biglietto nuovo"));
            shell.Run("tap qr_frame");
            shell.Run("dialog " + LocalizedString.Si);
            // The unused ticket validates, shows its expiry and counts as in use.
            Assert.Contains("TextView#ticket_expiry", shell.Run("dialog " + LocalizedString.Capito));
            Assert.True(DataTicketController.TickedInUsed);
            // A ticket in use blocks logout.
            shell.Run("back");
            shell.Run("back");
            shell.Run("menu item_Profilo");
            // With a ticket in use, the logout tap shows the in-use message.
            Assert.Contains(LocalizedString.TicketMessageInUso, shell.Run("tap buttonLogout"));
        });

        [Fact]
        public void BuyOpensTheUnpaidPaymentPageAndAddsNoTicket() => TestApp.Run(shell =>
        {
            SignIn("anna.bianchi@example.com", "Tram-2024");
            // A user with no tickets sees the first line of the no-tickets message.
            Assert.Contains(LocalizedString.NoTicketsToUse.Split('\n')[0], shell.Run("menu nav_tickets"));
            // Buying opens the payment page with the URL-encoded user and the custom-tab marker.
            Assert.Contains("/pay/ticket?user=anna.bianchi%40example.com&customtab=Android", shell.Run("tap layoutAcquista"));
            var back = shell.Run("back");
            Assert.Contains(LocalizedString.NoTicketsToUse.Split('\n')[0], back);
            // Returning without paying leaves the no-tickets message and no ticket list.
            Assert.DoesNotContain("ListView#List", back);
        });

        [Fact]
        public void TravelCardIsAddedOnlyWithASerialThenRemoved() => TestApp.Run(shell =>
        {
            SignIn("mario.rossi@example.com", "Treno2024!");
            shell.Run("menu nav_track_cards");
            shell.Run("tap layoutAggiungiTessera");
            shell.Run("type tesseraNumeroIdentificativo 2");
            shell.Run("type tesseraCodiceFiscale rssmra80a01f205x");
            // A number and a tax code without a serial fail to add the card.
            Assert.Contains(LocalizedString.AbbonamentiErroreAggiunta, shell.Run("tap tesseraAggiungi"));
            shell.Run("dialog OK");
            shell.Run("type tesseraSeriale 987654321");
            // With a serial the card is added, a toast confirms it and the list grows to two rows.
            var list = shell.Run("tap tesseraAggiungi");
            Assert.Contains(LocalizedString.AbbonamentiTesseraAggiunta, Device.Toasts);
            Assert.Contains("ListView#List (2 rows)", list);

            // The new row is found by its number and serial, then removed, which leaves one row
            // without that serial.
            shell.Run("item list " + Row(list, "2 987654321"));
            shell.Run("tap remove_card_button");
            list = shell.Run("dialog " + LocalizedString.Si);
            Assert.Contains("ListView#List (1 rows)", list);
            Assert.DoesNotContain("987654321", list);
        });

        [Fact]
        public void SmsTicketPreparesTheMessageForTheTicketNumber() => TestApp.Run(shell =>
        {
            SignIn("mario.rossi@example.com", "Treno2024!");
            shell.Run("menu nav_tickets");
            shell.Run("tap textAcquistaSMS");
            // The SMS option opens an SMSTO intent with the number and body the app fills in; the
            // test runs in English.
            Assert.Contains("opened outside the app: android.intent.action.SENDTO smsto:4800000 Bundle[[sms_body, BIGLIETTO]]", shell.Run("tap buttonText"));
        }, language: "en");

        /// <summary>Signs in as the README user with a travel card and opens the card's detail.</summary>
        static void OpenMariosCard(Shell shell)
        {
            SignIn("mario.rossi@example.com", "Treno2024!");
            shell.Run("menu nav_track_cards");
            // The first card row is opened.
            shell.Run("item list 0");
        }

        [Fact]
        public void TravelCardRenewalOpensTheUnpaidPaymentPageAndTheCardStaysAsItWas() => TestApp.Run(shell =>
        {
            OpenMariosCard(shell);
            // Renewal opens the recharge payment page for the card.
            Assert.Contains("/pay/recharge?card=123456789", shell.Run("tap button_Purchase"));
            shell.Run("back");
            // Going back twice without paying shows the card's validity period unchanged, with the
            // English label.
            Assert.Contains("\"Valid for: 01/01/2026 - 01/31/2026\"", shell.Run("back"));
        }, language: "en");

        [Fact]
        public void TravelCardReceiptsAreListedAndOneIsDownloaded() => TestApp.Run(shell =>
        {
            OpenMariosCard(shell);
            // The receipts list offers a Download entry, and tapping it hands a receipt URL to the
            // browser.
            Assert.Contains("\"Download\"", shell.Run("tap ricevuteButton"));
            Assert.Matches(@"opened outside the app: browser \S+/receipt/", shell.Run("tap Download"));
        }, language: "en");
    }
}
