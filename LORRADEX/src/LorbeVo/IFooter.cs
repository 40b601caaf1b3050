/*
 * Contract for a type that takes a RequestPercorso to set a path result.
 */
using LORRADEX.BL.Entity;

namespace LorbeVo
{
    public interface IFooter
    {
        void SetResultActivityForPath(RequestPercorso request);
    }
}
