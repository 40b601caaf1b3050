/*
 * Reclaim kinds coded 0 to 2, with 99 kept apart for Unknown.
 */
namespace LORRADEX.BL.Entity
{
    public enum ReclaimType
    {
        None = 0,
        Contract = 1,
        Card = 2,
        Unknown = 99
    }
}
