using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.Graphics;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;
using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A mobile ticket of the wallet, as the ticketing service sends it and as it is kept on the
	/// phone. Time stamps are kept as the text received (ISO 8601).
	/// </summary>
	public class Ticket
	{
		[PrimaryKey, AutoIncrement]
		public int id { get; set; }
		public string MobileTicketId { get; set; }
		public int TariffId { get; set; }
		public string TariffType { get; set; }
		public string Description { get; set; }
		public string DurationDescription { get; set; }
		public string Instruction { get; set; }
		public string TestoStampa { get; set; }
		public double? Price { get; set; }
		public int MaxValidationsAllowed { get; set; }
		public int EventTotalJourney { get; set; }
		public string QrCodeData { get; set; }
		public string ValidationGuid { get; set; }
		public string ValidationTimeStamp { get; set; }
		public string ExpirationTimeStamp { get; set; }
		public string LastValidationTimeStamp { get; set; }

		/// <summary>
		/// The QR code shown after a validation lives for Ticketing.ConvalidaGiornalieroTimer
		/// milliseconds; after that, or when it was cleared, the ticket must be validated again.
		/// </summary>
		[JsonIgnore]
		public bool NeedsNewQR => string.IsNullOrEmpty(LastValidationTimeStamp)
			|| DateTimeOffset.Parse(LastValidationTimeStamp, CultureInfo.InvariantCulture).AddMilliseconds(SharedUtility.Instance().ConvalidaGiornalieroTimer) < DateTimeOffset.Now;

		public Task<Bitmap> GenerateQR(float width, float height) => QrCodeData.GenerateQR(width, height);
	}
}
