/*
 * Explicit codes 0 to 5 naming six card fields, in listed order.
 */
namespace LORRADEX.CoreShared
{
    public enum CardInfo
    {
        Nome = 0,
        CodiceFiscale = 1,
        NumeroTessera = 2,
        Scadenza = 3,
        Profilo = 4,
        Info = 5
    }
}
