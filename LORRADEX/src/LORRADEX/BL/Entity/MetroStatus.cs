using System.Collections.Generic;

namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// Status of the metro network: an optional alert, each line with its directions, and the
	/// network map images (paths on the image host).
	/// </summary>
	public class MetroStatus
	{
		public Message Alert { get; set; }
		public List<MetroLines> Lines { get; set; }
		public List<MetroNetworkLine> NetworkLines { get; set; }
		public List<MetroNetworkLineHome> NetworkLinesHome { get; set; }
	}

	/// <summary>
	/// One metro line. LineStatus and Color are colours ("#RRGGBB"); Message is an optional note.
	/// </summary>
	public class MetroLines
	{
		public string Name { get; set; }
		public string Message { get; set; }
		public string LineStatus { get; set; }
		public string Color { get; set; }
		public List<MetroDirStatus> Status { get; set; }
	}

	public class MetroDirStatus
	{
		public string Direction { get; set; }
		public string Description { get; set; }
		public string StatusColor { get; set; }
	}

	public class MetroNetworkLine
	{
		public string Description { get; set; }
		public string ThumbUrl { get; set; }
		public string ImageUrl { get; set; }
	}

	public class MetroNetworkLineHome
	{
		public string Tablet { get; set; }
		public string Smartphone { get; set; }
	}
}
