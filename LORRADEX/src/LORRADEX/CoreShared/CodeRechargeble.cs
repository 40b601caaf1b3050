/*
 * Recharge result codes 0 to 4; CanBeRecharge, 0, is also the default.
 */
namespace LORRADEX.CoreShared
{
    public enum CodeRechargeble
    {
        CanBeRecharge = 0,
        Blacklist = 1,
        CantBeRecharge = 2,
        CannotBeAddedRecharge = 3,
        GenericError = 4
    }
}
