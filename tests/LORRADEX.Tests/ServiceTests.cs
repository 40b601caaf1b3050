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
        public async Task MetroStatusListsLinesWithTheirDirections()
        {
            var status = await new WsStatusMetroController().GetAsyncStatusMetro();
            Assert.Equal(new[] { "M1", "M2", "M3" }, status.Lines.Select(l => l.Name));
            Assert.Equal(new[] { "Stazione Nord", "Navigli Sud" }, status.Lines[1].Status.Select(d => d.Direction));
            Assert.NotEmpty(status.Alert.AlertTitle);
        }

        [Fact]
        public async Task NewsListAndOneItem()
        {
            var news = new WsNewsController();
            var list = await news.GetAsyncNewsInfoTraffic(default);
            Assert.Equal(new[] { 101, 102 }, list.Select(n => n.id));
            var item = await news.GetAsyncNewsInfoTrafficDett("102", default);
            Assert.Equal(list[1].title, item.title);
            Assert.Equal("'9','54'", item.lines);
            Assert.Null(await news.GetAsyncNewsInfoTrafficDett("999", default));
        }

        [Fact]
        public async Task GeocoderSearchFindsAStopOrNothing()
        {
            var geo = new WsGeoCoderController();
            var hit = await geo.GetAsyncGeoGiromilano("Piazza Centrale");
            Assert.Contains(hit.rows, r => r.address == "Piazza Centrale" && r.coordinates.Count == 2);
            Assert.Null(await geo.GetAsyncGeoGiromilano("Nessun Posto"));
        }

        [Fact]
        public async Task JourneyBetweenTwoStopsTakesALineOfTheNetwork()
        {
            // Parco Ovest to Borgo Orientale, the two ends of M1 (ATMDB.sql).
            var journey = await new WsGeoCoderController().GetAsyncPercorso(new RequestPercorso
            {
                latStart = "45.4680", lonStart = "9.1500", latEnd = "45.4700", lonEnd = "9.2300",
                startDescr = "Parco Ovest", endDescr = "Borgo Orientale", option = "0", transportMean = "0"
            });
            var actions = journey.Journey[0].Journey.Actions;
            Assert.Equal("M1", actions.First(a => a.Type == "TAKE_MEAN").Name);
            Assert.Equal(new double?[] { 45.47, 9.23 }, actions.Last(a => a.Type == "GET_OFF_AT").Coordinates);
        }

        [Fact]
        public async Task SignInWithAUserAndWithAWrongPassword()
        {
            var membership = new WsMembershipController();
            Assert.Equal((LoginStatus)1, (await membership.GetValidateUserAsync("mario.rossi@example.com", "wrong")).LoginStatus);
            Assert.False(AppPreferences.IsUserLogged);

            var ok = await membership.GetValidateUserAsync("anna.bianchi@example.com", "Tram-2024");
            Assert.Equal(LoginStatus.Success, ok.LoginStatus);
            Assert.Equal(ok.AccessToken, AppPreferences.AccessToken);
            Assert.Equal("Bianchi", AppPreferences.User.LastName);
            Assert.NotEmpty(ok.Message.AlertTitle);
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
            Assert.NotEqual(old, AppPreferences.AccessToken);

            (await http.PostAsync($"{url}/test/expire?token={AppPreferences.AccessToken}", null)).EnsureSuccessStatusCode();
            AppPreferences.RefreshToken = "unknown";
            await Assert.ThrowsAnyAsync<System.Exception>(() => membership.GetUserAsync());
            Assert.False(AppPreferences.IsUserLogged);
        }

        [Fact]
        public async Task DatabaseUpdateIsDownloadedAndSwappedIn()
        {
            await Inizializzazione.SetupDB();
            var tables = DataInfoTabelleController.GetInfoTabelles().ToList();
            tables.ForEach(t => t.last_Update = "2024-06-01T00:00:00");
            DataInfoTabelleController.InsertOrReplaceAllInfoTabelle(tables);

            await Inizializzazione.UpdateDBService(() => { });
            // The asset's date (ATMDB.sql) is back: the device holds the served ATMDB.db; no update is left (404).
            Assert.Equal(new System.DateTime(2025, 1, 15, 6, 0, 0), AppPreferences.UpdateServiceLastUpdated);
            Assert.False(File.Exists(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "appdb", "ATMDB.db")));
            Assert.Null(await new WsUpdateDBController().GetUpdateStatusAsync(AppPreferences.UpdateServiceLastUpdated));
        }
    }
}
