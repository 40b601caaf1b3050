/*
 * Explicit codes 0 to 2 naming three card fields, in listed order.
 */
namespace LORRADEX.CoreShared
{
    public enum AddCardInfo
    {
        SaleDevice = 0,
        SerialNo = 1,
        CodiceFiscale = 2,
    }
}
