/*
 * A dialog that opens at the current time, in the device's 12- or 24-hour format, and passes the
 * user's pick to the callback given to NewInstance.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Text.Format;

namespace LorbeVo
{
    public class TimePickerFragment : AndroidX.AppCompat.App.AppCompatDialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        /// <summary>
        /// The no-op default lets OnTimeSet call the handler without a null check when no callback
        /// was supplied.
        /// </summary>
        protected Action<DateTime> timeSelectedHandler = delegate { };
        public static readonly string TAG = typeof(TimePickerFragment).Name.ToUpper();

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected)
        {
            return new TimePickerFragment { timeSelectedHandler = onTimeSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currentTime = DateTime.Now;
            // Is24HourFormat follows the device's clock setting.
            return new TimePickerDialog(Activity, this, currentTime.Hour, currentTime.Minute, DateFormat.Is24HourFormat(Activity));
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Only the hour and minute matter to the callers; the date part is today's.
            var selected = DateTime.Today.AddHours(hourOfDay).AddMinutes(minute);
            Android.Util.Log.Debug(TAG, selected.ToShortTimeString());
            timeSelectedHandler(selected);
        }
    }
}
