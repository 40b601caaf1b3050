/*
 * Shows a date dialog opened on today's date and reports the picked day, at midnight, to a
 * caller-supplied action. NewInstance stores the action on each instance but keeps the day-limit
 * flag in a static field, so the latest NewInstance call decides the limit for every dialog built
 * afterwards. OnCreateDialog bounds the picker with SetMinDate and, when that flag is set, with
 * SetMaxDate. OnDateSet and the neutral button both feed the same action.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Text.Format;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.Button;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;

namespace LorbeVo
{
    public class DatePickerFragment : AndroidX.AppCompat.App.AppCompatDialogFragment, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Starts as an empty delegate, so calling it before an action is assigned does nothing.
        /// </summary>
        protected Action<DateTime> dateSelectedHandler = delegate { };
        public static readonly string TAG = typeof(DatePickerFragment).Name.ToUpper();
        protected static bool shouldVincolateDays = false;

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected, bool vincolateDays = false)
        {
            shouldVincolateDays = vincolateDays;
            return new DatePickerFragment { dateSelectedHandler = onDateSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currentDate = DateTime.Now;
            // Android's picker counts months from zero, hence Month - 1 here and + 1 in OnDateSet.
            DatePickerDialog dialog = new DatePickerDialog(
                Activity,
                this,
                currentDate.Year,
                currentDate.Month - 1,
                currentDate.Day);

            dialog.DatePicker.MinDate = DatePickerFragment.SetMinDate();

            if (shouldVincolateDays)
            {
                dialog.DatePicker.MaxDate = DatePickerFragment.SetMaxDate(SharedUtility.Instance().RadiobusServiceMaxBookDays);
            }

            dialog.SetButton(
                (int)DialogButtonType.Neutral,
                LocalizedString.Adesso,
                HandleEventHandler
            );

            return dialog;
        }

        /// <summary>
        /// Truncates the time since 1970-01-01 to whole days, so the result is today's midnight in
        /// milliseconds. For example, 19000.6 days gives 19000 × 86,400,000 = 1,641,600,000,000.
        /// </summary>
        public static long SetMinDate()
        {
            var today = DateTime.Now;
            DateTime start = new DateTime(1970, 1, 1); // Unix epoch start.

            TimeSpan diff = today - start;
            return (long)TimeSpan.FromDays(diff.Days).TotalMilliseconds;
        }

        /// <summary>
        /// Adds days before converting, so days = 30 puts the limit at midnight 30 days after
        /// today.
        /// </summary>
        public static long SetMaxDate(int days)
        {
            var today = DateTime.Now;
            DateTime start = new DateTime(1970, 1, 1); // Unix epoch start.

            TimeSpan diff = today - start;
            return (long)TimeSpan.FromDays(diff.Days + days).TotalMilliseconds;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            var selectedMonth = monthOfYear + 1;
            var selected = new DateTime(year, selectedMonth, dayOfMonth);
            Android.Util.Log.Debug(TAG, selected.ToLongDateString());
            dateSelectedHandler(selected);
        }

        /// <summary>
        /// On a neutral-button click, reports today with the time of day dropped and ignores the
        /// picker's current selection.
        /// </summary>
        void HandleEventHandler(object sender, DialogClickEventArgs e)
        {
            var selected = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            Android.Util.Log.Debug(TAG, selected.ToLongDateString());
            dateSelectedHandler(selected);
        }
    }
}
