/*
 * Static facade over recent entries. It reads, inserts, deletes and updates them and looks them up
 * by POI or by description. Each method forwards one provider call and returns that call's result.
 */
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataRecentiController
    {
        private static DataRecentiProvider RecentiData => DataFactory.RecentiData();
        
        public static int InsertOrReplaceAllRecenti(IEnumerable<Recenti> item)
        {
            return RecentiData.InsertOrReplaceAll(item);
        }

        public static int DeleteAllRecenti()
        {
            return RecentiData.DeleteAll();
        }

        public static IEnumerable<Recenti> GetRecentis()
        {
            return RecentiData.GetAll();
        }

        public static int InsertRecenti(Recenti item)
        {
            return RecentiData.Insert(item);
        }

        public static bool DeleteRecenti(int id)
        {
            return RecentiData.Delete(id);
        }

        public static int UpdateRecenti(Recenti item)
        {
            // Unlike the other controllers' updates, this uses the provider's Save rather than a
            // one-item insert-or-replace.
            return RecentiData.Save(item);
        }

        public static Recenti GetRecentiByPoiId(Poi poi)
        {
            // Reads poi.id from the given Poi, so passing a null poi throws a
            // NullReferenceException before the provider is reached.
            return RecentiData.GetItemByPoiId(poi.id);
        }

        public static Recenti GetRecentiByDescr(string descr) => RecentiData.GetItemByDescr(descr);
    }
}
