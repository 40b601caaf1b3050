using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;

namespace LORRADEX.CoreShared
{
	/// <summary>
	/// Status of the user's favourite stops and places, asked to the around-me status service.
	/// </summary>
	public class WsMyStopsController
	{
		/// <summary>
		/// One PoiStatus (keyed by Poi.id) per stop code given, as favourites store it
		/// (poi_object_id); null when the service has none or fails.
		/// </summary>
		public Task<List<PoiStatus>> GetMyStopsInfo(IEnumerable<int> poiIds)
		{
			return new WsPoiController().GetAsyncAllPoiStatus(Core.BusinessLayer.Controller.Data.DataPoiController.GetPoisByPoiObjectIds(poiIds.ToArray()).ToList(), CancellationToken.None);
		}
	}
}
