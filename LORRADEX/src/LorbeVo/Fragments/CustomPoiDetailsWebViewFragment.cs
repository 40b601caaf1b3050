/*
 * Shows a custom POI's detail page in a WebView. Footer buttons send the POI to the hosting
 * activity as the start or end of a route. The POI arrives as JSON in the arguments and is
 * restored in OnCreate. OnAttach requires the host to implement IFooter, which FooterActions calls
 * later. The page loads only when a connection is available.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Newtonsoft.Json;

namespace LorbeVo.Fragments
{
    public class CustomPoiDetailsWebViewFragment : Fragment
    {
        /// <summary>
        /// The upper-cased class name, used as the log tag.
        /// </summary>
        public static readonly string TAG = typeof(CustomPoiDetailsWebViewFragment).Name.ToUpper();
        const string POI = "CUSTOM_POI";
        View m_view;
        IFooter mCallback;

        WebView m_webView;
        ProgressBar pb;

        CustomPoi m_poi;

        public static CustomPoiDetailsWebViewFragment NewInstance(CustomPoi poi)
        {
            Log.Info(TAG, "NewInstance");
            var fragment = new CustomPoiDetailsWebViewFragment();
            var args = new Bundle();
            args.PutString(POI, JsonConvert.SerializeObject(poi));
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                // A missing key yields an empty string, and an empty string leaves m_poi null.
                var poi = Arguments.ContainsKey(POI) ? Arguments.GetString(POI) : string.Empty;
                m_poi = !string.IsNullOrEmpty(poi) ? JsonConvert.DeserializeObject<CustomPoi>(poi) : null;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            m_view = inflater.Inflate(Resource.Layout.fragment_webview_poi_detail_layout, null);
            pb = m_view.FindViewById<ProgressBar>(Resource.Id.pb);
            return m_view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Shown before loading starts; the offline branch below hides it again.
            if (pb != null) pb.Visibility = ViewStates.Visible;
            m_webView = view.FindViewById<WebView>(Resource.Id.webViewDetailPoi);
            if (SharedUtility.IsConnectionAvailable())
            {
                m_webView.Settings.JavaScriptEnabled = true;
                m_webView.Settings.BuiltInZoomControls = false;
                m_webView.Settings.SetSupportZoom(false);

                // url_detail is a format string: placeholder 0 gets the app language, 1 the POI id
                // and 2 the literal "android".
                var url = string.Format(m_poi.PoiType.url_detail, AppPreferences.LanguageApp, m_poi.Id, "android");

                // Mixed content is limited so that a secure page cannot load plain-HTTP scripts.
                // This setting exists only from API 21 on.
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    m_webView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
                }
                m_webView.SetWebViewClient(new MyWebViewClient(Activity, view.Context, false));
                if (url != null)
                    m_webView.LoadUrl(url);
            }
            else
            {
                if (pb != null) pb.Visibility = ViewStates.Gone;
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
            // Only the From and To footer buttons are wired, as actions 1 and 2. The favourite and
            // radiobus buttons are hidden.
            view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.layoutFrom).Click += delegate { FooterActions(1); };
            view.FindViewById<TextView>(Resource.Id.textFrom).Text = LORRADEX.CoreShared.LocalizedString.DaQui;
            view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.layoutTo).Click += delegate { FooterActions(2); };
            view.FindViewById<TextView>(Resource.Id.textTo).Text = LORRADEX.CoreShared.LocalizedString.Aqui;
            view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.layoutFavourite).Visibility =  ViewStates.Gone;
            view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.layoutRadioBus).Visibility =  ViewStates.Gone;
        }

        public override void OnStart()
        {
            base.OnStart();           
            FirebaseAnalyticsManager.TrackView(Activity, "dettaglio_POI_" + m_poi.poi_type.ToString() + "_" + m_poi.Brand);
        }

        /// <summary>
        /// Action 1 builds a RequestPercorso with true for "From" and action 2 with false for "To".
        /// Both carry the POI title and coordinates. Actions 3 and 4 only log. Any exception, such
        /// as one from a null callback, is written to the console and swallowed.
        /// </summary>
        void FooterActions(int sender)
        {
            try
            {
                switch (sender)
                {
                    case 1:
                        Log.Debug(TAG, "Clicked From");
                        mCallback.SetResultActivityForPath(new RequestPercorso(true, m_poi.Title, m_poi.Lat, m_poi.Lon));
                        break;
                    case 2:
                        Log.Debug(TAG, "Clicked To");
                        mCallback.SetResultActivityForPath(new RequestPercorso(false, m_poi.Title, m_poi.Lat, m_poi.Lon));
                        break;
                    case 3:
                        Log.Debug(TAG, "Clicked Favourite");
                        break;
                    case 4:
                        Log.Debug(TAG, "Clicked Radiobus");
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The hard cast throws for a host that does not implement IFooter. The rethrow adds the
        /// host's name to the message, so the failure shows up at attach time rather than on the
        /// first footer tap.
        /// </summary>
        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);

            // This makes sure that the container activity has implemented
            // the callback interface. If not, it throws an exception  
            try
            {
                mCallback = (IFooter)context;
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidCastException(context?.ToString() + " must implement IFooter" + ex.Message);
            }
        }
    }
}
