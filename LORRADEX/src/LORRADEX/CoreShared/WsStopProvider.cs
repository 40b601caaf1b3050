/*
 * Exposes one shared instance that builds the stop timetable request by putting the stop id into
 * the path template, then sends it through ServiceClient with either a caller token or a default
 * one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Controller;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.CoreShared;

namespace LORRADEX.CoreShared
{
	public class WsStopProvider
	{
		protected static WsStopProvider _Instance = new WsStopProvider();

		#region API ACTIONS
		
		/// <summary>
		/// Only {idStop} is substituted in this class; {language} stays as it is in the path given
		/// to ServiceRequest.
		/// </summary>
		protected const string GetTimetable = "/v3/{language}/stop/timetable/{idStop}";

		public static WsStopProvider GetService()
		{
			return _Instance;
		}

		/// <summary>
				/// Orario delle fermate di una linea
				/// </summary>
				/// <returns>The get timetable JSON.</returns>
				public Task<ServiceResponse> GetAsyncTimetableJson(string idStop, CancellationToken token)
		{

			ServiceRequest serviceRequest = new ServiceRequest
			{
				UriAction = GetTimetable.Replace("{idStop}", idStop)
			};

			return ServiceClient.GetServiceAsync(serviceRequest, true, token); ;
		}

		public Task<ServiceResponse> GetAsyncTimetableJson(string idStop)
		{

			ServiceRequest serviceRequest = new ServiceRequest
			{
				UriAction = GetTimetable.Replace("{idStop}", idStop)
			};

			// A new default CancellationToken never signals, so the caller cannot cancel a request
			// made through this overload.
			return ServiceClient.GetServiceAsync(serviceRequest, true, new CancellationToken()); ;
		}
	}
#endregion
}
