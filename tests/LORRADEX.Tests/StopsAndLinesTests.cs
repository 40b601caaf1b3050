/*
 * Drives favourites, line search, stop search and the stop and line detail screens through the
 * shell, starting from the home screen. The app does part of its work off the main thread, so most
 * steps go through Until. Until repeats a screen dump until the expected text shows or 15 seconds
 * pass, and throws if the text never appears. Some tests first insert rows through the data
 * controllers, so the screens have known content to show.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using StandIn;
using Xunit;
using Device = Android.App.Device;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Favourites, line and stop search, stop and line details, as a user runs
    /// them from the home screen.
    /// </summary>
    public class StopsAndLinesTests
    {
        /// <summary>Runs the command, then looks again until the screen shows the text (work the app does off the main thread).</summary>
        static string Until(Shell shell, string command, string text)
        {
            // The first dump is the command's own result; later passes rerun only screen, so the
            // command itself runs once.
            var screen = shell.Run(command);
            // Polls every 100 ms, and the loop ends on the text or after 15000 ms.
            for (var t = Stopwatch.StartNew(); !screen.Contains(text) && t.ElapsedMilliseconds < 15000; screen = shell.Run("screen")) Thread.Sleep(100);
            // On timeout the exception carries the last screen dump, which shows what the screen
            // held instead.
            return screen.Contains(text) ? screen : throw new Xunit.Sdk.XunitException("No \"" + text + "\" on the screen:\n" + screen);
        }

        [Fact]
        public void FavouritesListEveryKindAndAnAddressIsRenamedAndRemoved() => TestApp.Run(shell =>
        {
            // Each insert adds a favourite of a different kind: an address, a stop, a point of
            // interest and a journey marked as preferred.
            DataFavouriteAddressesController.InsertFavouriteAddresses(new FavouriteAddresses { Descr = "Via Roma 15", DescrUtente = "Via Roma 15", Lat = 45.4754, Lon = 9.201 });
            DataFavouriteStopsController.InsertFavouriteStops(new FavouriteStops("10202", 10, 11, true));
            DataFavouritePoisController.InsertFavouritePois(new FavouritePois("10401", 20, true));
            DataRecentiPercorsoController.InsertOrUpdateRecentiPercorso(new RecentiPercorso { descStart = "Parco Ovest", descEnd = "Porta Sud", option = "0", transportMean = "0", indPreferito = true });
            // The list is awaited until the point of interest's name shows, and the other three
            // kinds are then checked in the same dump.
            var list = Until(shell, "menu nav_favourites", "Edicola Piazza Centrale");
            Assert.Contains("\"Via Roma 15\"", list);
            Assert.Contains("\"9 direzione Porta Sud\"", list);
            Assert.Contains("Parco Ovest", list);

            shell.Run("tap imageArrow");
            shell.Run("dialog " + LocalizedString.Modifica);
            // A blank custom description is refused with a toast when saved.
            shell.Run("type textPreferitiDetailDescrPersonalizzataEdit  ");
            Assert.Contains("toast: " + LocalizedString.DescrizioneMin, shell.Run("tap textPreferitiSave"));
            shell.Run("type textPreferitiDetailDescrPersonalizzataEdit Casa");
            // A valid name saves, returns to the favourites list and is stored as the address's
            // user description.
            Assert.Contains("\"Casa\"", Until(shell, "tap textPreferitiSave", "FavouritesFragment"));
            Assert.Equal("Casa", DataFavouriteAddressesController.GetFavouriteAddresses().Single().DescrUtente);

            shell.Run("tap imageArrow");
            // Deleting through the same arrow menu removes the address both from the screen and
            // from the database.
            Assert.DoesNotContain("\"Casa\"", shell.Run("dialog " + LocalizedString.Elimina));
            Assert.Empty(DataFavouriteAddressesController.GetFavouriteAddresses());
        });

        [Fact]
        public void LinesAreFilteredAndUpToTheMaximumAreShownOnOneMap() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_search_lines");
            // The filter 54 leaves two rows, and one of them is the bus line between Porta Est and
            // Parco Ovest.
            var bus = shell.Run("type linee_filter_input 54");
            Assert.Contains("(2 rows)", bus);
            Assert.Contains("Bus 54 Porta Est - Parco Ovest", bus);
            shell.Run("type linee_filter_input ");
            shell.Run("menu linea_stop_menu_bar_item_opzioni");
            // Three lines are ticked, and the fourth is refused with the maximum-lines toast, so
            // three is the limit the map then shows.
            foreach (var n in new[] { 0, 1, 2 }) shell.Run("tap cbFav " + n);
            Assert.Contains("toast: " + LocalizedString.MaxLinee, shell.Run("tap cbFav 3"));
            shell.Run("tap cbFav 3");
            var map = Until(shell, "tap linee_textVisualizza", "3 lines");
            Assert.Contains("FindLinesMapFragment", map);
            Assert.Contains("[2] \"Linea M3 Lago Alto - Campo Sportivo\"", map);
        });

        [Fact]
        public void StopsAreSearchedFromThreeLettersShowTheirLinesAndAreKeptAsRecent() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_stops");
            shell.Run("type editTextFilterTextSearch Pi");
            // The fixed pause leaves time for any search to show up before the list is checked as
            // still empty.
            Thread.Sleep(1500);
            // Two letters start no search, so the list stays at zero rows.
            Assert.Contains("listvw_Stop (0 rows)", shell.Run("screen"));
            var found = Until(shell, "type editTextFilterTextSearch Piazza", "Q1 direzione Borgo Orientale");
            Assert.Contains("M2 direzione Navigli Sud", found);
            // A term that finds nothing empties the list; after the cross, the same term is searched again.
            shell.Run("type editTextFilterTextSearch Zzzzz");
            Thread.Sleep(1500);
            Assert.Contains("listvw_Stop (0 rows)", shell.Run("screen"));
            Until(shell, "type editTextFilterTextSearch Piazza", "Q1 direzione Borgo Orientale");
            shell.Run("tap ic_delBtn");
            // Waiting on the same text after the clear proves that the rows came back from a new
            // search.
            Until(shell, "type editTextFilterTextSearch Piazza", "Q1 direzione Borgo Orientale");
            // Row 4 of the results opens the bus details for a stop.
            Assert.Contains("BusDetailsBusStopFragment", shell.Run("item listvw_Stop 4"));
            var recents = shell.Run("back");
            // Going back lists the stop just opened as the first recent entry.
            Assert.Contains("[0] \"Piazza Centrale\"", recents);
            // Opening that recent entry shows its tram 9 direction.
            Assert.Contains("BusDetailsFragment", Until(shell, "item listvw_Stop 0", "9 direzione Porta Sud"));
        });

        [Fact]
        public void StopDetailsShowTimesTimetableAndAlertsKeepFavouritesAndStartAJourney() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_stops");
            Until(shell, "type editTextFilterTextSearch Navigli", "M2 direzione Navigli Sud");
            // The metro stop page is awaited until its alert row appears.
            var metro = Until(shell, "item listvw_Stop 1", "LinearLayout#linear_alert");
            Assert.Contains("MetroDetailsFragment", metro);
            Assert.Contains("\"" + LocalizedString.Orario + "\"", metro);
            // The Preferiti action marks the stop as a favourite, which the database check below
            // confirms by the stop's id.
            Assert.Contains("toast: " + LocalizedString.PreferitAdded, shell.Run("tap " + LocalizedString.Preferiti));
            Assert.True(DataFavouriteStopsController.IsFavouriteStop(10109));
            shell.Run("back");

            // A radiobus stop has no waiting times: its page tells how to book.
            Until(shell, "type editTextFilterTextSearch Rose", "Q1 direzione Borgo Orientale");
            Until(shell, "item listvw_Stop 1", "BusDetailsFragment");
            var radiobus = Until(shell, "item List 0", "webViewOrari");
            // The booking case shows as the missing waiting-time label and the booking page's file
            // name in the web view.
            Assert.DoesNotContain(LocalizedString.TempoAttesa.Trim(), radiobus);
            Assert.Contains("radiobus-fermata.html", radiobus);
            shell.Run("back");

            Until(shell, "type editTextFilterTextSearch Via Roma", "54 direzione Parco Ovest");
            var tram = Until(shell, "item listvw_Stop 1", "textAlert");
            Assert.Contains("Via Roma 9 direzione Porta Sud", tram);
            // Tapping the alert opens the line's news fragment with the tram delay item.
            Assert.Contains("InfoTrafficoNewsLineFragment", Until(shell, "tap textAlert", "Tram 9: ritardi"));
            shell.Run("back");
            shell.Run("back");
            Until(shell, "item listvw_Stop 0", "54 direzione Parco Ovest");
            Assert.Contains("Bus 54 Porta Est - Parco Ovest", Until(shell, "item List 1", "textAlert"));
            // The Aqui action starts a journey with this stop as its destination.
            var journey = shell.Run("tap " + LocalizedString.Aqui);
            Assert.Contains("fragments: PathFragment", journey);
            Assert.Contains("search_to_text \"Via Roma\"", journey);
        });

        [Fact]
        public void LineDetailsShowStopsMapAlternativePathAndNews() => TestApp.Run(shell =>
        {
            shell.Run("tap layout_search_lines");
            // Line row 6 opens a bus line, whose detail is awaited until the map counts one line.
            var bus = Until(shell, "item linee_listview 6", "1 lines");
            Assert.Contains("[3] \"Università\" \"3\"", bus);
            var alt = Until(shell, "item listBusStop 6", "Via dei Mille");
            // Stop row 6 shows the line's alternative path.
            Assert.Contains("54 - " + LocalizedString.PercorsoAlt, alt);
            Assert.Contains("[1] \"Largo Fiera\"", alt);
            shell.Run("back");

            var metro = Until(shell, "item linee_listview 2", "1 lines");
            Assert.Contains("Linea M2: Stazione Nord - Navigli Sud, dalle 5:30 alle 0:30.", metro);
            Until(shell, "tap layoutAlert", "Linea M2: deviazione per lavori");
            Device.SetOnline(false);
            // Offline, opening a news row shows the first line of the no-connection text.
            Assert.Contains(LocalizedString.ConnAss.Split('\n')[0], shell.Run("item listview 0"));
            Device.SetOnline(true);
            shell.Run("back");
            // Online again, the same row opens in a web view with the notice text.
            Assert.Contains("WebViewFragment", Until(shell, "item listview 0", "Le corse sono deviate"));
        });
    }
}
