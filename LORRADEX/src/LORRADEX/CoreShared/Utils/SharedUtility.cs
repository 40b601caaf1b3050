/*
 * Holds app-wide settings in a lazily created singleton and defers work until the device has
 * network access. Instance() builds the object, and its constructor runs ReloadConfig. That method
 * installs default ticketing texts and starts the QR instruction image download when the file is
 * missing. It then copies each recognised DataConfigController parameter into a typed property,
 * parsing JSON, integers or times. DoWhenIsConnectionAvailable runs an action at once when online,
 * or else stores it in the shared static ActionToDoWhenOnline list. The connectivity handler that
 * Instance() registers drains that list once access returns. OpenLinkInApp uses a configurable
 * regular expression to decide whether a URL opens inside the app.
 */
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content;
using Xamarin.Essentials;

namespace LORRADEX.CoreShared.Utils
{
    using Action = System.Action;
    /// <summary>
    /// Settings start from their initializers and are overwritten only by matching configuration
    /// keys. A key absent from the configuration leaves its property at the initializer or at the
    /// type's default (null, 0, false or DateTime.MinValue).
    /// </summary>
    public class SharedUtility
    {
        /// <summary>
        /// Set once by Instance(). Calling the public constructor directly also loads the
        /// configuration, but does not register the connectivity handler.
        /// </summary>
        private static SharedUtility instance;
        public enum TypePoi { Direction = 12 }
        public static bool IsAlertActive = false;
        public const string CustomUrlScheme = "atmapp";
        public const string UrlDev = "https://api-dev.transit.example";
        public const string UrlProd = "https://api.transit.example";
        /// <summary>
        /// Url is a compile-time constant with the same value as UrlProd, so the timetable
        /// templates built from it below always point at that host, never at UrlDev.
        /// </summary>
        public const string Url = "https://api.transit.example";
        public const string AppCenterKey = "YOUR_APPCENTER_APP_SECRET";
        /// <summary>
        /// Actions waiting for network access. DoWhenIsConnectionAvailable adds to it, skipping a
        /// delegate already present, and Connectivity_ConnectivityChanged runs and removes entries.
        /// </summary>
        public static List<Action> ActionToDoWhenOnline = new List<Action>();
        public static RequestPercorso tempReq;
        public static Linee line;
        public static Poi poiID;

        public SharedUtility()
        {
            ReloadConfig();
        }

        /// <summary>
        /// The first call constructs the object, which loads the configuration, and subscribes the
        /// connectivity handler exactly once. The subscription happens after construction, so a
        /// download queued while offline during ReloadConfig still runs on a later connectivity
        /// change.
        /// </summary>
        public static SharedUtility Instance()
        {
            if (instance == null)
            {
                instance = new SharedUtility();
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
            return instance;
        }


        /// <summary>
        /// Values filled by ReloadConfig from configuration keys. IT/EN pairs hold the same setting
        /// per language, and the JSON-backed ones stay null until their key is read successfully.
        /// </summary>
        public Dictionary<string, int> RouteTransportMeanIT { get; set; }
        public Dictionary<string, int> RouteTransportMeanEN { get; set; }
        public Dictionary<string, int> RouteAllOptionIT { get; set; }
        public Dictionary<string, int> RouteAllOptionEN { get; set; }
        public string InfoUrlIT { get; set; }
        public string InfoUrlEN { get; set; }
        public List<Impostazioni> PushRegistrationTagIT { get; set; }
        public List<Impostazioni> PushRegistrationTagEN { get; set; }
        public string PushNotificationHubName { get; set; }
        public string PushConnectionStringListen { get; set; }
        public int LinesMaxSelection { get; set; }
        public int RecentsCountMax { get; set; }
        public string PoiStops { get; set; }
        public string TicketingMembershipUrl { get; set; }
        public string TicketingWalletSince => "1997-01-01T00:00:00";
        public string TicketingWalletHelpIT { get; set; }
        public string TicketingWalletHelpEN { get; set; }
        public string AccodamiHelpEN { get; set; }
        public string AccodamiHelpIT { get; set; }
        /// <summary>
        /// Default used when the configuration has no Ticketing.ConvalidaGiornalieroTimer key. An
        /// unparsable value replaces it with 0 rather than keeping 60000.
        /// </summary>
        public int ConvalidaGiornalieroTimer { get; set; } = 60000;
        public int MapsTileMaxZ { get; set; }
        public FasceOrarie CalcolaPercorsoMsgFuoriOrario { get; set; }
        public bool TicketingSMSEnabled { get; set; }
        public string TicketingSMSPhoneNumber { get; set; }
        public List<SMSTicket> SMSTicketIT { get; set; }
        public List<SMSTicket> SMSTicketEN { get; set; }
        public string RadiobusHelpEN { get; set; }
        public string RadiobusHelpIT { get; set; }
        public string RadiobusPhonenumber { get; set; }
        public DateTime RadiobusServiceStart { get; set; }
        public DateTime RadiobusServiceStop { get; set; }
        public int RadiobusMaxSeats { get; set; }
        public string RadiobusCapolineaInfoEN { get; set; }
        public string RadiobusCapolineaInfoIT { get; set; }
        public string RadiobusFermataInfoIT { get; set; }
        public string RadiobusFermataInfoEN { get; set; }
        public string RadiobusTimetablePDFUrl { get; set; }
        public int RadiobusServiceMaxBookDays { get; set; }
        public string TicketingTicketsHelpIT { get; set; } = "https://help.transit.example/it/tickets.html";
        public string TicketingTicketsHelpEN { get; set; } = "https://help.transit.example/en/tickets.html";
        public string TicketingTravelCardsHelpIT { get; set; } = "https://help.transit.example/it/travel-cards.html";
        public string TicketingTravelCardsHelpEN { get; set; } = "https://help.transit.example/en/travel-cards.html";
        public string STIMBInfoIT { get; set; } = "https://fares.transit.example/tariffe.html";
        public string STIMBInfoEN { get; set; } = "https://fares.transit.example/en/tariffe.html";
        public bool SplashSpecial90 { get; set; }
        public TicketingText TicketingText { get; set; }
        /// <summary>
        /// Default used when the configuration has no LORRADEXPoint.UserMaxTickets key. An
        /// unparsable value sets it to 0.
        /// </summary>
        public int UserMaxTickets { get; set; } = 3;
        /// <summary>
        /// Treated as a regular expression by OpenLinkInApp; a match in a URL's scheme and host
        /// makes that link open inside the app.
        /// </summary>
        public string UrlToOpenInApp { get; set; } = @"^https?://(help\.transit\.example|help-dev\.transit\.example|api-dev\.transit\.example|api\.transit\.example|fares\.transit\.example|fares-test\.transit\.example|stations-staging\.transit\.example|stations\.transit\.example)(?=[/:?#]|$)";
        public string AreaRiservataInfoIT { get; set; } = "https://help.transit.example/it/info-area-riservata.html";
        public string AreaRiservataInfoEN { get; set; } = "https://help.transit.example/en/info-area-riservata.html";
        public string OrariPerViaggiareInfoIT { get; set; } = "https://stations.transit.example/people-counting?h=1&c=1&f=1&lang=it";
        public string OrariPerViaggiareInfoEN { get; set; } = "https://stations.transit.example/people-counting?h=1&c=1&f=1&lang=en";
        /// <summary>
        /// Composite format templates with two placeholders, built on the Url constant.
        /// </summary>
        public const string UrlHtmlOrariMetroLinee = Url + "/v1/{0}/stop/timetable/{1}";
        public const string UrlHtmlOrariLinee = Url + "/v1/{0}/stop/timetable/{1}";
        public const double RangeMinLat = 44.6575759;
        public const double RangeMinLon = 8.4815995;
        public const double RangeMaxLat = 46.6542168;
        public const double RangeMaxLon = 11.4570604;


        /// <summary>
        /// Each parameter is processed inside its own try, so a malformed value is logged and
        /// skipped without stopping later keys. If GetConfigParameters itself throws, the outer
        /// catch leaves every property at its initializer. When a key appears twice, the later
        /// value wins.
        /// </summary>
        private void ReloadConfig()
        {
            try
            {
                // When called from the constructor this is always null, so defaults are in place
                // before DownloadQRInstructionImages reads QRUsageImage and QRUsageImagePath.
                if (TicketingText == null)
                {
                    TicketingText = TicketingTextDefaultValue();
                }
                // Uses the default texts. If a Ticketing.Text key follows, the download is
                // attempted again with the configured texts.
                DownloadQRInstructionImages();
                var list = DataConfigController.GetConfigParameters().ToList();

                foreach (ConfigParameter configParameter in list)
                {
                    try
                    {
                        string configKey = configParameter.Key;
                        switch (configKey)
                        {
                            case "Route.TransportMean.IT":
                                RouteTransportMeanIT = JsonConvert.DeserializeObject<Dictionary<string, int>>(configParameter.RawStringValue);
                                break;
                            case "Route.TransportMean.EN":
                                RouteTransportMeanEN = JsonConvert.DeserializeObject<Dictionary<string, int>>(configParameter.RawStringValue);
                                break;
                            case "Route.AllOption.IT":
                                RouteAllOptionIT = JsonConvert.DeserializeObject<Dictionary<string, int>>(configParameter.RawStringValue);
                                break;
                            case "Route.AllOption.EN":
                                RouteAllOptionEN = JsonConvert.DeserializeObject<Dictionary<string, int>>(configParameter.RawStringValue);
                                break;
                            case "Info.URL.IT":
                                InfoUrlIT = configParameter.RawStringValue;
                                break;
                            case "Info.URL.EN":
                                InfoUrlEN = configParameter.RawStringValue;
                                break;
                            case "Push.Registration.Tag.IT":
                                PushRegistrationTagIT = JsonConvert.DeserializeObject<List<Impostazioni>>(configParameter.RawStringValue);
                                break;
                            case "Push.Registration.Tag.EN":
                                PushRegistrationTagEN = JsonConvert.DeserializeObject<List<Impostazioni>>(configParameter.RawStringValue);
                                break;
                            case "Push.ConnectionString.Listen":
                                PushConnectionStringListen = configParameter.RawStringValue;
                                break;
                            case "Push.NotificationHub.Name":
                                PushNotificationHubName = configParameter.RawStringValue;
                                break;
                            case "Lines.MaxSelection":
                                // On a failed parse TryParse yields 0, so a value like "abc" sets
                                // LinesMaxSelection to 0.
                                _ = int.TryParse(configParameter.RawStringValue, out var maxLineSelectionOUT);
                                LinesMaxSelection = maxLineSelectionOUT;
                                break;
                            case "Ticketing.MembershipUrl":
                                TicketingMembershipUrl = configParameter.RawStringValue;
                                break;
                            case "Ticketing.ConvalidaGiornalieroTimer":
                                // A present but non-numeric value sets the timer to 0; only a
                                // missing key keeps the 60000 initializer.
                                _ = int.TryParse(configParameter.RawStringValue, out var ConvalidaGiornalieroTimerOUT);
                                ConvalidaGiornalieroTimer = ConvalidaGiornalieroTimerOUT;
                                break;
                            case "Recents.CountMax":
                                _ = int.TryParse(configParameter.RawStringValue, out var RecentsCountMaxOUT);
                                RecentsCountMax = RecentsCountMaxOUT;
                                break;
                            case "Ticketing.Wallet.Help.IT":
                                TicketingWalletHelpIT = configParameter.RawStringValue;
                                break;
                            case "Ticketing.Wallet.Help.EN":
                                TicketingWalletHelpEN = configParameter.RawStringValue;
                                break;
                            case "Ticketing.Tickets.Help.IT":
                                TicketingTicketsHelpIT = configParameter.RawStringValue;
                                break;
                            case "Ticketing.Tickets.Help.EN":
                                TicketingTicketsHelpEN = configParameter.RawStringValue;
                                break;
                            case "Ticketing.TravelCards.Help.IT":
                                TicketingTravelCardsHelpIT = configParameter.RawStringValue;
                                break;
                            case "Ticketing.TravelCards.Help.EN":
                                TicketingTravelCardsHelpEN = configParameter.RawStringValue;
                                break;
                            case "Accodami.Help.EN":
                                AccodamiHelpEN = configParameter.RawStringValue;
                                break;
                            case "Accodami.Help.IT":
                                AccodamiHelpIT = configParameter.RawStringValue;
                                break;
                            case "Poi.Stops":
                                PoiStops = configParameter.RawStringValue;
                                break;
                            case "Maps.Tile.MaxZ":
                                _ = int.TryParse(configParameter.RawStringValue, out var MapsTileMaxZOUT);
                                MapsTileMaxZ = MapsTileMaxZOUT;
                                break;
                            case "CalcolaPercorso.Msg.FuoriOrario":
                                CalcolaPercorsoMsgFuoriOrario = JsonConvert.DeserializeObject<FasceOrarie>(configParameter.RawStringValue);
                                break;
                            case "Ticketing.SMS.Enabled":
                                // Only the exact string "1" enables SMS ticketing; "true", " 1" or
                                // "01" all give false.
                                TicketingSMSEnabled = configParameter.RawStringValue == "1";
                                break;
                            case "Ticketing.SMS.Phonenumber":
                                TicketingSMSPhoneNumber = configParameter.RawStringValue;
                                break;
                            case "Ticketing.SMS.Tickets.IT":
                                SMSTicketIT = JsonConvert.DeserializeObject<List<SMSTicket>>(configParameter.RawStringValue);
                                break;
                            case "Ticketing.SMS.Tickets.EN":
                                SMSTicketEN = JsonConvert.DeserializeObject<List<SMSTicket>>(configParameter.RawStringValue);
                                break;
                            case "Radiobus.Help.IT":
                                RadiobusHelpIT = configParameter.RawStringValue;
                                break;
                            case "Radiobus.Help.EN":
                                RadiobusHelpEN = configParameter.RawStringValue;
                                break;
                            case "Radiobus.Phonenumber":
                                RadiobusPhonenumber = configParameter.RawStringValue;
                                break;
                            case "rdq.time.begin":
                                // Expects "HH:mm" and combines it with today's UTC date at load
                                // time, so "21:30" becomes today 21:30:00. A missing colon part or
                                // a non-numeric piece throws inside the try, and 22:00 is used
                                // instead.
                                try { RadiobusServiceStart = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, Convert.ToInt32(configParameter.RawStringValue.Split(":")[0]), Convert.ToInt32(configParameter.RawStringValue.Split(":")[1]), 0); }
                                catch { RadiobusServiceStart = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 22, 00, 0); }
                                break;
                            case "rdq.time.end":
                                // Parsed the same way, with a fallback of 02:00. No day is added,
                                // so with both fallbacks the stop time (02:00) precedes the start
                                // time (22:00) on the same date.
                                try { RadiobusServiceStop = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, Convert.ToInt32(configParameter.RawStringValue.Split(":")[0]), Convert.ToInt32(configParameter.RawStringValue.Split(":")[1]), 0); }
                                catch { RadiobusServiceStop = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 02, 00, 0); }
                                break;
                            case "Radiobus.MaxSeats":
                                // The TryParse result is discarded, as in the other integer cases;
                                // a bad value becomes 0.
                                int.TryParse(configParameter.RawStringValue, out int RadiobusMaxSeatsOUT);
                                RadiobusMaxSeats = RadiobusMaxSeatsOUT;
                                break;
                            case "Radiobus.Capolinea.Help.IT":
                                RadiobusCapolineaInfoIT = configParameter.RawStringValue;
                                break;
                            case "Radiobus.Capolinea.Help.EN":
                                RadiobusCapolineaInfoEN = configParameter.RawStringValue;
                                break;
                            case "Radiobus.Fermata.Help.IT":
                                RadiobusFermataInfoIT = configParameter.RawStringValue;
                                break;
                            case "Radiobus.Fermata.Help.EN":
                                RadiobusFermataInfoEN = configParameter.RawStringValue;
                                break;
                            case "Radiobus.Timetable.PDF.Url":
                                RadiobusTimetablePDFUrl = configParameter.RawStringValue;
                                break;
                            case "Radiobus.ServiceMaxBookDays":
                                int.TryParse(configParameter.RawStringValue, out int RadiobusServiceMaxBookDaysOUT);
                                RadiobusServiceMaxBookDays = RadiobusServiceMaxBookDaysOUT;
                                break;
                            case "STIMB.Help.IT":
                                STIMBInfoIT = configParameter.RawStringValue;
                                break;
                            case "STIMB.Help.EN":
                                STIMBInfoEN = configParameter.RawStringValue;
                                break;
                            case "Url.To.Open.In.App":
                                // Replaces the default pattern. The string is compiled as a
                                // regular expression on each OpenLinkInApp call, so an invalid
                                // pattern makes that call throw ArgumentException.
                                UrlToOpenInApp = configParameter.RawStringValue;
                                break;
                            case "LORRADEXPoint.UserMaxTickets":
                                // A non-numeric value sets the limit to 0 instead of keeping the
                                // default of 3.
                                int.TryParse(configParameter.RawStringValue, out int UserMaxTicketsOUT);
                                UserMaxTickets = UserMaxTicketsOUT;
                                break;
                            case "AreaRiservata.Help.IT":
                                AreaRiservataInfoIT = configParameter.RawStringValue;
                                break;
                            case "AreaRiservata.Help.EN":
                                AreaRiservataInfoEN = configParameter.RawStringValue;
                                break;
                            case "People.Counting.URL.Info.IT":
                                OrariPerViaggiareInfoIT = configParameter.RawStringValue;
                                break;
                            case "People.Counting.URL.Info.EN":
                                OrariPerViaggiareInfoEN = configParameter.RawStringValue;
                                break;
                            case "Splash.Special90":
                                // Expects JSON true or false. Anything else throws, is logged by
                                // the inner catch, and leaves the previous value.
                                SplashSpecial90 = JsonConvert.DeserializeObject<bool>(configParameter.RawStringValue);
                                break;
                            case "Ticketing.Text":
                                // Replaces the default texts wholesale, then retries the image
                                // download so a changed QRUsageImagePath gets its own file.
                                TicketingText = JsonConvert.DeserializeObject<TicketingText>(configParameter.RawStringValue);
                                DownloadQRInstructionImages();
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs and continues with the next parameter; the property for the failed
                        // key keeps its earlier value.
                        Console.WriteLine(string.Format("SharedUtility -- ReloadConfig:{0}", ex.Message));
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Builds an absolute Uri from TicketingText.QRUsageImage.ToStringLocalized() and downloads
        /// it to QRUsageImagePath. A relative or malformed URL throws UriFormatException, which the
        /// catch logs.
        /// </summary>
        private void DownloadQRInstructionImages()
        {
            try
            {
                var remoteUrl = new Uri(TicketingText.QRUsageImage.ToStringLocalized(), UriKind.Absolute);
                var path = TicketingText.QRUsageImagePath;
                // An existing file at the path means no download, so the image is never refetched
                // while that file remains.
                if (!System.IO.File.Exists(path))
                {
                    // Runs now if online, otherwise queues the lambda with remoteUrl and path
                    // captured at this moment. Each call creates a new closure, so the Contains
                    // check does not merge them: two offline calls queue two downloads.
                    DoWhenIsConnectionAvailable(() =>
                    {
                        using (var webClient = new WebClient())
                        {
                            webClient.DownloadFileCompleted += (sender, e) =>
                            {
                                // The completion handler only logs whether a file now exists at
                                // the path; it does not retry.
                                if (System.IO.File.Exists(path))
                                {
                                    Console.WriteLine("DownloadSuccess path: {0}", path);
                                }
                                else
                                {
                                    Console.WriteLine("DownloadNOTSuccess");
                                }
                            };
                            webClient.DownloadFileAsync(remoteUrl, path);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Parsed from the embedded JSON on every call, so each caller receives a fresh object with
        /// "it" and "en" texts for each field.
        /// </summary>
        private static TicketingText TicketingTextDefaultValue()
        {
            return JsonConvert.DeserializeObject<TicketingText>("{\"Login\":{\"it\":\"Entra per accedere ai servizi digitali di LORRADEX. Puoi comprare biglietti, ricaricare abbonamenti e fare tutte le operazioni online.\",\"en\":\"Enter and access LORRADEX online services. You can buy tickets, passes and much more.\"},\"Ticket\":{\"it\":\"Entra qui per acquistare biglietti per Milano e per tutti i Comuni dell'area STIBM.\",\"en\":\"Login to buy tickets for Milan and for all the STIBM area.\"},\"QRUsageTitle\":{\"it\":\"Avvicina il telefono al lettore\",\"en\":\"Bring your phone close to the reader\"},\"QRUsageMessage\":{\"it\":\"Tienilo fermo, almeno a 5 centimetri di distanza.\",\"en\":\"Keep it steady at least 5 cm away.\"},\"QRUsageImage\":{\"it\":\"https://help.transit.example/static/upload/qr_/qr_istruzioni.jpg\",\"en\":\"https://help.transit.example/static/upload/qr_/qr_istruzioni.jpg\"},\"SMS\":{\"it\":\"Utilizza il tuo credito telefonico per acquistare un biglietto per viaggiare a Milano e nei Comuni vicini della zone Mi1-Mi3.\",\"en\":\"Use your phone credit to buy a ticket to travel in Milan and in the cities belonging to the Mi1-Mi3 zones.\"},\"SMSDetail\":{\"it\":\"Da qui puoi generare un SMS autocompilato per comprare un biglietto da 2,00 €.\nIl biglietto è subito valido, ma ricordati di salire a bordo solo dopo aver ricevuto l'SMS di conferma.\nAl costo del biglietto si aggiunge sempre il costo dell'SMS di richiesta, che varia a seconda del tuo operatore.\nIl credito viene scalato dal tuo conto telefonico. Leggi le istruzioni in alto a destra per saperne di più.\",\"en\":\"Here you can create an SMS to purchase a 2,00 € ticket.\nThe ticket is immediately valid, but wait for the confirmation SMS first to get on board.\nTo the cost of the ticket you have always to add the cost of the SMS that varies depending on your operator.\nThe credit is deducted from your phone bill. Read the instructions for the service's terms and conditions on the top right of this page.\"},\"TravelCard\":{\"it\":\"Entra qui per ricaricare l'abbonamento della tua tessera.\",\"en\":\"Enter and load your physical card.\"}}");
        }
        /// <summary>
        /// Returns false for any URL containing "atmapptarget=blank", before any parsing. Otherwise
        /// the URL must be absolute, because new Uri throws on a relative string, and null input
        /// throws on Contains.
        /// </summary>
        public static bool OpenLinkInApp(string urlToLoad)
        {
            if (urlToLoad.Contains("atmapptarget=blank"))
            {
                return false;
            }
            MatchCollection matches = new Regex(Instance().UrlToOpenInApp, RegexOptions.Compiled | RegexOptions.IgnoreCase).Matches(new Uri(urlToLoad).GetLeftPart(UriPartial.Authority));
            // Any match at all means the link opens in the app.
            if (matches.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every NetworkAccess value except None counts as available, including Local,
        /// ConstrainedInternet and Unknown.
        /// </summary>
        public static bool IsConnectionAvailable()
        {
            return Connectivity.NetworkAccess != NetworkAccess.None;
        }

        /// <summary>
        /// The alert is shown only when alertNoConnectionAvailable is true and an Activity is
        /// supplied, whether or not the action was newly queued. Queued actions later run on the
        /// connectivity event's thread, not on the caller's.
        /// </summary>
        public static void DoWhenIsConnectionAvailable(Action actionToDoWhenOnline, Activity mainView = null, bool alertNoConnectionAvailable = false)
        {
            if (IsConnectionAvailable())
            {
                actionToDoWhenOnline();
            }
            else
            {
                if (!ActionToDoWhenOnline.Contains(actionToDoWhenOnline))
                {
                    ActionToDoWhenOnline.Add(actionToDoWhenOnline);
                }
                if (alertNoConnectionAvailable && mainView != null)
                {
                    ViewUtility.DisplayAlertNoConnection(mainView);
                }
            }            
        }

        /// <summary>
        /// Registered by Instance(). When access is still None it returns at once, so a change
        /// between offline states leaves the queue untouched.
        /// </summary>
        static void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            System.Console.WriteLine("ConnectivityChanged {0}", e.NetworkAccess);

            if (!IsConnectionAvailable())
            {
                return;
            }

            // Iterates over a copy so that removing entries does not break the enumeration. If an
            // action throws, its Remove is skipped and the exception leaves the handler. That
            // action and all later ones stay queued for the next change.
            foreach (var action in new List<Action>(ActionToDoWhenOnline))
            {
                action();
                ActionToDoWhenOnline.Remove(action);
            }

        }
    }
}
