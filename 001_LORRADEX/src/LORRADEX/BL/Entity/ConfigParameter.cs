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
	}
}
