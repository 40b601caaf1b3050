/*
 * Three list fragments each download one news feed from WsNewsController, show it through their
 * own adapter, filter it from the host activity's search box and open a details screen when a row
 * is tapped, and NewsPagerAdapter groups them as tabs. Every fragment runs the same cycle: OnStart
 * loads the list, OnResume subscribes the click and search handlers and OnPause removes them, and
 * OnStop cancels the running request. Each load creates a new CancellationTokenSource in fields
 * shared by the list and detail loads, awaits the web call, returns early if the token was
 * cancelled, and otherwise posts the adapter swap to the main thread. Exceptions are sent to
 * analytics and not shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Xamarin.Essentials;
using static AndroidX.AppCompat.Widget.SearchView;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// Fragment for the traffic info list; unlike the other two fragments, its LoadNews checks
    /// connectivity itself and shows the no-connection alert when offline.
    /// </summary>
    public class InfoTrafficoFragment : ListFragment
    {
        /// <summary>
        /// Class name in upper case, e.g. "INFOTRAFFICOFRAGMENT", used only as the prefix of the
        /// console lifecycle logs.
        /// </summary>
        public static readonly string TAG = typeof(InfoTrafficoFragment).Name.ToUpper();
        /// <summary>
        /// Set from every completed web call before the cancellation check, so a cancelled load
        /// still overwrites it but never reaches the adapter.
        /// </summary>
        private List<NewsInfoTraffico> myListNewsInfoTraffico;
        /// <summary>
        /// Stays null until the first load that returns at least one item; the search handler
        /// returns early while it is null.
        /// </summary>
        private InfoTrafficoAdapter m_adapter;
        /// <summary>
        /// Replaced on every list or detail load and set to null by OnStop after being cancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Read after each await, so the check sees the token of whichever load last called
        /// HandleCancellationToken(true), not necessarily the one that was passed to the call.
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// Gives the fragment an empty Bundle as Arguments; nothing is stored in it.
        /// </summary>
        public static InfoTrafficoFragment NewInstance()
        {
            InfoTrafficoFragment frag = new InfoTrafficoFragment
            {
                Arguments = new Bundle()
            };
            return frag;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With a null root the view is not attached here; the ListFragment machinery adds it
            // to the container itself.
            return inflater.Inflate(Resource.Layout.fragment_news, null);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The pull-to-refresh gesture runs HandleRefresh, which also clears the spinner when
            // it finishes.
            var refresher = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swiperefresher);
            refresher.SetColorSchemeResources(Resource.Color.primaryColor);
            refresher.Refresh += HandleRefresh;
        }

        /// <summary>
        /// Runs every time the fragment is started, including when a neighbouring tab is kept alive
        /// by the pager, so the list is downloaded again each time the fragment comes back, e.g.
        /// after closing a details screen.
        /// </summary>
        public async override void OnStart()
        {
            base.OnStart();
            Console.WriteLine("{0} - OnStart", TAG);
            await LoadNews();
        }

        public override void OnResume()
        {
            base.OnResume();
            Console.WriteLine("{0} - OnResume", TAG);
            // Subscribing here and removing in OnPause keeps one handler per fragment on the
            // static MainActivity event; with the pager's resume-only-current behaviour only the
            // visible tab receives search text.
            ListView.ItemClick += ListView_ItemClick;
            MainActivity.NewsSearchViewTextChange += MainActivity_NewsSearchViewTextChange; 
        }

        public override void OnPause()
        {
            base.OnPause();
            Console.WriteLine("{0} - OnPause", TAG);
            ListView.ItemClick -= ListView_ItemClick;
            MainActivity.NewsSearchViewTextChange -= MainActivity_NewsSearchViewTextChange; 
        }

        public override void OnStop()
        {
            base.OnStop();
            Console.WriteLine("{0} - OnStop", TAG);
            
            // Cancels any load in flight so its continuation returns before touching the adapter
            // after the fragment has stopped.
            HandleCancellationToken(false);
            
        }
        /// <summary>
        /// True creates a fresh source and token for a new load; false cancels the current source,
        /// if any, and drops it. Only OnStop passes false.
        /// </summary>
        private void HandleCancellationToken(bool LoadData)
        {
            if (LoadData)
            {
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
            }
            else
            {
                cancellationTokenSource?.Cancel();
                cancellationTokenSource = null;
            }
        }
        /// <summary>
        /// When offline nothing is loaded and no alert is shown, but the spinner is still turned
        /// off; the analytics event is sent after the load, whether or not it succeeded.
        /// </summary>
        private async void HandleRefresh(object sender, EventArgs e)
        {
            if(SharedUtility.IsConnectionAvailable())
            {
                await LoadNews();
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "news", "");
            }
            (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = false;
        }

		private async Task LoadNews()
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    // A new token for each load; a previous source is replaced without being
                    // cancelled.
                    HandleCancellationToken(true);

                    myListNewsInfoTraffico = await new WsNewsController().GetAsyncNewsInfoTraffic(cancellationToken);

                    // Only OnStop cancels, so this return means the fragment stopped while the web
                    // call was pending.
                    if (cancellationToken.IsCancellationRequested)
					{
                        return;
					}

                    // Posts the adapter swap to the UI thread, where list adapters must be set.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A null or empty result leaves the current adapter, so a refresh that
                        // returns nothing keeps the old rows on screen.
                        if (myListNewsInfoTraffico != null && myListNewsInfoTraffico.Count > 0)
                        {
                            // A new adapter is built on each load, replacing the earlier one
                            // together with any filter it had applied.
                            m_adapter = new InfoTrafficoAdapter((Android.App.Activity)Activity, myListNewsInfoTraffico);
                            ListAdapter = m_adapter;
                        }
                    });
                }
                catch (Exception e)
                {
                    // Catches failures from the web call and the post; the message is appended
                    // directly to the label with no separator.
                    FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoFragment - GetAsyncNewsInfoTraffic" + e.Message);
                }
            }
            else
            {
                 // The list is not requested at all while offline.
                 ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }

        /// <summary>
        /// Fetches one item by id and asks MainActivity to show the details fragment, passing the
        /// NEWSMENU source code as a decimal string and the item's descr. It shares the token
        /// fields with LoadNews, so stopping the fragment cancels either one.
        /// </summary>
        private async Task LoadNewsDetail(string id)
        {
            try
            {
                HandleCancellationToken(true);

                var item = await new WsNewsController().GetAsyncNewsInfoTrafficDett(id, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // A null item is dropped silently and the user stays on the list.
                    if (item != null)
                    {
                        ((MainActivity)Activity).SetFragmentToShow(FragmentID.NewsDetails, ((int)EnumNewsResource.NEWSMENU).ToString(), item.descr);
                    }
                });
            }
            catch (Exception e)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoFragment - GetAsyncNewsInfoTrafficDett" + e.Message);
            }
        }

        /// <summary>
        /// Forwards the search text to the adapter's filter; TextUtils.IsEmpty is true for both
        /// null and zero-length text, so either case becomes "" and clears the filter.
        /// </summary>
        private void MainActivity_NewsSearchViewTextChange(object sender, QueryTextChangeEventArgs e)
        {
            if (m_adapter == null)
            {
                return;
            }

            if (TextUtils.IsEmpty(e.NewText))
            {
                m_adapter.Filter.InvokeFilter("");
            }
            else
            {
                m_adapter.Filter.InvokeFilter(e.NewText);
            }
        }
        /// <summary>
        /// Rows exist only after an adapter was set, which is also when m_adapter is assigned, so
        /// the indexer is reached only with a non-null adapter. The row's id is turned into a
        /// string for the detail request.
        /// </summary>
        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await LoadNewsDetail(m_adapter[args.Position].id.ToString());
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }
    }
	/// <summary>
	/// Same cycle as InfoTrafficoFragment for the second feed; LoadNews here does not check
	/// connectivity, so an offline start still calls the web service and any failure goes only to
	/// analytics.
	/// </summary>
	public class LORRADEXInformaFragment : ListFragment
	{
        public static readonly string TAG = typeof(LORRADEXInformaFragment).Name.ToUpper();
        private List<NewsLorradexInforma> myListNewsLorradexInforma;
        private LorradexInformaAdapter m_adapter;
        private CancellationTokenSource cancellationTokenSource;
        private CancellationToken cancellationToken;

        public static LORRADEXInformaFragment NewInstance()
        {
            LORRADEXInformaFragment frag = new LORRADEXInformaFragment
            {
                Arguments = new Bundle()
            };
            return frag;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_news, null);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var refresher = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swiperefresher);
            refresher.SetColorSchemeResources(Resource.Color.primaryColor);
            refresher.Refresh += HandleRefresh;
        }

        public async override void OnStart()
        {
            base.OnStart();
            Console.WriteLine("{0} - OnStart", TAG);

            // Unlike InfoTrafficoFragment, there is no connectivity check on this path.
            await LoadNews();
        }

        public override void OnResume()
        {
            base.OnResume();
            Console.WriteLine("{0} - OnResume", TAG);
            ListView.ItemClick += ListView_ItemClick;
            MainActivity.NewsSearchViewTextChange += MainActivity_NewsSearchViewTextChange;

            
        }

        public override void OnPause()
        {
            base.OnPause();
            Console.WriteLine("{0} - OnPause", TAG);
            ListView.ItemClick -= ListView_ItemClick;
            MainActivity.NewsSearchViewTextChange -= MainActivity_NewsSearchViewTextChange;
        }
        public override void OnStop()
        {
            base.OnStop(); 
            Console.WriteLine("{0} - OnStop", TAG);
            // Cancels a pending list or detail load so it returns without updating the screen.
            HandleCancellationToken(false);
        }
        private void HandleCancellationToken(bool LoadData)
        {
            if (LoadData)
            {
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
            }
            else
            {
                cancellationTokenSource?.Cancel();
                cancellationTokenSource = null;
            }
        }
        private async void HandleRefresh(object sender, EventArgs e)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await LoadNews();
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "news", "");
            }
            (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Public, unlike InfoTrafficoFragment's LoadNews, and callable without the connectivity
        /// check that HandleRefresh performs.
        /// </summary>
        public async Task LoadNews()
		{
			try
			{
                HandleCancellationToken(true);

                myListNewsLorradexInforma = await new WsNewsController().GetAsyncNewsLorradexInforma(cancellationToken);

                // True only when OnStop ran during the await.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    
                    if (myListNewsLorradexInforma != null && myListNewsLorradexInforma.Count > 0)
                    {
                        // Passes Activity directly without the cast used in InfoTrafficoFragment.
                        m_adapter = new LorradexInformaAdapter(Activity, myListNewsLorradexInforma);
                        ListAdapter = m_adapter;
                    }
                });

			}
			catch (Exception e)
			{
                // Failures are logged only and the previous list stays visible.
                FirebaseAnalyticsManager.TrackError(Activity, "LORRADEXInformaFragment - GetAsincNewsLorradexInforma" + e.Message);
			}
        }
        /// <summary>
        /// Same flow as InfoTrafficoFragment.LoadNewsDetail, but passes the ATMINFORMA code so the
        /// details screen can tell the source apart.
        /// </summary>
        public async Task LoadNewsDetail(string id)
		{
            try
            {
                HandleCancellationToken(true);

                var item =  await new WsNewsController().GetAsyncNewsLorradexInformaDett(id, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {

                    // Passes descr as the content; a null item shows nothing.
                    if (item != null)
                    {
                        ((MainActivity)Activity).SetFragmentToShow(FragmentID.NewsDetails, ((int)EnumNewsResource.ATMINFORMA).ToString(), item.descr);
                    }
                });
            }
            catch (Exception e)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "LORRADEXInformaFragment - GetAsincNewsLorradexInformaDett" + e.Message);
            }
        }
        /// <summary>
        /// An empty or null query clears the filter by passing ""; anything else filters on the
        /// typed text.
        /// </summary>
        private void MainActivity_NewsSearchViewTextChange(object sender, QueryTextChangeEventArgs e)
		{
            if(m_adapter == null)
			{
                return;
			}

            if (TextUtils.IsEmpty(e.NewText))
            {
                m_adapter.Filter.InvokeFilter("");
            }
            else
            {
                // Change adapter state based on the text of the SearchView.
                m_adapter.Filter.InvokeFilter(e.NewText);
            }
        }
        /// <summary>
        /// Offline taps show the alert instead of requesting the detail.
        /// </summary>
        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await LoadNewsDetail(m_adapter[args.Position].id.ToString());
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }
    }
    /// <summary>
    /// Same cycle for the third feed, with its own layout; its details screen receives the TWITTER
    /// code and the item's title instead of descr.
    /// </summary>
    public class TabTwitterFragment : ListFragment
    {
        public static readonly string TAG = typeof(TabTwitterFragment).Name.ToUpper();
        private List<NewsTwitter> myListNewsTwitter;
        private TwitterAdapter m_adapter ;
        private CancellationTokenSource cancellationTokenSource;
        private CancellationToken cancellationToken;

        public static TabTwitterFragment NewInstance()
        {
            TabTwitterFragment frag = new TabTwitterFragment
            {
                Arguments = new Bundle()
            };
            return frag;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates fragment_tabtwitter, which must contain the swiperefresher view looked up
            // in OnViewCreated.
            return inflater.Inflate(Resource.Layout.fragment_tabtwitter, null);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var refresher = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swiperefresher);
            refresher.SetColorSchemeResources(Resource.Color.primaryColor);
            refresher.Refresh += HandleRefresh;
        }
        public async override void OnStart()
        {
            base.OnStart();
            Console.WriteLine("{0} - OnStart", TAG);

            // Loaded without a connectivity check, as in LORRADEXInformaFragment.
            await LoadNews();
        }

        public override void OnResume()
        {
            base.OnResume();
            Console.WriteLine("{0} - OnResume", TAG);
            // Handlers live only while the fragment is resumed, which the pager limits to the
            // visible tab.
            ListView.ItemClick += ListView_ItemClick;
            MainActivity.NewsSearchViewTextChange += MainActivity_NewsSearchViewTextChange;
        }

        public override void OnPause()
        {
            base.OnPause();
            Console.WriteLine("{0} - OnPause", TAG);
            ListView.ItemClick -= ListView_ItemClick;
            MainActivity.NewsSearchViewTextChange -= MainActivity_NewsSearchViewTextChange;
        }
        public override void OnStop()
        {
            base.OnStop();
            Console.WriteLine("{0} - OnStop", TAG);
            
            // Cancels the shared source so a pending list or detail load returns early.
            HandleCancellationToken(false);
        }

        /// <summary>
        /// True starts a new token for a load, false cancels and forgets the current one.
        /// </summary>
        private void HandleCancellationToken(bool LoadData)
        {
            if (LoadData)
            {
                cancellationTokenSource = new CancellationTokenSource();
                cancellationToken = cancellationTokenSource.Token;
            }
            else
            {
                cancellationTokenSource?.Cancel();
                cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// The spinner is cleared after the awaited load or immediately when offline.
        /// </summary>
        private async void HandleRefresh(object sender, EventArgs e)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await LoadNews();
                FirebaseAnalyticsManager.TrackEvent(Activity, "refresh", "news", "");
            }
            (sender as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout).Refreshing = false;
        }

        public async Task LoadNews()
        {
            try
            {
                HandleCancellationToken(true);

                // The result is stored before the cancellation check, as in the other fragments.
                myListNewsTwitter = await new WsNewsController().GetAsyncNewsTwitter(cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Only a non-empty result replaces the adapter.
                    if (myListNewsTwitter != null && myListNewsTwitter.Count > 0)
                    {
                        m_adapter = new TwitterAdapter(Activity, myListNewsTwitter);
                        ListAdapter = m_adapter;
                    }
                });
                
            }
            catch (Exception e)
            {
                // Any failure of the load is reported here and not shown.
                FirebaseAnalyticsManager.TrackError(Activity, "TabTwitterFragment - GetAsyncNewsTwitter/GetAsyncNewsTwitterUpdate" + e.Message);
            }
        }
        /// <summary>
        /// Detail requests use the same token fields as list loads, so starting one replaces the
        /// other's source.
        /// </summary>
        public async Task LoadNewsDetail(string id)
        {
            try
            {
                HandleCancellationToken(true);

                var item = await new WsNewsController().GetAsyncNewsTwitterDett(id, cancellationToken);
                
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Unlike the other two fragments, the title is passed as the content of the
                    // details screen.
                    if (item != null)
                    {
                        ((MainActivity)Activity).SetFragmentToShow(FragmentID.NewsDetails, ((int)EnumNewsResource.TWITTER).ToString(), item.title);
                    }
                });
            }
            catch (Exception e)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "TabTwitterFragment - GetAsyncNewsTwitterDett" + e.Message);
            }
        }
        /// <summary>
        /// Filters the list from the shared search box; null or empty text resets it with "".
        /// </summary>
        private void MainActivity_NewsSearchViewTextChange(object sender, QueryTextChangeEventArgs e)
        {
            if (m_adapter == null)
            {
                return;
            }

            if (TextUtils.IsEmpty(e.NewText))
            {
                m_adapter.Filter.InvokeFilter("");
            }
            else
            {
                m_adapter.Filter.InvokeFilter(e.NewText);
            }
        }
        /// <summary>
        /// Offline taps show the alert; online taps await the detail load, which handles its own
        /// errors.
        /// </summary>
        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                await LoadNewsDetail(m_adapter[args.Position].id.ToString());
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }
    }

    /// <summary>
    /// Builds the news tabs; the resume-only-current behaviour passed to the base class is what
    /// limits the search and click subscriptions to the visible tab.
    /// </summary>
    public class NewsPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// Three titles for "it" and two otherwise, matching the fragments the constructor adds;
        /// Count is taken from these lengths.
        /// </summary>
        public static string[] titlesIT = { LocalizedString.NewsMenu, LocalizedString.ATMinforma, LocalizedString.Twitter };
        public static string[] titlesEN = { LocalizedString.NewsMenu, LocalizedString.Twitter };

        private readonly List<Fragment> fragments = new List<Fragment>();

        /// <summary>
        /// Tab order must match titlesIT and titlesEN: with "it" the tabs are info, informa, social
        /// (3); otherwise info, social (2). GetItem, the page titles and Count each check the
        /// language separately, so if it changes after this constructor, Count can disagree with
        /// fragments and GetItem can index past it.
        /// </summary>
        public NewsPagerAdapter(FragmentManager fm) : base(fm, FragmentPagerAdapter.BehaviorResumeOnlyCurrentFragment)
        {
            // The traffic info tab is always first, at position 0.
            fragments.Add(InfoTrafficoFragment.NewInstance());

			// The second fragment is added only when the language preference equals "it", shifting
			// the last tab from position 1 to 2.
			if (AppPreferences.LanguageApp == "it")
			{
                fragments.Add(LORRADEXInformaFragment.NewInstance()); 
            }
            fragments.Add(TabTwitterFragment.NewInstance());
        }

        /// <summary>
        /// Returns the instance built in the constructor; FragmentPagerAdapter calls this only when
        /// its fragment manager holds no fragment for that position yet.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }

        /// <summary>
        /// Chooses the title array by language on each call; e.g. position 1 gives the ATMinforma
        /// title with "it" and the Twitter title otherwise.
        /// </summary>
        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
			if (AppPreferences.LanguageApp == "it")
			{
                return new Java.Lang.String(titlesIT[position]);
            }
            else
			{
                return new Java.Lang.String(titlesEN[position]);
            }
        }

        /// <summary>
        /// Three pages with "it" and two otherwise, read on every call instead of from the
        /// fragments list.
        /// </summary>
        public override int Count
        {
            get
            {
                if (AppPreferences.LanguageApp == "it")
                {
                    return titlesIT.Length;
                }
                else
                {
                    return titlesEN.Length;
                }
            }
        }
    }
}
