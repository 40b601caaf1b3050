/*
 * Each public method awaits one provider call and hands the ServiceResponse to Read with its own
 * name, so every endpoint turns a status into a result or an exception in the same way.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.Core.BusinessLayer.Service;
using LORRADEX.Core.ServiceLayer;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
	/// <summary>
	/// Wraps the service-point ("LORRADEX Point") booking service. A valid response is parsed, not
	/// found gives null (false for a deletion), 400 throws ArgumentException carrying the
	/// service's ErrorDescription, and anything else throws.
	/// </summary>
	public class WsLORRADEXPointController
	{
		/// <summary>
		/// This is a property, so GetService runs again on every access; the class itself keeps no
		/// provider.
		/// </summary>
		public static WsLORRADEXPointProvider WsProvider => WsLORRADEXPointProvider.GetService();

		public async Task<LORRADEXPointStatus> GetLORRADEXPointAsync()
		{
			return Read<LORRADEXPointStatus>(await WsProvider.GetLORRADEXPointAsync(), "GetLORRADEXPointAsync");
		}

		public async Task<Branch> GetLORRADEXPointDetailAsync(int idLorradexPoint)
		{
			// Numeric ids go to the provider as text, through int.ToString.
			return Read<Branch>(await WsProvider.GetLORRADEXPointDetailAsync(idLorradexPoint.ToString()), "GetLORRADEXPointDetailAsync");
		}

		public async Task<List<AvailableSlots>> GetBookingSlotAsync(int idLorradexPoint, int serviceId)
		{
			return Read<List<AvailableSlots>>(await WsProvider.GetBookingSlotAsync(idLorradexPoint.ToString(), serviceId.ToString()), "GetBookingSlotAsync");
		}

		public async Task<Reservation> PostBookingAsync(int idLorradexPoint, int serviceId, BookRequest bookRequest)
		{
			return Read<Reservation>(await WsProvider.PostBookingAsync(idLorradexPoint.ToString(), serviceId.ToString(), bookRequest), "PostBookingAsync");
		}

		public async Task<List<Reservation>> GetTicketsAsync()
		{
			return Read<List<Reservation>>(await WsProvider.GetTicketsAsync(), "GetTicketsAsync");
		}

		public async Task<Reservation> GetTicketAsync(string ticketId)
		{
			return Read<Reservation>(await WsProvider.GetTicketAsync(ticketId), "GetTicketAsync");
		}

		/// <summary>
		/// True when the service cancelled the booking.
		/// </summary>
		public async Task<bool> DeleteTicketAsync(string ticketId)
		{
			// With bool as T, not found gives default(bool), which is false, and a valid body must
			// be JSON true or false.
			return Read<bool>(await WsProvider.DeleteTicketAsync(ticketId), "DeleteTicketAsync");
		}

		/// <summary>
		/// The flags are checked in order: IsValid, NotFound, then BadRequest. A response with none
		/// of them set ends in a plain Exception whose message joins the call name, status code and
		/// body, for example "GetTicketAsync--ResponseCode:500----" followed by the body.
		/// </summary>
		private static T Read<T>(ServiceResponse response, string call)
		{
			if (response.IsValid)
				return JsonConvert.DeserializeObject<T>(response.Response);
			if (response.NotFound)
				return default(T);
			// If the 400 body deserializes to null, the ArgumentException carries a null message.
			if (response.BadRequest)
				throw new ArgumentException(JsonConvert.DeserializeObject<LORRADEXPointError>(response.Response)?.ErrorDescription);
			throw new Exception($"{call}--ResponseCode:{response.statusCode}----{response.Response}");
		}
	}
}
