using System.Collections.Generic;
using System.Linq;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class PoiStatus
    {
        public int poi_id { get; set; }
        public string poi_type { get; set; }
        public List<Status> status { get; set; }

		/// <summary>
		/// Changes the list in place and returns the same instance; a null list is returned as
		/// null.
		/// </summary>
		public static List<PoiStatus> ClearDirections(List<PoiStatus> poiStatuses)
		{
			if (poiStatuses != null)
			{
				for (int i = 0; i < poiStatuses.Count; i++)
				{
					var poiStatus = poiStatuses[i];
					// Only direction pois with more than one status whose first status has
					// EntryPoints are reduced to that first status.
					if (poiStatus.poi_type ==((int)SharedUtility.TypePoi.Direction).ToString() && poiStatus.status.Count > 1 && poiStatus.status.FirstOrDefault().EntryPoints != null)
					{
						// pulisco tutti gli status oltre al primo
						// perchÈ per le direzioni √® fuorviante mostrare tutti gli status
						//dato che eliminiamo un elemento del list non si pu√≤ fare in un foreach
						poiStatuses[i].status = new List<Status> { poiStatuses[i].status.FirstOrDefault() };
					}
				}
			}
			return poiStatuses;
		}
	}
}
