/*
 * Booking request fields plus a helper that proposes the earliest pickup time from the current
 * clock and the service start and stop times held by SharedUtility.
 */
using LORRADEX.CoreShared.Utils;
using System;

namespace LORRADEX.CoreShared
{
    public class ReservationData
    {
        /// <summary>
        /// Lead time in minutes added after rounding the current minute up to the next multiple of
        /// five.
        /// </summary>
        protected const int MARGIN = 15;
        public int ServiceID { get; set; }
        public int PickupStopID { get; set; }
        public int DropoffStopID { get; set; }
        public DateTime PickupTime { get; set; }
        public int Seats { get; set; }
        public bool Wheelchair { get; set; }

		//FILTER ON NORD VIO SPECIFIC SERVICE TIME
		public static DateTime NextPickupTimeAvaible()
		{
			DateTime pickUp;
			try
			{
				// During the stop hour the proposal jumps to today at the start hour on the hour,
				// ignoring the start minute.
				if (DateTime.Now.Hour == SharedUtility.Instance().RadiobusServiceStop.Hour)
				{
					DateTime StartService = new DateTime(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(DateTime.Now.Month), Convert.ToInt32(DateTime.Now.Day), Convert.ToInt32(SharedUtility.Instance().RadiobusServiceStart.Hour), 0, 0);
					pickUp = StartService;
				}
				else if (DateTime.Now.Hour == SharedUtility.Instance().RadiobusServiceStop.Hour - 1 && DateTime.Now.Minute >= 45)
				{
					// From minute 45 of the hour before the stop, the proposal is the stop hour on
					// the hour.
					DateTime StartService = new DateTime(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(DateTime.Now.Month), Convert.ToInt32(DateTime.Now.Day), Convert.ToInt32(SharedUtility.Instance().RadiobusServiceStop.Hour), 0, 0);
					pickUp = StartService;
				}
				else if (DateTime.Now.Hour < SharedUtility.Instance().RadiobusServiceStart.Hour && DateTime.Now.Hour > SharedUtility.Instance().RadiobusServiceStop.Hour)
				{
					// Hours strictly between stop and start; near the start, 19:47 with start hour
					// 20 gives (47 + 3 + 15) % 60 = 5, so 20:05, otherwise the start time itself.
					if (DateTime.Now.Hour == (SharedUtility.Instance().RadiobusServiceStart.Hour - 1) && DateTime.Now.Minute > 45)
						pickUp = new DateTime(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(DateTime.Now.Month), Convert.ToInt32(DateTime.Now.Day), Convert.ToInt32(DateTime.Now.Hour) + 1,
						(DateTime.Now.Minute + (5 - DateTime.Now.Minute % 5) + MARGIN) % 60, 0);
					else
						pickUp = new DateTime(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(DateTime.Now.Month), Convert.ToInt32(DateTime.Now.Day), Convert.ToInt32(SharedUtility.Instance().RadiobusServiceStart.Hour), Convert.ToInt32(SharedUtility.Instance().RadiobusServiceStart.Minute), 0);
				}
				else
				{
					// Normal case: 10:07 rounds up by 3 to 10:10 and adds 15, giving 10:25; at
					// 10:05 a full 5 is added, also 10:25.
					pickUp = new DateTime(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(DateTime.Now.Month), Convert.ToInt32(DateTime.Now.Day), Convert.ToInt32(DateTime.Now.Hour), Convert.ToInt32(DateTime.Now.Minute), 0).AddMinutes(5 - (DateTime.Now.Minute % 5) + MARGIN);
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				// Any exception falls back to today at the stop hour on the hour.
				pickUp = new DateTime(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(DateTime.Now.Month), Convert.ToInt32(DateTime.Now.Day), Convert.ToInt32(SharedUtility.Instance().RadiobusServiceStop.Hour), 0, 0);
			}
			return pickUp;
		} 
	}
}
