/*
 * Metro status codes 0 to 4; Regolare, 0, is also the default value.
 */
namespace LORRADEX.BL.Entity
{
    public enum StatusMetro
    {
        Regolare = 0,
        Interrotta = 1,
        Rallentata = 2,
        InterrottaTratti = 3,
        RallentataTratti = 4
    }
}
