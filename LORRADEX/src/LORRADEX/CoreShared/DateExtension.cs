/*
 * Extension methods that turn loose date strings into DateTime values and format DateTime values
 * for display with the current culture and localized text.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;

namespace LORRADEX.CoreShared
{
    public static class DateExtension
    {
        public static DateTime ToDateTime(this string date)
        {
            // Dots become colons so a time written like "10.30" parses as "10:30".
            if (date.Contains("."))
                date = date.Replace('.', ':');

            DateTime result;
            DateTime.TryParse(date, out result);

            // TryParse leaves MinValue on failure, which triggers the sortable "s" pattern as a
            // fallback; if that throws too, the method returns MinValue.
            if (result == DateTime.MinValue)
            {
                try
                {
                    result = DateTime.ParseExact(date, "s", CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            return result;
        }

        public static string FormatDateInText(this DateTime date)
        {
            return date.ToString("d") + " - " + date.ToString("t");
        }

     
        public static string FormattedLastUpdateString(this DateTime lastUpdate)
        {
            string result = String.Format(LocalizedString.LastUpdate, lastUpdate.ToString("HH:mm"));

            if (lastUpdate.Day != DateTime.Now.Day)
                result += String.Format(" {0} {1}", LocalizedString.Del, lastUpdate.ToString("dd/MM/yyyy"));

            return result;
        }
    }
}
