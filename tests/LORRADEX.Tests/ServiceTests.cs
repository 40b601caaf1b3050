/*
 * Calls the app's web controllers directly, without the UI, against the test web service that the
 * constructor starts. xUnit creates a new class instance for each test. Each test therefore gets
 * its own new device data folder and analytics state before it makes its calls.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Xunit;

namespace LORRADEX.Tests
{
    /// <summary>
    /// The app's own web controllers against the web service stand-in.
    /// </summary>
    public class ServiceTests
    {
        readonly string url;

        public ServiceTests()
        {
            TestDevice.Fresh();
            // Analytics as the home screen leaves it (its first TrackView), before the calls below track events.
            FirebaseAnalyticsManager.TrackView(Android.App.Application.Context, null);
            url = TestServer.Start();
        }

        [Fact]
        public async Task NewsItemThatIsNotThereIsNull()
        {
            // An id the service does not know yields null, not an exception.
            Assert.Null(await new WsNewsController().GetAsyncNewsInfoTrafficDett("999", default));
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshedAfterA401AndARejectedRefreshLogsOut()
        {
            var membership = new WsMembershipController();
            await membership.GetValidateUserAsync("mario.rossi@example.com", "Treno2024!");
            var old = AppPreferences.AccessToken;
            using var http = new HttpClient();
            (await http.PostAsync($"{url}/test/expire?token={old}", null)).EnsureSuccessStatusCode();
            await membership.GetUserAsync();
            // After the refresh, the stored access token differs from the expired one.
            Assert.NotEqual(old, AppPreferences.AccessToken);

            (await http.PostAsync($"{url}/test/expire?token={AppPreferences.AccessToken}", null)).EnsureSuccessStatusCode();
            // With the token expired again and an unknown refresh token, the refresh is refused,
            // the call throws and the user is logged out.
            AppPreferences.RefreshToken = "unknown";
            await Assert.ThrowsAnyAsync<System.Exception>(() => membership.GetUserAsync());
            Assert.False(AppPreferences.IsUserLogged);
        }

        [Fact]
        public async Task DatabaseUpdateIsDownloadedAndSwappedIn()
        {
            await Inizializzazione.SetupDB();
            var tables = DataInfoTabelleController.GetInfoTabelles().ToList();
            // Every table's last update is moved to an earlier time so that the update check has
            // newer data to fetch.
            tables.ForEach(t => t.last_Update = "2024-06-01T00:00:00");
            DataInfoTabelleController.InsertOrReplaceAllInfoTabelle(tables);

            await Inizializzazione.UpdateDBService(() => { });
            // The asset's date (ATMDB.sql) is back: the device holds the served ATMDB.db; no update is left (404).
            Assert.Equal(new System.DateTime(2025, 1, 15, 6, 0, 0), AppPreferences.UpdateServiceLastUpdated);
            // Once the database has been swapped in, the downloaded file no longer sits in the app
            // data folder.
            Assert.False(File.Exists(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "appdb", "ATMDB.db")));
            // Asking again from the new date finds no update, and the controller returns that as
            // null.
            Assert.Null(await new WsUpdateDBController().GetUpdateStatusAsync(AppPreferences.UpdateServiceLastUpdated));
        }
    }
}
