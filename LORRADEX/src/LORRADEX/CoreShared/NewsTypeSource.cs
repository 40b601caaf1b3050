/*
 * String constants naming news sources; two of them differ only in the space and the letter case
 * of one name.
 */
namespace LORRADEX.CoreShared
{
	public class NewsTypeSource
	{
		public const string Twitter = "Twitter";
		public const string LORRADEXInforma = "LORRADEX Informa";
		public const string LorradexInforma = "LorradexInforma";
		public const string InfoTraffico = "Infotraffico";
		public const string Alert = "Alert";
		public const string Radiobus = "radiobus";
		public const string TravelCards = "card";
	}
}
