/*
 * Checks the map's provider points, the renaming of a home address and a stop bookmarked from the
 * map. Each test drives the app through the shell in English, so literal texts such as "to" match
 * the screen dumps.
 */
using System.Text.RegularExpressions;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Xunit;

namespace LORRADEX.Tests
{
    public class FavouritesAndProviderPoiTests
    {
        [Fact]
        public void AroundMeShowsTheProviderPointsOfTheArea() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_around");
            shell.Run("tap imageButton6");
            // Switches on the points of type 40 in the filter. Back then returns to the map, whose
            // dump lists those points.
            shell.Run("tap " + LocalizedString.Poi + " 40");
            Assert.Contains("Bike station Piazza Centrale", shell.Run("back"));
            // Switched off again, the type's points leave the map.
            shell.Run("tap imageButton6");
            shell.Run("tap " + LocalizedString.Poi + " 40");
            Assert.DoesNotContain("Bike station Piazza Centrale", shell.Run("back"));
        }, language: "en");

        [Fact]
        public void RenamingAHomeAddressKeepsItOnTheHome() => TestApp.Run(shell =>
        {
            // The home address is written straight to local data, so the favourites list has it
            // without any map steps.
            DataFavouriteAddressesController.InsertFavouriteAddresses(new FavouriteAddresses { Descr = "Via Roma 1", DescrUtente = "Via Roma 1", Lat = 45.475, Lon = 9.2, Home = true });
            shell.Run("menu nav_favourites");
            shell.Run("tap imageArrow");
            shell.Run("dialog " + LocalizedString.Modifica);
            shell.Run("type textPreferitiDetailDescrPersonalizzataEdit Casa");
            shell.Run("tap textPreferitiSave");
            Assert.Contains("textName \"Casa\"", shell.Run("menu nav_home"));
        }, language: "en");

        [Fact]
        public void AStopBookmarkedForTheHomeShowsThere() => TestApp.Run(shell =>
        {
            var map = shell.Run("tap layout_around");
            // Finds the number of the marker for that stop and tram in the map dump, then opens
            // its info window.
            shell.Run("marker " + Regex.Match(map, @"marker (\d+): Piazza Centrale > - Tram 9").Groups[1].Value + " info");
            shell.Run("tap tvPreferiti");
            shell.Run("dialog 9 - Porta Sud");
            shell.Run("dialog OK");
            shell.Run("back");
            Assert.Contains("textViewPoiCell \"9 to Porta Sud\"", shell.Run("menu nav_home"));
        }, language: "en");
    }
}
