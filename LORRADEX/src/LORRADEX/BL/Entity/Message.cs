namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// An alert: title, HTML text and publication date as text.
	/// </summary>
	public class Message
	{
		public string AlertTitle { get; set; }
		public string AlertText { get; set; }
		public string AlertPublishedDate { get; set; }
	}
}
