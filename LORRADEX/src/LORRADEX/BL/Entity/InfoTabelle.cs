/*
 * Stores a table's name and last-update text as a SQLite row keyed by Id, which also maps the JSON
 * "id" field.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace LORRADEX.BL.Entity
{
	public class InfoTabelle
	{
		[PrimaryKey]
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }

		public string Name { get; set; }

		public String last_Update { get;  set; }

	}
}
