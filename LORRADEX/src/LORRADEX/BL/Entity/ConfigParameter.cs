using Newtonsoft.Json;
using SQLite;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A configuration entry. Only Key has a JSON name mapping; RawStringValue keeps its C# name.
	/// </summary>
	public class ConfigParameter
	{
		[JsonProperty(PropertyName = "key")]
		public string Key { get; set; }
		public string RawStringValue { get; set; }

		/// <summary>
		/// The value as the config service sends it: a string or any JSON value.
		/// </summary>
		[JsonProperty(PropertyName = "value"), Ignore]
		public Newtonsoft.Json.Linq.JToken RawValue { get; set; }

		public void RawToString()
		{
			if (RawValue != null)
				RawStringValue = RawValue.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)RawValue : RawValue.ToString(Formatting.None);
		}
	}
}
