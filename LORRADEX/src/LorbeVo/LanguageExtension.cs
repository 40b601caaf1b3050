/*
 * Lets a key string translate itself through Localize, for the language given by
 * Utility.GetLanguage.
 */
using LORRADEX.Localization;

namespace LorbeVo
{
    public static class LanguageExtension
    {
        public static string Translate(this string translate)
        {
            return Localize.GetString(translate, Utility.GetLanguage());
        }
    }
}
