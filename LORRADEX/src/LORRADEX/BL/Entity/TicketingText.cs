using System;
using System.IO;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// The ticketing texts of the config key Ticketing.Text, each in Italian and English.
	/// </summary>
	public class TicketingText
	{
		public LocalizedText Login { get; set; }
		public LocalizedText Ticket { get; set; }
		public LocalizedText TravelCard { get; set; }
		public LocalizedText SMS { get; set; }
		public LocalizedText SMSDetail { get; set; }
		public LocalizedText QRUsageTitle { get; set; }
		public LocalizedText QRUsageMessage { get; set; }
		public LocalizedText QRUsageImage { get; set; }

		/// <summary>
		/// Where the QR instruction image of the current language is downloaded: the cache folder,
		/// under the file name of its URL.
		/// </summary>
		[JsonIgnore]
		public string QRUsageImagePath =>
			Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, Path.GetFileName(new Uri(QRUsageImage.ToStringLocalized()).LocalPath));
	}

	/// <summary>
	/// A text as {"it": ..., "en": ...}.
	/// </summary>
	public class LocalizedText
	{
		[JsonProperty("it")]
		public string It { get; set; }

		[JsonProperty("en")]
		public string En { get; set; }

		/// <summary>
		/// The text in the app's language: English for "en", Italian otherwise.
		/// </summary>
		public string ToStringLocalized() => AppPreferences.LanguageApp == AppPreferences.LanguageEN ? En : It;
	}
}
