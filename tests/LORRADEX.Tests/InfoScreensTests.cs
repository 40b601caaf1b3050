/*
 * Drives the app's information screens through the shell: metro status, news tabs and search, the
 * timetable and about web pages, links opened inside or outside the app, and the profile settings.
 * Each test runs inside TestApp.Run, which starts the app on a new device and passes in a shell.
 * The shell's Run returns a text dump of the resulting screen, and the assertions search that
 * dump. Device.SetOnline(false) turns the connection off partway through a test, so the same
 * screen can be reopened to show its no-connection state.
 */
using Android.App;
using LORRADEX.CoreShared.Utils;
using Xunit;

namespace LORRADEX.Tests
{
    public class InfoScreensTests
    {
        [Fact]
        public void MetroStatusFromDrawerAndHomeCellsAlertsWhenOffline() => TestApp.Run(shell =>
        {
            // The metro entry in the drawer lists the network status, and tapping the title opens
            // the detail of the works notice.
            Assert.Contains("Parco Ovest", shell.Run("menu nav_metro"));
            Assert.Contains("tv_textbar_title \"Lavori sulla linea M2\"", shell.Run("tap titleTextView"));
            shell.Run("back");
            shell.Run("menu nav_home");
            // The cells widget on the home screen leads to the same metro status fragment as the
            // drawer entry.
            Assert.Contains("fragments: MetroStatusFragment", shell.Run("tap layout_cells_root"));
            // The connection is cut only after the screen has been seen online, and reopening the
            // entry must then show the no-connection message.
            Device.SetOnline(false);
            Assert.Contains("Connessione assente", shell.Run("menu nav_metro"));
        });

        [Fact]
        public void NewsTabsItemAndSearchThatMatchesNothing() => TestApp.Run(shell =>
        {
            Assert.Contains("[Cambiamenti al servizio] LORRADEXInforma Twitter", shell.Run("menu nav_news"));
            // Tab 1 holds the timetable news, and its first row opens the item's text; going back
            // restores the news source header.
            Assert.Contains("Nuovi orari invernali", shell.Run("item tabs 1"));
            Assert.Contains("Dal 15 gennaio cambiano gli orari.", shell.Run("item List 0"));
            Assert.Contains("[LORRADEXInforma]", shell.Run("back"));
            shell.Run("item tabs 0");
            // A term that matches nothing leaves the list with zero rows, and an empty term lifts
            // the filter so that both titles checked below come back.
            Assert.Contains("ListView#List (0 rows)", shell.Run("type menu_search zzz"));
            var all = shell.Run("type menu_search ");
            Assert.Contains("Linea M2: deviazione per lavori", all);
            Assert.Contains("Tram 9: ritardi", all);
            shell.Run("item tabs 2");
            Assert.Contains("Servizio regolare su tutta la rete.", shell.Run("item List 0"));
        });

        [Fact]
        public void TimetablesAndAboutPagesAndNoConnection() => TestApp.Run(shell =>
        {
            // The expected addresses are the Italian URLs from SharedUtility, because TestApp.Run
            // starts the app in Italian unless told otherwise.
            Assert.Contains("WebView#webView " + SharedUtility.Instance().InfoUrlIT, shell.Run("tap textViewTravelWithLorradex"));
            Assert.Contains("WebView#webView " + SharedUtility.Instance().OrariPerViaggiareInfoIT, shell.Run("menu nav_orari_per_viaggiare"));
            // A link with a scheme the device cannot open must not crash the app.
            Assert.DoesNotContain("crash:", shell.Run("link whatsapp://send?text=x"));
            Assert.Contains("WebView#webView " + SharedUtility.Instance().InfoUrlIT, shell.Run("menu nav_about"));
            // Offline, the timetable entry shows the no-connection message and its web view is
            // left empty.
            Device.SetOnline(false);
            var offline = shell.Run("menu nav_orari_per_viaggiare");
            Assert.Contains("Connessione assente", offline);
            Assert.Contains("WebView#webView (nothing loaded)", offline);
        });

        [Fact]
        public void InAppBrowserPdfPageAndWalletLinks() => TestApp.Run(shell =>
        {
            // Reaches a radiobus line page through the line list: row 10, its first stop, the info
            // of the first map marker, then the first list row.
            foreach (var step in new[] { "tap layout_search_lines", "item linee_listview 10", "item listBusStop 0", "marker 0 info", "item List 0" }) shell.Run(step);
            // The expected PDF address is built by filling the format's two slots with Q1 and
            // 10301.
            var pdf = string.Format(SharedUtility.Instance().RadiobusTimetablePDFUrl, "Q1", "10301");
            // The PDF opens in the in-app web view through a viewer URL that embeds the PDF
            // address.
            Assert.Contains("WebView#m_webview https://docs.google.com/gview?embedded=true&url=" + pdf, shell.Run("tap layoutTimetable"));
            foreach (var step in new[] { "back", "back", "back", "menu nav_home" }) shell.Run(step);
            shell.Run("menu item_Profilo");
            // The membership page URL is formatted with the app language, it in this test.
            Assert.Contains("WebView#m_webview " + string.Format(SharedUtility.Instance().TicketingMembershipUrl, "it"), shell.Run("tap notLoggedRegister"));
            // A link to a host that is not one of the app's own is handed to the system with a
            // VIEW intent instead of loading in the web view.
            Assert.Contains("opened outside the app: android.intent.action.VIEW https://elsewhere.example/", shell.Run("link https://elsewhere.example/"));
            // A trusted host's name in a foreign link's query doesn't make it trusted; a link that no app takes is dropped.
            Assert.Contains("opened outside the app: android.intent.action.VIEW https://elsewhere.example/?next=help.lorradex.example", shell.Run("link https://elsewhere.example/?next=help.lorradex.example"));
            Assert.DoesNotContain("crash:", shell.Run("link whatsapp://send?text=y"));
            // An inapp:error link shows an error dialog over the registration page, and OK has to
            // close it before the next link can run.
            Assert.Contains("Registrazione", shell.Run("link inapp:error"));
            shell.Run("dialog OK");
            // The wallet scheme link switches to the details activity.
            Assert.Contains("== DetailsActivity", shell.Run("link atmapp:wallet"));
        });

        [Fact]
        public void ProfileSettingsSwitchesLanguageTrackingAndReset() => TestApp.Run(shell =>
        {
            Device.SetOnline(false);
            shell.Run("menu item_Profilo");
            // Offline, tapping the push switch leaves it checked and disabled, and the stored
            // alert preference reads 1.
            Assert.Contains("\"Avvisi di servizio\" [x] (disabled)", shell.Run("tap switchPush"));
            Assert.Equal("1", AppPreferences.GetPreference("alert", "0"));
            shell.Run("back");
            Device.SetOnline(true);
            shell.Run("menu item_Profilo");
            // Online again, the same tap turns the switch off and stores 0.
            Assert.Contains("\"Avvisi di servizio\" [ ]", shell.Run("tap switchPush"));
            Assert.Equal("0", AppPreferences.GetPreference("alert", "0"));
            Assert.Contains("SwitchCompat#donationSwitch [x]", shell.Run("tap donationSwitch"));
            // Checking the donation switch turns tracking on; TestApp.Run had set tracking to
            // false before the app started.
            Assert.True(AppPreferences.CanTrackActivity);
            shell.Run("tap layoutLanguage");
            // Picking English redraws the screens in English, which the Around label shows, and
            // stores en as the app language.
            Assert.Contains("TextView#textViewAround \"Around\"", shell.Run("tap dialog_language_tv_en"));
            Assert.Equal("en", AppPreferences.UserLanguageApp);
            shell.Run("menu item_Profilo");
            shell.Run("tap buttonReset");
            // Confirming the reset goes back to the main activity and clears the stored app
            // language.
            Assert.Contains("== MainActivity", shell.Run("dialog Yes"));
            Assert.Equal("", AppPreferences.UserLanguageApp);
        });
    }
}
