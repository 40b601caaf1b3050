/*
 * Hosts three news tabs in a ViewPager bound to a TabLayout. The selected tab is kept in the
 * static CurrentPagePosition, which drives the toolbar title and the analytics view name. The
 * starting tab comes from the arguments, saved state overrides it, and OnResume selects it. Page
 * changes update the same field, and the options menu hands its search item to MainActivity.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.Views;
using LORRADEX.CoreShared;
using LorbeVo.Adapters;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using AndroidX.AppCompat.Widget;
using Android.Util;
using Xamarin.Essentials;

namespace LorbeVo.Fragments
{
    public class NewsFragment : AndroidX.Fragment.App.Fragment, ViewPager.IOnPageChangeListener
    {
		public const string KEY_TAB = "LORRADEX:Tab";
		public const int TAB1 = 0;
		public const int TAB2 = 1;
		public const int TAB3 = 2;

		/// <summary>
		/// Static, so all instances share it. OnCreate resets it from the arguments.
		/// </summary>
		public static int CurrentPagePosition;

		private IMenuItem search;
		private TabLayout tabLayout;
		private NewsPagerAdapter newsPagerAdapter;

		public static NewsFragment NewInstance(int tab)
		{
			var fragment = new NewsFragment();
            var args = new Bundle();
            args.PutInt(KEY_TAB, tab);
            fragment.Arguments = args;

			return fragment;
		}
        
        public override void OnCreate(Bundle savedInstanceState)
        {
			base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // Falls back to TAB1 when the argument is missing.
            CurrentPagePosition = Arguments.GetInt(KEY_TAB, TAB1);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.news_main_layout, container, false);

            ViewPager viewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);

			// Uses the child fragment manager, so the tab pages are nested inside this fragment.
			newsPagerAdapter = new NewsPagerAdapter(ChildFragmentManager);
			viewPager.Adapter = newsPagerAdapter;
			viewPager.AddOnPageChangeListener(this);

			tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
			tabLayout.SetupWithViewPager(viewPager);
            
            // After recreation the saved position replaces the argument tab. OnSaveInstanceState
            // writes it under the same key.
            if (savedInstanceState != null)
            {
              CurrentPagePosition = savedInstanceState.GetInt("currentPagePosition");
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // CurrentPagePosition must match an existing tab, from 0 to 2, or GetTabAt gives no
            // tab to select.
            tabLayout.GetTabAt(CurrentPagePosition).Select();

            UpdateToolbarTile();
            TrackFragmentAtPosition();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
			base.OnSaveInstanceState(outState);
            outState.PutInt("currentPagePosition", CurrentPagePosition);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Sets the hint on the search action view, then passes the item to MainActivity, which
            // handles the search itself.
            inflater.Inflate(Resource.Menu.news_options_menu, menu);
            ((AndroidX.AppCompat.Widget.SearchView)menu.FindItem(Resource.Id.menu_search).ActionView).QueryHint = LocalizedString.PlaceholderNews;
            search = menu.FindItem(Resource.Id.menu_search);

            ((MainActivity)Activity).NewsSearch(search);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Sets MainActivity's MustLoadNewsMain flag on every start.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            ((MainActivity)Activity).MustLoadNewsMain = true;
		}

		/// <summary>
		/// Consumes the search item here so the base class does not handle it; its action view does
		/// the work.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
            if (item.ItemId == Resource.Id.menu_search)
            {
                return true;
            }
            return base.OnOptionsItemSelected(item);
		}

		void ViewPager.IOnPageChangeListener.OnPageScrollStateChanged(int state) { }
		void ViewPager.IOnPageChangeListener.OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
		/// <summary>
		/// Only the selection is handled. It keeps the field, the toolbar title and the analytics
		/// view in step.
		/// </summary>
		void ViewPager.IOnPageChangeListener.OnPageSelected(int position)
		{
            CurrentPagePosition = position;
            UpdateToolbarTile();
            TrackFragmentAtPosition();
		}

        /// <summary>
        /// Positions outside 0 to 2 track nothing.
        /// </summary>
        private void TrackFragmentAtPosition()
        {
			switch (CurrentPagePosition)
			{
				case TAB1:
					FirebaseAnalyticsManager.TrackView(Activity, "info_traffico");
					break;

				case TAB2:
					FirebaseAnalyticsManager.TrackView(Activity, "lorradex_informa");
					break;

				case TAB3:
					FirebaseAnalyticsManager.TrackView(Activity, "twitter");
					break;

				default: break;
			}
        }

		/// <summary>
		/// Takes the title from the adapter for the current position. It does nothing when the
		/// fragment is detached or the host is not MainActivity.
		/// </summary>
		private void UpdateToolbarTile()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (Activity != null && Activity is MainActivity)
                {
                    TextView title = Activity.FindViewById<TextView>(Resource.Id.main_title_textview);
                    if (title != null)
                    {
                        title.Text = newsPagerAdapter.GetPageTitle(CurrentPagePosition);
                    }
                }
            });
        }
    }
}
