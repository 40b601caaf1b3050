namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// Body of a refused ticket validation; the description is shown to the user.
	/// </summary>
	public class TicketValidationError
	{
		public string ErrorDescription { get; set; }
	}
}
