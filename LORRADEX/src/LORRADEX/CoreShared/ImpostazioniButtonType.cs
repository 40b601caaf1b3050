/*
 * Button kinds with explicit consecutive codes 0 to 6, one for each listed action.
 */
namespace LORRADEX.CoreShared
{
    public enum ImpostazioniButtonType
    {
        AreaRiservataModificaDati = 0,
        Login = 1,
        Logout = 2,
        Registrazione = 3,
        Track = 4,
        Language = 5,
        Reset = 6
    }
}
