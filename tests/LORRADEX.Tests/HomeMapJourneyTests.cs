using System;
using System.Text.RegularExpressions;
using Android.App;
using LORRADEX.CoreShared.Utils;
using LorbeVo;
using Xunit;

namespace LORRADEX.Tests
{
    public class HomeMapJourneyTests
    {
        static string Marker(string screen, string title) => Regex.Match(screen, @"marker (\d+): " + Regex.Escape(title)).Groups[1].Value;

        [Fact]
        public void HomeShowsMetroNewsAndAFavouriteAndKeepsAMovedSection() => TestApp.Run(shell =>
        {
            // Favourites keep the stop code (poi_object_id): 10103 is the metro stop Piazza Centrale.
            FavouriteManager.UpdateFavouritePois(null, "10103", 10, true);
            var home = shell.Run("menu nav_home");
            Assert.Contains("<Metro_M1_active>", home);
            Assert.Contains("Line M2: diversion for works", home);
            Assert.Contains("textViewPoiCell \"Piazza Centrale\"", home);
            Assert.Contains("M1 to Borgo Orientale", home);
            Assert.True(home.IndexOf("textView_favuorites_stop_label") < home.IndexOf("TextView_News"));

            shell.Run("tap ImageView_arrowUpNews");
            shell.Run("menu nav_metro");
            home = shell.Run("menu nav_home");
            Assert.True(home.IndexOf("TextView_News") < home.IndexOf("textView_favuorites_stop_label"));
        }, language: "en");

        [Fact]
        public void HomeTileOpensItsSection() => TestApp.Run(shell =>
        {
            Assert.Contains("fragments: PathFragment", shell.Run("tap layout_rout"));
            shell.Run("menu nav_home");
            Assert.Contains("fragments: FindStopFragment", shell.Run("tap layout_stops"));
        });

        [Fact]
        public void TrackingConsentIsAskedOnceWhenRefreshesRace() => TestApp.Run(shell =>
        {
            AppPreferences.CanTrackActivity = null;
            var home = (HomeFragment)((MainActivity)Device.Current).SupportFragmentManager.FindFragmentByTag("HomeFragment");
            // The refreshes' workers wait together at the preferences, as two refreshes do at start
            // (view created, activity resumed).
            lock (typeof(Xamarin.Essentials.Preferences))
            {
                for (int i = 0; i < 4; i++) home.HandleRefresh(null, EventArgs.Empty);
                System.Threading.Thread.Sleep(1000);
            }
            shell.Run("screen");
            lock (Device.Dialogs) Assert.Single(Device.Dialogs);
        });

        [Fact]
        public void AroundMeListsNearbyStopsWithStatusAndOpensATicketPointsDetail() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_around");
            var list = shell.Run("tap layoutSlide");
            Assert.Contains("\"Piazza Centrale\"", list);
            Assert.Contains("\"M1 to Borgo Orientale\"", list);

            var map = shell.Run("marker " + Marker(list, "Piazza Centrale > - Tram 9"));
            var detail = shell.Run("marker " + Marker(map, "Edicola Piazza Centrale") + " info");
            Assert.Contains("fragments: PoiDetailsFragment", detail);
            Assert.Contains("\"Orari\" \"06:00 - 20:00\"", detail);
        }, language: "en");

        [Fact]
        public void JourneyBetweenTwoStopsShowsResultsAndOneOnTheMap() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_rout");
            shell.Run("tap search_from_text");
            shell.Run("type action_search Porta Sud");
            shell.Run("item listViewCommands 0");
            shell.Run("tap search_to_text");
            var found = shell.Run("type action_search Stazione Nord");
            shell.Run("item listViewCommands " + Regex.Match(found, @"\[(\d+)\] ""Stazione Nord \(Tram 9\)""").Groups[1].Value);
            var results = shell.Run("tap show_path_text");
            Assert.Contains("== ShowResultPathActivity", results);
            Assert.Contains("[1] <tram> \"9\"", results);

            var map = shell.Run("item listViewRoutes 1");
            Assert.Matches(@"map: \d+ markers, [1-9]\d* lines", map);
            Assert.Contains("Take Tram 9 Stazione Nord - Porta Sud towards Stazione Nord", map);
        }, language: "en");
    }
}
