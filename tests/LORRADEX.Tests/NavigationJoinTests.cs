/*
 * Checks the shortcuts that join one screen to another. The drawer header opens the profile setup.
 * The search buttons on the lines screen open line, stop and journey search. A place or stop
 * picked in search opens the around-me map with that pick as its first marker.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace LORRADEX.Tests
{
    public class NavigationJoinTests
    {
        [Fact]
        public void DrawerHeaderOpensProfile() => TestApp.Run(shell =>
        {
            shell.Run("menu home");
            var profile = shell.Run("tap txtUtenteLoggato");
            Assert.Contains("== DetailsActivity", profile);
            Assert.Contains("fragments: SetupFragment", profile);
        });

        [Fact]
        public void SearchShortcutsOpenLinesStopsAndJourney() => TestApp.Run(shell =>
        {
            // The lines screen is reopened before each tap because each shortcut replaces it with
            // its own search fragment.
            shell.Run("menu nav_lines");
            Assert.Contains("fragments: FindLinesFragment", shell.Run("tap searchLine"));
            shell.Run("menu nav_lines");
            Assert.Contains("fragments: FindStopFragment", shell.Run("tap searchStop"));
            shell.Run("menu nav_lines");
            Assert.Contains("fragments: PathFragment", shell.Run("tap searchRoute"));
        });

        [Fact]
        public void PlacePickedInAroundMeSearchShowsAroundMeOnIt() => TestApp.Run(shell =>
        {
            shell.Run("menu nav_around_me");
            shell.Run("tap textViewMarker");
            shell.Run("type action_search Corso Italia 5");
            var around = shell.Run("item listViewCommands 0");
            Assert.StartsWith("== MainActivity", around);
            Assert.Contains("fragments: AroundMeFragment", around);
            // The picked address becomes marker 0 on the around-me map.
            Assert.Contains("marker 0: Corso Italia 5", around);
        });

        [Fact]
        public void StopChosenInPlaceSearchShowsAroundMeOnIt() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_search_address");
            var found = shell.Run("type action_search Stazione");
            // The stop's row number is read from the result dump, so the test does not depend on
            // where the stop falls among the mixed place and stop results.
            var around = shell.Run("item listViewCommands " + Regex.Match(found, @"\[(\d+)\] ""Stazione Nord \(M2\)""").Groups[1].Value);
            Assert.StartsWith("== MainActivity", around);
            Assert.Contains("fragments: AroundMeFragment", around);
            // On the map the stop is labelled with its name followed by its line.
            Assert.Contains("marker 0: Stazione Nord > - M2", around);
        });
    }
}
