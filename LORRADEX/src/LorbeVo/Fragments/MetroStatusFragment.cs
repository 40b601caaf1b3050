/*
 * Shows metro line status as a sectioned list, with an optional alert header and an optional
 * advert banner. Every OnResume and every swipe-to-refresh run HandleRefresh. When online, it
 * fetches the status into the static MetroStatus and rebuilds the alert header. It then builds a
 * new adapter, with an optional network section followed by one section per line, and swaps it in
 * on the UI thread. Tapping the alert header opens the alert HTML, and tapping the network row
 * opens the network map image. Both handlers read whatever the last successful refresh stored.
 */
using AndroidX.Fragment.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LorbeVo.Adapters;
using AndroidX.RecyclerView.Widget;

using System;
using System.Linq;
using LORRADEX.BL.Entity;
using LineType = LorbeVo.Adapters.LineType;
using Xamarin.Essentials;
using static Android.Provider.ContactsContract.CommonDataKinds;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;
using static Android.Icu.Text.CaseMap;
using AndroidX.SwipeRefreshLayout.Widget;

namespace LorbeVo.Fragments
{
	public class MetroStatusFragment : ListFragment
	{
        /// <summary>
        /// Static, so shared by every instance. Only HandleRefresh writes it; the click handlers
        /// read it.
        /// </summary>
        public static MetroStatus MetroStatus;

        private SwipeRefreshLayout swipeContainer;
        private MetroStatusSectionedListAdapter metroStatusAdapter;
        private View alertHeaderView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.metro_status_layout, null);
            HandleBanner(view);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            swipeContainer = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeContainer);
            swipeContainer.SetColorSchemeResources(Resource.Color.lorradex_blue_color_view);
            // OnViewCreated runs before OnResume, so swipeContainer is set by the time OnResume
            // calls HandleRefresh directly.
            swipeContainer.Refresh += HandleRefresh;
        }

        public override void OnResume()
        {
            base.OnResume();

            FirebaseAnalyticsManager.TrackView(Activity, "stato_metro");
            // Reloads the status every time the screen comes back to the foreground.
            HandleRefresh(swipeContainer, new EventArgs());
        }

        private async void HandleRefresh(object sender, EventArgs e)
        {
            // When offline, shows the alert and returns before the spinner is turned on.
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
                return;
            }
            ShowActivityIndicator(true);

            FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "stato_metro", "");

            // If any step throws, the error is logged and the previous adapter stays in place. The
            // spinner is turned off on both paths.
            try
            {
				MetroStatus = await new WsStatusMetroController().GetAsyncStatusMetro();

                HandleAlertMessage(MetroStatus.Alert);

                metroStatusAdapter = new MetroStatusSectionedListAdapter(Activity);

                // The network section carries no status or message and always comes before the
                // line sections.
                if (MetroStatus.NetworkLines != null)
                {
                    metroStatusAdapter.AddSection(new MetroStatusItemsListAdapter(Activity, LineType.Network, null, null));
                }

                // Lines must not be null; a null list throws and falls into the catch.
                foreach (MetroLines metroLines in MetroStatus.Lines)
                {
                    metroStatusAdapter.AddSection(new MetroStatusItemsListAdapter(Activity, LineType.Line, metroLines.Status, metroLines.Message), metroLines.Name);
                }

                Activity.RunOnUiThread(() =>
                {
                    // Removing the handler before adding it keeps exactly one subscription across
                    // repeated refreshes.
                    ListView.ItemClick -= ListNetwork_ItemClick;
                    ListView.ItemClick += ListNetwork_ItemClick;

                    ListAdapter = metroStatusAdapter;
                });
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "MetroStatusFragment - LoadMetroStatus" + ex.Message);
            }

            ShowActivityIndicator(false);
        }

        /// <summary>
        /// The old header is removed on every refresh and added again only when an alert exists, so
        /// headers never stack.
        /// </summary>
        private void HandleAlertMessage(LORRADEX.BL.Entity.Message alert)
        {
            Activity.RunOnUiThread(() =>
            {
                ListView.RemoveHeaderView(alertHeaderView);

                if (alert != null)
                {
                    LayoutInflater inflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);
                    alertHeaderView = inflater.Inflate(Resource.Layout.news_alert_header_layout, null);

                    if (!string.IsNullOrEmpty(alert.AlertPublishedDate)) {
                        alertHeaderView.FindViewById<TextView>(Resource.Id.alertDate).Text = alert.AlertPublishedDate.GetFormattedDate();
                    }

                    // Hides the date row when its text is empty, which includes the case where no
                    // published date was supplied.
                    alertHeaderView.FindViewById<TextView>(Resource.Id.alertDate).Visibility = string.IsNullOrEmpty(alertHeaderView.FindViewById<TextView>(Resource.Id.alertDate).Text) ? ViewStates.Gone : ViewStates.Visible;
                    alertHeaderView.FindViewById<TextView>(Resource.Id.titleTextView).Text = alert.AlertTitle;

                    alertHeaderView.Click += LayoutAlertBanner_Click;
                    // The header is fixed at 50 dp high and fills the list width.
                    alertHeaderView.LayoutParameters = new ViewGroup.LayoutParams(ListView.LayoutParameters)
                    {
                        Height = Utility.DpToPixelsInt(50),
                        Width = ViewGroup.LayoutParams.MatchParent
                    };

                    ListView.AddHeaderView(alertHeaderView);
                }
            });
        }

        /// <summary>
        /// The banner area starts hidden and is shown only when the banner yields a view, sized to
        /// the screen width and banner.suggest in height.
        /// </summary>
        private void HandleBanner(View m_view)
        {
            LinearLayout layoutADV = m_view.FindViewById<LinearLayout>(Resource.Id.layoutADV);
            ImageView imageADV = layoutADV.FindViewById<ImageView>(Resource.Id.imageADV);
            layoutADV.Visibility = ViewStates.Gone;

            var width = Resources.DisplayMetrics.WidthPixels;

            // The cast requires the fragment to be hosted by MainActivity.
            BannerClass banner = new BannerClass((MainActivity)Activity, "metro", imageADV, width);

            if (banner.GetViewForADV() != null && layoutADV != null && imageADV != null)
            {
                imageADV.LayoutParameters.Width = width;
                imageADV.LayoutParameters.Height = banner.suggest;

                layoutADV.LayoutParameters.Width = width;
                layoutADV.LayoutParameters.Height = banner.suggest;
                layoutADV.Visibility = ViewStates.Visible;
            }
        }

        private void LayoutAlertBanner_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", MetroStatus.Alert.AlertTitle);
            intent.PutExtra("HTML_Data", MetroStatus.Alert.AlertText);
            StartActivity(intent);
        }

        /// <summary>
        /// The network row is expected at position 1, or at 2 when the alert header takes the
        /// list's first position. A first network line must also exist.
        /// </summary>
        private void ListNetwork_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (((MetroStatus.Alert != null && args.Position == 2) || (MetroStatus.Alert == null && args.Position == 1)) && MetroStatus.NetworkLines?.FirstOrDefault() != null)
            {
                // A new Guid query string makes every URL unique, so the image is fetched fresh
                // and no cached copy is reused.
                string network_url = "<html><head></head><body><img src=\"https://api.metro-info.example" + MetroStatus.NetworkLines.FirstOrDefault().ImageUrl + "?" + Guid.NewGuid().ToString() + "\" width=\"100%\" /></body></html>";

                Intent intent = new Intent(Activity, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.SchemaReteMetropolitana);
                intent.PutExtra("HTML_Data", network_url);
                intent.PutExtra("ZOOM_OUT_CONTENT", true);

                FirebaseAnalyticsManager.TrackView(Activity, "schemi_di_rete");

                StartActivity(intent);
            }
        }
		/// <summary>
		/// Posted to the main thread, and any exception is only written to the console.
		/// </summary>
		protected void ShowActivityIndicator(bool show)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				try
				{
					swipeContainer.Refreshing = show;
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			});
		}
    }
}
