namespace LORRADEX.BL.Entity
{
	/// <summary>
	/// A page of the POI list service. Nothing reads its content: the points reach the phone with
	/// the network database.
	/// </summary>
	public class Pois
	{
	}
}
