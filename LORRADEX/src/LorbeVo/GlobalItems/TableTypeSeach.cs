/*
 * Search table kinds starting at 1; the later members take 2, 3 and 4.
 */
namespace LorbeVo.GlobalItems
{
	public enum TableTypeSeach
	{
		LaMiaPosizione = 1,
		Preferiti,
		Recenti,
		Percorso
	}
}
