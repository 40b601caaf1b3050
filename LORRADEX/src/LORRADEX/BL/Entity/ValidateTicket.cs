namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// Answer of the ticket validation: the QR data and the validity of the validated ticket.
	/// </summary>
	public class ValidateTicket
	{
		public string QrCodeData { get; set; }
		public string ValidationGuid { get; set; }
		public string ValidationTimeStamp { get; set; }
		public string ExpirationTimeStamp { get; set; }
		public int EventTotalJourney { get; set; }
	}
}
