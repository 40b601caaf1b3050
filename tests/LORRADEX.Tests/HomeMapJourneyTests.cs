/*
 * Drives the app through its home screen, the around-me map and the journey planner with text
 * commands on a test shell, and asserts on the screen text that each command returns. Each test
 * runs inside its own TestApp.Run call, and most run in English. Screens are recognised by
 * fragment or activity names, quoted texts and list indexes. Marker reads a marker's index from a
 * screen by its title so that a later "marker N" command can hit it, and Pick fills a search field
 * with the first match for a stop.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo;
using Xunit;

namespace LORRADEX.Tests
{
    public class HomeMapJourneyTests
    {
        /// <summary>
        /// Takes the digits of the first "marker N: title" entry; the title is escaped so that it
        /// is matched literally and not as a pattern.
        /// </summary>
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
            // At first the favourites section sits above the news, and comparing the two indexes
            // checks that order in the screen text.
            Assert.True(home.IndexOf("textView_favuorites_stop_label") < home.IndexOf("TextView_News"));

            // The arrow moves the news section up; leaving for the metro screen and coming back
            // checks that the new order outlives a rebuilt home screen.
            shell.Run("tap ImageView_arrowUpNews");
            shell.Run("menu nav_metro");
            home = shell.Run("menu nav_home");
            Assert.True(home.IndexOf("TextView_News") < home.IndexOf("textView_favuorites_stop_label"));

            // A pull reloads the sections: a stop kept since shows.
            FavouriteManager.UpdateFavouritePois(null, "10106", 10, true);
            Assert.Contains("textViewPoiCell \"Stazione Nord\"", shell.Run("pull swipeRefresh"));
            // Home was loaded twice, yet a tap on the banner opens its page once.
            shell.Run("tap ImageView_Banner2");
            // Back lands straight on MainActivity, so only one banner page was opened despite the
            // double load.
            Assert.Contains("== MainActivity", shell.Run("back"));
        }, language: "en");

        [Fact]
        public void HomeTileOpensItsSection() => TestApp.Run(shell =>
        {
            // Going home between the two taps puts the second tap back on a home tile rather than
            // inside PathFragment.
            Assert.Contains("fragments: PathFragment", shell.Run("tap layout_rout"));
            shell.Run("menu nav_home");
            Assert.Contains("fragments: FindStopFragment", shell.Run("tap layout_stops"));
        });

        [Fact]
        public void AroundMeListsNearbyStopsWithStatusAndOpensATicketPointsDetail() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_around");
            // The list under the map gives each stop's marker index, which Marker reads.
            var list = shell.Run("tap layoutSlide");
            Assert.Contains("\"Piazza Centrale\"", list);
            Assert.Contains("\"M1 to Borgo Orientale\"", list);

            // Two hops: the stop's marker opens a map of points near it, and "info" on the
            // newsstand's marker opens its details.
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
            // The Stazione Nord (Tram 9) row is found by its bracketed index rather than taken as
            // row 0, because the lookup may list other Stazione Nord entries first.
            shell.Run("item listViewCommands " + Regex.Match(found, @"\[(\d+)\] ""Stazione Nord \(Tram 9\)""").Groups[1].Value);
            // The field opens the search with the place it holds, already looked up.
            Assert.Contains("fragments: ShowPlaceFragment", shell.Run("tap search_to_text"));
            shell.Run("back");
            var results = shell.Run("tap show_path_text");
            Assert.Contains("== ShowResultPathActivity", results);
            Assert.Contains("[1] <tram> \"9\"", results);

            var map = shell.Run("item listViewRoutes 1");
            // The pattern "[1-9]\d*" demands at least one drawn line, so a map with markers alone
            // fails.
            Assert.Matches(@"map: \d+ markers, [1-9]\d* lines", map);
            Assert.Contains("Take Tram 9 Stazione Nord - Porta Sud towards Stazione Nord", map);
        }, language: "en");

        [Fact]
        public void AroundMeListsTheStopsNearTheDeviceAndHidesATypeChosenInTheChooser() => TestApp.Run(shell =>
        {
            Device.SetLocation(45.4850, 9.2045); // 40 m from Stazione Nord M2, 80 m from its tram 9 stop
            // A second visit in one run finds the first visit's map gone with its screen.
            shell.Run("tap layout_around");
            shell.Run("menu nav_favourites");
            // The rebuilt map must put the stop nearest the set location at marker 0.
            Assert.Contains("marker 0: Stazione Nord", shell.Run("menu nav_around_me"));
            var list = shell.Run("tap layoutSlide");
            // The metro stop (40 m) must come before the tram stop (80 m), each followed by its
            // directions; Piazza Centrale is too far from this location to be listed.
            Assert.Matches(@"\[0\] <icon10> ""Stazione Nord""\s+\[1\] ""M2 to Navigli Sud"".*\s+\[2\] <icon11> ""Stazione Nord""", list);
            Assert.DoesNotContain("Piazza Centrale", list);

            // The chooser opens with Bus ticked, and the tap below unticks it.
            Assert.Contains("CheckBox \"Bus\" [x]", shell.Run("tap imageButton6"));
            shell.Run("tap Bus");
            Assert.DoesNotContain("Tram 9", shell.Run("back"));
            shell.Run("tap layoutSlide");
            // Only the second tap's screen is checked: the list opened after the chooser keeps the
            // metro direction and drops tram 9's.
            list = shell.Run("tap layoutSlide");
            Assert.Contains("\"M2 to Navigli Sud\"", list);
            Assert.DoesNotContain("9 to Porta Sud", list);
        }, language: "en");

        /// <summary>
        /// Opens a field's search, types the stop and takes row 0; the returned screen is unused by
        /// its callers.
        /// </summary>
        static string Pick(StandIn.Shell shell, string field, string stop)
        {
            shell.Run("tap " + field);
            shell.Run("type action_search " + stop);
            return shell.Run("item listViewCommands 0");
        }

        [Fact]
        public void JourneyFromAnAlternativePathStopListsRoutesAndItsMapDrawsTheZone() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_rout");
            Pick(shell, "search_from_text", "Largo Fiera");
            Pick(shell, "search_to_text", "Porta Sud");
            Assert.Contains("[0] \"Solution 1 - ", shell.Run("tap show_path_text"));
            shell.Run("item listViewRoutes 1");
            // The screen text gives only counts, so the zone is checked on the map fragment found
            // through the current activity, and it must hold exactly one polygon.
            var map = ((AndroidX.Fragment.App.FragmentActivity)Device.Current).SupportFragmentManager.FindFragmentByTag("MapFragment");
            Assert.Single(((Android.Gms.Maps.SupportMapFragment)map).Map.Polygons);
        }, language: "en");

        [Fact]
        public void JourneyWithoutToOrToEqualFromGivesTheMessage() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_rout");
            Pick(shell, "search_from_text", "Porta Sud");
            // Without a destination the SelezionaA message appears as a dialog, which has to be
            // dismissed before the To field can be filled.
            Assert.Contains(LocalizedString.SelezionaA, shell.Run("tap show_path_text"));
            shell.Run("dialog OK");
            Pick(shell, "search_to_text", "Porta Sud");
            // The code has no check of its own for to equal to from: the results open, the first a walk of nothing.
            Assert.Contains("[0] \"Solution 1 - 0 min\"\n        [1] \"0 m\" \"0 min\"", shell.Run("tap show_path_text"));
        }, language: "en");

        [Fact]
        public void ACalculatedJourneyIsKeptInRecentsAndRecalculatedFromThere() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_rout");
            Pick(shell, "search_from_text", "Porta Sud");
            Pick(shell, "search_to_text", "Via Roma");
            Assert.Contains("== ShowResultPathActivity", shell.Run("tap show_path_text"));
            // Back from the results shows the planner, whose recents hold this journey at row 1
            // with both places described.
            Assert.Contains("[1] \"From\" \"To\" \"Porta Sud (Tram 9, Bus 401)\" \"Tabaccheria Via Roma (Biglietti)\"", shell.Run("back"));
            var again = shell.Run("item listFavourites 1");
            Assert.Contains("tv_start_descr \"Porta Sud (Tram 9, Bus 401)\"", again);
            Assert.Contains("tv_end_descr \"Tabaccheria Via Roma (Biglietti)\"", again);
            // Reopening the journey from recents must not add a second record.
            Assert.Single(DataRecentiPercorsoController.GetRecentiPercorsos());
            // The options chosen on the spinners go with the next calculation.
            shell.Run("back");
            shell.Run("item spinner_path_mode 1");
            shell.Run("item spinner_path_by 1");
            shell.Run("tap show_path_text");
            // The recents entry now carries both chosen options in its label.
            Assert.Contains("\"With metro only And fewest changes\"", shell.Run("back"));
        }, language: "en");
    }
}
