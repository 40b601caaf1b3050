/*
 * Ticket categories coded 0 to 3, with -1 marking TBD.
 */
namespace LORRADEX.BL.Entity
{
    public enum TypeTicket
    {
        TBD = -1,
        DaUsare = 0,
        InUso = 1,
        Usati = 2,
        Tessere = 3
    }
}
