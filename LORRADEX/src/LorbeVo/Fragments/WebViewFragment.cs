/*
 * Shows a web page or an HTML string in a fragment with pull-to-refresh. NewInstance stores the
 * HTML, the URL and the internal-link flag in the arguments bundle, and OnCreate reads them back.
 * The about flag and the main activity go into static fields instead, which every instance shares.
 * OnCreateView adds a banner only for the about page. OnViewCreated sets up the web view with
 * MyWebViewClient and loads the content when a connection exists; otherwise it shows a
 * no-connection alert.
 */
using System;

using Android.OS;
using Android.Webkit;
using Android.Widget;
using Android.Views;

using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;

using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Android.Util;

namespace LorbeVo.Fragments
{
	public class WebViewFragment : Fragment
	{
		/// <summary>
		/// Keys for the arguments bundle. These values come back in OnCreate, unlike the static
		/// fields set by NewInstance.
		/// </summary>
		private const string KEY_HTML = "LORRADEX:WebHtml";
		private const string KEY_URL = "LORRADEX:WebUrl";
        private const string KEY_INTERNAL = "LORRADEX:WebInternal";

        protected bool internal_link = false;
		protected string HTMLdata;
		protected string URLdata;
		protected ProgressBar progressBar;
		protected WebView webView;
        /// <summary>
        /// Static, so the most recent NewInstance call sets this for every instance, including
        /// earlier ones.
        /// </summary>
        protected static MainActivity m_context;
        protected static bool fromAbout = false;

        public static WebViewFragment NewInstance(string html, string url, bool il, bool About = false, MainActivity cnt = null)
		{
			Log.Info("WebViewFragment", "NewInstance");
            var fragment = new WebViewFragment();
			var args = new Bundle();
			args.PutString(KEY_HTML, html);
			args.PutString(KEY_URL, url);
            args.PutBoolean(KEY_INTERNAL, il);
            fragment.Arguments = args;

            fromAbout = About;
            m_context = cnt;

            return fragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Arguments is null when the fragment is built without NewInstance. The fields then
			// keep their defaults and nothing is loaded.
			if (Arguments != null)
			{
				HTMLdata = Arguments.GetString(KEY_HTML);
				URLdata = Arguments.GetString(KEY_URL);
                internal_link = Arguments.GetBoolean(KEY_INTERNAL);
            }
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// With no container there is nothing to attach to, so no view is made and
			// OnViewCreated does not run.
			if (container == null)
			{
				return null;
			}

			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.fragment_web, null);

            if (m_context != null && fromAbout)
            {
                HandleBanner(view);
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			return view;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			SwipeRefreshLayout swipeRefreshView = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
			swipeRefreshView.SetColorSchemeResources(Resource.Color.colorPrimary);
			swipeRefreshView.Refresh += HandleRefresh;

			webView = view.FindViewById<WebView>(Resource.Id.webView);
			webView.Settings.JavaScriptEnabled = true;
			webView.Settings.BuiltInZoomControls = true;
			webView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
			webView.ScrollbarFadingEnabled = false;
			webView.Settings.SetSupportZoom(true);
			// The client gets the internal-link flag read from the arguments, which selects its
			// routing branch.
			webView.SetWebViewClient(new MyWebViewClient(Activity, view.Context, internal_link));

			if (SharedUtility.IsConnectionAvailable())
			{
				// When both values are set, the HTML is loaded first and the posted URL load then
				// takes over the view.
				if (HTMLdata != null)
				{
					webView.LoadDataWithBaseURL("", HTMLdata, "text/html", "UTF-8", "");
				}

                if (URLdata != null)
                {
                    // The URL load is posted to the main thread, together with showing the
                    // progress bar. The client hides the bar again when the page finishes.
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {
						if (progressBar != null)
						{
							progressBar.Visibility = ViewStates.Visible;
						}

						webView.LoadUrl(URLdata);
				    });
				}
			}
			else
			{
				ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }

        protected void HandleRefresh(object sender, EventArgs e)
        {
            // Either way, the swipe spinner is switched off right after this block, not when the
            // page finishes.
            if (SharedUtility.IsConnectionAvailable())
            {
                webView.Reload();
            }
            else 
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }

            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        protected void HandleBanner(View m_view)
        {
            LinearLayout banner = m_view.FindViewById<LinearLayout>(Resource.Id.linlayBanner);
            ImageView imgview = banner.FindViewById<ImageView>(Resource.Id.imgBanner);
            banner.Visibility = ViewStates.Gone;
            // The full screen width in pixels is used as the width of both the image and the
            // banner.
            int largezza_visibile = Resources.DisplayMetrics.WidthPixels;

            // The height comes from m_banner.suggest. The banner stays Gone unless GetViewForADV
            // returns a view.
            BannerClass m_banner = new BannerClass(m_context, "informazioni", imgview, largezza_visibile);

            if (m_banner.GetViewForADV() != null && banner != null && imgview != null)
            {
                imgview.LayoutParameters.Width = largezza_visibile;
                imgview.LayoutParameters.Height = m_banner.suggest;
                banner.LayoutParameters.Width = largezza_visibile;
                banner.LayoutParameters.Height = m_banner.suggest;

                banner.Visibility = ViewStates.Visible;
            }
        }
    }
}
