/*
 * Lets the user look up a place by typed text and returns the chosen place to MainActivity as an
 * activity result. Until the trimmed term has four or more characters, a favourites-and-recents
 * fragment is shown; longer terms are geocoded and the replies go to a results fragment. Both
 * fragments live in the same container, are created once and are reused, and they report choices
 * back through the OnRowSelected overloads. SetResultOkOfActivity then reads the FRAGMENT_ID extra
 * and builds either an around-me intent carrying a POI or an updated route request. Back and Up
 * finish with a cancelled result instead.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using LORRADEX.BL.Entity;
using FFImageLoading;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using LORRADEX.CoreShared;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using static LORRADEX.CoreShared.Utils.SharedUtility;
using static LORRADEX.CoreShared.Utils.ViewUtility;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace LorbeVo
{
    [Activity(Exported = false, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    [IntentFilter(new string[] { "android.intent.action.SEARCH" })]
    [MetaData("android.app.searchable", Resource = "@xml/searchable")]
    public class SearchViewActivity : AppCompatActivity, LorbeVo.Fragments.ShowPlaceFragment.IShowPlace, LorbeVo.Fragments.SearchPreferredPlaceFragment.ISearchPreferredPlace
    {
        // Last trimmed text from the search box; ShowResultsAsync compares each reply's query
        // against it to drop replies to text that has since changed.
        private string searchTerm = string.Empty;
        private Fragments.ShowPlaceFragment showPlaceFragment;
        private Fragments.SearchPreferredPlaceFragment searchPreferredPlaceFragment;
        private CancellationTokenSource tokenUpdateSource;
        private string queryAddress;
		// Overwritten by every geocoder reply, including replies whose results are then not shown.
		public GiroMilano mySearch;
        // Value of the FRAGMENT_ID extra, or -1 when it is absent; it is passed to the favourites
        // fragment when that fragment is first created.
        private int fragmentId;

		private const string SEARCH_RESULTS_FRAGMENT = "ShowPlaceFragment";
		private const string FAV_RECENTI_FRAGMENT = "SearchPreferredPlaceFragment";

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Passing a null bundle to the base class stops the fragment manager from restoring
			// old fragments, so the fragments are always rebuilt from scratch here.
			savedInstanceState = null;
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_menu);
			// Used in OnCreateOptionsMenu to prefill the search box, unless it equals the
			// current-position label.
			queryAddress = Intent.GetStringExtra("QUERY_INFO");
            fragmentId = Intent.GetIntExtra("FRAGMENT_ID", -1);

			// The favourites-and-recents list is the starting screen; results only replace it once
			// a search returns rows.
			ShowPreferitiRecentiFragment();

			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.SetDisplayShowTitleEnabled(false);

			FindViewById<ImageView>(Resource.Id.toolbar_logo).Visibility = ViewStates.Gone;
		}

        protected override void OnStart()
        {
            base.OnStart();
			FirebaseAnalyticsManager.TrackView(this, "cerca");
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
				MenuInflater.Inflate(Resource.Menu.search_menu, menu);
                SearchManager manager = (SearchManager)GetSystemService(Context.SearchService);
                SearchView myView = (SearchView)menu.FindItem(Resource.Id.action_search).ActionView;
                
                myView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
				myView.SetIconifiedByDefault(false);
				myView.OnActionViewExpanded();
                myView.QueryHint = LocalizedString.PlaceholderPaginaCerca;
				myView.QueryTextChange += async (s, args) =>
                {
                    if (IsConnectionAvailable())
                    {
                        // Both ends are trimmed before the length test. For example, "  Roma "
                        // becomes "Roma", four characters, which is long enough to search, while
                        // "via" falls back to the favourites list.
                        searchTerm = args.NewText.TrimEnd().TrimStart();
                        if (string.IsNullOrEmpty(searchTerm) || searchTerm.Length < 4)
                        {
							ShowPreferitiRecentiFragment();
                        }
                        else
                        {
                            // Each change starts its own request, and none is cancelled here; a
                            // reply to a term that is no longer the one typed is not shown.
                            await ShowResultsAsync(searchTerm);
                        }
                    }
                    else
                    {
                        // Offline, the alert is shown on every keystroke and searchTerm keeps its
                        // previous value.
                        DisplayAlertNoConnection(this);
                    }
                };

                // Set once the handler above is attached, so that it runs the search. Submitting
                // the current term re-runs the search if the menu is rebuilt after typing.
                myView.SetQuery(searchTerm, true);
                
                // A prefilled address is used only when nothing has been typed, and never when it
                // is the localized current-position label.
                if (string.IsNullOrEmpty(searchTerm) && !string.IsNullOrEmpty(queryAddress) && !queryAddress.Equals(LocalizedString.MiaPosizione))
                {
                    myView.SetQuery(queryAddress, true);
                }

                return base.OnCreateOptionsMenu(menu);
            }
            catch (Exception e)
            {
				// If the menu fails to build, returning false leaves the search view off the
				// screen.
				Console.WriteLine(e.Message);
				return false;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar Up arrow behaves like Back and returns a cancelled result.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                SetResultCanceledOfActivity();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

		public async Task ShowResultsAsync(string query)
		{
            try
            {
                // An empty or null result keeps whatever fragment is on screen, so the previous
                // results stay visible; so does a late reply to a term that the user has changed.
                mySearch = await new WsGeoCoderController().GetAsyncGeoGiromilano(query);
                if (query == searchTerm && mySearch != null && mySearch.rows != null && mySearch.rows.Count > 0)
                {
					ShowSearchResultFragment();
					showPlaceFragment.UpdateSearchResults(mySearch.rows);
                }

            }
            catch (Exception e)
            {
				// Failures are only reported to analytics; the screen keeps whatever it was
				// showing.
				FirebaseAnalyticsManager.TrackError(this, "SearchViewActivity - GetAsyncGeoGiromilano" + e.Message);
            }
		}

        // The fragment is replaced only when it is not already showing, so each later result just
        // updates the rows in the same instance. CommitNow puts the fragment in place
        // synchronously, before UpdateSearchResults is called on it.
        private void ShowSearchResultFragment()
        {
            if (!IsFragmentVisible(SEARCH_RESULTS_FRAGMENT))
            {
                if (showPlaceFragment == null)
                    showPlaceFragment = new Fragments.ShowPlaceFragment();

                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment, showPlaceFragment, SEARCH_RESULTS_FRAGMENT).CommitNow();
            }
        }

        private void ShowPreferitiRecentiFragment()
        {
            // Old rows are cleared before the list is swapped out, so stale results do not
            // reappear when the results fragment is shown again.
            if (showPlaceFragment != null && IsFragmentVisible(SEARCH_RESULTS_FRAGMENT))
                showPlaceFragment.CleanSearchResults();

            if (!IsFragmentVisible(FAV_RECENTI_FRAGMENT))
            {
                if (searchPreferredPlaceFragment == null)
                    searchPreferredPlaceFragment = Fragments.SearchPreferredPlaceFragment.NewInstance(fragmentId);

                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment, searchPreferredPlaceFragment, FAV_RECENTI_FRAGMENT).CommitNow();
            }
        }

		public override void OnBackPressed()
        {
            SetResultCanceledOfActivity();
            base.OnBackPressed();
        }

        private void SetResultCanceledOfActivity()
        {
            CancelTasks();
            Intent intentBack = new Intent(this, typeof(MainActivity));
            // The around-me marker is added to the cancel intent for every caller except the
            // route-arrival picker.
            if (Intent.GetIntExtra("FRAGMENT_ID", -1) != (int)SelectPlaceFragment.eTypeFragment.eTFPercorsoArrivo)
                intentBack.PutExtra("EXTRA_DATA", (int)eTypeAttraversamento.eAroundMe);

            SetResult(Result.Canceled, intentBack);
            Finish();
        }

        private Intent GetIntentForPath(string address, double lat, double lon)
        {
            Intent returnIntent = new Intent(this, typeof(MainActivity));

            // An existing route request, passed as JSON, is updated in place so its other endpoint
            // is kept; when there is none, a new request is started.
            string request = Intent.GetStringExtra("REQ");
            RequestPercorso myPercorso = !string.IsNullOrEmpty(request) ? JsonConvert.DeserializeObject<RequestPercorso>(request) : null;
            // Defaults to false when the extra is absent, and is passed to UpdateRequestPercorso
            // together with the chosen place.
            bool isFrom = Intent.GetBooleanExtra("IS_FROM", false);
            if (myPercorso == null)
                myPercorso = new RequestPercorso();
            
            myPercorso.UpdateRequestPercorso(isFrom, address, lat, lon);
            returnIntent.PutExtra("REQ", JsonConvert.SerializeObject(myPercorso));
            return returnIntent;
        }

        private Intent GetIntentForAroundMe(Poi poi)
        {
			CancelTasks();
			var returnIntent = new Intent(this, typeof(MainActivity));
            returnIntent.PutExtra("EXTRA_DATA", (int)eTypeAttraversamento.eAroundMe);
            returnIntent.PutExtra("POI", JsonConvert.SerializeObject(poi));
			return returnIntent;
		}

        // Whether a result is sent depends on the caller's FRAGMENT_ID. Any value other than home
        // or route arrival, including a missing extra, returns without setting a result or
        // finishing, so the screen stays open.
        private void SetResultOkOfActivity(string name, double lat, double lon, int? poiId)
        {
			CancelTasks();
			Intent returnIntent = null;
            switch (Intent.GetIntExtra("FRAGMENT_ID", -1))
            {
                case (int)SelectPlaceFragment.eTypeFragment.eTFHome:
					Poi poi = null;
					// A null or zero id means a plain address, so a POI is built from the name and
					// coordinates. For example, a recent entry with id_Poi 0 becomes an ad hoc POI
					// titled with its description.
					if (poiId == null || poiId == 0)
					{
						poi = new Poi()
						{
							title = name,
							lat = lat,
							lon = lon
						};
					}
					else
						poi = DataPoiController.GetPoiByPoiId(poiId.Value);
					// A POI id that cannot be found locally sends nothing back and leaves the
					// activity open.
					if (poi == null)
						return;
					returnIntent = GetIntentForAroundMe(poi);
                    break;
                case (int)SelectPlaceFragment.eTypeFragment.eTFPercorsoArrivo:
                    returnIntent = GetIntentForPath(name, lat, lon);
                    break;
				default:
                    return;
            }
            if (returnIntent != null)
            {
                SetResult(Result.Ok, returnIntent);
				Finish();
            }
        }

		protected override void OnDestroy()
		{
			base.OnDestroy();
			CancelTasks();

			if (showPlaceFragment != null)
			{
				showPlaceFragment.Dispose();
				showPlaceFragment = null;
			}

			if (searchPreferredPlaceFragment != null)
			{
				searchPreferredPlaceFragment.Dispose();
				searchPreferredPlaceFragment = null;
			}
		}

		private void CancelTasks()
		{
			// After cancelling, the source is disposed and the field is set to null, so a second
			// call from another exit path does nothing.
			if (tokenUpdateSource != null)
			{
                tokenUpdateSource.Cancel();
                tokenUpdateSource.Dispose();
                Log.Warn("HOME", "Thread token cancelled");
			}
			tokenUpdateSource = null;
		}

		private bool IsFragmentVisible(string tag)
		{
			AndroidX.Fragment.App.Fragment fragTag = SupportFragmentManager.FindFragmentByTag(tag);
			// A fragment counts as visible only if it is found by tag, reports IsVisible and has a
			// view.
			if (fragTag != null && fragTag.IsVisible && fragTag.View != null)
				return true;

			return false;
		}

		#region SearchViewInterface
		public void OnRowSelected(Row rowSelected, Coordinates coordinate)
        {
			int type = 0;
			// A missing or non-numeric POI type parses to 0, so the row is treated as a plain
			// address with no POI id. For example, "3" makes rowSelected.id the POI id.
			int.TryParse(rowSelected.id_poitype, out type);
			int? poi_id = null;
			if (type != 0)
				poi_id = rowSelected.id;
            SetResultOkOfActivity(rowSelected.name, coordinate.lat, coordinate.lon, poi_id);
        }

		public void OnRowSelected(Recenti recente)
		{
			SetResultOkOfActivity(recente.descr, recente.lat, recente.lon, recente.id_Poi);
		}

		public void OnRowSelected(FavouriteAddresses preferito)
        {
            // Saved addresses carry no POI id, so in the home case they always become an ad hoc
            // POI.
            SetResultOkOfActivity(preferito.DescrUtente, preferito.Lat, preferito.Lon, null);
        }

		public void OnRowSelected(Adapters.CustomStatusPoi preferito)
		{
			var poi = DataPoiController.GetPoiByPoiId(preferito.myPoi.poi_id);
			// A favourite whose POI is no longer in local data returns nothing, as an unresolved
			// POI id does in SetResultOkOfActivity.
			if (poi == null)
				return;
			SetResultOkOfActivity(poi.title, poi.lat, poi.lon, poi.poi_id);
		}

        public void OnRowSelected(LatLng location, string address)
        {
            SetResultOkOfActivity(address, location.Latitude, location.Longitude, null);
        }

        public void FinishActivityWithParams(int fragId)
        {
			// Sends back only the requested fragment id under EXTRA_DATA, with an OK result and no
			// place.
			Utility.HideSoftKeyboard(this);
			CancelTasks();
			Intent intentBack = new Intent(this, typeof(MainActivity));
            intentBack.PutExtra("EXTRA_DATA", fragId);
			SetResult(Result.Ok, intentBack);
			Finish();
		}
		#endregion
	}
}
