/*
 * Wraps the favourite stop, POI and address data controllers in static helpers. Lookups forward
 * directly to the controllers. The Update methods insert or delete only when the requested action
 * changes the current state, optionally show a toast, and log an analytics event. Other helpers
 * pick a drawable id for a POI type and join stored favourites into comma-separated strings.
 */
using System;
using System.Linq;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.BL.Entity;
using Android.App;
using Android.Widget;
using Android.Content;
using Android.OS;

namespace LORRADEX.CoreShared.Utils
{
	public class FavouriteManager
	{
		public static bool IsFavouriteAddressesInHome(int id)
		{
			return DataFavouriteAddressesController.IsFavouriteAddressesInHome(id);
		}

		public static bool IsFavouriteStopInHome(int poi_id, int line_id)
		{
			return DataFavouriteStopsController.IsFavouriteStopInHome(poi_id, line_id);
		}

		public static bool IsFavouritePoiInHome(string poi_id)
		{
			return DataFavouritePoisController.IsFavouritePoiInHome(poi_id);
		}

		/// <summary>
		/// A POI counts as a favourite when a record exists for its poi_object_id; the CustomPoi
		/// overload keys on Id.
		/// </summary>
		public static bool IsFavoritesPoi(Poi poi)
		{
			return IsFavouritePoi(poi.poi_object_id) != null;
		}

		public static bool IsFavoritesPoi(CustomPoi poi)
		{
			return IsFavouritePoi(poi.Id) != null;
		}

		public static FavouritePois IsFavouritePoi(string poi_id)
		{
			return DataFavouritePoisController.GetFavouritePoiByPoiId(poi_id);
		}

		public static bool IsFavouriteStop(int poi_id)
		{
			return DataFavouriteStopsController.IsFavouriteStop(poi_id);
		}

		public static bool IsFavouriteStop(int poi_id, int stop_id)
		{
			return DataFavouriteStopsController.IsFavouriteStop(poi_id, stop_id);
		}

		/// <summary>
		/// toAdd with no fav inserts, !toAdd with a fav deletes by fav.Id, and any other pairing
		/// does nothing. The result is the inserted record, so it is null after a removal or a
		/// no-op.
		/// </summary>
		public static FavouritePois UpdateFavouritePois(FavouritePois fav, string poi_id, int poi_type, bool toAdd, bool showToast = false)
		{
			FavouritePois result = null; 

			if (toAdd && fav == null)
			{
				result = new FavouritePois(poi_id, poi_type, DataPoiTypeController.GetPoiTypeInHome(poi_type));
				DataFavouritePoisController.InsertFavouritePois(result);
				if (showToast)
					ViewUtility.ShowToast(LocalizedString.PreferitAdded, ToastLength.Short);
                
				FirebaseAnalyticsManager.TrackEvent(Android.App.Application.Context, "bookmarks", "add", "");
			}
			else if (!toAdd && fav != null)
			{
				DataFavouritePoisController.DeleteFavouritePois(fav.Id);
				if (showToast)
					ViewUtility.ShowToast(LocalizedString.PreferitRemoved, ToastLength.Short);
                
				FirebaseAnalyticsManager.TrackEvent(Android.App.Application.Context, "bookmarks", "remove", "");
			}
            
			return result; 
		}

		/// <summary>
		/// Follows the same add/remove rule as UpdateFavouritePois; a new stop record is always
		/// built with true as its last argument.
		/// </summary>
		public static FavouriteStops UpdateFavouritesStops(FavouriteStops fav, string poi_id, int line_id, int poi_type, bool toAdd, bool showToast = false)
		{
            FavouriteStops result = null;
			if (toAdd && fav == null)
			{
                result = new FavouriteStops(poi_id, line_id, poi_type, true);
                DataFavouriteStopsController.InsertFavouriteStops(result);

				if (showToast)
					ViewUtility.ShowToast(LocalizedString.PreferitAdded, ToastLength.Short);
                
				FirebaseAnalyticsManager.TrackEvent(Android.App.Application.Context, "bookmarks", "add", "");
			}
			else if (!toAdd && fav != null)
			{
				DataFavouriteStopsController.DeleteFavouriteStops(fav.Id);

				if (showToast)
					ViewUtility.ShowToast(LocalizedString.PreferitRemoved, ToastLength.Short);
                
				FirebaseAnalyticsManager.TrackEvent(Android.App.Application.Context, "bookmarks", "remove", "");
			}

            return result;
		}

        /// <summary>
        /// Looks for a drawable named icon plus the type id, so type 7 looks for icon7;
        /// GetIdentifier gives 0 when no such resource exists.
        /// </summary>
        public static int GetFavouritePoiIconIdFromPoiType(int idPoiType, bool isPoi, Activity context)
		{
            int idRes = 0;
            if (isPoi)
            {
                try
                {
                    idRes = context.ApplicationContext.Resources.GetIdentifier("icon" + idPoiType.ToString(), "drawable", context.PackageName);
                }
                catch (Exception e)
                {
                    Console.WriteLine("FavouritePoiIcon not found" + e.Message);
                }
            }

			// Zero means no icon was found, the lookup threw, or isPoi was false; each of these
			// falls back to the fixed resource id.
			if(idRes == 0)
            {
                idRes = 2131231085;
            }

            return idRes;
		}

		/// <summary>
		/// Joins stops as poi|line pairs: stops (12,3) and (40,7) build ",12|3,40|7", and cutting
		/// the leading comma leaves "12|3,40|7".
		/// </summary>
		public static string FavoritesString()
		{
            int[] pois = new int[0];
            int[] lines = new int[0];
            string str = string.Empty;

            // Poi ids and line ids come from two separate reads and are paired by index.
            pois = DataFavouriteStopsController.GetFavouriteStops().Select(t => t.Poi_id).ToArray();
            lines = DataFavouriteStopsController.GetFavouriteStops().Select(t => t.Line_id).ToArray();
            for (int i = 0; i < pois.Count(); i++)
            {
                str = str + "," + pois[i].ToString()+"|"+ lines[i].ToString();
            }
           
			if (str != string.Empty)
				str = str.Substring(1);
			
			return str;
		}

        /// <summary>
        /// Uses the same format over the stops flagged for home; no stops gives the empty string.
        /// </summary>
        public static string FavoritesStringInHome()
		{
            int[] pois = new int[0];
            int[] lines = new int[0];
			string str = string.Empty;

			pois = DataFavouriteStopsController.GetFavouriteStopsInHome().Select(t => t.Poi_id).ToArray();
            lines = DataFavouriteStopsController.GetFavouriteStopsInHome().Select(t => t.Line_id).ToArray();
            for (int i = 0; i < pois.Count(); i++)
			{
                str = str + "," + pois[i].ToString() + "|" + lines[i].ToString();
			}

			if (str != string.Empty)
				str = str.Substring(1);

			return str;
		}

		/// <summary>
		/// Quotes and joins line names, so lines A and B give 'A','B'; Any on the string is true
		/// once something was appended, which gates cutting the leading comma.
		/// </summary>
		public static string FavoritesLine()
		{
			var lines = DataFavouriteStopsController.GetFavouriteStops().Select(x => x.Line_id);
			var linee = DataLineeController.GetLineeByIds(lines.ToArray()).ToList();

			String linees = string.Empty;
			foreach (Linee line in linee)
			{
                linees = linees + ",'" + line.name + "'";
			}

			if (linees.Any())
			{
				linees = linees.Substring(1);
			}
			return linees;
		}
    }
}
