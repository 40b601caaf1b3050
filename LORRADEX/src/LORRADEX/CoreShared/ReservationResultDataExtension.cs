/*
 * Shows a reservation's Date as short date and PickupTime as short time, dash-separated.
 */
namespace LORRADEX.CoreShared
{
    public static class ReservationResultDataExtension
    {
        public static string FormatDate(this ReservationResultData prenotazione)
        {
            return prenotazione.Date.ToString("d") + " - " + prenotazione.PickupTime.ToString("t");
        }

    }
}
