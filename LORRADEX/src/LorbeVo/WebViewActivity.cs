/*
 * Shows web content in a WebView, loading either a URL or inline HTML taken from the starting
 * intent. PDFs are shown through an online viewer page, and pages are opened with the app
 * identifier as User-Agent. MyWebViewClient handles every navigation. In wallet modes it handles
 * the atmapp and inapp schemes; otherwise it loads allow-listed links in place or passes them to
 * another app. A badge value read from the URL fragment is kept in static BadgeCount and drawn on
 * the options menu. The static mUploadMessage receives the files the page asked for in
 * OnActivityResult. ChromeTabActivityOpen links a launched custom tab to the next creation of this
 * activity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Annotation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Browser.CustomTabs;
using AndroidX.Core.Content;
using Android.Net;
using Google.Android.Material.Dialog;
using Xamarin.Essentials;
using Java.IO;
using Com.Mikepenz.Actionitembadge.Library;

namespace LorbeVo
{
    /// <summary>
    /// Exported with a VIEW filter for the atmapp scheme, so links using that scheme open this
    /// activity.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "atmapp")]
    public class WebViewActivity : AppCompatActivity
    {
        // {0} receives the document URL when IS_PDF is set, so the PDF is shown inside a viewer
        // page.
        protected const string PDFVIEWER = "https://docs.google.com/gview?embedded=true&url={0}";
        // Request code that OnActivityResult checks to know a result comes from the file chooser.
        public static int FILECHOOSER_RESULTCODE = 1;

        // Read from intent extras. Both enable the atmapp and inapp scheme handling in
        // MyWebViewClient, and InAppWalletBuy also makes Back close the activity.
        protected bool InAppWalletReg;
        protected bool InAppWalletBuy;

        protected Android.Webkit.WebView m_webView;
        protected ProgressBar progressBar;
        // Static and reset to "0" on every OnCreate. Empty or "0" hides the badge in
        // OnCreateOptionsMenu.
        public static string BadgeCount;

        // Set when a custom tab is launched. The next OnCreate clears it and calls Finish, which
        // lets the rest of OnCreate run and closes the activity afterwards.
        public static bool ChromeTabActivityOpen;

        // Pending file chooser callback. It gets an array of file URIs, or null to cancel, and is
        // cleared after a URI is delivered.
        public static IValueCallback mUploadMessage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (ChromeTabActivityOpen)
            {
                ChromeTabActivityOpen = false;
                Finish();
            }

            BadgeCount = "0";

            SetContentView(Resource.Layout.activity_webview);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
            m_webView = FindViewById<Android.Webkit.WebView>(Resource.Id.m_webview);

            var HTML_Data = Intent.GetStringExtra("HTML_Data");
            var URL_Data = Intent.GetStringExtra("URL_Data");
            var TITLE_Data = Intent.GetStringExtra("TITLE_Data");
            var ZOOM_OUT_CONTENT = Intent.GetBooleanExtra("ZOOM_OUT_CONTENT", false);

            bool isPDF = Intent.GetBooleanExtra("IS_PDF", false);

            if (isPDF)
            {
                // For example, a document address becomes the viewer URL with that address placed
                // after "url=" as is, without escaping.
                URL_Data = String.Format(PDFVIEWER, URL_Data);
            }

            InAppWalletReg = Intent.GetBooleanExtra("INAPP_WALLET_REGISTRATION", false);
            InAppWalletBuy = Intent.GetBooleanExtra("INAPP_WALLET_BUY_TICKET", false);

            SetWebSettings(m_webView.Settings, ZOOM_OUT_CONTENT);

            m_webView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            m_webView.ScrollbarFadingEnabled = false;

            m_webView.Settings.DomStorageEnabled = true;
            m_webView.Settings.AllowContentAccess = true;
            m_webView.Settings.AllowFileAccess = true;
            m_webView.Settings.JavaScriptEnabled = true;
            
            MyWebViewClient webViewClient = new MyWebViewClient(this, InAppWalletReg, InAppWalletBuy);
            m_webView.SetWebViewClient(webViewClient);
            m_webView.SetWebChromeClient(new FileChooserWebChromeClient(this));

            // With no connection only the alert is shown and nothing is loaded.
            if (SharedUtility.IsConnectionAvailable())
            {
                if (progressBar != null)
                {
                    progressBar.Visibility = Android.Views.ViewStates.Visible;
                }

                // A URL wins over HTML when both extras are present. The default title differs
                // between the two cases.
                if (URL_Data != null)
                {
                    SetActionBarText(string.IsNullOrEmpty(TITLE_Data) ? LocalizedString.Informazioni : TITLE_Data);

                    var _headers = new Dictionary<string, string>();
                    // Replaces the WebView's User-Agent with the app identifier. HandleUrlLoading
                    // sends the same header for links it loads in place.
                    _headers.Add("User-Agent", AppPreferences.ApplicationIdentifier);

                    m_webView.LoadUrl(URL_Data, _headers);
                }
                else
                {
                    SetActionBarText(string.IsNullOrEmpty(TITLE_Data) ? LocalizedString.LORRADEX : TITLE_Data);

                    // An empty base URL is used, so relative links in the HTML have no base to
                    // resolve against.
                    m_webView.LoadDataWithBaseURL("", HTML_Data, "text/html", "UTF-8", "");
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(this);
            }
        }

        // Shows and hides the progress bar around page loads and sends every navigation through
        // HandleUrlLoading. It also reads a badge value out of visited URLs.
        class MyWebViewClient : WebViewClient
        {
            protected Android.App.Activity Activity;
            protected ProgressBar ProgressBar;

            protected bool InAppWalletReg;
            protected bool InAppWalletBuy;

            public MyWebViewClient(Android.App.Activity Activity, bool InAppWalletReg, bool InAppWalletBuy)
            {
                this.Activity = Activity;
                // Looked up in the activity's own layout, so it may be null; every use checks for
                // that.
                this.ProgressBar = Activity.FindViewById<ProgressBar>(Resource.Id.progress_bar);

                this.InAppWalletReg = InAppWalletReg;
                this.InAppWalletBuy = InAppWalletBuy;
            }

            public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
            {
                if (this.ProgressBar != null)
                {
                    this.ProgressBar.Visibility = Android.Views.ViewStates.Visible;
                }

                base.OnPageStarted(view, url, favicon);
            }
            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);

                if (this.ProgressBar != null)
                {
                    this.ProgressBar.Visibility = Android.Views.ViewStates.Gone;
                }
            }

            /// <summary>
            /// Older callback taking a string; both overloads route through HandleUrlLoading.
            /// </summary>
            [Obsolete]
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
            {
                return this.HandleUrlLoading(view, Android.Net.Uri.Parse(url));
            }

            [TargetApiAttribute(Value = 24)]
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                return this.HandleUrlLoading(view, request.Url);
            }

            //intercepts #Badgecount in url and updates the title bar badge
            public override void DoUpdateVisitedHistory(Android.Webkit.WebView view, string url, bool isReload)
            {
                base.DoUpdateVisitedHistory(view, url, isReload);
                System.Console.WriteLine("DoUpdateVisitedHistory {0}", url);
                // The match is on the lowercased URL, but the value is taken from the last
                // "#badgevalue=" in the original string. That marker is 12 characters long, so for
                // "page#badgevalue=3" BadgeCount becomes "3". The menu is then rebuilt.
                if (url.ToLower().Contains("#badgevalue="))
                {
                    WebViewActivity.BadgeCount = url.Substring(url.LastIndexOf("#badgevalue=") + 12);
                    Activity.InvalidateOptionsMenu();
                }
            }

            /// <summary>
            /// Always returns true, so the WebView never navigates by itself. Links kept in app are
            /// loaded here with the custom User-Agent header.
            /// </summary>
            private bool HandleUrlLoading(Android.Webkit.WebView view, Android.Net.Uri url)
            {
                System.Console.WriteLine("HandleUrlLoading {0}", url);
                if (InAppWalletReg || InAppWalletBuy)
                {
                    if (url.ToString().StartsWith("atmapp:", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Skips "atmapp:" (6 + 1 characters). "atmapp:wallet" closes the activity;
                        // anything else is taken as an address to open in a custom tab.
                        string wallet = url.ToString().Substring("atmapp".Length + 1);

                        if (wallet.Equals("wallet"))
                        {
                            Activity.Finish();
                        }
                        else
                        {
                            CustomTabsActivityManager customTabsActivityManager = new CustomTabsActivityManager(Activity);
                            CustomTabsIntent customTabsIntent = new CustomTabsIntent.Builder(customTabsActivityManager.Session)
                               .SetUrlBarHidingEnabled(true)
                               .SetShowTitle(true)
                               .SetStartAnimations(Activity, Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out)
                               .SetExitAnimations(Activity, Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out)
                               .SetCloseButtonIcon(BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.ic_back_black_24dp))
                               .Build();

                            // Custom tab built with fade animations and a back-arrow close icon,
                            // then launched with a keep-alive extra.
                            CustomTabsHelper.AddKeepAliveExtra(Activity, customTabsIntent.Intent);
                            customTabsIntent.LaunchUrl(Activity, Android.Net.Uri.Parse(wallet));

                            // Makes the next OnCreate of this activity finish at once.
                            ChromeTabActivityOpen = true;
                        }

                        return true;
                    }
                    else if (url.Scheme.ToLower().Equals("inapp"))
                    {
                        if (url.ToString().Contains("wallet", StringComparison.InvariantCultureIgnoreCase))
                        {
                            Activity.Finish();
                        }
                        else
                        {
                            var builder = new MaterialAlertDialogBuilder(Activity);
                            builder.SetTitle(LocalizedString.Attenzione);
                            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                            builder.SetMessage(InAppWalletReg ? LocalizedString.ErroreRegistrazione : LocalizedString.TransazioneNotValid);
                            builder.SetPositiveButton(LocalizedString.OK, (s, e) => { });

                            builder.Create().Show();
                        }

                        return true;
                    }
                }

                // Verifico se è in white list per il caricamento in app.
                bool loadInApp = SharedUtility.OpenLinkInApp(url.ToString());

                // URLs outside the in-app list go to whatever app handles VIEW. If none exists the
                // exception is only logged and the page stays where it was.
                if (loadInApp)
                {
                    Dictionary<string, string> _headersView = new Dictionary<string, string>();
                    _headersView.Add("User-Agent", AppPreferences.ApplicationIdentifier);
                    view.LoadUrl(url.ToString(), _headersView);
                }
                else
                {
                    var browserIntent = new Intent(Intent.ActionView, url);
                    try
                    {
                        Activity.StartActivity(browserIntent);
                    }
                    catch (ActivityNotFoundException e)
                    {
                        System.Console.WriteLine(e.Message);
                    }
                }
                
                return true;
            }
        }

        // A cancelled result passes null to the callback whatever the request code. A chooser
        // result passes the picked URI from intent.Data. If there is no URI, the bitmap in the
        // "data" extra is saved as a JPEG in the cache directory under a new GUID name, and that
        // file's URI is passed instead.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            if (resultCode == Result.Canceled)
            {
                mUploadMessage.OnReceiveValue(null);
            }
            else if (requestCode == FILECHOOSER_RESULTCODE)
            {
                if (mUploadMessage == null || intent == null)
                {
                    // Returns without calling the callback, so it stays set.
                    return;
                }

                var result = intent.Data;
                if (result == null)
                {
                    var image = (Bitmap)intent.Extras.Get("data");

                    if (image == null)
                    {
                        return;
                    }

                    var filePath = Path.Combine(FileSystem.CacheDirectory, string.Format("{0}.jpg", Guid.NewGuid()));

                    var fs = new FileStream(filePath, FileMode.CreateNew);
                    // Quality 100 keeps the JPEG at its highest setting.
                    image.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
                    fs.Close();

                    result = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
                    mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { result });
                    mUploadMessage = null;
                }
                else
                {
                    mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { result });
                    mUploadMessage = null;
                }
            }
        }

        // Permission results go first to Xamarin.Essentials, then the pending upload is answered
        // with null and the base handler runs.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            mUploadMessage.OnReceiveValue(null);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_webview, menu);
            // Empty or "0" hides the badge item; any other value is drawn as a red badge over the
            // notification icon.
            if (String.IsNullOrEmpty(BadgeCount) || BadgeCount == "0")
            {
                ActionItemBadge.Hide(menu.FindItem(Resource.Id.action_badge));
            }
            else
            {
                ActionItemBadge.Update(this, menu.FindItem(Resource.Id.action_badge), ContextCompat.GetDrawable(this, Resource.Drawable.ic_notification_home), ActionItemBadge.BadgeStyles.Red, BadgeCount);
            }
            
            return base.OnCreateOptionsMenu(menu);
        }


        // The badge item reloads the current page at its "#summary" anchor, and Home closes the
        // activity. Both return false.
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            //forwards right menu item click to the webview - requires #summary on the url page to bring the right section of the page
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home: // back button
                    this.Finish();
                    return false;
                case Resource.Id.action_badge: // summary
                    string url = m_webView.Url.ToString();
                    // Drops an existing fragment first: "page#badgevalue=3" becomes
                    // "page#summary". A "#" at index 0 is left in place.
                    int i = url.IndexOf("#");

                    if (i > 0)
                    {
                        url = url.Substring(0, i);
                    }
                    m_webView.LoadUrl(url + "#summary");
                    return false;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        
        // Installs the toolbar as action bar with the up arrow and the default title hidden. The
        // logo is hidden and the given text shown in the custom title view.
        void SetActionBarText(string title)
        {
            SetSupportActionBar(FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.material_action_bar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);


            FindViewById<ImageView>(Resource.Id.img_logo).Visibility = Android.Views.ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.tv_textbar_title).Visibility = Android.Views.ViewStates.Visible;
            FindViewById<TextView>(Resource.Id.tv_textbar_title).Text = title;
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // In ticket purchase mode Back closes the activity without going back in history,
                // and the base handler still runs.
                if (InAppWalletBuy)
                {
                    this.Finish();
                }
                else if (m_webView.CanGoBack())
                {
                    m_webView.GoBack();

                    return true;
                }
            }
            
            return base.OnKeyDown(keyCode, e);
        }

        // zoomOut turns on built-in zoom, zoom support, overview mode and a wide viewport, and
        // hides the on-screen zoom controls; false gives the opposite. Pages loaded from file URLs
        // are kept from reading other files or other origins.
        private void SetWebSettings(WebSettings webSettings, bool zoomOut)
        {
            webSettings.AllowFileAccess = true;
            webSettings.AllowFileAccessFromFileURLs = false;
            webSettings.AllowUniversalAccessFromFileURLs = false;
            webSettings.BuiltInZoomControls = zoomOut;
            webSettings.CacheMode = CacheModes.Default;
            webSettings.DatabaseEnabled = true;
            webSettings.DisplayZoomControls = !zoomOut;
            webSettings.DomStorageEnabled = true;
            webSettings.JavaScriptEnabled = true;
            webSettings.LoadWithOverviewMode = zoomOut;
            // Compatibility mode lets an HTTPS page load some HTTP content, which the WebView
            // decides per resource type.
            webSettings.MixedContentMode = MixedContentHandling.CompatibilityMode;
            webSettings.SetAppCacheEnabled(true);
            webSettings.SetSupportZoom(zoomOut);
            webSettings.UseWideViewPort = zoomOut;
        }
    }
}
