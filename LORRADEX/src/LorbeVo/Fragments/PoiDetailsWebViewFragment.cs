using Android.OS;
using Android.Views;
using Android.Webkit;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// Shows a point of interest's web detail page (its type's url_detail), with the same footer
    /// as PoiDetailsFragment. The host activity must implement IFooter.
    /// </summary>
    public class PoiDetailsWebViewFragment : PoiDetailsFragment
    {
        public static new PoiDetailsWebViewFragment NewInstance(Poi poi) => WithPoi(new PoiDetailsWebViewFragment(), poi);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_poi_details_webview, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var webView = view.FindViewById<WebView>(Resource.Id.webViewPoiDetails);
            if (SharedUtility.IsConnectionAvailable())
            {
                webView.Settings.JavaScriptEnabled = true;
                // url_detail takes the language (0), the POI's object id (1) and the platform (2).
                var url = string.Format(m_poi.PoiType.url_detail, AppPreferences.LanguageApp, m_poi.poi_object_id, "android");
                webView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
                webView.SetWebViewClient(new MyWebViewClient(Activity, view.Context, false));
                webView.LoadUrl(url);
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }
    }
}
