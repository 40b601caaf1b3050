/*
 * Returns the entry for the app's current culture from a culture-keyed dictionary, shortening
 * "tessera fisica" and "physical card" wherever they appear.
 */
using System.Collections.Generic;
using System.Globalization;
using LORRADEX.CoreShared.Utils;

namespace LORRADEX.CoreShared
{
    public static class LocalizedStringExtension
    {
        public static string GetLocalizedString(this Dictionary<CultureInfo, string> key)
        {
            return key[CultureInfo.CreateSpecificCulture(AppPreferences.LanguageApp)].Replace("tessera fisica", "tessera").Replace("physical card","card");
        }
    }
}
