/*
 * Business-layer access to stored recent routes and favourites. Most methods forward straight to
 * the synchronous provider. InsertOrUpdateRecentiPercorso first looks for a stored route with the
 * same start and end descriptions, option and transport mean. If one exists, the incoming object
 * takes over its id and favourite flag and is written back; otherwise the object is inserted as a
 * new row.
 */
using System;
using System.Collections.Generic;
using LORRADEX.DAL;
using LORRADEX.BL.Entity;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataRecentiPercorsoController
    {
        static DAL.Synchronous.DataRecentiPercorsoProvider RecentiPercorsoData => DAL.DataFactory.RecentiPercorsoData();

        /// <summary>
        /// Matching uses only the four start/end coordinates of the argument; all its other fields
        /// are ignored.
        /// </summary>
        public static RecentiPercorso GetItemByLatLon(RecentiPercorso Recperc)
        {
            return RecentiPercorsoData.GetItemByLatLon(Recperc.latStart, Recperc.lonStart, Recperc.latEnd, Recperc.lonEnd);
        }

        /// <summary>
        /// Works on the object passed in and returns that same instance, so the caller sees the id
        /// and timestamp changes.
        /// </summary>
        public static RecentiPercorso InsertOrUpdateRecentiPercorso(RecentiPercorso RecentePerc)
        {
            RecentiPercorso item = RecentiPercorsoData.GetItemByPercorso(
                RecentePerc.descStart, RecentePerc.descEnd, RecentePerc.option, RecentePerc.transportMean);
            if (item!=null)
            {
                // Copying the stored id makes the replace in UpdateRecentiPercorso target the
                // existing row. Copying indPreferito keeps a favourite mark that the incoming
                // object may not carry.
                RecentePerc.id = item.id;
                RecentePerc.DataVisualizzazione = DateTime.Now;
                RecentePerc.indPreferito = item.indPreferito;
                // A zero row count is only written to the console; the method still returns the
                // object as if it were saved.
                if (UpdateRecentiPercorso(RecentePerc) == 0)
                {
                    Console.WriteLine("errore update");
                }
            }
            else
            {
                // On the insert path DataVisualizzazione is not touched, so it keeps whatever
                // value the caller set.
                InsertRecentiPercorso(RecentePerc);
            }
            return RecentePerc;
        }

        public static int InsertOrReplaceAllRecentiPercorso(IEnumerable<RecentiPercorso> item)
        {
            return RecentiPercorsoData.InsertOrReplaceAll(item);
        }
        public static int DeleteAllRecentiPercorso()
        {
            return RecentiPercorsoData.DeleteAll();
        }

        public static IEnumerable<RecentiPercorso> GetRecentiPercorsos()
        {
            return RecentiPercorsoData.GetAll();
        }

        public static IEnumerable<RecentiPercorso> GetPreferitiPercorsos()
        {
            return RecentiPercorsoData.GetAllPreferiti();
        }

        public static int InsertRecentiPercorso(RecentiPercorso item)
        {
            return RecentiPercorsoData.Insert(item);
        }

        public static bool DeleteRecentiPercorso(int id)
        {
            return RecentiPercorsoData.Delete(id);
        }

        /// <summary>
        /// Implemented as a one-element insert-or-replace, so the returned count is the provider's
        /// result for that single row.
        /// </summary>
        public static int UpdateRecentiPercorso(RecentiPercorso item)
        {
            return RecentiPercorsoData.InsertOrReplaceAll(new List<RecentiPercorso> { item });
        }
    }
}
