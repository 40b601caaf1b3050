/*
 * Holds user-facing texts as static string properties, each pairing an Italian version with an
 * English one. Every property getter calls GetStrings to build a fresh two-entry dictionary keyed
 * by the specific Italian and English cultures. It then returns whatever GetLocalizedString yields
 * for that dictionary. No state is kept between reads: the dictionary and its CultureInfo keys are
 * rebuilt on every access, so nothing needs initialising and properties can be read in any order.
 * Many values are composite format strings with numbered placeholders, and some contain escaped
 * line breaks, bullets or trailing spaces that shape what is displayed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// The class has only static members and no instance state, so callers reach texts through the
    /// type name, for example LocalizedString.Annulla. Adding a label means adding one more
    /// expression-bodied property that passes the Italian text first and the English text second.
    /// The order matters because GetStrings always maps its first parameter to the Italian culture
    /// and its second to the English one; swapping them silently swaps the languages.
    /// </summary>
    public class LocalizedString
    {

        /// <summary>
        /// Every property follows this pattern. Reading A calls GetStrings("A", "To"), which yields
        /// a dictionary mapping it-IT to "A" and en-US to "To". That dictionary is passed to
        /// GetLocalizedString, and its result is returned. The getter has no backing field, so each
        /// read allocates a new dictionary and two CultureInfo objects. Code that reads a label
        /// many times in a row can copy it into a local once.
        /// </summary>
        public static string A => GetStrings("A", "To").GetLocalizedString();
        public static string Abbonamenti => GetStrings("Abbonamenti", "Travel cards").GetLocalizedString();
        public static string AbbonamentiAcquista => GetStrings("Acquista abbonamento", "Pass purchase").GetLocalizedString();
        public static string AbbonamentiAggiungi => GetStrings("Aggiungi", "Add").GetLocalizedString();
        public static string AbbonamentiAggiungiTessera => GetStrings("Aggiungi una tessera fisica", "Add a physical card").GetLocalizedString();
        public static string AbbonamentiCronologia => GetStrings("Cronologia", "History").GetLocalizedString();
        public static string AbbonamentiEliminaTessera => GetStrings("Elimina tessera", "Delete card").GetLocalizedString();
        public static string AbbonamentiErroreAggiunta => GetStrings("Inserisci i dati della tessera, il codice fiscale e riprova.", "Type the card's numbers, the Codice Fiscale and try again.").GetLocalizedString();
        public static string AbbonamentiPush => GetStrings("Scadenza abbonamenti", "Pass expiration").GetLocalizedString();
        public static string AbbonamentiRicevute => GetStrings("Ricevute", "Receipts").GetLocalizedString();
        public static string AbbonamentiRimuoviTessera => GetStrings("Sei sicuro di voler rimuovere la tessera associata?", "Are you sure you want to remove this card from your account?").GetLocalizedString();
        public static string AbbonamentiTessera => GetStrings("Tessera", "Card").GetLocalizedString();
        public static string AbbonamentiTesseraAggiunta => GetStrings("La tessera è stata aggiunta correttamente", "The card has been added successfully").GetLocalizedString();
        /// <summary>
        /// Both arguments are the same text, so the term is shown unchanged in English. Passing an
        /// empty second argument would give the same English value, because GetStrings copies the
        /// Italian text whenever the English one is empty.
        /// </summary>
        public static string AbbonamentiTesseraCodiceFiscale => GetStrings("Codice fiscale", "Codice fiscale").GetLocalizedString();
        /// <summary>
        /// Unlike the label above it, this placeholder text differs between languages. The Italian
        /// prompt is lowercase and abbreviated, while the English one spells the term out
        /// capitalised. Changing the label does not affect this placeholder.
        /// </summary>
        public static string AbbonamentiTesseraCodiceFiscalePlaceholder => GetStrings("inserisci CF", "Codice Fiscale").GetLocalizedString();
        public static string AbbonamentiTesseraInfo => GetStrings("Questa tessera non può essere usata sui mezzi pubblici e in caso di controlli. Per viaggiare usa la tessera fisica che hai acquistato.", "This card is not valid to access public transport and if asked to provide a valid travel document. Use the card you purchased for travelling.").GetLocalizedString();
        public static string AbbonamentiTesseraNumeroIdentificativo => GetStrings("Numero identificativo", "Identification Number").GetLocalizedString();
        public static string AbbonamentiTesseraNumeroIdentificativoPlaceholder => GetStrings("inserisci id.", "id. number").GetLocalizedString();
        public static string AbbonamentiTesseraSeriale => GetStrings("Numero seriale", "Card serial number").GetLocalizedString();
        public static string AbbonamentiTesseraSerialePlaceholder => GetStrings("inserisci seriale", "serial number").GetLocalizedString();
        public static string AbbonamentiVirtuali => GetStrings("Tessera digitale", "Digital card").GetLocalizedString();
        public static string AbbonamentiVirtualiAggiungiTessera => GetStrings("Richiedi un abbonamento digitale", "Buy a digital pass").GetLocalizedString();
        public static string AbbonamentiVirtualiAggiungiTesseraTitle => GetStrings("Richiedi la tessera digitale", "Request a digital card").GetLocalizedString();
        public static string AbbonamentiVirtualiQR => GetStrings("Abbonamento QR", "QR pass").GetLocalizedString();
        /// <summary>
        /// The value is a composite format string with two placeholders, {0} and {1}, in the same
        /// order in both languages. One string.Format call with two values therefore works
        /// whichever text is returned. Supplying fewer than two arguments would make string.Format
        /// throw a FormatException. For example, formatting the English text with "1/3" and "31/3"
        /// ends with "from 1/3 to 31/3".
        /// </summary>
        public static string AbbonamentiVirtualiQRNonAncoraValido => GetStrings("Il tuo abbonamento non è ancora valido. In questa pagina vedrai l'abbonamento QR dal {0} al {1}", "Your digital pass is not valid yet. On this page you will have your QR pass from {0} to {1}").GetLocalizedString();
        public static string AbbonamentiVirtualiQRScaduto => GetStrings("Quest'abbonamento è scaduto", "This pass has expired").GetLocalizedString();
        /// <summary>
        /// The "\n" escape is a real line-feed character in the runtime string, so the range shows
        /// on two lines. Formatting "Valid from {0}\nto {1}" with "X" and "Y" gives "Valid from X"
        /// on one line and "to Y" on the next.
        /// </summary>
        public static string AbbonamentiVirtualiQRValiditàEstesa => GetStrings("Valido dal {0}\nal {1}", "Valid from {0}\nto {1}").GetLocalizedString();
        /// <summary>
        /// This text pair is identical to the one in AbbonamentiVirtualiSpostaTesseraFisicaMessage.
        /// They are separate literals, though, so editing one leaves the other unchanged.
        /// </summary>
        public static string AbbonamentiVirtualiSpostaTesseraContrattoMessage => GetStrings("L'abbonamento QR è strettamente personale e può essere usato su un solo smartphone per volta.", "Please note that the QR pass is strictly personal and can be used on one device at a time.").GetLocalizedString();
        public static string AbbonamentiVirtualiSpostaTesseraContrattoTitle => GetStrings("Vuoi usare l'abbonamento QR su questo smartphone?", "Do you want to move your QR pass on this smartphone?").GetLocalizedString();
        public static string AbbonamentiVirtualiSpostaTesseraFisicaMessage => GetStrings("L'abbonamento QR è strettamente personale e può essere usato su un solo smartphone per volta.", "Please note that the QR pass is strictly personal and can be used on one device at a time.").GetLocalizedString();
        public static string AbbonamentiVirtualiSpostaTesseraFisicaTitle => GetStrings("Vuoi usare la tessera digitale su questo smartphone?", "Do you want to move your digital card on this smartphone?").GetLocalizedString();
        /// <summary>
        /// The Italian and English sentences are separate literals with no placeholder, so any
        /// wording change must be made in both arguments to keep the languages matching.
        /// </summary>
        public static string AbbonamentiVirtualiTesseraNonPiuSuDeviceMessage => GetStrings("La tua tessera digitale è stata spostata su un'altro dispositivo. Il tuo abbonamento QR non è più attivo su questo smartphone", "Your digital card has been moved to another device. Your QR pass is not longer active on this smartphone.").GetLocalizedString();
        public static string AbbonamentiVirtualiTesseraNonSuDevice => GetStrings("Questa tessera digitale è al momento attiva su un altro smartphone.", "This card is active on another device.").GetLocalizedString();
        public static string AbbonamentiVirtualiTesseraSuDevice => GetStrings("Questa tessera digitale è attiva solo su questo smartphone.", "Your card is active on this phone.").GetLocalizedString();
        public static string Abilita => GetStrings("Abilita", "Enable").GetLocalizedString();
        public static string AbilitaAccediConAccessoBiometrico => GetStrings("Vuoi abilitare l'accesso con riconoscimento biometrico?", "Do you want to enable access with biometric authentication?").GetLocalizedString();
        /// <summary>
        /// Holds one placeholder, {0}, which both texts present as the mail address used to sign
        /// in. The caller fills it through string.Format; the text itself carries no address.
        /// </summary>
        public static string AccediConAccessoBiometricoDescr => GetStrings("Accedi con la mail {0}", "Access using the mail {0}").GetLocalizedString();
        public static string AccediConAccessoBiometricoTitolo => GetStrings("Login con riconoscimento biometrico", "Login using biometric authentication").GetLocalizedString();
        public static string Acquista => GetStrings("Acquista", "Purchase").GetLocalizedString();
        public static string AcquistaBiglietto => GetStrings("Acquista biglietto", "Purchase tickets").GetLocalizedString();
        public static string AcquistaTestoAbbonamenti => GetStrings("Acquista abbonamenti", "Purchase pass").GetLocalizedString();
        public static string AcquistaTestoBiglietti => GetStrings("Acquista biglietti", "Purchase tickets").GetLocalizedString();
        public static string AcquistaTestoSMS => GetStrings("Acquista biglietti via SMS", "Purchase tickets by SMS").GetLocalizedString();
        public static string Acquisti => GetStrings("Acquisti online", "Online purchase").GetLocalizedString();
        public static string Address => GetStrings("Indirizzo", "Address").GetLocalizedString();
        public static string Adesso => GetStrings("Adesso", "Now").GetLocalizedString();
        public static string AggiornamentoInCorso => GetStrings("Aggiornamento in corso", "Update in progress").GetLocalizedString();
        public static string Aggiornato => GetStrings("Aggiornato", "Updated").GetLocalizedString();
        public static string Annulla => GetStrings("Annulla", "Cancel").GetLocalizedString();
        /// <summary>
        /// The Italian text ends with a space that the English text lacks. Code that compares,
        /// measures or concatenates this value therefore sees a one-character difference depending
        /// on the language returned. The same holds for AnnullaRichiesta and the two alert texts
        /// below.
        /// </summary>
        public static string AnnullaPrenotazione => GetStrings("Annulla prenotazione ", "Cancel the reservation").GetLocalizedString();
        public static string AnnullaPrenotazioneAlert => GetStrings("Sei sicuro di voler cancellare questa prenotazione? ", "Are you sure that you want to cancel this reservation?").GetLocalizedString();
        public static string AnnullaRichiesta => GetStrings("Annulla richiesta ", "Cancel the request").GetLocalizedString();
        /// <summary>
        /// The English text here is identical to AnnullaPrenotazioneAlert above, while the Italian
        /// versions differ in their verb. The two properties are independent, so editing one pair
        /// leaves the other unchanged.
        /// </summary>
        public static string AnnullaRichiestaAlert => GetStrings("Sei sicuro di voler annullare questa prenotazione? ", "Are you sure that you want to cancel this reservation?").GetLocalizedString();
        public static string Aqui => GetStrings("A qui", "To here").GetLocalizedString();
        public static string AreaRiservataAlertMancanzaDati => GetStrings("Compila tutti i campi", "Fill all the fields").GetLocalizedString();
        public static string AreaRiservataCambiaPassword => GetStrings("Cambia Password", "Change password").GetLocalizedString();
        public static string AreaRiservataCambiaPasswordAlert => GetStrings("La tua password è stata cambiata correttamente", "Password changed").GetLocalizedString();
        public static string AreaRiservataCognome => GetStrings("Cognome", "Surname").GetLocalizedString();
        public static string AreaRiservataCognomePlaceholder => GetStrings("cognome", "surname").GetLocalizedString();
        public static string AreaRiservataMail => GetStrings("Indirizzo email", "Email").GetLocalizedString();
        public static string AreaRiservataModificaDati => GetStrings("Modifica dati", "Change your profile").GetLocalizedString();
        public static string AreaRiservataModificaPasswordTitle => GetStrings("Modifica Password", "Change password").GetLocalizedString();
        public static string AreaRiservataNome => GetStrings("Nome", "Name").GetLocalizedString();
        public static string AreaRiservataNomePlaceholder => GetStrings("nome", "name").GetLocalizedString();
        public static string AreaRiservataNumeroDiTelefono => GetStrings("Numero di cellulare", "Mobile phone").GetLocalizedString();
        public static string AreaRiservataNumeroDiTelefonoPlaceholder => GetStrings("Inserisci il tuo numero", "mobile number").GetLocalizedString();
        public static string AreaRiservataPassword => GetStrings("Password", "Password").GetLocalizedString();
        public static string AreaRiservataPasswordCorrente => GetStrings("Corrente", "Actual").GetLocalizedString();
        public static string AreaRiservataPasswordCorrentePlaceholder => GetStrings("Password corrente", "Current password").GetLocalizedString();
        public static string AreaRiservataPasswordDontMatch => GetStrings("Le due password non coincidono", "Passwords do not match").GetLocalizedString();
        public static string AreaRiservataPasswordNuova => GetStrings("Nuova", "New").GetLocalizedString();
        public static string AreaRiservataPasswordNuovaPlaceholder => GetStrings("Nuova password", "New password").GetLocalizedString();
        /// <summary>
        /// Both arguments are the same run of mask characters, so the value is the same in either
        /// language. It is a fixed literal, not derived from any real password length.
        /// </summary>
        public static string AreaRiservataPasswordPlaceholder => GetStrings("********", "********").GetLocalizedString();
        public static string AreaRiservataPasswordRipeti => GetStrings("Conferma", "Confirm").GetLocalizedString();
        public static string AreaRiservataPasswordRipetiPlaceholder => GetStrings("Conferma nuova password", "Confirm new password").GetLocalizedString();
        public static string AreaRiservataSito => GetStrings("Altri servizi", "Other services").GetLocalizedString();
        public static string AreaRiservataSitoTitle => GetStrings("Altri servizi", "Other services").GetLocalizedString();
        public static string AreaRiservataTitle => GetStrings("Dati", "Profile").GetLocalizedString();
        /// <summary>
        /// Both arguments are identical, so the language never changes the returned text.
        /// GetStrings still builds the full two-entry dictionary on each read.
        /// </summary>
        public static string LORRADEX => GetStrings("LORRADEX", "LORRADEX").GetLocalizedString();
        public static string ATMinforma => GetStrings("LORRADEXInforma", "LORRADEXInforma").GetLocalizedString();
        public static string LorradexPoint => GetStrings("LORRADEX Point", "LORRADEX Point").GetLocalizedString();
        /// <summary>
        /// In C# source, "\\" is an escaped backslash, so the runtime string contains a single
        /// backslash character between the two parts of the label. The English version has "and"
        /// where the Italian has "e".
        /// </summary>
        public static string LorradexPointEInfopoint => GetStrings("LORRADEX Point \\ Area B e C", "LORRADEX Point \\ Area B and C").GetLocalizedString();
        public static string LorradexPointPrenota => GetStrings("Prenota", "Book").GetLocalizedString();
        /// <summary>
        /// Holds one placeholder, {0}, in both languages. Formatting the English text with a slot
        /// description S gives "Do you confirm your booking on S". The cancellation text below
        /// follows the same single-argument shape.
        /// </summary>
        public static string LorradexPointPrenotaText => GetStrings("Confermi la prenotazione di {0}", "Do you confirm your booking on {0}").GetLocalizedString();
        public static string LorradexPointPrenotazioneAnnulla => GetStrings("Confermi di voler cancellare la prenotazione di {0}", "Do you confirm you want to cancel your bookings on {0}").GetLocalizedString();
        public static string LorradexPointPrenotazioneCoda => GetStrings("Prenotazioni nel tuo orario", "Bookings on your time").GetLocalizedString();
        public static string LorradexPointPrenotazioneDove => GetStrings("Dove", "Where").GetLocalizedString();
        public static string LorradexPointPrenotazioneMax => GetStrings("Hai superato il numero massimo di prenotazioni", "You have exceeded the maximum number of bookings").GetLocalizedString();
        public static string LorradexPointPrenotazioneQuando => GetStrings("Quando", "When").GetLocalizedString();
        public static string LorradexPointPrenotazioneSelezionaData => GetStrings("Scegli la data", "Choose the date").GetLocalizedString();
        public static string LorradexPointPrenotazioneSelezionaDataError => GetStrings("Seleziona la data dell'appuntamento desiderata", "Select the desired appointment date").GetLocalizedString();
        public static string LorradexPointPrenotazioneSelezionaDataPlaceholder => GetStrings("Seleziona la data", "Select the date").GetLocalizedString();
        public static string LorradexPointPrenotazioneSelezionaOra => GetStrings("Scegli la fascia oraria", "Choose the time slot").GetLocalizedString();
        public static string LorradexPointPrenotazioneSelezionaOraError => GetStrings("Seleziona la fascia oraria desiderata", "Select the desired time slot").GetLocalizedString();
        public static string LorradexPointPrenotazioneSelezionaOraPlaceholder => GetStrings("Seleziona l'orario", "Select the time slot").GetLocalizedString();
        public static string LorradexPointPrenotazioneServizio => GetStrings("Servizio", "Service").GetLocalizedString();
        public static string LorradexPointPrenotazioneTitolo => GetStrings("La tua prenotazione:", "Your booking:").GetLocalizedString();
        public static string LorradexPointPrenotazioneUltimoNumChiamato => GetStrings("Ultimo numero chiamato", "Last number called").GetLocalizedString();
        /// <summary>
        /// The "\n" in each version breaks the label after its second word, so it always shows on
        /// two lines. The break sits at the matching place in the Italian and English texts.
        /// </summary>
        public static string LorradexPointPrenotazioniNonDisp => GetStrings("Prenotazioni non\ndisponibili", "Bookings not\navailable").GetLocalizedString();
        public static string LorradexPointPrenotazioniNoSlot => GetStrings("Non ci sono posti disponibili nei prossimi giorni", "There are no places available in the next few days").GetLocalizedString();
        public static string LorradexPointSelezionaData => GetStrings("Seleziona la data e la fascia oraria", "Choose the date and the time slot").GetLocalizedString();
        public static string LorradexPointSelezionaServizio => GetStrings("Seleziona il servizio che vuoi prenotare", "Select the service you want to book").GetLocalizedString();
        public static string LorradexPointTicket => GetStrings("Prenotazione", "Booking").GetLocalizedString();
        /// <summary>
        /// Holds one placeholder, {0}, for the count, placed after the colon and a space.
        /// Formatting with 12 gives "Users served: 12" in English.
        /// </summary>
        public static string LorradexPointUtentiServiti => GetStrings("Utenti serviti: {0}", "Users served: {0}").GetLocalizedString();

        public static string Attenzione => GetStrings("Attenzione", "Attention").GetLocalizedString();
        /// <summary>
        /// The two versions do not carry the same instructions. The Italian text names a settings
        /// path with "&gt;" separators, while the English text only asks to turn the services on.
        /// Editing one does not update the other.
        /// </summary>
        public static string AttLocalizzazione => GetStrings("Per favore attiva i servizi di localizzazione in Impostazioni > Privacy > Localizzazione", "Please turn on Localization services").GetLocalizedString();

        /// <summary>
        /// Biglietti and Biglietto are separate plural and singular labels. Choosing between them
        /// is left to the caller, since neither property takes a count.
        /// </summary>
        public static string Biglietti => GetStrings("Biglietti", "Tickets").GetLocalizedString();
        public static string Biglietto => GetStrings("Biglietto", "Ticket").GetLocalizedString();
        public static string BtnPasswordRecovery => GetStrings("Recupera password", "Password recovery").GetLocalizedString();
        public static string BtnVisualizza => GetStrings("Visualizza", "Show").GetLocalizedString();
        public static string Bus => GetStrings("Bus", "Bus").GetLocalizedString();
        public static string BuyAgain => GetStrings("Compra di nuovo", "Buy again").GetLocalizedString();

        public static string Calcola => GetStrings("Calcola", "Calculate").GetLocalizedString();
        public static string CalcolaPercorso => GetStrings("Calcola percorso", "Calculate path").GetLocalizedString();
        public static string CalcoloInCorso => GetStrings("Calcolo in corso", "Finding route...").GetLocalizedString();
        public static string Capito => GetStrings("Ho capito", "I understood").GetLocalizedString();
        public static string CaricamentoCompleted => GetStrings("Fatto", "Done").GetLocalizedString();
        public static string CaricaWaiting => GetStrings("Caricamento in corso...", "Loading...").GetLocalizedString();
        public static string Cerca => GetStrings("Cerca", "Search").GetLocalizedString();
        public static string CercaFermate => GetStrings("Fermate", "Stops").GetLocalizedString();
        public static string CercaLinee => GetStrings("Linee", "Lines").GetLocalizedString();
        public static string Closed => GetStrings("chiuso", "closed").GetLocalizedString();
        /// <summary>
        /// The Italian text is all uppercase while the English one is capitalised only at the
        /// start. Code that joins these short connector words into longer strings gets different
        /// casing depending on the language returned.
        /// </summary>
        public static string CON => GetStrings("CON", "With").GetLocalizedString();
        public static string ConnAss => GetStrings("Connessione assente.\nAlcune funzioni potrebbero non essere disponibili.", "No connection.\nSome functions may not be available.").GetLocalizedString();
        public static string Convalida => GetStrings("Convalida", "Validate ticket").GetLocalizedString();
        public static string ConvalidaInCorso => GetStrings("Sto creando il QR", "Generating QR").GetLocalizedString();
        /// <summary>
        /// This text has no placeholder. A validation time shown next to it must therefore be
        /// joined on by the code that displays it, after the returned text.
        /// </summary>
        public static string Convalidato => GetStrings("Convalidato alle", "Validated at").GetLocalizedString();
        public static string ConvalitaTicket => GetStrings("Sei sicuro di voler convalidare questo biglietto?", "Are you sure you want to validate your ticket?").GetLocalizedString();

        public static string Da => GetStrings("Da", "From").GetLocalizedString();
        public static string DaAttivare => GetStrings("Da attivare", "To be validated").GetLocalizedString();
        /// <summary>
        /// A long instructional message with no placeholders or line breaks. The layout that shows
        /// it must therefore wrap it on its own.
        /// </summary>
        public static string DaAttivareMessage => GetStrings("Per poter viaggiare è necessario attivare l’abbonamento sulla tessera elettronica presso i totem presenti in metropolitana o sui parcometri disponibili in varie zone di Milano.", "In order to travel you must first validate the pass on the card. This operation must be carried out at one of the automatic machine at metro stations, or at one of the parking meters in Milan.").GetLocalizedString();
        public static string DaQui => GetStrings("Da qui", "From here").GetLocalizedString();
        public static string Del => GetStrings("del", "on").GetLocalizedString();
        public static string DeleteUser => GetStrings("Cancella il mio profilo", "Delete my profile").GetLocalizedString();
        public static string DeleteUserButton => GetStrings("Procedi", "Proceed").GetLocalizedString();
        public static string DeleteUserMesagge => GetStrings("Cancellando il tuo profilo, tutti i biglietti presenti nell'app LORRADEX non ancora utilizzati andranno persi, sei sicuro?", "By deleting your user profile, all unused tickets in the LORRADEX app will be lost, are you sure?").GetLocalizedString();
        /// <summary>
        /// The "\n" escapes and the "•" characters split this message into an intro and three
        /// bullet lines in both languages. The English intro adds an extra line that the Italian
        /// lacks, so the two versions have different line counts.
        /// </summary>
        public static string DeleteUserMesaggeConfirm => GetStrings("Se procedi verranno cancellati definitivamente tutti i dati legati al tuo profilo.\n Ti ricordiamo che non saranno più disponibili:\n• tutti dettagli dei viaggi fatti con le carte contactless salvate su questo profilo\n• lo storico delle tessere e degli abbonamenti acquistati tramite questo profilo\n• biglietti non ancora utilizzati sull'app mobile LORRADEX Milano", "Proceeding all the data related to your profile will be permanently deleted.\nIn particular, we remind you that they will no longer be available:\n• all the details of the trips made with the contactless payments registered on this profile\n• the history of the cards and season tickets purchased online through this profile\n• any tickets not yet used in your wallet of the LORRADEX Milano mobile app").GetLocalizedString();
        public static string DeleteUserTicket => GetStrings("Non puoi cancellare il tuo profilo perché hai un biglietto in uso.", "You cannot delete your profile because you have a ticket in use.").GetLocalizedString();
        public static string Descrizione => GetStrings("Descrizione", "Description").GetLocalizedString();
        public static string DescrizioneMin => GetStrings("La descrizione deve essere almeno lunga un carattere", "Description must be at least a character long").GetLocalizedString();
        public static string Direzioni => GetStrings("Percorso", "Journey").GetLocalizedString();

        /// <summary>
        /// The Italian connector is lowercase "e", while the English one is capitalised "And".
        /// Casing in assembled sentences therefore differs by language.
        /// </summary>
        public static string E => GetStrings("e", "And").GetLocalizedString();
        public static string Elimina => GetStrings("Elimina", "Delete").GetLocalizedString();
        public static string EliminatoSucces => GetStrings("Eliminato con successo", "Deleted").GetLocalizedString();
        public static string EmailNotValid => GetStrings("Inserisci un indirizzo email valido", "Email address is not valid").GetLocalizedString();
        public static string ErroreRegistrazione => GetStrings("Errore durante la registrazione. Riprova.", "Registration failed").GetLocalizedString();
        public static string ErrorPosizionePunto => GetStrings("Impossibile trovare la posizione di questo punto. Riprova.", "Unable to get current location coordinates. Try again later.").GetLocalizedString();

        public static string FermataNotFound => GetStrings("Impossibile trovare la fermata richiesta", "Unable to find stop").GetLocalizedString();
        public static string Fermate => GetStrings("Fermate", "Stops").GetLocalizedString();
        public static string FermatePreferiti => GetStrings("Preferiti", "Favourites").GetLocalizedString();

        public static string Home => GetStrings("Home", "Home").GetLocalizedString();

        public static string ImpCalcPerc => GetStrings("Impossibile calcolare il percorso", "No route found").GetLocalizedString();
        public static string ImpossibileConvTicket => GetStrings("Impossibile convalidare il biglietto.", "Unable to validate ticket").GetLocalizedString();
        public static string Indietro => GetStrings("Indietro", "Back").GetLocalizedString();
        public static string IndirizziPreferiti => GetStrings("Indirizzi preferiti", "Favourite addresses").GetLocalizedString();
        public static string Indirizzo => GetStrings("Indirizzi", "Address").GetLocalizedString();
        public static string Info => GetStrings("Info", "Info").GetLocalizedString();
        public static string InfoRadiobus => GetStrings("Informazioni Radiobus", "Radiobus Info").GetLocalizedString();
        public static string Informazioni => GetStrings("Info e Sistema Tariffario", "Info and Fare System").GetLocalizedString();
        public static string InfoTariffaAbbonamentiUrb => GetStrings("Abbonamenti Urbani", "Ordinary passes").GetLocalizedString();
        public static string InfoTariffaBigliettiAbbonamenti => GetStrings("Biglietti e abbonamenti {0}", "Tickets and passes {0}").GetLocalizedString();
        public static string Interurbana => GetStrings("Interurbana", "Suburban").GetLocalizedString();
        public static string IntornoAme => GetStrings("Intorno", "Around").GetLocalizedString();
        public static string Istruzioni => GetStrings("Istruzioni", "Instructions").GetLocalizedString();

        public static string Language => GetStrings("Lingua", "Language").GetLocalizedString();
        /// <summary>
        /// LanguageAuto, LanguageEN and LanguageIT hold the texts for a language choice. They are
        /// texts only, and no language setting is stored or read in this class.
        /// </summary>
        public static string LanguageAuto => GetStrings("Sistema", "System").GetLocalizedString();
        public static string LanguageEN => GetStrings("Inglese", "English").GetLocalizedString();
        public static string LanguageIT => GetStrings("Italiano", "Italian").GetLocalizedString();
        public static string LanguageMessage => GetStrings("Scegli la lingua da usare nell'app. Chiudi e riavvia l'app dopo aver cambiato la lingua.", "Choose the language to use in the app. Close and restart the app after changing the language.").GetLocalizedString();
        public static string LastTicketCalled => GetStrings("Ultimo numero chiamato", "Last number called").GetLocalizedString();
        /// <summary>
        /// Holds one placeholder, {0}, for the update time. In Italian the time follows "alle", and
        /// in English it follows "Last update", in the same final position.
        /// </summary>
        public static string LastUpdate => GetStrings("Aggiornato alle {0}", "Last update {0}").GetLocalizedString();
        public static string Linea => GetStrings("Linea", "Line").GetLocalizedString();
        public static string Linee => GetStrings("Linee", "Lines").GetLocalizedString();
        public static string Login => GetStrings("Login", "Login").GetLocalizedString();
        public static string LoginButton => GetStrings("Login - Registrazione", "Login - Register").GetLocalizedString();
        public static string Logout => GetStrings("Logout", "Logout").GetLocalizedString();

        public static string MapTooManyPoi => GetStrings("Aumenta lo zoom per visualizzare i Servizi sulla mappa", "Zoom in to view the Services on the map").GetLocalizedString();
        public static string MaxLinee => GetStrings("Numero massimo di linee selezionato, deseleziona una linea", "Select fewer lines, unselect a line").GetLocalizedString();
        public static string Metro => GetStrings("Metro", "Metro").GetLocalizedString();
        /// <summary>
        /// Metropolitana, Metro and StatoMetro all return the same pair of texts. Each still builds
        /// its own dictionary on every read, and changing one leaves the others as they are.
        /// </summary>
        public static string Metropolitana => GetStrings("Metro", "Metro").GetLocalizedString();
        public static string Mezzi => GetStrings("Mezzi", "By").GetLocalizedString();
        public static string MiaPosizione => GetStrings("La mia posizione", "Current location").GetLocalizedString();
        public static string Modalita => GetStrings("Modalità", "Mode").GetLocalizedString();
        public static string Modifica => GetStrings("Modifica", "Edit").GetLocalizedString();
        public static string MostraInHome => GetStrings("Mostra in home", "Show in home").GetLocalizedString();
        public static string MsgErrorGeneric => GetStrings("Si è verificato un errore. Riprova.", "An error occured. Try again.").GetLocalizedString();
        public static string MsgRecoveryPassword => GetStrings("Hai dimenticato la password?", "Forgot your password?").GetLocalizedString();
        public static string MsgRecoveryPasswordNegativeResult => GetStrings("Utente non trovato", "User not found").GetLocalizedString();
        /// <summary>
        /// Holds one placeholder, {0}, at the end of both versions, where the mail address that
        /// received the new password is formatted in.
        /// </summary>
        public static string MsgRecoveryPasswordPositiveResult => GetStrings("La nuova password ti è stata inviata per email all'indirizzo: {0}", "Your new password was sent by email to: {0}").GetLocalizedString();
        public static string MsgTicketWSError => GetStrings("Si è verificato un errore temporaneo. Aggiorna la pagina tra qualche minuto per usare o acquistare i biglietti.", "Temporary error. Refresh this page in a few minutes for using or buying tickets.").GetLocalizedString();
        public static string MsgTitleRecoveryPasswordPositiveResult => GetStrings("Recupera password", "Password recovery").GetLocalizedString();
        /// <summary>
        /// The English text is shorter than the Italian one and drops the reference to the section.
        /// The two versions are not word-for-word translations.
        /// </summary>
        public static string MsgTravelCardsWSError => GetStrings("Si è verificato un errore temporaneo. Aggiorna la pagina tra qualche minuto per accedere alla sezione Abbonamenti.", "Temporary error. Refresh this page in a few minutes.").GetLocalizedString();

        public static string NascondiInHome => GetStrings("Nascondi in home", "Hide in home").GetLocalizedString();
        public static string News => GetStrings("News", "News").GetLocalizedString();
        public static string NewsMenu => GetStrings("Cambiamenti al servizio", "Service changes").GetLocalizedString();
        public static string No => GetStrings("No", "No").GetLocalizedString();
        /// <summary>
        /// The "\n\n" pairs create blank-line paragraph breaks, four paragraphs in each language.
        /// The curly quotes and the single "…" character sit inside the literal as ordinary
        /// characters and need no escaping.
        /// </summary>
        public static string NoPreferiti => GetStrings("Non hai ancora salvato nessun preferito.\n\nIn questa sezione puoi salvare un indirizzo, una fermata, una stazione ferroviaria, uno stallo BikeMi, un parcheggio, uno percorso e molto altro.\n\nPer farlo utilizza la stella che trovi in alto a sinistra su “Intorno” e “Percorsi”, e in basso a destra sulle pagine di dettaglio delle fermate e degli altri punti di interesse.\n\nDopo aver salvato i tuoi preferiti puoi decidere se visualizzarli nella home page di LORRADEX Milano tappando su “…”", "You have not saved any favourites yet.\n\nIn this section you can save an address, a stop, a train station, a BikeMi stall, a parking lot, a route and much more.\n\nTo do so, use the star that you find at the top left on “Around” and “Routes” and at the bottom right in the pages with details on stops and other points of interest.\n\nAfter having saved your favourites you can decide whether to display them in the home page of LORRADEX Milano by tapping on “…”.").GetLocalizedString();
        public static string NoTicketsInUse => GetStrings("Non hai nessun biglietto in uso", "There isn't any ticket in use").GetLocalizedString();
        /// <summary>
        /// The "\n" separates a short first sentence from the instructions that follow. This layout
        /// holds in both languages.
        /// </summary>
        public static string NoTicketsToUse => GetStrings("Non ci sono biglietti.\nUsa le funzioni in basso per acquistare, conservare e convalidare biglietti di tutte le zone, dalla Mi1 alla Mi9.", "There are no tickets.\nUse the functions below this page to purchase, store and validate tickets from zone Mi1 to zone Mi9.").GetLocalizedString();
        public static string NoTicketsUsed => GetStrings("Non hai usato nessun biglietto", "There isn't any used ticket").GetLocalizedString();
        public static string NoTravelCards => GetStrings("Per caricare il tuo abbonamento, aggiungi una tessera fisica.", "Add your physical card to renew your pass.").GetLocalizedString();

        public static string OK => GetStrings("OK", "OK").GetLocalizedString();
        public static string Orario => GetStrings("Orario", "Timetable").GetLocalizedString();
        public static string OrarioNotAvibile => GetStrings("Orario non disponibile", "Timetable not available").GetLocalizedString();
        public static string OrarioPerViaggiare => GetStrings("Stazioni", "Stations").GetLocalizedString();
        public static string OrarioPerViaggiareButton => GetStrings("Guarda tutte le fasce orarie", "Check all time slots").GetLocalizedString();
        /// <summary>
        /// The "©" character is stored directly in the literal, and both arguments are the same.
        /// The credit text is the same in either language.
        /// </summary>
        public static string OsmMapCredits => GetStrings("© OpenStreetMap contributors", "© OpenStreetMap contributors").GetLocalizedString();

        /// <summary>
        /// Both arguments are identical fixed text with no placeholder, so the value does not vary
        /// with language.
        /// </summary>
        public static string PartitaIva => GetStrings("Part. IVA 01234567890", "Part. IVA 01234567890").GetLocalizedString();
        public static string PasswordObbligato => GetStrings("Campo password obbligatorio", "Password is compulsory").GetLocalizedString();
        public static string PeopleWaiting => GetStrings("Persone in attesa", "Waiting people").GetLocalizedString();
        public static string Percorso => GetStrings("Percorsi", "Journey").GetLocalizedString();
        public static string PercorsoAlt => GetStrings("Altri percorsi", "Other routes").GetLocalizedString();
        public static string PlaceholderDestinazione => GetStrings("Destinazione", "Destination").GetLocalizedString();
        public static string PlaceholderFermata => GetStrings("Nome o numero fermata", "Stop's name or number").GetLocalizedString();
        public static string PlaceholderLinea => GetStrings("Numero linea o capolinea", "Line's number or terminal").GetLocalizedString();
        public static string PlaceholderNews => GetStrings("Cerca nelle news", "Search in the news").GetLocalizedString();
        public static string PlaceholderPaginaCerca => GetStrings("Indirizzo, fermata o luogo", "Address, stop or location").GetLocalizedString();
        public static string PlaceholderPartenza => GetStrings("Partenza", "Departure").GetLocalizedString();
        public static string Poi => GetStrings("Servizi", "Services").GetLocalizedString();
        public static string PortatoriHandicap => GetStrings("Passeggero in carrozzina", "Passenger in wheelchair").GetLocalizedString();
        public static string PosizioneNotFound => GetStrings("Impossibile trovare la tua posizione", "Unable to get current location coordinates").GetLocalizedString();
        public static string PreferitAdd => GetStrings("Aggiungi a preferiti", "Add to bookmarks").GetLocalizedString();
        public static string PreferitAdded => GetStrings("Aggiunto ai preferiti", "Bookmarked").GetLocalizedString();
        public static string Preferiti => GetStrings("Preferiti", "Bookmarks").GetLocalizedString();
        public static string PreferitIndirizzo => GetStrings("Indirizzo salvato nei preferiti", "Address bookmarked").GetLocalizedString();
        public static string PreferitNotAdded => GetStrings("Impossibile aggiungere ai preferiti", "Unable to add bookmark").GetLocalizedString();
        public static string PreferitNotRemoved => GetStrings("Impossibile eliminare dai preferiti", "Unable to remove it from you bookmarks.").GetLocalizedString();
        public static string PreferitRemove => GetStrings("Rimuovi dai preferiti", "Remove from bookmarks").GetLocalizedString();
        public static string PreferitRemoved => GetStrings("Rismosso dai preferiti", "Bookmark removed").GetLocalizedString();
        public static string PrefertitiNotUpdate => GetStrings("Impossibile aggiornare i preferiti", "Unable to update bookmarks").GetLocalizedString();
        public static string PrenotazioneRDQ => GetStrings("Prenotazione RdQ", "Radiobus reservation").GetLocalizedString();
        public static string Profilo => GetStrings("Profilo", "Profile").GetLocalizedString();
        public static string PushNotifications => GetStrings("Notifiche", "Push notifications").GetLocalizedString();
        /// <summary>
        /// This is only the message text. Nothing in this class checks password length, so the
        /// limit stated here has to be enforced wherever passwords are validated.
        /// </summary>
        public static string PwdLenght => GetStrings("La lunghezza della password non può superare 8 caratteri", "The password can't be more than 8 characters long").GetLocalizedString();

        public static string Quando => GetStrings("Quando", "When").GetLocalizedString();

        public static string Radiobus => GetStrings("Radiobus", "Radiobus").GetLocalizedString();
        /// <summary>
        /// A long descriptive paragraph with no placeholders. The hours appear in 24-hour form in
        /// Italian and in a.m./p.m. form in English, written directly into each text.
        /// </summary>
        public static string RadiobusBody => GetStrings("Il Radiobus di Quartiere ti viene a prendere e ti riaccompagna alla fermata che desideri all'interno del quartiere. E' attivo tutti i giorni, dalle 22 alle 2.00. In ogni quartiere trovi sempre un Radiobus al proprio capolinea, pronto a portarti alla destinazione che desideri all'interno del quartiere: una volta a bordo, ti basta comunicarla direttamente all’autista. Accedi per fare un prenotazione tramite app.", "The Radiobus picks you up and takes you back to the stop you choose inside your district. It is active every day from 10 p.m. to 2 a.m. In every district you can always find a Radiobus at its terminus, ready to take you to the destination you want within your district: once on board you just need to communicate it directly to the driver. Log in to make a reservation through the app.").GetLocalizedString();
        public static string RadiobusClaim => GetStrings("Radiobus di Quartiere", "Radiobus").GetLocalizedString();
        public static string RadiobusConfirmPrenotazione => GetStrings("Sei sicuro di voler effettuare questa prenotazione?", "Are you sure that you want to make this reservation?").GetLocalizedString();
        /// <summary>
        /// The placeholder sits in a different position in each language. Formatting with "Q1"
        /// gives "Prenotazione Q1" in Italian and "Q1 Reservation" in English. Callers must use
        /// string.Format rather than appending the value.
        /// </summary>
        public static string RadiobusDettaglioTitle => GetStrings("Prenotazione {0}", "{0} Reservation").GetLocalizedString();
        /// <summary>
        /// As with the cancel labels, the Italian placeholder text ends with a space that the
        /// English one lacks. RadiobusLinePlaceholder and RadiobusToPlaceholder below do the same.
        /// </summary>
        public static string RadiobusFromPlaceholder => GetStrings("Fermata di partenza ", "Departure stop").GetLocalizedString();
        public static string RadiobusLinePlaceholder => GetStrings("Scegli Radiobus ", "Select the Radiobus").GetLocalizedString();
        public static string RadiobusNonDisponibile => GetStrings("Il servizio non è momentaneamente disponibile, riprova tra qualche minuto", "The service is not available at the moment, try again in a few minutes").GetLocalizedString();
        public static string RadiobusNoPhonenumber => GetStrings("Per prenotare il Radiobus di Quartiere devi inserire il tuo numero di telefono per essere contattato in caso di necessità.", "To book the Radiobus you have to enter your phone number to be reached in case of need.").GetLocalizedString();
        public static string RadiobusNoPrenotazioni => GetStrings("Non hai nessuna prenotazione del Radiobus di Quartiere. Leggi le info in alto a destra per conoscere il servizio", "You don't have any Radiobus reservation. Read the info at the top on the right to find out the service").GetLocalizedString();
        public static string RadiobusNotAuthorized => GetStrings("Il servizio non è disponibile. Chiama lo 02 12345678 per avere maggiori informazioni", "The service is not available. Call +390212345678 for more information").GetLocalizedString();
        public static string RadiobusPermessiChiamata => GetStrings("Hai negato il consenso ad effettuare le chiamate. Vai sulle impostazioni per autorizzare LORRADEX Milano.", "You have denied consent for making calls. Go on settings to authorize LORRADEX Milano.").GetLocalizedString();
        /// <summary>
        /// RadiobusPersona is a lowercase singular and RadiobusPersone a capitalised plural, so the
        /// two are not interchangeable forms of one word. The caller picks between them.
        /// </summary>
        public static string RadiobusPersona => GetStrings("persona", "person").GetLocalizedString();
        public static string RadiobusPersone => GetStrings("Persone", "People").GetLocalizedString();
        public static string RadiobusPostPrenotazione => GetStrings("Prenotazione inviata: riceverai una notifica quando sarà confermata", "Reservation sent: you will receive a notification when it is confirmed").GetLocalizedString();
        public static string RadiobusPrenota => GetStrings("Prenota", "Reserve").GetLocalizedString();
        public static string RadiobusPrenotaAlTelefono => GetStrings("Prenota al telefono", "Book on phone").GetLocalizedString();
        public static string RadiobusPrenotaButton => GetStrings("Prenota Radiobus di Quartiere", "Reserve the Radiobus").GetLocalizedString();
        public static string RadiobusPrenotaInCorso => GetStrings("Prenotazione RDQ in corso", "Radiobus reservation in progress").GetLocalizedString();
        /// <summary>
        /// RadiobusPrenotazioneStatus1 repeats the text pair of RadiobusPostPrenotazione, but the
        /// two literals are stored separately.
        /// </summary>
        public static string RadiobusPrenotazioneStatus1 => GetStrings("Prenotazione inviata: riceverai una notifica quando sarà confermata", "Reservation sent: you will receive a notification when it is confirmed").GetLocalizedString();
        /// <summary>
        /// Each status number has a full sentence and a short uppercase "Cell" label. Statuses 3
        /// and 5 share both their sentence and their label, so they look alike on screen. Status 4
        /// has its own wording in both forms.
        /// </summary>
        public static string RadiobusPrenotazioneStatus1Cell => GetStrings("IN ATTESA", "PENDING").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus2 => GetStrings("Prenotazione confermata", "Reservation confirmed").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus2Cell => GetStrings("CONFERMATA", "CONFIRMED").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus3 => GetStrings("La prenotazione non è stata confermata", "The reservation has not been confirmed").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus3Cell => GetStrings("NON CONFERMATA", "NOT CONFIRMED").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus4 => GetStrings("Prenotazione non confermata", "Reservation not confirmed").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus4Cell => GetStrings("PERSA", "MISSED").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus5 => GetStrings("La prenotazione non è stata confermata", "The reservation has not been confirmed").GetLocalizedString();
        public static string RadiobusPrenotazioneStatus5Cell => GetStrings("NON CONFERMATA", "NOT CONFIRMED").GetLocalizedString();
        public static string RadiobusPrenotazioniTitle => GetStrings("Prenotazioni RdQ", "Radiobus reservations").GetLocalizedString();
        public static string RadiobusTelefonaConferma => GetStrings("Sei sicuro di voler effettuare la chiamata?", "Are you sure you want to make the call?").GetLocalizedString();
        public static string RadiobusToPlaceholder => GetStrings("Fermata di destinazione ", "Destination stop").GetLocalizedString();
        public static string RadiobusWhenPlaceholder => GetStrings("Scegli orario", "Select time").GetLocalizedString();
        /// <summary>
        /// RaduobusAlertDate1 and RaduobusAlertDate1bis hold identical pairs, as do Date2 and Date3
        /// below. Each remains a separate literal to edit on its own.
        /// </summary>
        public static string RaduobusAlertDate1 => GetStrings("Cambia il giorno della prenotazione", "Change the reservation day").GetLocalizedString();
        public static string RaduobusAlertDate1bis => GetStrings("Cambia il giorno della prenotazione", "Change the reservation day").GetLocalizedString();
        public static string RaduobusAlertDate2 => GetStrings("Cambia l'orario della prenotazione", "Change the reservation time").GetLocalizedString();
        public static string RaduobusAlertDate3 => GetStrings("Cambia l'orario della prenotazione", "Change the reservation time").GetLocalizedString();
        public static string RaduobusAlertLine1 => GetStrings("Seleziona una linea Q del Radiobus prima di scegliere la fermata", "Select a Radiobus Q line before choosing the stop").GetLocalizedString();
        public static string RaduobusAlertLine2 => GetStrings("Seleziona una linea Q del Radiobus prima di scegliere l'orario", "Select a Radiobus Q line before choosing the time").GetLocalizedString();
        public static string RaduobusAlertPath1 => GetStrings("Seleziona una linea e le fermate di partenza e destinazione per effettuare la prenotazione", "Before making a reservation please select the line, the departure and the arrival stops").GetLocalizedString();
        public static string RaduobusAlertPath2 => GetStrings("Seleziona un fermata di partenza", "Select the departure stop").GetLocalizedString();
        public static string RaduobusAlertPath3 => GetStrings("Seleziona un fermata di destinazione", "Select the destination stop").GetLocalizedString();
        public static string RaduobusAlertPath4 => GetStrings("Partenza e destinazione devono essere diverse", "The departure and the destination have to be be different").GetLocalizedString();
        public static string Recenti => GetStrings("Recenti", "Recently visited").GetLocalizedString();
        public static string Registrazione => GetStrings("Registrazione", "Register").GetLocalizedString();
        public static string Reset => GetStrings("Reset", "Reset").GetLocalizedString();
        public static string ResetConfirm => GetStrings("Stai per resettare l'app. Perderai i preferiti e le ricerche recenti. Se hai fatto il login dovrai farlo di nuovo. Vuoi procedere?", "You are about to reset the app. You will lose your favorites and recent searches. If you are logged in, you will need to log in again. Do you want to proceed?").GetLocalizedString();
        public static string ResetTicketInUso => GetStrings("Non puoi resettare l'app perché hai un biglietto in corso di validità.", "You can't reset the app because you have a validated ticket.").GetLocalizedString();
        public static string RiconvalidaTicket => GetStrings("Ricovalida effettuata. Usa il nuovo QR per accedere o uscire dalla metro", "Re-validation done. Now you can enter or exit the metro.").GetLocalizedString();
        public static string Rinnova => GetStrings("Rinnova", "Renew").GetLocalizedString();

        public static string Salva => GetStrings("Salva", "Save").GetLocalizedString();
        public static string Scarica => GetStrings("Scarica", "Download").GetLocalizedString();
        public static string ScattaFoto => GetStrings("Scatta una foto", "Take a picture").GetLocalizedString();
        public static string SchemaReteMetropolitana => GetStrings("Mappa rete metropolitana", "Metro map").GetLocalizedString();
        public static string SeiSicuro => GetStrings("Sei sicuro?", "Are you sure?").GetLocalizedString();
        public static string Seleziona => GetStrings("Seleziona", "Select").GetLocalizedString();
        public static string SelezionaA => GetStrings("Selezionare un punto di arrivo", "Choose a place to go to").GetLocalizedString();
        public static string SelezionaDa => GetStrings("Selezionare un punto di partenza", "Choose a place to start from").GetLocalizedString();
        public static string SelezionaDaGalleria => GetStrings("Scegli dalla galleria", "Choose from the gallery").GetLocalizedString();
        public static string SelezionaLinea => GetStrings("Selezionare almeno una linea", "Choose at least a line").GetLocalizedString();
        public static string SelezionaLineePreferite => GetStrings("Seleziona le linee", "Select lines").GetLocalizedString();
        public static string ServiziPOI => GetStrings("Servizi", "Services").GetLocalizedString();
        public static string Si => GetStrings("Si", "Yes").GetLocalizedString();
        public static string StatoMetro => GetStrings("Metro", "Metro").GetLocalizedString();
        public static string StatoMetroHome => GetStrings("Stato metro", "Metro status").GetLocalizedString();

        public static string Tariffa => GetStrings("Tariffa", "Price").GetLocalizedString();
        public static string Tariffe => GetStrings("Tariffe", "Tariffs").GetLocalizedString();
        /// <summary>
        /// Both versions end with a colon and a space, so a waiting time appended directly after
        /// the returned text is already separated from the label.
        /// </summary>
        public static string TempoAttesa => GetStrings("Tempo d'attesa: ", "Waiting time: ").GetLocalizedString();
        public static string TestoInfoRecoveryPassword => GetStrings("Inserisci l'indirizzo email con cui ti sei registrato per ricevere una nuova password", "Enter your email used during the registration to receive a new password.").GetLocalizedString();
        public static string TicketCalled => GetStrings("Numero chiamato", "Last called").GetLocalizedString();
        /// <summary>
        /// Holds one placeholder, {0}, after the euro sign. Formatting with "2.20" gives "Prezzo: €
        /// 2.20" in Italian and "Price € 2.20" in English; only the Italian version has a colon.
        /// </summary>
        public static string TicketCosto => GetStrings("Prezzo: € {0}", "Price € {0}").GetLocalizedString();
        public static string TicketDataAcquisto => GetStrings("Data di acquisto: {0}", "Purchase date: {0}").GetLocalizedString();
        public static string TicketDaUsare => GetStrings("Da usare", "Available").GetLocalizedString();
        /// <summary>
        /// Four placeholders appear in the same order, {0} to {3}, in both languages, with a "\n"
        /// before the second half. Formatting with "8:00", "A", "9:30", "B" gives "Valid from 8:00
        /// A" and "to 9:30 B" on two lines in English.
        /// </summary>
        public static string TicketDettValidita => GetStrings("Valido dalle {0} del {1}\nalle {2} del {3}", "Valid from {0} {1}\nto {2} {3}").GetLocalizedString();
        public static string TicketDurata => GetStrings("Validità {0}", "Valid for {0}").GetLocalizedString();
        /// <summary>
        /// Two placeholders follow a line break. Formatting the English text with 10 and a duration
        /// D gives "Valid for" then "10 runs of D" on the next line.
        /// </summary>
        public static string TicketDurataCarnet => GetStrings("Validità\n{0} corse da {1}", "Valid for\n{0} runs of {1}").GetLocalizedString();
        public static string TicketInUso => GetStrings("In uso", "In use").GetLocalizedString();
        public static string TicketInUsoLabel => GetStrings("Biglietti in uso", "Tickets in use").GetLocalizedString();
        public static string TicketMessageInUso => GetStrings("Hai dei biglietti convalidati non ancora scaduti, non è possibile effettuare logout.", "Tickets you have validated are still valid, you cannot log out.").GetLocalizedString();
        public static string TicketPNR => GetStrings("PNR: {0}", "PNR: {0}").GetLocalizedString();
        /// <summary>
        /// The "\n" puts the price on its own line under the label, and {0} follows the euro sign
        /// and a space.
        /// </summary>
        public static string TicketPrezzo => GetStrings("Prezzo\n€ {0}", "Price\n€ {0}").GetLocalizedString();
        public static string TicketResidua => GetStrings("Validità residua", "Time remaining").GetLocalizedString();
        public static string TicketUsati => GetStrings("Usati", "Used tickets").GetLocalizedString();
        public static string TicketValidita => GetStrings("Validità: {0}", "Valid for: {0}").GetLocalizedString();
        /// <summary>
        /// Two placeholders are joined by " - " after the label, in the same order in both
        /// languages. Formatting with "X" and "Y" gives "Valid for: X - Y".
        /// </summary>
        public static string TicketValiditaEstesa => GetStrings("Validità: {0} - {1}", "Valid for: {0} - {1}").GetLocalizedString();
        public static string TicketValiditaTerminata => GetStrings("Questo titolo di viaggio è scaduto", "This ticket has expired").GetLocalizedString();
        /// <summary>
        /// The line break comes before the time. {0} takes the time and {1} the day in both
        /// versions.
        /// </summary>
        public static string TicketValiditaText => GetStrings("Valido fino alle\n{0} del {1}", "Valid till\n{0} of {1}").GetLocalizedString();
        public static string TitoloTestoLogin => GetStrings("Acquista biglietti con l'app", "Purchase tickets using the app").GetLocalizedString();
        public static string TitoloTestoLoginSMS => GetStrings("Acquista biglietti via SMS", "Purchase tickets by SMS").GetLocalizedString();
        public static string TracciamentoAlert => GetStrings("Richiesta di consenso al tracciamento delle tue attività sull’app, al fine di migliorarla.", "Request for consent to track your activities on the app, in order to improve it.").GetLocalizedString();
        public static string TracciamentoATTAlert => GetStrings("Consenti ad LORRADEX il tracciamento delle tue attività sull’app, al fine di migliorarla?", "Do you allow LORRADEX the tracking of your activities on the app, in order to improve it?").GetLocalizedString();
        public static string TracciamentoCella => GetStrings("Tracciamento", "Tracking").GetLocalizedString();
        public static string TracciamentoFooter => GetStrings("Tracciamento delle sue attività sull’app, al fine di migliorarla. Per i dettagli: ", "Tracking of your activities on the app, in order to improve it. For details: ").GetLocalizedString();
        /// <summary>
        /// The value is a web address rather than a label. Each language returns its own address,
        /// and there are no placeholders to format.
        /// </summary>
        public static string TracciamentoFooterURL => GetStrings("https://www.transit-company.example/it/ViaggiaConNoi/Pagine/PrivacyPolicyApp.aspx", "http://www.transit-company.example/en/ViaggiaConNoi/Pages/PrivacyPolicyApp.aspx").GetLocalizedString();
        public static string TracciamentoFooterURLText => GetStrings("www.transit-company.example", "www.transit-company.example").GetLocalizedString();
        public static string TracciamentoHeader => GetStrings("Tracciamento", "Tracking").GetLocalizedString();
        public static string Tram => GetStrings("Tram", "Tram").GetLocalizedString();
        public static string TransazioneNotValid => GetStrings("Errore durante la transazione riprovare più tardi grazie", "The transaction has been aborted.").GetLocalizedString();
        public static string Twitter => GetStrings("Twitter", "Twitter").GetLocalizedString();

        public static string UpdateServiceRunning => GetStrings("Verifica aggiornamento dati in corso", "Looking for data updates").GetLocalizedString();
        public static string Urbana => GetStrings("Urbana", "Urban").GetLocalizedString();
        public static string UserObbligatorio => GetStrings("Campo email obbligatorio", "Specify your email").GetLocalizedString();

        /// <summary>
        /// This is the only entry in its group. The text tells the user the session has expired and
        /// asks them to sign in again.
        /// </summary>
        public static string ValidateUserStatusUnauthorizedAccessException => GetStrings("La tua sessione è scaduta, effettua nuovamente la login", "Your session has expired, please login again").GetLocalizedString();

        public static string VediTutti => GetStrings("Tutte le modifiche e le news", "See all changes and news").GetLocalizedString();
        public static string VediTuttiIPreferiti => GetStrings("Vedi tutti i preferiti", "View all favourites").GetLocalizedString();
        /// <summary>
        /// Four placeholders, {0} to {3}, appear in the same order in both languages, split over
        /// two lines by "\n". A string.Format call here needs four arguments or it throws a
        /// FormatException.
        /// </summary>
        public static string Versione => GetStrings("Versione App: {0} - {1} ({2})\nAggiornamento: {3}", "App version: {0} - {1} ({2})\nData last updated: {3}").GetLocalizedString();
        public static string Visualizza => GetStrings("Servizi", "Options").GetLocalizedString();

        /// <summary>
        /// The English text is fuller than the Italian one and capitalises "Travel Cards", so the
        /// two versions differ in casing as well as wording.
        /// </summary>
        public static string Wallet => GetStrings("Biglietti e abbonamenti", "Tickets and Travel Cards").GetLocalizedString();



        /// <summary>
        /// Builds the two-language dictionary: "it" becomes the it-IT culture and "en" becomes
        /// en-US, because CreateSpecificCulture maps a neutral name to a specific culture. The
        /// English value is chosen in three cases. A null en gives "EN-" plus the Italian text, so
        /// GetStrings("Prenota", null) maps en-US to "EN-Prenota". An empty or omitted en copies
        /// the Italian text. Any other en is used as given. The two keys are different cultures, so
        /// the collection initializer never adds a duplicate key. Each call returns a new
        /// dictionary.
        /// </summary>
        public static Dictionary<CultureInfo, string> GetStrings(string it, string en = "") =>
              new Dictionary<CultureInfo, string> {
                { CultureInfo.CreateSpecificCulture("it"), it },
                { CultureInfo.CreateSpecificCulture("en"), en==null?$"EN-{it}":en==string.Empty?it:en }};
    }
}
