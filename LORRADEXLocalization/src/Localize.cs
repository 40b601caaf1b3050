/*
 * Holds the keys for the app's localized text, and one lookup that turns a key and a locale suffix
 * into text read from resources embedded in this assembly. Each constant's value is the same as
 * its identifier. Callers can write Localize.GetString(Localize.Annulla, locale) instead of a bare
 * literal, so a misspelt identifier fails at compile time rather than at lookup. The class keeps
 * no state: every GetString call builds its own ResourceManager from the suffix and reads one
 * entry from it. GetString does not check sID against these constants, so any string can be passed
 * as a key.
 */
namespace LORRADEX.Localization
{
	/// <summary>
	/// The class holds only const fields and one static method, so it needs no instance and no
	/// setup before use. const values are copied into each assembly that uses them when that
	/// assembly is compiled, so changing a value here reaches a dependent assembly only after that
	/// assembly is rebuilt.
	/// </summary>
	public static class Localize
	{
		/// <summary>
		/// The string is the entry name that GetString looks up inside a resource set.
		/// ResourceManager matches it case-sensitively by default, so it must match the resource
		/// file character for character.
		/// </summary>
		public const string A = "A";
		/// <summary>
		/// Although this text equals the namespace prefix, it is only a key looked up inside a
		/// resource set and plays no part in the base name GetString builds.
		/// </summary>
		public const string LORRADEX = "LORRADEX";
		public const string ATMinforma = "ATMinforma";
		public const string Abbonamenti = "Abbonamenti";
		/// <summary>
		/// A shared prefix such as Abbonamenti groups related keys by name only. GetString treats
		/// each key on its own, so a group can be partly missing from a resource file and only the
		/// missing keys come back null.
		/// </summary>
		public const string AbbonamentiAcquista = "AbbonamentiAcquista";
		public const string AbbonamentiAggiungi = "AbbonamentiAggiungi";
		public const string AbbonamentiAggiungiTessera = "AbbonamentiAggiungiTessera";
		public const string AbbonamentiCronologia = "AbbonamentiCronologia";
		public const string AbbonamentiEliminaTessera = "AbbonamentiEliminaTessera";
		public const string AbbonamentiErroreAggiunta = "AbbonamentiErroreAggiunta";
		public const string AbbonamentiRimuoviTessera = "AbbonamentiRimuoviTessera";
		public const string AbbonamentiTessera = "AbbonamentiTessera";
		public const string AbbonamentiTesseraAggiunta = "AbbonamentiTesseraAggiunta";
		public const string AbbonamentiTesseraCodiceFiscale = "AbbonamentiTesseraCodiceFiscale";
		public const string AbbonamentiTesseraCodiceFiscalePlaceholder = "AbbonamentiTesseraCodiceFiscalePlaceholder";
		public const string AbbonamentiTesseraInfo = "AbbonamentiTesseraInfo";
		public const string AbbonamentiTesseraNumeroIdentificativo = "AbbonamentiTesseraNumeroIdentificativo";
		public const string AbbonamentiTesseraNumeroIdentificativoPlaceholder = "AbbonamentiTesseraNumeroIdentificativoPlaceholder";
		public const string AbbonamentiTesseraSeriale = "AbbonamentiTesseraSeriale";
		public const string AbbonamentiTesseraSerialePlaceholder = "AbbonamentiTesseraSerialePlaceholder";
		public const string Abilita = "Abilita";
		public const string AbilitaAccediConAccessoBiometrico = "AbilitaAccediConAccessoBiometrico";
		public const string AccediConAccessoBiometricoDescr = "AccediConAccessoBiometricoDescr";
		public const string AccediConAccessoBiometricoTitolo = "AccediConAccessoBiometricoTitolo";
		public const string Acquista = "Acquista";
		public const string AcquistaBiglietto = "AcquistaBiglietto";
		public const string AcquistaTestoBiglietti = "AcquistaTestoBiglietti";
		public const string AcquistaTestoSMS = "AcquistaTestoSMS";
		public const string Address = "Address";
		public const string Adesso = "Adesso";
		public const string AggiornamentoInCorso = "AggiornamentoInCorso";
		public const string Aggiornato = "Aggiornato";
		public const string Annulla = "Annulla";
		public const string AnnullaPrenotazione = "AnnullaPrenotazione";
		public const string AnnullaPrenotazioneAlert = "AnnullaPrenotazioneAlert";
		public const string AnnullaRichiesta = "AnnullaRichiesta";
		public const string AnnullaRichiestaAlert = "AnnullaRichiestaAlert";
		public const string Aqui = "Aqui";
		public const string AreaRiservataAlertMancanzaDati = "AreaRiservataAlertMancanzaDati";
		public const string AreaRiservataCambiaPassword = "AreaRiservataCambiaPassword";
		public const string AreaRiservataCambiaPasswordAlert = "AreaRiservataCambiaPasswordAlert";
		public const string AreaRiservataCognome = "AreaRiservataCognome";
		public const string AreaRiservataCognomePlaceholder = "AreaRiservataCognomePlaceholder";
		public const string AreaRiservataMail = "AreaRiservataMail";
		public const string AreaRiservataModificaDati = "AreaRiservataModificaDati";
		public const string AreaRiservataModificaPasswordTitle = "AreaRiservataModificaPasswordTitle";
		public const string AreaRiservataNome = "AreaRiservataNome";
		public const string AreaRiservataNomePlaceholder = "AreaRiservataNomePlaceholder";
		public const string AreaRiservataNumeroDiTelefono = "AreaRiservataNumeroDiTelefono";
		public const string AreaRiservataNumeroDiTelefonoPlaceholder = "AreaRiservataNumeroDiTelefonoPlaceholder";
		public const string AreaRiservataPassword = "AreaRiservataPassword";
		public const string AreaRiservataPasswordCorrente = "AreaRiservataPasswordCorrente";
		public const string AreaRiservataPasswordCorrentePlaceholder = "AreaRiservataPasswordCorrentePlaceholder";
		public const string AreaRiservataPasswordDontMatch = "AreaRiservataPasswordDontMatch";
		public const string AreaRiservataPasswordNuova = "AreaRiservataPasswordNuova";
		public const string AreaRiservataPasswordNuovaPlaceholder = "AreaRiservataPasswordNuovaPlaceholder";
		public const string AreaRiservataPasswordPlaceholder = "AreaRiservataPasswordPlaceholder";
		public const string AreaRiservataPasswordRipeti = "AreaRiservataPasswordRipeti";
		public const string AreaRiservataPasswordRipetiPlaceholder = "AreaRiservataPasswordRipetiPlaceholder";
		public const string AreaRiservataSito = "AreaRiservataSito";
		public const string AreaRiservataSitoTitle = "AreaRiservataSitoTitle";
		public const string AreaRiservataTitle = "AreaRiservataTitle";
		/// <summary>
		/// The LorradexPoint keys cover the service-point booking pages. Keys ending in Error or
		/// Placeholder come in pairs with the field key they belong to, so adding a field means
		/// adding all its keys to every language file.
		/// </summary>
		public const string LorradexPoint = "LorradexPoint";
		/// <summary>
		/// This block sits outside the alphabetical order of the rest of the list. Order has no
		/// effect on lookup, which goes only by the string value, so keys can be placed anywhere in
		/// the class.
		/// </summary>
		public const string LorradexPointEInfopoint = "LorradexPointEInfopoint";
		public const string LorradexPointTicket = "LorradexPointTicket";
		public const string LorradexPointPrenota = "LorradexPointPrenota";
		public const string LorradexPointPrenotazioniNonDisp = "LorradexPointPrenotazioniNonDisp";
		public const string LorradexPointPrenotazioniNoSlot = "LorradexPointPrenotazioniNoSlot";
		public const string LorradexPointPrenotazioneSelezionaDataError = "LorradexPointPrenotazioneSelezionaDataError";
		public const string LorradexPointPrenotazioneSelezionaOraError = "LorradexPointPrenotazioneSelezionaOraError";
		public const string LorradexPointPrenotaText = "LorradexPointPrenotaText";
		public const string LorradexPointSelezionaData = "LorradexPointSelezionaData";
		public const string LorradexPointSelezionaServizio = "LorradexPointSelezionaServizio";
		public const string LorradexPointPrenotazioneSelezionaData = "LorradexPointPrenotazioneSelezionaData";
		public const string LorradexPointPrenotazioneSelezionaOra = "LorradexPointPrenotazioneSelezionaOra";
		public const string LorradexPointPrenotazioneSelezionaDataPlaceholder = "LorradexPointPrenotazioneSelezionaDataPlaceholder";
		public const string LorradexPointPrenotazioneSelezionaOraPlaceholder = "LorradexPointPrenotazioneSelezionaOraPlaceholder";
		public const string LorradexPointPrenotazioneTitolo = "LorradexPointPrenotazioneTitolo";
		public const string LorradexPointPrenotazioneAnnulla = "LorradexPointPrenotazioneAnnulla";
		public const string LorradexPointPrenotazioneDove = "LorradexPointPrenotazioneDove";
		public const string LorradexPointPrenotazioneQuando = "LorradexPointPrenotazioneQuando";
		public const string LorradexPointPrenotazioneServizio = "LorradexPointPrenotazioneServizio";
		public const string LorradexPointPrenotazioneCoda = "LorradexPointPrenotazioneCoda";
		public const string LorradexPointPrenotazioneUltimoNumChiamato = "LorradexPointPrenotazioneUltimoNumChiamato";
		public const string LorradexPointPrenotazioneMax = "LorradexPointPrenotazioneMax";
		public const string LorradexPointUtentiServiti = "LorradexPointUtentiServiti";
		/// <summary>
		/// Alphabetical order resumes here after the LorradexPoint block.
		/// </summary>
		public const string AttLocalizzazione = "AttLocalizzazione";
		public const string Attenzione = "Attenzione";
		public const string Biglietti = "Biglietti";
		public const string Biglietto = "Biglietto";
		public const string BtnPasswordRecovery = "BtnPasswordRecovery";
		public const string BtnVisualizza = "BtnVisualizza";
		public const string BuyAgain = "BuyAgain";
		public const string Bus = "Bus";
		/// <summary>
		/// Because lookups are case-sensitive by default, this all-capitals key is a different
		/// entry from one spelled Con or con in a resource file.
		/// </summary>
		public const string CON = "CON";
		public const string Calcola = "Calcola";
		public const string CalcolaPercorso = "CalcolaPercorso";
		public const string CalcoloInCorso = "CalcoloInCorso";
		public const string CaricamentoCompleted = "CaricamentoCompleted";
		public const string CaricaWaiting = "CaricaWaiting";
		public const string Cerca = "Cerca";
		public const string CercaFermate = "CercaFermate";
		public const string CercaLinee = "CercaLinee";
		public const string Closed = "Closed";
		public const string ConnAss = "ConnAss";
		public const string Convalida = "Convalida";
		public const string ConvalidaInCorso = "ConvalidaInCorso";
		public const string Convalidato = "Convalidato";
		/// <summary>
		/// The value is matched exactly against the resource entry name, so its spelling must stay
		/// identical on both sides. Changing it only here, or only in the resource files, makes
		/// GetString return null for it.
		/// </summary>
		public const string ConvalitaTicket = "ConvalitaTicket";
		public const string Da = "Da";
		public const string DaAttivare = "DaAttivare";
		public const string DaAttivareMessage = "DaAttivareMessage";
		public const string DaQui = "DaQui";
		public const string Del = "Del";
		public const string Descrizione = "Descrizione";
		public const string DescrizioneMin = "DescrizioneMin";
		public const string Direzioni = "Direzioni";
		public const string E = "E";
		public const string Elimina = "Elimina";
		public const string EliminatoSucces = "EliminatoSucces";
		public const string EmailNotValid = "EmailNotValid";
		public const string ErrorPosizionePunto = "ErrorPosizionePunto";
		public const string ErroreRegistrazione = "ErroreRegistrazione";
		public const string FermataNotFound = "FermataNotFound";
		public const string Fermate = "Fermate";
		public const string FermatePreferiti = "FermatePreferiti";
		public const string Home = "Home";
		public const string ImpCalcPerc = "ImpCalcPerc";
		public const string ImpossibileConvTicket = "ImpossibileConvTicket";
		public const string Impostazioni = "Impostazioni";
		public const string Indietro = "Indietro";
		public const string IndirizziPreferiti = "IndirizziPreferiti";
		public const string Indirizzo = "Indirizzo";
		public const string Info = "Info";
		public const string InfoRadiobus = "InfoRadiobus";
		public const string InfoTariffaAbbonamentiUrb = "InfoTariffaAbbonamentiUrb";
		public const string InfoTariffaBigliettiAbbonamenti = "InfoTariffaBigliettiAbbonamenti";
		public const string Informazioni = "Informazioni";
		public const string Interurbana = "Interurbana";
		public const string IntornoAme = "IntornoAme";
		public const string Istruzioni = "Istruzioni";
		public const string LastTicketCalled = "LastTicketCalled";
		public const string LastUpdate = "LastUpdate";
		public const string Linea = "Linea";
		public const string Linee = "Linee";
		public const string Login = "Login";
		public const string LoginButton = "LoginButton";
		public const string Logout = "Logout";
		public const string MapTooManyPoi = "MapTooManyPoi";
		public const string MaxLinee = "MaxLinee";
		public const string Metro = "Metro";
		public const string Metropolitana = "Metropolitana";
		public const string Mezzi = "Mezzi";
		public const string MiaPosizione = "MiaPosizione";
		public const string Modalita = "Modalita";
		public const string Modifica = "Modifica";
		public const string MostraInHome = "MostraInHome";
		public const string MsgErrorGeneric = "MsgErrorGeneric";
		public const string MsgRecoveryPassword = "MsgRecoveryPassword";
		public const string MsgRecoveryPasswordNegativeResult = "MsgRecoveryPasswordNegativeResult";
		public const string MsgRecoveryPasswordPositiveResult = "MsgRecoveryPasswordPositiveResult";
		public const string MsgTitleRecoveryPasswordPositiveResult = "MsgTitleRecoveryPasswordPositiveResult";
		public const string MsgTicketWSError = "MsgTicketWSError";
		public const string MsgTravelCardsWSError = "MsgTravelCardsWSError";
		public const string NascondiInHome = "NascondiInHome";
		public const string News = "News";
		public const string NewsMenu = "NewsMenu";
		public const string NewsHome = "NewsHome";
		/// <summary>
		/// Short button words such as No, Si and OK are keys like the rest. The string here is the
		/// entry name, not the text shown to the user, which comes from the resource chosen by the
		/// locale suffix.
		/// </summary>
		public const string No = "No";
		public const string NoPreferiti = "NoPreferiti";
		public const string NoTicketsToUse = "NoTicketsToUse";
		public const string NoTicketsInUse = "NoTicketsInUse";
		public const string NoTicketsUsed = "NoTicketsUsed";
		public const string NoTravelCards = "NoTravelCards";
		public const string OK = "OK";
		public const string Orario = "Orario";
		public const string OrarioNotAvibile = "OrarioNotAvibile";
		public const string OrarioPerViaggiare = "OrarioPerViaggiare";
		public const string OrarioPerViaggiareButton = "OrarioPerViaggiareButton";
		public const string OsmMapCredits = "OsmMapCredits";
		public const string PasswordObbligato = "PasswordObbligato";
		public const string PeopleWaiting = "PeopleWaiting";
		public const string Percorso = "Percorso";
		public const string PercorsoAlt = "PercorsoAlt";
		public const string PartitaIva = "PartitaIva";
		public const string PlaceholderDestinazione = "PlaceholderDestinazione";
		public const string PlaceholderFermata = "PlaceholderFermata";
		public const string PlaceholderLinea = "PlaceholderLinea";
		public const string PlaceholderNews = "PlaceholderNews";
		public const string PlaceholderPaginaCerca = "PlaceholderPaginaCerca";
		public const string PlaceholderPartenza = "PlaceholderPartenza";
		public const string Poi = "Poi";
		public const string PortatoriHandicap = "PortatoriHandicap";
		public const string PosizioneNotFound = "PosizioneNotFound";
		public const string PreferitAdd = "PreferitAdd";
		public const string PreferitAdded = "PreferitAdded";
		public const string PreferitIndirizzo = "PreferitIndirizzo";
		public const string PreferitNotAdded = "PreferitNotAdded";
		public const string PreferitNotRemoved = "PreferitNotRemoved";
		public const string PreferitRemove = "PreferitRemove";
		public const string PreferitRemoved = "PreferitRemoved";
		public const string Preferiti = "Preferiti";
		public const string PrefertitiNotUpdate = "PrefertitiNotUpdate";
		public const string PrenotazioneRDQ = "PrenotazioneRDQ";
		public const string PushNotifications = "PushNotifications";
		public const string PwdLenght = "PwdLenght";
		public const string Quando = "Quando";
		public const string Radiobus = "Radiobus";
		public const string RadiobusBody = "RadiobusBody";
		public const string RadiobusClaim = "RadiobusClaim";
		public const string RadiobusConfirmPrenotazione = "RadiobusConfirmPrenotazione";
		public const string RadiobusDettaglioTitle = "RadiobusDettaglioTitle";
		public const string RadiobusFromPlaceholder = "RadiobusFromPlaceholder";
		public const string RadiobusLinePlaceholder = "RadiobusLinePlaceholder";
		public const string RadiobusNoPhonenumber = "RadiobusNoPhonenumber";
		public const string RadiobusNoPrenotazioni = "RadiobusNoPrenotazioni";
		public const string RadiobusNonDisponibile = "RadiobusNonDisponibile";
		public const string RadiobusNotAuthorized = "RadiobusNotAuthorized";
		public const string RadiobusPermessiChiamata = "RadiobusPermessiChiamata";
		public const string RadiobusPersona = "RadiobusPersona";
		public const string RadiobusPersone = "RadiobusPersone";
		public const string RadiobusPostPrenotazione = "RadiobusPostPrenotazione";
		public const string RadiobusPrenota = "RadiobusPrenota";
		public const string RadiobusPrenotaAlTelefono = "RadiobusPrenotaAlTelefono";
		public const string RadiobusPrenotaButton = "RadiobusPrenotaButton";
		public const string RadiobusPrenotaInCorso = "RadiobusPrenotaInCorso";
		/// <summary>
		/// Each of the five booking status numbers has two keys, a plain one and one ending in
		/// Cell. A text for one status needs entries under both names wherever both are looked up.
		/// </summary>
		public const string RadiobusPrenotazioneStatus1 = "RadiobusPrenotazioneStatus1";
		public const string RadiobusPrenotazioneStatus1Cell = "RadiobusPrenotazioneStatus1Cell";
		public const string RadiobusPrenotazioneStatus2 = "RadiobusPrenotazioneStatus2";
		public const string RadiobusPrenotazioneStatus2Cell = "RadiobusPrenotazioneStatus2Cell";
		public const string RadiobusPrenotazioneStatus3 = "RadiobusPrenotazioneStatus3";
		public const string RadiobusPrenotazioneStatus3Cell = "RadiobusPrenotazioneStatus3Cell";
		public const string RadiobusPrenotazioneStatus4 = "RadiobusPrenotazioneStatus4";
		public const string RadiobusPrenotazioneStatus4Cell = "RadiobusPrenotazioneStatus4Cell";
		public const string RadiobusPrenotazioneStatus5 = "RadiobusPrenotazioneStatus5";
		public const string RadiobusPrenotazioneStatus5Cell = "RadiobusPrenotazioneStatus5Cell";
		public const string RadiobusPrenotazioniTitle = "RadiobusPrenotazioniTitle";
		public const string RadiobusTelefonaConferma = "RadiobusTelefonaConferma";
		public const string RadiobusToPlaceholder = "RadiobusToPlaceholder";
		public const string RadiobusWhenPlaceholder = "RadiobusWhenPlaceholder";
		/// <summary>
		/// The Date series has 1, 1bis, 2 and 3, the Line series two entries and the Path series
		/// four. They are separate keys, so code choosing one from a number has to map that number
		/// to the right constant itself.
		/// </summary>
		public const string RaduobusAlertDate1 = "RaduobusAlertDate1";
		public const string RaduobusAlertDate1bis = "RaduobusAlertDate1bis";
		public const string RaduobusAlertDate2 = "RaduobusAlertDate2";
		public const string RaduobusAlertDate3 = "RaduobusAlertDate3";
		public const string RaduobusAlertLine1 = "RaduobusAlertLine1";
		public const string RaduobusAlertLine2 = "RaduobusAlertLine2";
		public const string RaduobusAlertPath1 = "RaduobusAlertPath1";
		public const string RaduobusAlertPath2 = "RaduobusAlertPath2";
		public const string RaduobusAlertPath3 = "RaduobusAlertPath3";
		public const string RaduobusAlertPath4 = "RaduobusAlertPath4";
		public const string Recenti = "Recenti";
		public const string Registrazione = "Registrazione";
		public const string Reset = "Reset";
		public const string ResetConfirm = "ResetConfirm";
		public const string ResetTicketInUso = "ResetTicketInUso";
		public const string RiconvalidaTicket = "RiconvalidaTicket";
		public const string Rinnova = "Rinnova";
		public const string Salva = "Salva";
		public const string SchemaReteMetropolitana = "SchemaReteMetropolitana";
		public const string SeiSicuro = "SeiSicuro";
		public const string Seleziona = "Seleziona";
		public const string SelezionaA = "SelezionaA";
		public const string SelezionaDa = "SelezionaDa";
		public const string SelezionaLinea = "SelezionaLinea";
		public const string SelezionaLineePreferite = "SelezionaLineePreferite";
		public const string ServiziPOI = "ServiziPOI";
		public const string Si = "Si";
		public const string StatoMetro = "StatoMetro";
		public const string StatoMetroHome = "StatoMetroHome";
		public const string Tariffa = "Tariffa";
		public const string Tariffe = "Tariffe";
		public const string TempoAttesa = "TempoAttesa";
		public const string TestoInfoRecoveryPassword = "TestoInfoRecoveryPassword";
		public const string TestoLogin = "TestoLogin";
		public const string TestoLoginHome = "TestoLoginHome";
		public const string TestoLoginSMS1 = "TestoLoginSMS1";
		public const string TestoLoginSMS2 = "TestoLoginSMS2";
		public const string TicketCalled = "TicketCalled";
		public const string TicketCosto = "TicketCosto";
		public const string TicketDaUsare = "TicketDaUsare";
		public const string TicketDataAcquisto = "TicketDataAcquisto";
		public const string TicketDettValidita = "TicketDettValidita";
		public const string TicketDurata = "TicketDurata";
		public const string TicketDurataCarnet = "TicketDurataCarnet";
		public const string TicketInUso = "TicketInUso";
		public const string TicketInUsoLabel = "TicketInUsoLabel";
		public const string TicketMessageInUso = "TicketMessageInUso";
		public const string TicketPNR = "TicketPNR";
		public const string TicketPrezzo = "TicketPrezzo";
		public const string TicketResidua = "TicketResidua";
		public const string TicketUsati = "TicketUsati";
		public const string TicketValidita = "TicketValidita";
		public const string TicketValiditaEstesa = "TicketValiditaEstesa";
		public const string TicketValiditaTerminata = "TicketValiditaTerminata";
		public const string TicketValiditaText = "TicketValiditaText";
		public const string TitoloTestoLogin = "TitoloTestoLogin";
		public const string TitoloTestoLoginSMS = "TitoloTestoLoginSMS";
		public const string Tram = "Tram";
		public const string TransazioneNotValid = "TransazioneNotValid";
		public const string Twitter = "Twitter";
		public const string UltimoAggiornamento = "UltimoAggiornamento";
		public const string UpdateServiceRunning = "UpdateServiceRunning";
		public const string Urbana = "Urbana";
		public const string UserObbligatorio = "UserObbligatorio";
		public const string VaiAImpostazioni = "VaiAImpostazioni";
		/// <summary>
		/// These keys run from 1 to 4 and then jump to 99. A lookup built for any value from 5 to
		/// 98 finds no entry, and GetString returns null for it.
		/// </summary>
		public const string ValidateUserStatus1 = "ValidateUserStatus1";
		public const string ValidateUserStatus2 = "ValidateUserStatus2";
		public const string ValidateUserStatus3 = "ValidateUserStatus3";
		public const string ValidateUserStatus4 = "ValidateUserStatus4";
		public const string ValidateUserStatus99 = "ValidateUserStatus99";
		/// <summary>
		/// Only the text of this key carries the name of the .NET UnauthorizedAccessException type.
		/// To GetString it is an ordinary string like every other key.
		/// </summary>
		public const string ValidateUserStatusUnauthorizedAccessException = "ValidateUserStatusUnauthorizedAccessException";
		public const string Valido = "Valido";
		public const string VediTutti = "VediTutti";
		public const string VediTuttiIPreferiti = "VediTuttiIPreferiti";
		public const string Versione = "Versione";
		public const string Visualizza = "Visualizza";
		/// <summary>
		/// New keys need a matching entry in every Resources_ resource that callers use; otherwise
		/// GetString returns null for that key in the locale lacking it.
		/// </summary>
		public const string Wallet = "Wallet";

		/// <summary>
		/// Looks up the text stored under sID in the resource set for sLocale. The base name is
		/// built as "LORRADEX.Localization.Resource.Resources_" followed by sLocale, so "en" reads
		/// the resource named "LORRADEX.Localization.Resource.Resources_en" from this assembly. The
		/// locale is part of the resource name, not a CultureInfo, so there is no fallback from a
		/// specific culture to a neutral one or to a default language. A caller must pass exactly
		/// the suffix that exists as a compiled resource.
		/// </summary>
		public static string GetString(string sID, string sLocale)
		{
			// The suffix is joined with plain string concatenation, so a null sLocale becomes an
			// empty suffix and a value such as "en-US" is used as given, with no trimming or case
			// change. Assembly.GetExecutingAssembly() returns the assembly that holds this class,
			// so resources embedded in a calling project are never searched. A new manager is made
			// on every call, so this method reuses nothing loaded by an earlier call.
			System.Resources.ResourceManager manager = new System.Resources.ResourceManager("LORRADEX.Localization.Resource.Resources_" + sLocale, System.Reflection.Assembly.GetExecutingAssembly());
			// GetString(string) resolves against CultureInfo.CurrentUICulture, so the manager may
			// first try a satellite resource for the thread's UI culture under the same base name
			// before using the one embedded here. If no resource with the built base name exists,
			// it throws MissingManifestResourceException. If the resource exists but has no entry
			// named sID, it returns null, and a null sID throws ArgumentNullException. Callers
			// therefore get null, not the key, when a text is missing.
			return manager.GetString(sID);
		}
	}
}
