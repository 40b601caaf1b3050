/*
 * Defines the JSON-shaped data for place search and route planning: Search pairs a Coordinates
 * point with a Disambiguazione of candidate places and addresses, GiroMilano carries one page of
 * Row results, and Reverse holds one resolved address. RequestPercorso holds a route request whose
 * coordinates are invariant-culture strings and whose Date is a string in DATETIME_FORMAT. Its
 * three constructors all fill Date, and GetDatetime and the formatting methods parse that string
 * back. CreateRecente copies the request into a RecentiPercorso, and the
 * RequestPercorso(RecentiPercorso) constructor rebuilds a request from one.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using LORRADEX.CoreShared;

namespace LORRADEX.BL.Entity
{
    public class Coordinates
    {
        public double lat { get; set; }
        public double lon { get; set; }
    }

    public class Disambiguazione
    {
        public List<string> candidate_place { get; set; }

        public List<string> candidate_address { get; set; }
    }


    public class Row
    {
        public int id { get; set; }
        public string id_poitype { get; set; }
        public string name { get; set; }
        public string place { get; set; } //città
        public string address { get; set; } //via
        public string house_number { get; set; } //civico
        /// <summary>
        /// Kept as strings, unlike the double fields of Coordinates and Reverse.
        /// </summary>
        public List<string> coordinates { get; set; }

    }

    public class GiroMilano
    {
        public string page { get; set; }
        public string total { get; set; }
        public string records { get; set; }
        /// <summary>
        /// One page of results; page, total and records stay as strings and are not checked against
        /// the size of rows.
        /// </summary>
        public List<Row> rows { get; set; }
    }

    public class RequestPercorso
    {

        /// <summary>
        /// Used both to write and to parse Date; with the invariant culture the ':' separator is
        /// always a colon, so a time of 8:05 is written as T08:05.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy-MM-ddTHH:mm";
       
        /// <summary>
        /// latitudine del punto di partenza
        /// </summary>
        public string latStart { get; set; }

        /// <summary>
        /// longitudine del punto di partenza
        /// </summary>
        public string lonStart { get; set; }

        /// <summary>
        /// latitudine del punto di arrivo
        /// </summary>
        public string latEnd { get; set; }

        /// <summary>
        /// longitudine del punto di arrivo
        /// </summary>
        public string lonEnd { get; set; }

        /// <summary>
        /// Modalità trasporto processabile inserita dall’utente , 
        /// se non indicato, default “coRP” (treno, Passante)
        /// </summary>
        public string transportMean { get; set; }

    

        /// <summary>
        /// Tipo di percorso inserito dall’utente, default first
        /// </summary>
        public string option { get; set; }

        /// <summary>
        /// data in formato YYYY-mm-ddTHH.mm
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// descrizione del punto di partenza 
        /// </summary>
        public string startDescr { get; set; }

        /// <summary>
        /// descrizione del punto di arrivo 
        /// </summary>
        public string endDescr { get; set; }

        public Bbox bbox { get; set; }

        /// <summary>
        /// Set by CreateRecente or by the RecentiPercorso constructor; the other two constructors
        /// leave it null.
        /// </summary>
        public RecentiPercorso recente { get; set; }
       
        public void CreateRecente()
        {

            recente = new RecentiPercorso()
            {
                latStart = Convert.ToDouble(latStart, System.Globalization.CultureInfo.InvariantCulture),
                lonStart = Convert.ToDouble(lonStart, System.Globalization.CultureInfo.InvariantCulture),
                lonEnd = Convert.ToDouble(lonEnd, System.Globalization.CultureInfo.InvariantCulture),
                latEnd = Convert.ToDouble(latEnd, System.Globalization.CultureInfo.InvariantCulture),
                datQuando = Date,
                descStart = startDescr,
                descEnd = endDescr,
                option = option,
                transportMean = transportMean,
                DataVisualizzazione = DateTime.Now,
            };
        }


        /// <summary>
        /// Starts Date at the current local time, cut to whole minutes by DATETIME_FORMAT.
        /// </summary>
        public RequestPercorso()
        {
            var tempDate = DateTime.Now.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            // Turns any '.' into ':' so the value matches the colon in DATETIME_FORMAT that
            // GetDatetime parses with; the same step follows each place that sets Date.
            Date = tempDate.Replace('.', ':');
        }

        /// <summary>
        /// Fills only the end chosen by isStart and leaves the other end's description and
        /// coordinates null; Date starts at the current time, as in the parameterless constructor.
        /// </summary>
        public RequestPercorso(bool isStart, string address, double lat, double lon)
        {
            // The invariant culture keeps a '.' decimal separator, e.g. 45.4642 becomes "45.4642",
            // which CreateRecente parses back with the same culture.
            var latTemp = Convert.ToString(lat, System.Globalization.CultureInfo.InvariantCulture);
            var lonTemp = Convert.ToString(lon, System.Globalization.CultureInfo.InvariantCulture);
            if (isStart)
            {
                this.startDescr = address;
                this.latStart = latTemp;
                this.lonStart = lonTemp;
            }
            else
            {
                this.endDescr = address;
                this.latEnd = latTemp;
                this.lonEnd = lonTemp;
            }

            var tempDate = DateTime.Now.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            Date = tempDate.Replace('.', ':');
        }

        /// <summary>
        /// Rebuilds a request from a stored RecentiPercorso and keeps a reference to it in recente.
        /// </summary>
        public RequestPercorso(RecentiPercorso req)
        {
            latStart = Convert.ToString(req.latStart, System.Globalization.CultureInfo.InvariantCulture);
            lonStart = Convert.ToString(req.lonStart, System.Globalization.CultureInfo.InvariantCulture);
            latEnd = Convert.ToString(req.latEnd, System.Globalization.CultureInfo.InvariantCulture);
            lonEnd = Convert.ToString(req.lonEnd, System.Globalization.CultureInfo.InvariantCulture);
            startDescr = req.descStart;
            endDescr = req.descEnd;
            option = req.option;
            transportMean = req.transportMean;

            // Keeps the stored departure time only if it is still in the future, otherwise uses
            // now. Convert.ToDateTime parses datQuando with the current culture and returns
            // DateTime.MinValue for null, so a missing value falls back to now; a string it cannot
            // parse throws FormatException.
            Date = Convert.ToDateTime(req.datQuando) > DateTime.Now ? req.datQuando : DateTime.Now.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            Date = Date.Replace('.', ':');
            this.recente = req;
        }

        /// <summary>
        /// Swaps start and end descriptions and coordinates so the route runs the other way; Date,
        /// option, transportMean, bbox and recente stay as they are.
        /// </summary>
        public void Inverti()
        {
            var tempDescr = this.startDescr;
            var tempAddressDescr = this.endDescr;

            this.startDescr = tempAddressDescr;
            this.endDescr = tempDescr;

            var tempLatStart = this.latStart;
            var tempLonStart = this.lonStart;

            var tempLatEnd = this.latEnd;
            var tempLonEnd = this.lonEnd;
            this.latStart = tempLatEnd;
            this.lonStart = tempLonEnd;
            this.latEnd = tempLatStart;
            this.lonEnd = tempLonStart;


        }

        /// <summary>
        /// Normalises Date in place before parsing, so the call also changes the stored string.
        /// ParseExact throws FormatException when Date does not match DATETIME_FORMAT exactly, and
        /// Replace throws when Date is null.
        /// </summary>
        public DateTime GetDatetime()
        {
            Date = Date.Replace('.', ':');

            return DateTime.ParseExact(Date, DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Joins the short date and the 24-hour time with " - ", parsing Date once for each part.
        /// </summary>
        public string GetDateTimeFormatted() =>
            string.Format("{0} - {1}",GetOnlyDateTimeFormatted(),GetTimeFormatted());

        /// <summary>
        /// Cuts datetime to whole minutes, since DATETIME_FORMAT has no seconds; e.g. 08:05:59 is
        /// stored as T08:05.
        /// </summary>
        public void UpdateDateTime(DateTime datetime)
        {
            var tempDate = datetime.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            Date = tempDate.Replace('.', ':');
          
        }

        /// <summary>
        /// Same per-end update as the four-argument constructor, but on an existing request; Date
        /// keeps its value and is only normalised.
        /// </summary>
        public void UpdateRequestPercorso(bool isStart, string address, double lat, double lon)
        {
            var latTemp = Convert.ToString(lat, System.Globalization.CultureInfo.InvariantCulture);
            var lonTemp = Convert.ToString(lon, System.Globalization.CultureInfo.InvariantCulture);

            if (isStart)
            {
                this.startDescr = address;
                this.latStart = latTemp;
                this.lonStart = lonTemp;
            }
            else
            {
                this.endDescr = address;
                this.latEnd = latTemp;
                this.lonEnd = lonTemp;
            }
            Date = Date.Replace('.', ':');
        }

        /// <summary>
        /// "d" is the current culture's short date pattern, so the text differs by device locale
        /// while Date itself stays invariant.
        /// </summary>
        public string GetOnlyDateTimeFormatted() =>
         GetDatetime().ToString("d");

        /// <summary>
        /// HH gives a two-digit 24-hour clock, e.g. 08:05 or 17:40.
        /// </summary>
        public string GetTimeFormatted() =>
            GetDatetime().ToString("HH:mm");  
    }

    public class Reverse
    {
        public double lat { get; set; }

        public double lon { get; set; }

        public string place { get; set; }

        public string house_number { get; set; }

        public string address { get; set; }

    }

    /// <summary>
    /// Pairs a Coordinates point with a Disambiguazione holding lists of candidate places and
    /// addresses.
    /// </summary>
    public class Search
    {
        public Coordinates poiCoordinates { get; set; }

        public Disambiguazione ListPois { get; set; }


    }
}
