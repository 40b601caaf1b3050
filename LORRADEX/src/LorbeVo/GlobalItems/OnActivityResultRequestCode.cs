/*
 * Request codes 1 and 2, kept nonzero and distinct from each other.
 */
namespace LorbeVo.GlobalItems
{
	public enum OnActivityResultRequestCode
	{
		CalcolaPercorsoDaA = 1,
		DettaglioPOI = 2
	}
}
