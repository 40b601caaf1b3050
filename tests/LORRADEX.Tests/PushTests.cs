using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Xunit;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Push: the token Firebase hands the app reaches the push hub; a message becomes a
    /// notification whose tap opens what it names. The background data update.
    /// </summary>
    public class PushTests
    {
        [Fact]
        public void SignInRegistersThePushTokenWithTheUsersTags() => TestApp.Run(shell =>
        {
            shell.Run("menu nav_track_cards");
            shell.Run("tap textViewLogin");
            shell.Run("type loginUser mario.rossi@example.com");
            shell.Run("type loginPassword Treno2024!");
            shell.Run("tap loginButton");
            var md5 = AppPreferences.UsernameMD5;
            bool registered() { lock (Device.Calls) return Device.Calls.Any(c => c.StartsWith("NotificationHub.Register ") && c.Contains(" device-push-token [") && c.Contains($"card_{md5}_it") && c.Contains($"rdq_{md5}")); }
            Assert.True(SpinWait.SpinUntil(registered, 30000), string.Join("\n", Device.Calls.Where(c => c.StartsWith("NotificationHub"))));
        });

        [Fact]
        public void PushNotificationTapsOpenTravelCardsAndTheNews() => TestApp.Run(shell =>
        {
            // From the home screen, whose loaders are still at work when the push swaps it out.
            Assert.Contains("fragments: WalletFragment", shell.Run("push card 1"));
            var page = shell.Run("push Infotraffico 101");
            Assert.Contains("Notify Infotraffico: push 101", Device.Calls);
            Assert.Contains("== WebViewActivity", page);
            Assert.Contains("Le corse sono deviate fino a nuovo avviso.", page);
        });

        [Fact]
        public async Task DataUpdateCutShortKeepsTheOldDatabase()
        {
            TestDevice.Fresh();
            FirebaseAnalyticsManager.TrackView(Application.Context, null);
            var url = TestServer.Start();
            await Inizializzazione.SetupDB();
            var tables = DataInfoTabelleController.GetInfoTabelles().ToList();
            tables.ForEach(t => t.last_Update = "2024-06-01T00:00:00");
            DataInfoTabelleController.InsertOrReplaceAllInfoTabelle(tables);
            using (var http = new HttpClient()) (await http.PostAsync(url + "/test/cut-update", null)).EnsureSuccessStatusCode();

            // The device keeps its database and its date: no half-written one is swapped in.
            await Inizializzazione.UpdateDBService(() => { });
            Assert.Equal(new DateTime(2024, 6, 1), AppPreferences.UpdateServiceLastUpdated);
        }
    }
}
