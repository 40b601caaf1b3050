using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo
{
    /// <summary>
    /// Small UI helpers shared by the screens.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Whether a stop's header opens its line map. A screen that shows a stop from a map turns
        /// it off; MainActivity and the result handlers turn it on again.
        /// </summary>
        public static bool ShowMapLink = true;

        public static string DeviceToken => AppPreferences.DeviceToken;

        public static string GetLanguage() => AppPreferences.LanguageApp;

        /// <summary>
        /// The notification tags the user has switched on.
        /// </summary>
        public static List<string> GetNotificationTagsActive() =>
            PushNotificationsManager.NotificationTags.Where(x => AppPreferences.GetPreference(x.tag, "0") == "1").Select(x => x.tag).ToList();

        public static void HideSoftKeyboard(Activity activity)
        {
            var view = activity?.CurrentFocus;
            if (view != null)
                (activity.GetSystemService(Context.InputMethodService) as InputMethodManager)?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Density-independent pixels to screen pixels, e.g. 48 dp at density 3 gives 144.
        /// </summary>
        public static int DpToPixelsInt(int dp) => (int)DpToPixels(dp);

        public static float DpToPixels(float dp) => dp * Application.Context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// Shows the HTML in the text view and returns the same view.
        /// </summary>
        public static TextView HTMLFrom(string html, TextView textView)
        {
            textView.TextFormatted = Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
            return textView;
        }

        /// <summary>
        /// Where a sliding panel stops when anchored: half of the screen, the middle map view.
        /// </summary>
        public static float AnchorPoint() => 0.5f;

        /// <summary>
        /// The intent that a banner tap opens: the in-app browser when the banner asks for it, the
        /// phone's browser otherwise; null when cancelled.
        /// </summary>
        public static Task<Intent> BannerUrlManagerAsync(Activity activity, int idBanner, string url, bool webview, string title, CancellationToken token)
        {
            FirebaseAnalyticsManager.TrackEvent(activity, FirebaseAnalyticsManager.Banner, idBanner.ToString(), url);
            Intent intent;
            if (webview)
            {
                intent = new Intent(activity, typeof(WebViewActivity));
                intent.PutExtra("URL_Data", url);
                intent.PutExtra("TITLE_Data", title);
            }
            else
            {
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            }
            return Task.FromResult(token.IsCancellationRequested ? null : intent);
        }
    }
}
