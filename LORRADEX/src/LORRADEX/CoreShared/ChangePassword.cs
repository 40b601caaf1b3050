/*
 * Carries a password change request: the current and new password.
 */
namespace LORRADEX.CoreShared
{
    public class ChangePassword
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
