/*
 * Fills the provider URL's placeholders with a POI type and the north-west and south-east corners
 * of a box, then sends the request through ServiceClient with the caller's cancellation token.
 */
namespace LORRADEX.Core.ServiceLayer
{
    public class WsCustomPoiProvider
	{
		protected static WsCustomPoiProvider _Instance = new WsCustomPoiProvider();

		public static WsCustomPoiProvider GetService()
		{            
			return _Instance;
		}

		public System.Threading.Tasks.Task<LORRADEX.Core.BusinessLayer.Service.ServiceResponse> GetAsyncCustomPoisJson(string urlProvider, int IdPoiType, string NWLat, string NWLon, string SELat, string SELon, System.Threading.CancellationToken token)
		{
			// Commas in the coordinates become dots, so "45,46" turns into "45.46" whatever
			// decimal separator the caller used.
			var request = new LORRADEX.Core.BusinessLayer.Service.ServiceRequest
			{
				UriAction = urlProvider.Replace("{idPoiType}", IdPoiType.ToString()).Replace("{nwLat}", NWLat.Replace(",", ".")).Replace("{nwLon}", NWLon.Replace(",", ".")).Replace("{seLat}", SELat.Replace(",", ".")).Replace("{seLon}", SELon.Replace(",", "."))
			};

			return ServiceClient.GetServiceAsync(request,true,token);
		}
	}
}
