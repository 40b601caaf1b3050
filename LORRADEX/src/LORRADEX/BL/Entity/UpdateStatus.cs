/*
 * Maps the JSON location and lastmodified fields, both kept as plain strings.
 */
using Newtonsoft.Json;

namespace LORRADEX.BL.Entity
{
	public class UpdateStatus
	{
		[JsonProperty(PropertyName = "location")]
		public string Location { get; set; }


		[JsonProperty(PropertyName = "lastmodified")]
		public string LastModified { get; set; }
		

	}
}
