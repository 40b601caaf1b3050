namespace LORRADEX.Localization.Resource
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources_it {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources_it() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LORRADEX.Localization.Resource.Resources_it", typeof(Resources_it).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string A {
            get {
                return ResourceManager.GetString("A", resourceCulture);
            }
        }
        
        internal static string LORRADEX {
            get {
                return ResourceManager.GetString("LORRADEX", resourceCulture);
            }
        }
        
        internal static string ATMinforma {
            get {
                return ResourceManager.GetString("ATMinforma", resourceCulture);
            }
        }
        
        internal static string Abbonamenti {
            get {
                return ResourceManager.GetString("Abbonamenti", resourceCulture);
            }
        }
        
        internal static string AbbonamentiAcquista {
            get {
                return ResourceManager.GetString("AbbonamentiAcquista", resourceCulture);
            }
        }
        
        internal static string AbbonamentiAggiungi {
            get {
                return ResourceManager.GetString("AbbonamentiAggiungi", resourceCulture);
            }
        }
        
        internal static string AbbonamentiAggiungiTessera {
            get {
                return ResourceManager.GetString("AbbonamentiAggiungiTessera", resourceCulture);
            }
        }
        
        internal static string AbbonamentiCronologia {
            get {
                return ResourceManager.GetString("AbbonamentiCronologia", resourceCulture);
            }
        }
        
        internal static string AbbonamentiEliminaTessera {
            get {
                return ResourceManager.GetString("AbbonamentiEliminaTessera", resourceCulture);
            }
        }
        
        internal static string AbbonamentiErroreAggiunta {
            get {
                return ResourceManager.GetString("AbbonamentiErroreAggiunta", resourceCulture);
            }
        }
        
        internal static string AbbonamentiRimuoviTessera {
            get {
                return ResourceManager.GetString("AbbonamentiRimuoviTessera", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTessera {
            get {
                return ResourceManager.GetString("AbbonamentiTessera", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraAggiunta {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraAggiunta", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraCodiceFiscale {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraCodiceFiscale", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraCodiceFiscalePlaceholder {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraCodiceFiscalePlaceholder", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraInfo {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraInfo", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraNumeroIdentificativo {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraNumeroIdentificativo", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraNumeroIdentificativoPlaceholder {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraNumeroIdentificativoPlaceholder", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraSeriale {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraSeriale", resourceCulture);
            }
        }
        
        internal static string AbbonamentiTesseraSerialePlaceholder {
            get {
                return ResourceManager.GetString("AbbonamentiTesseraSerialePlaceholder", resourceCulture);
            }
        }
        
        internal static string Abilita {
            get {
                return ResourceManager.GetString("Abilita", resourceCulture);
            }
        }
        
        internal static string AbilitaAccediConAccessoBiometrico {
            get {
                return ResourceManager.GetString("AbilitaAccediConAccessoBiometrico", resourceCulture);
            }
        }
        
        internal static string AccediConAccessoBiometricoDescr {
            get {
                return ResourceManager.GetString("AccediConAccessoBiometricoDescr", resourceCulture);
            }
        }
        
        internal static string AccediConAccessoBiometricoTitolo {
            get {
                return ResourceManager.GetString("AccediConAccessoBiometricoTitolo", resourceCulture);
            }
        }
        
        internal static string Acquista {
            get {
                return ResourceManager.GetString("Acquista", resourceCulture);
            }
        }
        
        internal static string AcquistaBiglietto {
            get {
                return ResourceManager.GetString("AcquistaBiglietto", resourceCulture);
            }
        }
        
        internal static string AcquistaTestoBiglietti {
            get {
                return ResourceManager.GetString("AcquistaTestoBiglietti", resourceCulture);
            }
        }
        
        internal static string AcquistaTestoSMS {
            get {
                return ResourceManager.GetString("AcquistaTestoSMS", resourceCulture);
            }
        }
        
        internal static string Acquisti {
            get {
                return ResourceManager.GetString("Acquisti", resourceCulture);
            }
        }
        
        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        internal static string Adesso {
            get {
                return ResourceManager.GetString("Adesso", resourceCulture);
            }
        }
        
        internal static string AggiornamentoInCorso {
            get {
                return ResourceManager.GetString("AggiornamentoInCorso", resourceCulture);
            }
        }
        
        internal static string Aggiornato {
            get {
                return ResourceManager.GetString("Aggiornato", resourceCulture);
            }
        }
        
        internal static string Annulla {
            get {
                return ResourceManager.GetString("Annulla", resourceCulture);
            }
        }
        
        internal static string AnnullaPrenotazione {
            get {
                return ResourceManager.GetString("AnnullaPrenotazione", resourceCulture);
            }
        }
        
        internal static string AnnullaPrenotazioneAlert {
            get {
                return ResourceManager.GetString("AnnullaPrenotazioneAlert", resourceCulture);
            }
        }
        
        internal static string AnnullaRichiesta {
            get {
                return ResourceManager.GetString("AnnullaRichiesta", resourceCulture);
            }
        }
        
        internal static string AnnullaRichiestaAlert {
            get {
                return ResourceManager.GetString("AnnullaRichiestaAlert", resourceCulture);
            }
        }
        
        internal static string Aqui {
            get {
                return ResourceManager.GetString("Aqui", resourceCulture);
            }
        }
        
        internal static string AreaRiservataAlertMancanzaDati {
            get {
                return ResourceManager.GetString("AreaRiservataAlertMancanzaDati", resourceCulture);
            }
        }
        
        internal static string AreaRiservataCambiaPassword {
            get {
                return ResourceManager.GetString("AreaRiservataCambiaPassword", resourceCulture);
            }
        }
        
        internal static string AreaRiservataCambiaPasswordAlert {
            get {
                return ResourceManager.GetString("AreaRiservataCambiaPasswordAlert", resourceCulture);
            }
        }
        
        internal static string AreaRiservataCognome {
            get {
                return ResourceManager.GetString("AreaRiservataCognome", resourceCulture);
            }
        }
        
        internal static string AreaRiservataCognomePlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataCognomePlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataMail {
            get {
                return ResourceManager.GetString("AreaRiservataMail", resourceCulture);
            }
        }
        
        internal static string AreaRiservataModificaDati {
            get {
                return ResourceManager.GetString("AreaRiservataModificaDati", resourceCulture);
            }
        }
        
        internal static string AreaRiservataModificaPasswordTitle {
            get {
                return ResourceManager.GetString("AreaRiservataModificaPasswordTitle", resourceCulture);
            }
        }
        
        internal static string AreaRiservataNome {
            get {
                return ResourceManager.GetString("AreaRiservataNome", resourceCulture);
            }
        }
        
        internal static string AreaRiservataNomePlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataNomePlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataNumeroDiTelefono {
            get {
                return ResourceManager.GetString("AreaRiservataNumeroDiTelefono", resourceCulture);
            }
        }
        
        internal static string AreaRiservataNumeroDiTelefonoPlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataNumeroDiTelefonoPlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPassword {
            get {
                return ResourceManager.GetString("AreaRiservataPassword", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordCorrente {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordCorrente", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordCorrentePlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordCorrentePlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordDontMatch {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordDontMatch", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordNuova {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordNuova", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordNuovaPlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordNuovaPlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordPlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordPlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordRipeti {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordRipeti", resourceCulture);
            }
        }
        
        internal static string AreaRiservataPasswordRipetiPlaceholder {
            get {
                return ResourceManager.GetString("AreaRiservataPasswordRipetiPlaceholder", resourceCulture);
            }
        }
        
        internal static string AreaRiservataSito {
            get {
                return ResourceManager.GetString("AreaRiservataSito", resourceCulture);
            }
        }
        
        internal static string AreaRiservataSitoTitle {
            get {
                return ResourceManager.GetString("AreaRiservataSitoTitle", resourceCulture);
            }
        }
        
        internal static string AreaRiservataTitle {
            get {
                return ResourceManager.GetString("AreaRiservataTitle", resourceCulture);
            }
        }
        
        internal static string LorradexPoint {
            get {
                return ResourceManager.GetString("LorradexPoint", resourceCulture);
            }
        }
        
        internal static string LorradexPointEInfopoint {
            get {
                return ResourceManager.GetString("LorradexPointEInfopoint", resourceCulture);
            }
        }
        
        internal static string LorradexPointTicket {
            get {
                return ResourceManager.GetString("LorradexPointTicket", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenota {
            get {
                return ResourceManager.GetString("LorradexPointPrenota", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioniNonDisp {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioniNonDisp", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioniNoSlot {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioniNoSlot", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneSelezionaDataError {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneSelezionaDataError", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneSelezionaOraError {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneSelezionaOraError", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotaText {
            get {
                return ResourceManager.GetString("LorradexPointPrenotaText", resourceCulture);
            }
        }
        
        internal static string LorradexPointSelezionaData {
            get {
                return ResourceManager.GetString("LorradexPointSelezionaData", resourceCulture);
            }
        }
        
        internal static string LorradexPointSelezionaServizio {
            get {
                return ResourceManager.GetString("LorradexPointSelezionaServizio", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneSelezionaData {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneSelezionaData", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneSelezionaOra {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneSelezionaOra", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneSelezionaDataPlaceholder {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneSelezionaDataPlaceholder", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneSelezionaOraPlaceholder {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneSelezionaOraPlaceholder", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneTitolo {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneTitolo", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneAnnulla {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneAnnulla", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneDove {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneDove", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneQuando {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneQuando", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneServizio {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneServizio", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneCoda {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneCoda", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneUltimoNumChiamato {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneUltimoNumChiamato", resourceCulture);
            }
        }
        
        internal static string LorradexPointPrenotazioneMax {
            get {
                return ResourceManager.GetString("LorradexPointPrenotazioneMax", resourceCulture);
            }
        }
        
        internal static string LorradexPointUtentiServiti {
            get {
                return ResourceManager.GetString("LorradexPointUtentiServiti", resourceCulture);
            }
        }
        
        internal static string AttLocalizzazione {
            get {
                return ResourceManager.GetString("AttLocalizzazione", resourceCulture);
            }
        }
        
        internal static string Attenzione {
            get {
                return ResourceManager.GetString("Attenzione", resourceCulture);
            }
        }
        
        internal static string Biglietti {
            get {
                return ResourceManager.GetString("Biglietti", resourceCulture);
            }
        }
        
        internal static string Biglietto {
            get {
                return ResourceManager.GetString("Biglietto", resourceCulture);
            }
        }
        
        internal static string BtnPasswordRecovery {
            get {
                return ResourceManager.GetString("BtnPasswordRecovery", resourceCulture);
            }
        }
        
        internal static string BtnVisualizza {
            get {
                return ResourceManager.GetString("BtnVisualizza", resourceCulture);
            }
        }
        
        internal static string BuyAgain {
            get {
                return ResourceManager.GetString("BuyAgain", resourceCulture);
            }
        }
        
        internal static string Bus {
            get {
                return ResourceManager.GetString("Bus", resourceCulture);
            }
        }
        
        internal static string CON {
            get {
                return ResourceManager.GetString("CON", resourceCulture);
            }
        }
        
        internal static string Calcola {
            get {
                return ResourceManager.GetString("Calcola", resourceCulture);
            }
        }
        
        internal static string CalcolaPercorso {
            get {
                return ResourceManager.GetString("CalcolaPercorso", resourceCulture);
            }
        }
        
        internal static string CalcoloInCorso {
            get {
                return ResourceManager.GetString("CalcoloInCorso", resourceCulture);
            }
        }
        
        internal static string CaricamentoCompleted {
            get {
                return ResourceManager.GetString("CaricamentoCompleted", resourceCulture);
            }
        }
        
        internal static string CaricaWaiting {
            get {
                return ResourceManager.GetString("CaricaWaiting", resourceCulture);
            }
        }
        
        internal static string Cerca {
            get {
                return ResourceManager.GetString("Cerca", resourceCulture);
            }
        }
        
        internal static string CercaFermate {
            get {
                return ResourceManager.GetString("CercaFermate", resourceCulture);
            }
        }
        
        internal static string CercaLinee {
            get {
                return ResourceManager.GetString("CercaLinee", resourceCulture);
            }
        }
        
        internal static string Closed {
            get {
                return ResourceManager.GetString("Closed", resourceCulture);
            }
        }
        
        internal static string ConnAss {
            get {
                return ResourceManager.GetString("ConnAss", resourceCulture);
            }
        }
        
        internal static string Convalida {
            get {
                return ResourceManager.GetString("Convalida", resourceCulture);
            }
        }
        
        internal static string ConvalidaInCorso {
            get {
                return ResourceManager.GetString("ConvalidaInCorso", resourceCulture);
            }
        }
        
        internal static string Convalidato {
            get {
                return ResourceManager.GetString("Convalidato", resourceCulture);
            }
        }
        
        internal static string ConvalitaTicket {
            get {
                return ResourceManager.GetString("ConvalitaTicket", resourceCulture);
            }
        }
        
        internal static string Da {
            get {
                return ResourceManager.GetString("Da", resourceCulture);
            }
        }
        
        internal static string DaAttivare {
            get {
                return ResourceManager.GetString("DaAttivare", resourceCulture);
            }
        }
        
        internal static string DaAttivareMessage {
            get {
                return ResourceManager.GetString("DaAttivareMessage", resourceCulture);
            }
        }
        
        internal static string DaQui {
            get {
                return ResourceManager.GetString("DaQui", resourceCulture);
            }
        }
        
        internal static string Del {
            get {
                return ResourceManager.GetString("Del", resourceCulture);
            }
        }
        
        internal static string Descrizione {
            get {
                return ResourceManager.GetString("Descrizione", resourceCulture);
            }
        }
        
        internal static string DescrizioneMin {
            get {
                return ResourceManager.GetString("DescrizioneMin", resourceCulture);
            }
        }
        
        internal static string Direzioni {
            get {
                return ResourceManager.GetString("Direzioni", resourceCulture);
            }
        }
        
        internal static string E {
            get {
                return ResourceManager.GetString("E", resourceCulture);
            }
        }
        
        internal static string Elimina {
            get {
                return ResourceManager.GetString("Elimina", resourceCulture);
            }
        }
        
        internal static string EliminatoSucces {
            get {
                return ResourceManager.GetString("EliminatoSucces", resourceCulture);
            }
        }
        
        internal static string EmailNotValid {
            get {
                return ResourceManager.GetString("EmailNotValid", resourceCulture);
            }
        }
        
        internal static string ErrorPosizionePunto {
            get {
                return ResourceManager.GetString("ErrorPosizionePunto", resourceCulture);
            }
        }
        
        internal static string ErroreRegistrazione {
            get {
                return ResourceManager.GetString("ErroreRegistrazione", resourceCulture);
            }
        }
        
        internal static string FermataNotFound {
            get {
                return ResourceManager.GetString("FermataNotFound", resourceCulture);
            }
        }
        
        internal static string Fermate {
            get {
                return ResourceManager.GetString("Fermate", resourceCulture);
            }
        }
        
        internal static string FermatePreferiti {
            get {
                return ResourceManager.GetString("FermatePreferiti", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string ImpCalcPerc {
            get {
                return ResourceManager.GetString("ImpCalcPerc", resourceCulture);
            }
        }
        
        internal static string ImpossibileConvTicket {
            get {
                return ResourceManager.GetString("ImpossibileConvTicket", resourceCulture);
            }
        }
        
        internal static string Impostazioni {
            get {
                return ResourceManager.GetString("Impostazioni", resourceCulture);
            }
        }
        
        internal static string Indietro {
            get {
                return ResourceManager.GetString("Indietro", resourceCulture);
            }
        }
        
        internal static string IndirizziPreferiti {
            get {
                return ResourceManager.GetString("IndirizziPreferiti", resourceCulture);
            }
        }
        
        internal static string Indirizzo {
            get {
                return ResourceManager.GetString("Indirizzo", resourceCulture);
            }
        }
        
        internal static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        internal static string InfoRadiobus {
            get {
                return ResourceManager.GetString("InfoRadiobus", resourceCulture);
            }
        }
        
        internal static string InfoTariffaAbbonamentiUrb {
            get {
                return ResourceManager.GetString("InfoTariffaAbbonamentiUrb", resourceCulture);
            }
        }
        
        internal static string InfoTariffaBigliettiAbbonamenti {
            get {
                return ResourceManager.GetString("InfoTariffaBigliettiAbbonamenti", resourceCulture);
            }
        }
        
        internal static string Informazioni {
            get {
                return ResourceManager.GetString("Informazioni", resourceCulture);
            }
        }
        
        internal static string Interurbana {
            get {
                return ResourceManager.GetString("Interurbana", resourceCulture);
            }
        }
        
        internal static string IntornoAme {
            get {
                return ResourceManager.GetString("IntornoAme", resourceCulture);
            }
        }
        
        internal static string Istruzioni {
            get {
                return ResourceManager.GetString("Istruzioni", resourceCulture);
            }
        }
        
        internal static string LastTicketCalled {
            get {
                return ResourceManager.GetString("LastTicketCalled", resourceCulture);
            }
        }
        
        internal static string LastUpdate {
            get {
                return ResourceManager.GetString("LastUpdate", resourceCulture);
            }
        }
        
        internal static string Linea {
            get {
                return ResourceManager.GetString("Linea", resourceCulture);
            }
        }
        
        internal static string Linee {
            get {
                return ResourceManager.GetString("Linee", resourceCulture);
            }
        }
        
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        internal static string LoginButton {
            get {
                return ResourceManager.GetString("LoginButton", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        internal static string MapTooManyPoi {
            get {
                return ResourceManager.GetString("MapTooManyPoi", resourceCulture);
            }
        }
        
        internal static string MaxLinee {
            get {
                return ResourceManager.GetString("MaxLinee", resourceCulture);
            }
        }
        
        internal static string Metro {
            get {
                return ResourceManager.GetString("Metro", resourceCulture);
            }
        }
        
        internal static string Metropolitana {
            get {
                return ResourceManager.GetString("Metropolitana", resourceCulture);
            }
        }
        
        internal static string Mezzi {
            get {
                return ResourceManager.GetString("Mezzi", resourceCulture);
            }
        }
        
        internal static string MiaPosizione {
            get {
                return ResourceManager.GetString("MiaPosizione", resourceCulture);
            }
        }
        
        internal static string Modalita {
            get {
                return ResourceManager.GetString("Modalita", resourceCulture);
            }
        }
        
        internal static string Modifica {
            get {
                return ResourceManager.GetString("Modifica", resourceCulture);
            }
        }
        
        internal static string MostraInHome {
            get {
                return ResourceManager.GetString("MostraInHome", resourceCulture);
            }
        }
        
        internal static string MsgErrorGeneric {
            get {
                return ResourceManager.GetString("MsgErrorGeneric", resourceCulture);
            }
        }
        
        internal static string MsgRecoveryPassword {
            get {
                return ResourceManager.GetString("MsgRecoveryPassword", resourceCulture);
            }
        }
        
        internal static string MsgRecoveryPasswordNegativeResult {
            get {
                return ResourceManager.GetString("MsgRecoveryPasswordNegativeResult", resourceCulture);
            }
        }
        
        internal static string MsgRecoveryPasswordPositiveResult {
            get {
                return ResourceManager.GetString("MsgRecoveryPasswordPositiveResult", resourceCulture);
            }
        }
        
        internal static string MsgTitleRecoveryPasswordPositiveResult {
            get {
                return ResourceManager.GetString("MsgTitleRecoveryPasswordPositiveResult", resourceCulture);
            }
        }
        
        internal static string MsgTicketWSError {
            get {
                return ResourceManager.GetString("MsgTicketWSError", resourceCulture);
            }
        }
        
        internal static string MsgTravelCardsWSError {
            get {
                return ResourceManager.GetString("MsgTravelCardsWSError", resourceCulture);
            }
        }
        
        internal static string NascondiInHome {
            get {
                return ResourceManager.GetString("NascondiInHome", resourceCulture);
            }
        }

        internal static string News {
            get {
                return ResourceManager.GetString("News", resourceCulture);
            }
        }
        
        internal static string NewsMenu {
            get {
                return ResourceManager.GetString("NewsMenu", resourceCulture);
            }
        }

        internal static string NewsHome {
            get {
                return ResourceManager.GetString("NewsHome", resourceCulture);
            }
        }

        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string NoPreferiti {
            get {
                return ResourceManager.GetString("NoPreferiti", resourceCulture);
            }
        }
        
        internal static string NoTicketsToUse {
            get {
                return ResourceManager.GetString("NoTicketsToUse", resourceCulture);
            }
        }

        internal static string NoTicketsInUse {
            get {
                return ResourceManager.GetString("NoTicketsInUse", resourceCulture);
            }
        }

        internal static string NoTicketsUsed {
            get {
                return ResourceManager.GetString("NoTicketsUsed", resourceCulture);
            }
        }

        internal static string NoTravelCards {
            get {
                return ResourceManager.GetString("NoTravelCards", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string Orario {
            get {
                return ResourceManager.GetString("Orario", resourceCulture);
            }
        }
        
        internal static string OrarioNotAvibile {
            get {
                return ResourceManager.GetString("OrarioNotAvibile", resourceCulture);
            }
        }
        
        internal static string OrarioPerViaggiare {
            get {
                return ResourceManager.GetString("OrarioPerViaggiare", resourceCulture);
            }
        }
        
        internal static string OrarioPerViaggiareButton {
            get {
                return ResourceManager.GetString("OrarioPerViaggiareButton", resourceCulture);
            }
        }
        
        internal static string OsmMapCredits {
            get {
                return ResourceManager.GetString("OsmMapCredits", resourceCulture);
            }
        }
        
        internal static string PasswordObbligato {
            get {
                return ResourceManager.GetString("PasswordObbligato", resourceCulture);
            }
        }
        
        internal static string PeopleWaiting {
            get {
                return ResourceManager.GetString("PeopleWaiting", resourceCulture);
            }
        }
        
        internal static string Percorso {
            get {
                return ResourceManager.GetString("Percorso", resourceCulture);
            }
        }
        
        internal static string PercorsoAlt {
            get {
                return ResourceManager.GetString("PercorsoAlt", resourceCulture);
            }
        }
        
        internal static string PartitaIva {
            get {
                return ResourceManager.GetString("PartitaIva", resourceCulture);
            }
        }
        
        internal static string PlaceholderDestinazione {
            get {
                return ResourceManager.GetString("PlaceholderDestinazione", resourceCulture);
            }
        }
        
        internal static string PlaceholderFermata {
            get {
                return ResourceManager.GetString("PlaceholderFermata", resourceCulture);
            }
        }
        
        internal static string PlaceholderLinea {
            get {
                return ResourceManager.GetString("PlaceholderLinea", resourceCulture);
            }
        }
        
        internal static string PlaceholderNews {
            get {
                return ResourceManager.GetString("PlaceholderNews", resourceCulture);
            }
        }
        
        internal static string PlaceholderPaginaCerca {
            get {
                return ResourceManager.GetString("PlaceholderPaginaCerca", resourceCulture);
            }
        }
        
        internal static string PlaceholderPartenza {
            get {
                return ResourceManager.GetString("PlaceholderPartenza", resourceCulture);
            }
        }
        
        internal static string Poi {
            get {
                return ResourceManager.GetString("Poi", resourceCulture);
            }
        }
        
        internal static string PortatoriHandicap {
            get {
                return ResourceManager.GetString("PortatoriHandicap", resourceCulture);
            }
        }
        
        internal static string PosizioneNotFound {
            get {
                return ResourceManager.GetString("PosizioneNotFound", resourceCulture);
            }
        }
        
        internal static string PreferitAdd {
            get {
                return ResourceManager.GetString("PreferitAdd", resourceCulture);
            }
        }
        
        internal static string PreferitAdded {
            get {
                return ResourceManager.GetString("PreferitAdded", resourceCulture);
            }
        }
        
        internal static string PreferitIndirizzo {
            get {
                return ResourceManager.GetString("PreferitIndirizzo", resourceCulture);
            }
        }
        
        internal static string PreferitNotAdded {
            get {
                return ResourceManager.GetString("PreferitNotAdded", resourceCulture);
            }
        }
        
        internal static string PreferitNotRemoved {
            get {
                return ResourceManager.GetString("PreferitNotRemoved", resourceCulture);
            }
        }
        
        internal static string PreferitRemove {
            get {
                return ResourceManager.GetString("PreferitRemove", resourceCulture);
            }
        }
        
        internal static string PreferitRemoved {
            get {
                return ResourceManager.GetString("PreferitRemoved", resourceCulture);
            }
        }
        
        internal static string Preferiti {
            get {
                return ResourceManager.GetString("Preferiti", resourceCulture);
            }
        }
        
        internal static string PrefertitiNotUpdate {
            get {
                return ResourceManager.GetString("PrefertitiNotUpdate", resourceCulture);
            }
        }
        
        internal static string PrenotazioneRDQ {
            get {
                return ResourceManager.GetString("PrenotazioneRDQ", resourceCulture);
            }
        }
        
        internal static string PushNotifications {
            get {
                return ResourceManager.GetString("PushNotifications", resourceCulture);
            }
        }
        
        internal static string PwdLenght {
            get {
                return ResourceManager.GetString("PwdLenght", resourceCulture);
            }
        }
        
        internal static string Quando {
            get {
                return ResourceManager.GetString("Quando", resourceCulture);
            }
        }
        
        internal static string Radiobus {
            get {
                return ResourceManager.GetString("Radiobus", resourceCulture);
            }
        }
        
        internal static string RadiobusBody {
            get {
                return ResourceManager.GetString("RadiobusBody", resourceCulture);
            }
        }
        
        internal static string RadiobusClaim {
            get {
                return ResourceManager.GetString("RadiobusClaim", resourceCulture);
            }
        }
        
        internal static string RadiobusConfirmPrenotazione {
            get {
                return ResourceManager.GetString("RadiobusConfirmPrenotazione", resourceCulture);
            }
        }
        
        internal static string RadiobusDettaglioTitle {
            get {
                return ResourceManager.GetString("RadiobusDettaglioTitle", resourceCulture);
            }
        }
        
        internal static string RadiobusFromPlaceholder {
            get {
                return ResourceManager.GetString("RadiobusFromPlaceholder", resourceCulture);
            }
        }
        
        internal static string RadiobusLinePlaceholder {
            get {
                return ResourceManager.GetString("RadiobusLinePlaceholder", resourceCulture);
            }
        }
        
        internal static string RadiobusNoPhonenumber {
            get {
                return ResourceManager.GetString("RadiobusNoPhonenumber", resourceCulture);
            }
        }
        
        internal static string RadiobusNoPrenotazioni {
            get {
                return ResourceManager.GetString("RadiobusNoPrenotazioni", resourceCulture);
            }
        }
        
        internal static string RadiobusNonDisponibile {
            get {
                return ResourceManager.GetString("RadiobusNonDisponibile", resourceCulture);
            }
        }
        
        internal static string RadiobusNotAuthorized {
            get {
                return ResourceManager.GetString("RadiobusNotAuthorized", resourceCulture);
            }
        }
        
        internal static string RadiobusPermessiChiamata {
            get {
                return ResourceManager.GetString("RadiobusPermessiChiamata", resourceCulture);
            }
        }
        
        internal static string RadiobusPersona {
            get {
                return ResourceManager.GetString("RadiobusPersona", resourceCulture);
            }
        }
        
        internal static string RadiobusPersone {
            get {
                return ResourceManager.GetString("RadiobusPersone", resourceCulture);
            }
        }
        
        internal static string RadiobusPostPrenotazione {
            get {
                return ResourceManager.GetString("RadiobusPostPrenotazione", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenota {
            get {
                return ResourceManager.GetString("RadiobusPrenota", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotaAlTelefono {
            get {
                return ResourceManager.GetString("RadiobusPrenotaAlTelefono", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotaButton {
            get {
                return ResourceManager.GetString("RadiobusPrenotaButton", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotaInCorso {
            get {
                return ResourceManager.GetString("RadiobusPrenotaInCorso", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus1 {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus1", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus1Cell {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus1Cell", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus2 {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus2", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus2Cell {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus2Cell", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus3 {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus3", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus3Cell {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus3Cell", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus4 {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus4", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus4Cell {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus4Cell", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus5 {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus5", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioneStatus5Cell {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioneStatus5Cell", resourceCulture);
            }
        }
        
        internal static string RadiobusPrenotazioniTitle {
            get {
                return ResourceManager.GetString("RadiobusPrenotazioniTitle", resourceCulture);
            }
        }
        
        internal static string RadiobusTelefonaConferma {
            get {
                return ResourceManager.GetString("RadiobusTelefonaConferma", resourceCulture);
            }
        }
        
        internal static string RadiobusToPlaceholder {
            get {
                return ResourceManager.GetString("RadiobusToPlaceholder", resourceCulture);
            }
        }
        
        internal static string RadiobusWhenPlaceholder {
            get {
                return ResourceManager.GetString("RadiobusWhenPlaceholder", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertDate1 {
            get {
                return ResourceManager.GetString("RaduobusAlertDate1", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertDate1bis {
            get {
                return ResourceManager.GetString("RaduobusAlertDate1bis", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertDate2 {
            get {
                return ResourceManager.GetString("RaduobusAlertDate2", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertDate3 {
            get {
                return ResourceManager.GetString("RaduobusAlertDate3", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertLine1 {
            get {
                return ResourceManager.GetString("RaduobusAlertLine1", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertLine2 {
            get {
                return ResourceManager.GetString("RaduobusAlertLine2", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertPath1 {
            get {
                return ResourceManager.GetString("RaduobusAlertPath1", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertPath2 {
            get {
                return ResourceManager.GetString("RaduobusAlertPath2", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertPath3 {
            get {
                return ResourceManager.GetString("RaduobusAlertPath3", resourceCulture);
            }
        }
        
        internal static string RaduobusAlertPath4 {
            get {
                return ResourceManager.GetString("RaduobusAlertPath4", resourceCulture);
            }
        }
        
        internal static string Recenti {
            get {
                return ResourceManager.GetString("Recenti", resourceCulture);
            }
        }
        
        internal static string Registrazione {
            get {
                return ResourceManager.GetString("Registrazione", resourceCulture);
            }
        }
        
        internal static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        internal static string ResetConfirm {
            get {
                return ResourceManager.GetString("ResetConfirm", resourceCulture);
            }
        }
        
        internal static string ResetTicketInUso {
            get {
                return ResourceManager.GetString("ResetTicketInUso", resourceCulture);
            }
        }
        
        internal static string RiconvalidaTicket {
            get {
                return ResourceManager.GetString("RiconvalidaTicket", resourceCulture);
            }
        }
        
        internal static string Rinnova {
            get {
                return ResourceManager.GetString("Rinnova", resourceCulture);
            }
        }
        
        internal static string Salva {
            get {
                return ResourceManager.GetString("Salva", resourceCulture);
            }
        }
        
        internal static string SchemaReteMetropolitana {
            get {
                return ResourceManager.GetString("SchemaReteMetropolitana", resourceCulture);
            }
        }
        
        internal static string SeiSicuro {
            get {
                return ResourceManager.GetString("SeiSicuro", resourceCulture);
            }
        }
        
        internal static string Seleziona {
            get {
                return ResourceManager.GetString("Seleziona", resourceCulture);
            }
        }
        
        internal static string SelezionaA {
            get {
                return ResourceManager.GetString("SelezionaA", resourceCulture);
            }
        }
        
        internal static string SelezionaDa {
            get {
                return ResourceManager.GetString("SelezionaDa", resourceCulture);
            }
        }
        
        internal static string SelezionaLinea {
            get {
                return ResourceManager.GetString("SelezionaLinea", resourceCulture);
            }
        }
        
        internal static string SelezionaLineePreferite {
            get {
                return ResourceManager.GetString("SelezionaLineePreferite", resourceCulture);
            }
        }
        
        internal static string ServiziPOI {
            get {
                return ResourceManager.GetString("ServiziPOI", resourceCulture);
            }
        }
        
        internal static string Si {
            get {
                return ResourceManager.GetString("Si", resourceCulture);
            }
        }
        
        internal static string StatoMetro {
            get {
                return ResourceManager.GetString("StatoMetro", resourceCulture);
            }
        }
        
        internal static string StatoMetroHome {
            get {
                return ResourceManager.GetString("StatoMetroHome", resourceCulture);
            }
        }
        
        internal static string Tariffa {
            get {
                return ResourceManager.GetString("Tariffa", resourceCulture);
            }
        }
        
        internal static string Tariffe {
            get {
                return ResourceManager.GetString("Tariffe", resourceCulture);
            }
        }
        
        internal static string TempoAttesa {
            get {
                return ResourceManager.GetString("TempoAttesa", resourceCulture);
            }
        }
        
        internal static string TestoInfoRecoveryPassword {
            get {
                return ResourceManager.GetString("TestoInfoRecoveryPassword", resourceCulture);
            }
        }
        
        internal static string TestoLogin {
            get {
                return ResourceManager.GetString("TestoLogin", resourceCulture);
            }
        }
        
        internal static string TestoLoginHome {
            get {
                return ResourceManager.GetString("TestoLoginHome", resourceCulture);
            }
        }
        
        internal static string TestoLoginSMS1 {
            get {
                return ResourceManager.GetString("TestoLoginSMS1", resourceCulture);
            }
        }
        
        internal static string TestoLoginSMS2 {
            get {
                return ResourceManager.GetString("TestoLoginSMS2", resourceCulture);
            }
        }
        
        internal static string TicketCalled {
            get {
                return ResourceManager.GetString("TicketCalled", resourceCulture);
            }
        }
        
        internal static string TicketCosto {
            get {
                return ResourceManager.GetString("TicketCosto", resourceCulture);
            }
        }
        
        internal static string TicketDaUsare {
            get {
                return ResourceManager.GetString("TicketDaUsare", resourceCulture);
            }
        }
        
        internal static string TicketDataAcquisto {
            get {
                return ResourceManager.GetString("TicketDataAcquisto", resourceCulture);
            }
        }
        
        internal static string TicketDettValidita {
            get {
                return ResourceManager.GetString("TicketDettValidita", resourceCulture);
            }
        }
        
        internal static string TicketDurata {
            get {
                return ResourceManager.GetString("TicketDurata", resourceCulture);
            }
        }
        
        internal static string TicketDurataCarnet {
            get {
                return ResourceManager.GetString("TicketDurataCarnet", resourceCulture);
            }
        }
        
        internal static string TicketInUso {
            get {
                return ResourceManager.GetString("TicketInUso", resourceCulture);
            }
        }

        internal static string TicketInUsoLabel {
            get {
                return ResourceManager.GetString("TicketInUsoLabel", resourceCulture);
            }
        }

        internal static string TicketMessageInUso {
            get {
                return ResourceManager.GetString("TicketMessageInUso", resourceCulture);
            }
        }

        internal static string TicketPNR {
            get {
                return ResourceManager.GetString("TicketPNR", resourceCulture);
            }
        }
        
        internal static string TicketPrezzo {
            get {
                return ResourceManager.GetString("TicketPrezzo", resourceCulture);
            }
        }

        internal static string TicketResidua {
            get {
                return ResourceManager.GetString("TicketResidua", resourceCulture);
            }
        }

        internal static string TicketUsati {
            get {
                return ResourceManager.GetString("TicketUsati", resourceCulture);
            }
        }

        internal static string TicketValidita {
            get {
                return ResourceManager.GetString("TicketValidita", resourceCulture);
            }
        }
        
        internal static string TicketValiditaEstesa {
            get {
                return ResourceManager.GetString("TicketValiditaEstesa", resourceCulture);
            }
        }
        
        internal static string TicketValiditaTerminata {
            get {
                return ResourceManager.GetString("TicketValiditaTerminata", resourceCulture);
            }
        }
        
        internal static string TicketValiditaText {
            get {
                return ResourceManager.GetString("TicketValiditaText", resourceCulture);
            }
        }
        
        internal static string TitoloTestoLogin {
            get {
                return ResourceManager.GetString("TitoloTestoLogin", resourceCulture);
            }
        }
        
        internal static string TitoloTestoLoginSMS {
            get {
                return ResourceManager.GetString("TitoloTestoLoginSMS", resourceCulture);
            }
        }
        
        internal static string Tram {
            get {
                return ResourceManager.GetString("Tram", resourceCulture);
            }
        }
        
        internal static string TransazioneNotValid {
            get {
                return ResourceManager.GetString("TransazioneNotValid", resourceCulture);
            }
        }
        
        internal static string Twitter {
            get {
                return ResourceManager.GetString("Twitter", resourceCulture);
            }
        }
        
        internal static string UltimoAggiornamento {
            get {
                return ResourceManager.GetString("UltimoAggiornamento", resourceCulture);
            }
        }
        
        internal static string UpdateServiceRunning {
            get {
                return ResourceManager.GetString("UpdateServiceRunning", resourceCulture);
            }
        }
        
        internal static string Urbana {
            get {
                return ResourceManager.GetString("Urbana", resourceCulture);
            }
        }
        
        internal static string UserObbligatorio {
            get {
                return ResourceManager.GetString("UserObbligatorio", resourceCulture);
            }
        }
        
        internal static string VaiAImpostazioni {
            get {
                return ResourceManager.GetString("VaiAImpostazioni", resourceCulture);
            }
        }
        
        internal static string ValidateUserStatus1 {
            get {
                return ResourceManager.GetString("ValidateUserStatus1", resourceCulture);
            }
        }
        
        internal static string ValidateUserStatus2 {
            get {
                return ResourceManager.GetString("ValidateUserStatus2", resourceCulture);
            }
        }
        
        internal static string ValidateUserStatus3 {
            get {
                return ResourceManager.GetString("ValidateUserStatus3", resourceCulture);
            }
        }
        
        internal static string ValidateUserStatus4 {
            get {
                return ResourceManager.GetString("ValidateUserStatus4", resourceCulture);
            }
        }
        
        internal static string ValidateUserStatus99 {
            get {
                return ResourceManager.GetString("ValidateUserStatus99", resourceCulture);
            }
        }
        
        internal static string ValidateUserStatusUnauthorizedAccessException {
            get {
                return ResourceManager.GetString("ValidateUserStatusUnauthorizedAccessException", resourceCulture);
            }
        }
        
        internal static string Valido {
            get {
                return ResourceManager.GetString("Valido", resourceCulture);
            }
        }
        
        internal static string VediTutti {
            get {
                return ResourceManager.GetString("VediTutti", resourceCulture);
            }
        }
        
        internal static string VediTuttiIPreferiti {
            get {
                return ResourceManager.GetString("VediTuttiIPreferiti", resourceCulture);
            }
        }
        
        internal static string Versione {
            get {
                return ResourceManager.GetString("Versione", resourceCulture);
            }
        }
        
        internal static string Visualizza {
            get {
                return ResourceManager.GetString("Visualizza", resourceCulture);
            }
        }
        
        internal static string Wallet {
            get {
                return ResourceManager.GetString("Wallet", resourceCulture);
            }
        }
    }
}
