/*
 * Login outcome codes: 0 means success and 99 stands for any generic error.
 */
namespace LORRADEX.BL.Entity
{
    public enum LoginStatus
    {
        Success = 0,
        GenericError = 99
    }
}
