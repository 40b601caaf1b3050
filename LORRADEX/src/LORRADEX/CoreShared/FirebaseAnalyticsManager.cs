/*
 * Sends screen views, events and error reports to Firebase Analytics, and provides string
 * constants for the screen, event and parameter names that callers pass in. All three Track
 * methods share one lazily created FirebaseAnalytics instance. Whichever method runs first obtains
 * it from the application context of the Context it is given, so no separate setup call is needed.
 * View names, event labels and error text longer than 100 characters are cut to their first 99.
 * TrackView and TrackEvent also tag their data with AppPreferences.LanguageApp. Each method writes
 * a verbose Android log line after handing its data to Firebase.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using LORRADEX.CoreShared.Utils;
using Firebase.Analytics;

namespace LORRADEX.CoreShared
{
    public static class FirebaseAnalyticsManager
    {
        /// <summary>
        /// Bundle parameter keys: TrackEvent writes the label under EventLabel and the app language
        /// under Language, and TrackError writes its text under Exception.
        /// </summary>
        public const string Language = "lingua";
        public const string EventLabel = "etichetta_evento";
        public const string Exception = "eccezione";

        /// <summary>
        /// Names for screens, event categories and actions. The Track methods accept any string, so
        /// these values reach Firebase unchanged apart from the prefixing, joining and truncation
        /// those methods apply.
        /// </summary>
        public const string LorradexInforma = "lorradex_informa";
        public const string CalcolaPercorso = "calcola_percorso";
        public const string CercaFermate = "cerca_fermata";
        public const string CercaLinee = "cerca_linee";
        public const string Cerca = "cerca";
        public const string FermataMetro = "fermata_metro";
        public const string FermataDiLineaSuperficie = "fermata_di_linea_superficie";
        public const string FermataSuperficie = "fermata_superficie";
        public const string Home = "home";
        public const string Impostazioni = "impostazioni";
        public const string Informazioni = "informazioni";
        public const string IntornoAme = "intorno_a_me";
        public const string MappaCercaLinee = "mappa_cerca_linee";
        public const string MappaLineaSuperficie = "mappa_linea_superficie";
        public const string MappaMetro = "mappa_metro";
        public const string StatusMetro = "stato_metro";
        public const string DettaglioNews = "dettaglio_news";
        public const string InfoTraffico = "info_traffico";
        public const string OrarioMetro = "orario_metro";
        public const string DettaglioPercorso = "dettaglio_percorso";
        public const string DettaglioPOI = "dettaglio_POI";
        public const string PreferitiDettaglio = "preferiti_dettaglio";
        public const string Preferiti = "preferiti";
        public const string SchemiDiRete = "schemi_di_rete";
        public const string SceltaPercorso = "scelta_percorso";
        public const string Twitter = "twitter";
        public const string AlertDettaglio = "alert_dettaglio";
        public const string OrariPerViaggiare = "orari_per_viaggiare";

        //WALLET
        public const string Wallet = "wallet";
        public const string WalletTickets = "wallet_home_tickets";
        public const string WalletTravelCards = "wallet_home_travel_cards";
        public const string WalletTicketDetail = "wallet_ticket";
        public const string WalletTravelCardDetail = "wallet_travel_card";
        public const string WalletTravelCardQRDetail = "wallet_qr_travel_card";
        public const string TravelCard = "travel_card";
        public const string VirtualTravelCard = "virtual_travel_card";

        //LORRADEXPoint
        public const string LORRADEXPointHome = "atmpoint_home";
        public const string LORRADEXPointDetail = "atmpoint_dettaglio";
        public const string LORRADEXPointDateDetail = "atmpoint_dettaglio_data";
        public const string LORRADEXPointGetTicket = "atmpoint_stacca_biglietto";
        public const string LORRADEXPointTicketDetail = "atmpoint_dettaglio_bigletto";

        //RADIOBUS
        public const string HomeRadiobus = "home_radiobus";
        public const string CalcoloPercorsoRadiobus = "calcolo_percorso_radiobus";
        public const string DettaglioPrenotazioneRadiobus = "dettaglio_prenotazione_radiobus";
        public const string PrenotazioneRadiobus = "prenotazione_radiobus";
        public const string PrenotazioneRadiobusDaCalcolo = "prenotazione_radiobus_da_calcolo";
        public const string InfoRadiobus = "info_radiobus";
        public const string InfoRadiobusOrari = "info_radiobus_orari";

        //ACTIONS
        public const string Remove = "remove";
        public const string Add = "add";
        public const string Renew = "renew";
        public const string Cassetto = "cassetto";
        public const string Expand = "expand";
        public const string Collapse = "collapse";
        public const string On = "on";
        public const string Off = "off";
        public const string Refresh = "refresh";
        public const string WaitingTime = "waiting_time";
        public const string BusWaitingTime = "bus_waiting_time";
        public const string MetroWaitingTime = "metro_waiting_time";
        public const string PreferenzePoi = "preferenze_poi";
        public const string PreferenzePoiAlt = "preferenze_poi_alt";
        public const string Chiamata = "chiamata";
        public const string SMS = "sms";
        public const string News = "news";
        public const string Bookmarks = "bookmarks";
        public const string Carsharing = "carsharing";
        public const string Info = "info";
        public const string Banner = "banner";
        public const string Task = "task";
        public const string Updated = "updated";
        public const string Reset = "reset";

        private const string TAG = "FirebaseAnalyticsManager";
        /// <summary>
        /// Created on first use by any Track method and then reused. Each method does its own null
        /// check before reading it, so none relies on another having run first.
        /// </summary>
        private static FirebaseAnalytics mFirebaseAnalytics;
        private static Context mContext;

        /// <summary>
        /// Records viewName as the current screen of the given context. That context must be an
        /// Activity, because it is cast to one for SetCurrentScreen. A null viewName still
        /// initializes the Firebase instance but records nothing.
        /// </summary>
        public static void TrackView(Context context, string viewName)
        {
            if (mFirebaseAnalytics == null)
            {
                mContext = context.ApplicationContext;
                mFirebaseAnalytics = FirebaseAnalytics.GetInstance(mContext);
            }

            if (viewName != null)
            {
                // A name longer than 100 characters keeps its first 99, so 150 characters become
                // 99, while a name of exactly 100 stays whole. The language prefix is added
                // afterwards, so the recorded name can exceed 100 characters.
                viewName = viewName.Length > 100 ? viewName.Substring(0, 99) : viewName;
                // If LanguageApp is "it", viewing Home records the screen name "it_home".
                viewName = AppPreferences.LanguageApp + "_" + viewName;
                mFirebaseAnalytics.SetCurrentScreen((Android.App.Activity)context, viewName, null);
                Log.Verbose(TAG, "TrackView: {0}", viewName);
            }
        }

        /// <summary>
        /// Logs one event whose name joins the category and action with an underscore. The optional
        /// label and the app language travel as Bundle parameters.
        /// </summary>
        public static void TrackEvent(Context context, string eventCat, string eventAction, string eventLabel = "")
        {
            if (mFirebaseAnalytics == null)
            {
                mContext = context.ApplicationContext;
                mFirebaseAnalytics = FirebaseAnalytics.GetInstance(mContext);
            }

            // Null parts become empty strings instead of throwing, so a category of Preferiti with
            // a null action logs the event "preferiti_".
            eventCat = eventCat ?? string.Empty;
            eventAction = eventAction ?? string.Empty;
            eventLabel = eventLabel ?? string.Empty;
            // Only the label is shortened further down; the joined name is sent at full length.
            // For example, Wallet and Add give "wallet_add".
            string finalEventName = eventCat + "_" + eventAction;
            var bundle = new Bundle();
            // Same rule as in TrackView: a label over 100 characters keeps its first 99.
            eventLabel = eventLabel.Length > 100 ? eventLabel.Substring(0, 99) : eventLabel;
            bundle.PutString(EventLabel, eventLabel);
            bundle.PutString(Language, AppPreferences.LanguageApp);

            mFirebaseAnalytics.LogEvent(finalEventName, bundle);
            Log.Verbose(TAG, "LogEvent: {0}", finalEventName);
        }

        /// <summary>
        /// Logs an event named after the error text itself, carrying the same text under the
        /// Exception key. Unlike TrackView it needs no Activity, and unlike TrackEvent it adds no
        /// language parameter.
        /// </summary>
        public static void TrackError(Context context, string exception)
        {
            if (mFirebaseAnalytics == null)
            {
                mContext = context.ApplicationContext;
                mFirebaseAnalytics = FirebaseAnalytics.GetInstance(mContext);
            }

            Bundle bundle = new Bundle();
            exception = exception ?? string.Empty;
            // Null becomes empty, and text over 100 characters keeps its first 99 before serving
            // as both the event name and the parameter value.
            exception = exception.Length > 100 ? exception.Substring(0, 99) : exception;
            bundle.PutString(Exception, exception);
            mFirebaseAnalytics.LogEvent(exception, bundle);
            Log.Verbose(TAG, "TrackError: {0}", exception);
        }
    }
}
