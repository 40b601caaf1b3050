/*
 * Static facade over saved favourites. It offers plain CRUD calls and one ordered view, which
 * places stop favourites before vehicle favourites. To sort the stops it joins them to the POI
 * types from DataPoiTypeController, so this class depends on that controller's data being present.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataPreferitiController
    {
        private static DataPreferitiProvider PreferitiData => DataFactory.PreferitiData();
        
        public static int InsertOrReplaceAllPreferiti(IEnumerable<Preferiti> item)
        {
            return PreferitiData.InsertOrReplaceAll(item);
        }

        public static int DeleteAllPreferiti()
        {
            return PreferitiData.DeleteAll();
        }

        public static IEnumerable<Preferiti> GetPreferitis()
        {
            return PreferitiData.GetAll();
        }

        public static int InsertPreferiti(Preferiti item)
        {
            return PreferitiData.Insert(item);
        }

        public static bool DeletePreferiti(int id)
        {
            return PreferitiData.Delete(id);
        }

        public static int UpdatePreferiti(Preferiti item)
        {
            return PreferitiData.InsertOrReplaceAll(new List<Preferiti>{item});
        }

        public static Preferiti GetPreferitiByPoiId(int PoiID)
        {
            return PreferitiData.GetItemByPoiId(PoiID);
        }

        public static IEnumerable<Preferiti> GetPreferitisPoiOrdered()
        {
            // The favourites are loaded once and enumerated twice: once by the join and once by
            // the vehicle filter below.
            var tPreferitis = GetPreferitis();
            var tPoiTypes = DataPoiTypeController.GetPoiTypes().ToList();
            // This is an inner join on id_PoiType and PoiType.id. A stop favourite whose type id
            // matches no POI type is dropped, and one matching two types appears twice. Matches
            // are ordered by the type's sort, then by descrUtente, and only indFermata entries are
            // kept. For example, stops B (sort 1, "Zeta") and A (sort 2, "Alfa") come out as B, A.
            var poiTyped = tPreferitis
                .Join(
                    tPoiTypes,
                    tPref => tPref.id_PoiType,
                    tPoiType => tPoiType.id,
                    (tPref, tPoiType) => new
                    {
                        tPref = tPref,
                        tPoiType = tPoiType
                    })
                .OrderBy(ordA => ordA.tPoiType.sort)
                .ThenBy(thenA => thenA.tPref.descrUtente)
                .Where(wA => wA.tPref.indFermata)
                .Select(selA => selA.tPref)
                .ToList();
            // Vehicle entries, where indFermata is false, skip the join entirely. They keep their
            // original order and are never dropped for lacking a type.
            var preferitisVehicles = tPreferitis.Where(x => x.indFermata == false).ToList();
            
            // The vehicles are appended after the sorted stops, so stops always come first in the
            // result.
            poiTyped.AddRange(preferitisVehicles);
            return poiTyped;
        }
    }
}
