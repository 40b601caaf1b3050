namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A news item of the home page. source tells which list it comes from ("Twitter",
	/// "Infotraffico", otherwise company news) and id is its id there; preferred marks news about
	/// the user's favourite lines.
	/// </summary>
	public class NewsHome
	{
		public string id { get; set; }
		public string title { get; set; }
		public string tsDatePublish { get; set; }
		public string source { get; set; }
		public bool preferred { get; set; }
	}
}
