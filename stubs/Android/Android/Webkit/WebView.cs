// Stand-in for Android.Webkit (Mono.Android): a web view that records what it loads and runs its client's callbacks; nothing is fetched.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Webkit
{
    public enum MixedContentHandling { AlwaysAllow = 0, CompatibilityMode = 2 }
    public enum CacheModes { Default = -1 }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool DomStorageEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public MixedContentHandling MixedContentMode { get; set; }
        public CacheModes CacheMode { get; set; }
        public bool SupportZoom { get; private set; }
        public void SetSupportZoom(bool s) => SupportZoom = s;
        public void SetAppCacheEnabled(bool e) { }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public Android.Net.Uri Url { get; init; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void DoUpdateVisitedHistory(WebView view, string url, bool isReload) { }
    }

    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }

    public class PermissionRequest : Java.Lang.Object
    {
        string[] resources = Array.Empty<string>();
        public string[] GetResources() => resources;
        /// <summary>
        /// Grant and Deny do nothing here and GetResources is always empty, where Android passes
        /// the answer on to the page.
        /// </summary>
        public void Grant(string[] r) { }
        public void Deny() { }
        public Android.Net.Uri Origin { get; init; }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public virtual void OnPermissionRequest(PermissionRequest request) { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public abstract class FileChooserParams : Java.Lang.Object
        {
        }
    }

    /// <summary>Loading a page records its address (Device.Calls, Url, History) and runs started/finished callbacks on the main thread.</summary>
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient Client { get; private set; }
        public WebChromeClient ChromeClient { get; private set; }
        public string Url { get; private set; }
        /// <summary>The HTML last loaded as data, when the page was not an address.</summary>
        public string Data { get; private set; }
        public readonly List<string> History = new();
        public void SetWebViewClient(WebViewClient c) => Client = c;
        public void SetWebChromeClient(WebChromeClient c) => ChromeClient = c;

        void Load(string url, bool history = true)
        {
            Url = url;
            if (history) History.Add(url);
            Device.Record("WebView.Load " + url);
            Device.Post(() =>
            {
                Client?.OnPageStarted(this, url, null);
                ChromeClient?.OnProgressChanged(this, 100);
                Client?.DoUpdateVisitedHistory(this, url, false);
                Client?.OnPageFinished(this, url);
            });
        }
        public void LoadUrl(string url) { Data = null; Load(url); }
        /// <summary>
        /// The headers are dropped, where Android sends them with the request.
        /// </summary>
        public void LoadUrl(string url, IDictionary<string, string> headers) => LoadUrl(url);
        /// <summary>
        /// historyUrl is ignored and the history entry is baseUrl, or about:blank, where Android
        /// records historyUrl.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mime, string encoding, string historyUrl) { Data = data; Load(baseUrl ?? "about:blank"); }
        public void Reload() { if (Url != null) Load(Url, false); }
        public bool CanGoBack() => History.Count > 1;
        public void GoBack() { if (!CanGoBack()) return; History.RemoveAt(History.Count - 1); Load(History[^1], false); }

        /// <summary>A tap on a link in the page: the client may take it over, else the page loads.</summary>
        public void Navigate(string url)
        {
            if (Client != null && Client.ShouldOverrideUrlLoading(this, new WebResourceRequest { Url = Android.Net.Uri.Parse(url) })) return;
            LoadUrl(url);
        }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute { public ExportAttribute(string name) { Name = name; } public string Name { get; } }
}
