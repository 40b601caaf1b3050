/*
 * Steers page loads inside a web view. Page start and page finish show and hide the activity's
 * progress bar. Both ShouldOverrideUrlLoading overloads pass every navigation to HandleUrlLoading,
 * which always reports it as handled. With internal links on, prefixed addresses go to an outside
 * app or a custom tab, and others load in place when allowed. With internal links off, car-sharing
 * schemes launch their apps and fall back to a store page, and anything else opens outside.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using AndroidX.Browser.CustomTabs;
using AndroidX.Core.Content;

using LORRADEX.Core.BusinessLayer.Controller;
using LORRADEX.CoreShared.Utils;
using Xamarin.Essentials;

namespace LorbeVo.Fragments
{
    public class MyWebViewClient : WebViewClient
    {
		protected Context context;
		protected Activity Activity;
		protected ProgressBar progressBar;
        /// <summary>
        /// Picks one of the two routing branches in HandleUrlLoading. It is set once, by the
        /// constructor.
        /// </summary>
        protected bool internalLink = false;
        /// <summary>
        /// Created anew for each custom-portal link; only its session is used to build the tab
        /// intent.
        /// </summary>
        protected CustomTabsActivityManager customTabsActivityManager;

        public MyWebViewClient(Activity activity, Context context, bool internalLink)
        {
            this.context = context;
            this.internalLink = internalLink;
            this.Activity = activity;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
			// Looked up again on each call, and null when the activity has no such bar, hence the
			// check below.
			progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progressBar);

			if (progressBar != null)
			{
                // Posted to the main thread because the change touches a view.
                MainThread.BeginInvokeOnMainThread(() => {
				    progressBar.Visibility = ViewStates.Visible;
				});
			}

			base.OnPageStarted(view, url, favicon);
		}

        public override void OnPageFinished(WebView view, string url)
        {
			base.OnPageFinished(view, url);
			progressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progressBar);

            if (progressBar != null)
            {
                MainThread.BeginInvokeOnMainThread(() => {
				    progressBar.Visibility = ViewStates.Gone;
                });
			}
        }

        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return HandleUrlLoading(view, url);
        }

		[Android.Annotation.TargetApi(Value = (int)BuildVersionCodes.N)]
		public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
		{
			return HandleUrlLoading(view, request.Url.ToString());
		}

		protected bool HandleUrlLoading(WebView view, string url)
		{
			if (internalLink)
			{
				string externalPrefix = "externalurl://";
                string customPortalUrl = "atmapp:";

				if (url.StartsWith(externalPrefix, StringComparison.Ordinal))
				{
					var result = url.Substring(externalPrefix.Length, url.Length - externalPrefix.Length);

					OpenOutside(result);
				}
				else if (url.StartsWith(customPortalUrl, StringComparison.Ordinal))
				{
					// Drops the custom portal prefix and opens the remainder in a custom tab with
					// a hiding URL bar, a visible title and the primary toolbar color.
					var result = url.Substring(customPortalUrl.Length, url.Length - customPortalUrl.Length);

					customTabsActivityManager = new AndroidX.Browser.CustomTabs.CustomTabsActivityManager(Activity);
					CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder(customTabsActivityManager.Session);
					builder.EnableUrlBarHiding();
					builder.SetShowTitle(true);
					builder.SetToolbarColor(ContextCompat.GetColor(Activity, Resource.Color.colorPrimary));

					var tabIntent = builder.Build();
					CustomTabsHelper.AddKeepAliveExtra(Activity, tabIntent.Intent);
					tabIntent.LaunchUrl(Activity, Android.Net.Uri.Parse(result));
				}
				else
				{
					// Addresses that OpenLinkInApp accepts load in this view, with the application
					// identifier sent as the User-Agent header. All other addresses are opened
					// outside.
					if (SharedUtility.OpenLinkInApp(url))
					{
						Dictionary<string, string> extraHeaders = new Dictionary<string, string>();
						extraHeaders.Add("User-Agent", AppPreferences.ApplicationIdentifier);

						view.LoadUrl(url, extraHeaders);
					}
					else
					{
						OpenOutside(url);
					}
				}
			}
			else
			{
                string driveNowPrefix = "drivenow:";
                string sharengoPrefix = "sharengocar:";

                // The scheme prefixes are checked before the web prefixes, so a scheme link opens
                // the app directly.
                if (url.StartsWith(sharengoPrefix, StringComparison.Ordinal))
                {
                    LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackEvent(Activity, "carsharing", "sharengo", "");

                    try
                    {
                        Intent sharengoIntent = new Intent(Intent.ActionMain, Android.Net.Uri.Parse(url));
                        // Targets the app's main activity by explicit component. If starting it
                        // throws, for example because the app is not installed, the catch opens
                        // its store page instead.
                        sharengoIntent.SetComponent(new ComponentName("it.sharengo.eteria", "it.sharengo.eteria.MainActivity"));

                        context.StartActivity(sharengoIntent);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=it.sharengo.eteria")));
                    }
                }
                else if (url.StartsWith(driveNowPrefix, StringComparison.Ordinal))
                {
                    LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackEvent(Activity, "carsharing", "drivenow", "");

                    try
                    {
                        Intent driveNowIntent = new Intent(Intent.ActionMain, Android.Net.Uri.Parse(url));
                        driveNowIntent.SetComponent(new ComponentName("com.dn.drivenow", "com.dn.drivenow.MainActivity"));

                        context.StartActivity(driveNowIntent);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.dn.drivenow")));
                    }
                }
                else
                {
                    // The two services' web addresses are only logged as analytics events. They
                    // are then opened outside like any other address.
                    if (url.StartsWith("https://www.sharengo", StringComparison.Ordinal))
                    {
                        LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackEvent(Activity, "carsharing", "sharengo", "");
                    }
                    else if (url.StartsWith("https://www.drive-now", StringComparison.Ordinal))
                    {
                        LORRADEX.CoreShared.FirebaseAnalyticsManager.TrackEvent(Activity, "carsharing", "drivenow", "");
                    }

                    OpenOutside(url);
                }
            }

			// Returning true stops the view from loading the address on its own on every path. The
			// in-app case calls LoadUrl itself.
			return true;
		}

		/// <summary>
		/// Opens the address in an outside app; one that no installed app takes is dropped.
		/// </summary>
		void OpenOutside(string url)
		{
			try
			{
				// Only ActivityNotFoundException is caught; any other failure reaches the caller.
				context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
			}
			catch (ActivityNotFoundException e)
			{
				Console.WriteLine(e.Message);
			}
		}
    }
}
