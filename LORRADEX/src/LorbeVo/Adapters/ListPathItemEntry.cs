/*
 * Wraps a Percorso as a non-header list row: IsHeader always returns false, and the wrapped route
 * is kept in percorso.
 */
using LORRADEX.CoreShared;


namespace LorbeVo.Adapters
{
    /// <summary>
    /// Represents single item in list
    /// </summary>
    internal class ListPathItemEntry : Percorso, IListPathItemInterface
    {
        public Percorso percorso;
        public ListPathItemEntry(Percorso p): base()
        {
            percorso = p;
        }

        public bool IsHeader()
        {
            return false;
        }

    }
}
