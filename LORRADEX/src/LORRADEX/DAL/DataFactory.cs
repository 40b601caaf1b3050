/*
 * Central factory through which the data-access layer gets its providers. Each method takes no
 * arguments and returns a newly constructed provider with no caching, so two calls never share an
 * instance, and a provider's state lives only as long as the caller keeps it. Seven entities (Poi,
 * PoiType, ConfigParameter, NewsInfo, NewsTwitter, InfoTabelle, PoiLinee) have both a synchronous
 * and an asynchronous method. The rest, including the Old providers and the three favourites
 * providers, are offered in one form only. The class has no access modifier and is static, so it
 * is internal to this assembly and is never instantiated.
 */
using LORRADEX.DAL.Synchronous;
using LORRADEX.BL.Entity;
using LORRADEX.Core.DataAccessLayer;

namespace LORRADEX.DAL
{
    static class DataFactory
    {
        internal static DataLineeProvider LineeData()
        {
            return new DataLineeProvider();
        }

        internal static DataPoiProvider PoiData()
        {
            return new DataPoiProvider();
        }

        internal static DataPoiAsyncProvider PoiDataAsync()
        {
            return new DataPoiAsyncProvider();
        }

        internal static DataLayersProvider LayersData()
        {
            return new DataLayersProvider();
        }

        internal static DataPoiTypeProvider PoiTypeData()
        {
            return new DataPoiTypeProvider();
        }

        internal static DataPoiTypeAsyncProvider PoiTypeAsincData()
        {
            return new DataPoiTypeAsyncProvider();
        }

        internal static DataConfigParameterAsyncProvider ConfigAsincData()
        {
            // Constructing this provider opens its own ConfigParameterAsyncDatabase on the
            // inherited dbLocation, so every call here creates a fresh database object rather than
            // reusing one.
            return new DataConfigParameterAsyncProvider();
        }

        internal static DataConfigParameterProvider ConfigData()
        {
            return new DataConfigParameterProvider();
        }

        internal static DataNewsInfoAsyncProvider NewsInfoAsincData()
        {
            return new DataNewsInfoAsyncProvider();
        }

        internal static DataNewsInfoProvider NewsInfoData()
        {
            return new DataNewsInfoProvider();
        }

        internal static DataNewsTwitterAsyncProvider NewsTwitterAsincData()
        {
            return new DataNewsTwitterAsyncProvider();
        }

        internal static DataNewsTwitterProvider NewsTwitterData()
        {
            return new DataNewsTwitterProvider();
        }

        internal static DataInfoTabelleAsyncProvider InfoTabelleAsincData()
        {
            return new DataInfoTabelleAsyncProvider();
        }

        internal static DataInfoTabelleProvider InfoTabelleData()
        {
            return new DataInfoTabelleProvider();
        }

        internal static DataPoiLineeProvider PoiLineeData()
        {
            return new DataPoiLineeProvider();
        }

        internal static DataPoiLineeAsyncProvider PoiLineeAsyncData()
        {
            return new DataPoiLineeAsyncProvider();
        }

        internal static DataPreferitiProvider PreferitiData()
        {
            return new DataPreferitiProvider();
        }

        internal static DataRecentiProvider RecentiData()
        {
            return new DataRecentiProvider();
        }

        internal static DataRecentiPercorsoProvider RecentiPercorsoData()
        {
            return new DataRecentiPercorsoProvider();
        }

        internal static DataTicketProvider TicketData()
        {
            return new DataTicketProvider();
        }

        //Old Data

        internal static OldPreferitiProvider OldPreferitiData()
        {
            // The Old providers sit beside the current Preferiti, Ticket, Recenti and
            // RecentiPercorso providers rather than replacing them, so callers can ask for either
            // set independently.
            return new OldPreferitiProvider();
        }

        internal static OldTicketProvider OldTicketData()
        {
            return new OldTicketProvider();
        }

        internal static OldRecentiProvider OldRecentiData()
        {
            return new OldRecentiProvider();
        }

        internal static OldRecentiPercorsoProvider OldRecentiPercorsoData()
        {
            return new OldRecentiPercorsoProvider();
        }

        // New Favourites data

        internal static DataFavouriteAddressesProvider FavouriteAddressesData()
        {
            // Favourites are split by kind into three providers, addresses, stops and POIs, each
            // with its own method, in addition to the Preferiti and OldPreferiti providers above.
            return new DataFavouriteAddressesProvider();
        }

        internal static DataFavouriteStopsProvider FavouriteStopsData()
        {
            return new DataFavouriteStopsProvider();
        }

        internal static DataFavouritePoisProvider FavouritePoisData()
        {
            return new DataFavouritePoisProvider();
        }
    }
}
