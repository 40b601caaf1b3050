/*
 * Stores and reads the user's favourite stops through a FavouriteStopsDatabase opened from the
 * inherited DBLocation. A favourite is identified either by its own int Id or by a POI id,
 * optionally paired with a line id. Most methods make one database call inside using (DB), which
 * disposes the shared instance afterwards. GetStopsForStatus and DeleteByPoiId run their own SQL
 * through DB.Query. The join in GetStopsForStatus relies on FavouriteStops and PoiLinea both
 * having POI and line id columns.
 */
using System.Collections.Generic;

using LORRADEX.DL;
using LORRADEX.BL.Entity;
using SQLite;

namespace LORRADEX.DAL.Synchronous
{
    public class DataFavouriteStopsProvider : UserDataProvider<FavouriteStops>
    {
        protected FavouriteStopsDatabase DB { get; set; }
        public DataFavouriteStopsProvider()
        {
            // DB is null when using captures it, so the database assigned here is left open for
            // later calls.
            using (DB)
            {
                DB = new FavouriteStopsDatabase(DBLocation);
            }
        }

        public override int Save(FavouriteStops item)
        {
            using (DB)
            {
                return DB.SaveItem<FavouriteStops>(item);
            }
        }

        public override FavouriteStops GetByID(FavouriteStops item)
        {
            using (DB)
            {
                return DB.GetItem<FavouriteStops>(item.Id);
            }
        }
        public override IEnumerable<FavouriteStops> GetAll()
        {
            using (DB)
            {
                var resp = DB.GetItems<FavouriteStops>();
                // A null result passes through. Otherwise the rows are copied inside the using
                // block before DB is disposed.
                if (resp == null) return null;

                return new List<FavouriteStops>(resp);
            }
        }


        public IEnumerable<FavouriteStops> GetFavouriteStopsInHome()
        {
            using (DB)
            {
                var resp = DB.GetItemsInHome<FavouriteStops>();
                if (resp == null)
                    return null;

                return new List<FavouriteStops>(resp);
            }
        }

        public FavouriteStops GetItemByPoiId(int  id_poi)
        {
            using (DB)
            {
                // Filters on the POI id alone. GetItemByPoiAndLineId below narrows the match to
                // one line as well.
                return DB.GetItemByPoiId<FavouriteStops>(id_poi);
            }
        }

        public FavouriteStops GetItemByPoiAndLineId(int poi_id, int line_id)
        {
            using (DB)
            {
                // Both ids are passed to the database. This lets a POI stored for several lines be
                // told apart by line.
                return DB.GetItemByPoiAndLineId<FavouriteStops>(poi_id, line_id);
            }
        }


        public override int InsertAll(IEnumerable<FavouriteStops> item)
        {
            using (DB)
            {
                return DB.InsertAllItem<FavouriteStops>(item);
            }
        }

        public override int Insert(FavouriteStops item)
        {
            using (DB)
            {
                return DB.InsertItem<FavouriteStops>(item);
            }
        }

        public override bool Delete(int id)
        {
            using (DB)
            {
                // Returns true only when exactly one row was deleted.
                return DB.DeleteItem<FavouriteStops>(id) == 1;
            }
        }
        public override int DeleteAll()
        {
            using (DB)
            {
                return DB.DeleteAll<FavouriteStops>();
            }
        }

        public override int InsertOrReplaceAll(IEnumerable<FavouriteStops> list)
        {
            using (DB)
            {
                return DB.InsertOrReplaceAllExt(list, true);
            }
        }

        public bool IsFavouriteStop(int id_poi, int line_id)
        {
            using (DB)
            {
                return DB.IsFavouriteStop<FavouriteStops>(id_poi, line_id);
            }
        }

        /// <summary>
        /// This overload checks by POI id only, with no line id.
        /// </summary>
        public bool IsFavouriteStop(int id_poi)
        {
            using (DB)
            {
                return DB.IsFavouriteStop<FavouriteStops>(id_poi);
            }
        }

        public bool IsInHome(int id_poi, int line_id)
        {
            using (DB)
            {
                return DB.IsInHome<FavouriteStops>(id_poi, line_id);
            }
        }

        public IEnumerable<Stop> GetStopsForStatus()
        {
            using (DB)
            {
                // The SQL has no {0} placeholder, so string.Format returns it unchanged and the
                // empty argument is ignored. The inner join keeps only favourites whose POI and
                // line pair matches a PoiLinea row, and it returns one row per match. stop_id is
                // renamed to id in the result.
                var connection = string.Format("select stop_id as id, line_id from FavouriteStops inner join PoiLinea on FavouriteStops.Poi_id = PoiLinea.poi_id and FavouriteStops.Line_id = PoiLinea.line_id",
                    "");

                // Query maps the id and line_id result columns onto Stop objects. A null result is
                // returned as null.
                var resp = DB.Query<Stop>(connection);
                if (resp == null)
                    return null;

                return resp;
            }
        }
        public bool DeleteByPoiId(int id)
        {
            using (DB)
            {
                // The ? placeholder is filled from id by Query, so the value is bound as a
                // parameter rather than written into the SQL text.
                var connection = "delete from FavouriteStops where  FavouriteStops.Poi_id = ?";
                var resp = DB.Query<Stop>(connection, id);
                
            }
            return true; 

        }
    }
}
