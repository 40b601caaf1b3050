/*
 * Takes a list of lines passed as JSON in its arguments, fetches their polylines in the background
 * and shows them in a child GoogleMapPoiFragment. A sliding panel below the map lists the lines.
 * OnViewCreated starts LoadPolylineOnMap on a pool thread with a cancellation token, and
 * OnDestroyView cancels that token. The loader checks the token after its await and posts view
 * changes to the UI thread. Tapping a listed line opens that line's detail screen in a new
 * DetailsActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using LorbeVo.Adapters;

using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using LORRADEX.BL.Entity;

using Newtonsoft.Json;
using Xamarin.Essentials;

using AndroidX.Core.Content;
using AndroidX.Fragment.App;

using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Util;
using Android.Graphics;
using System.Threading.Tasks;
using Cheesebaron.SlidingUpPanel;

namespace LorbeVo.Fragments
{
	public class FindLinesMapFragment : Fragment
	{
		protected const string LINES = "lines";
		protected DetailsActivity m_context;
		protected ListView listBusStop;
		protected List<Linee> m_listLines;
		protected FrameLayout layoutMap;

		/// <summary>
		/// Cancelled and dropped by CancelTasks, both before a new load starts and when the view is
		/// destroyed.
		/// </summary>
		protected CancellationTokenSource tokenSource;
		protected CancellationToken token;

		protected GoogleMapPoiFragment googleMapPoiFragment;

		public SlidingUpPanelLayout slidingLayout;

		/// <summary>
		/// Stores the lines as JSON under LINES in the arguments bundle, where OnCreate reads them
		/// back.
		/// </summary>
		public static FindLinesMapFragment NewInstance(List<Linee> lines)
		{
			Log.Info("FindLinesMapFragment", "NewInstance");
			FindLinesMapFragment f = new FindLinesMapFragment();

			Bundle args = new Bundle();
			args.PutString(LINES, JsonConvert.SerializeObject(lines));
			f.Arguments = args;

			return f;
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			m_context = (DetailsActivity)Activity;

			if (Arguments != null)
			{
				if (Arguments.ContainsKey(LINES))
				{
					string linesJson = Arguments.GetString(LINES);
					// A missing or empty string leaves m_listLines null, and LoadPolylineOnMap
					// passes it on unchanged.
					m_listLines = !string.IsNullOrEmpty(linesJson) ? JsonConvert.DeserializeObject<List<Linee>>(linesJson) : null;
				}
			}

			HasOptionsMenu = false;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			slidingLayout = (SlidingUpPanelLayout)inflater.Inflate(Resource.Layout.layoutMappaPoi, null);

			return slidingLayout;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			slidingLayout.ShadowDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.above_shadow);
			slidingLayout.CoveredFadeColor = Color.Transparent;
			// With sliding disabled, the panel stays at the fixed height set after the polylines
			// load.
			slidingLayout.SlidingEnabled = false;

			layoutMap = slidingLayout.FindViewById<FrameLayout>(Resource.Id.layoutMapPoi);
			layoutMap.SetBackgroundColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.white_smoke)));

			listBusStop = slidingLayout.FindViewById<ListView>(Resource.Id.listBusStop);
			listBusStop.ItemClick += ListBusStop_ItemClick;
			slidingLayout.DragView = listBusStop;

			try
			{
				CancelTasks();
				tokenSource = new CancellationTokenSource();
				token = tokenSource.Token;
				// LoadPolylineOnMap is async void, so Task.Run only covers its start up to the
				// first await; the method checks the token itself.
				Task.Run(() => LoadPolylineOnMap(layoutMap, token), token);
			}
			catch (Exception exc)
			{
				FirebaseAnalyticsManager.TrackError(Activity, "FindLinesMapFragment - OnCreate" + exc.Message);
			}
		}

		public override void OnStart()
		{
			base.OnStart();

			FirebaseAnalyticsManager.TrackView(Activity, "mappa_cerca_linee");
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.toolbar_menu_map_views, menu);
			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			if (id == Resource.Id.ptStop_poi_menu_bar_item_preferences)
			{
				try
				{
					if (SharedUtility.IsConnectionAvailable())
						googleMapPoiFragment.OpenPreferences(null, null);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}

				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			Activity.InvalidateOptionsMenu();
		}

		public override void OnDestroyView()
		{
			// Cancelling first makes an in-flight load stop at its next token check instead of
			// touching the destroyed views.
			CancelTasks();

			base.OnDestroyView();
		}
		public override void OnDestroy()
		{
			base.OnDestroy();

			if (m_listLines != null)
				m_listLines.Clear();

			listBusStop.ItemClick -= ListBusStop_ItemClick;

			slidingLayout.Dispose();

		}

		protected void CancelTasks()
		{
			if (tokenSource != null)
				tokenSource.Cancel();
			tokenSource = null;
		}
		protected void ListBusStop_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The position indexes m_listLines directly, which works because the panel adapter is
			// built from the same list in the same order.
			Linee item = m_listLines[e.Position];

			// Only names starting with M, ignoring case in the current culture, get the Metro type
			// value; every other name passes 0.
			int metroSect = 0;
			if (item.name.StartsWith("M", StringComparison.CurrentCultureIgnoreCase))
				metroSect = (int)Linee.LineType.Metro;

			ShowDetailsOfSingleLine(metroSect, item);
		}
		/// <summary>
		/// Metro opens MetroDetailsLine with veletta in the title and the HTML description. Any
		/// other value opens bus details, titled only when descr starts with Tram or Bus. Both use
		/// StartActivity, so no result comes back.
		/// </summary>
		protected void ShowDetailsOfSingleLine(int sect, Linee line)
		{
			if (sect == (int)Linee.LineType.Metro)
			{
				Intent intent = new Intent(Activity, typeof(DetailsActivity));
				intent.PutExtra("FRAGMENT_ID", DetailsActivity.MetroDetailsLine);
				intent.PutExtra("LINE_ID", line.id.ToString());
				intent.PutExtra("DETAILS_TITLE", LocalizedString.Metropolitana + " " + line.veletta);
				intent.PutExtra("LINE_DESC_HTML", line.descrHTML);

				StartActivity(intent);
			}
			else
			{
				Intent intent = new Intent(Activity, typeof(DetailsActivity));
				intent.PutExtra("FRAGMENT_ID", DetailsActivity.BusDetailsLineByLineId);
				intent.PutExtra("LINE_ID", line.id.ToString());

				if (line.descr.StartsWith("Tram", StringComparison.CurrentCultureIgnoreCase))
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Tram + " " + line.name);
				else if (line.descr.StartsWith("Bus", StringComparison.CurrentCultureIgnoreCase))
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Bus + " " + line.name);

				StartActivity(intent);
			}
		}

		/// <summary>
		/// Stops early when offline or cancelled, and checks the token again after the fetch
		/// because the view may be gone by then. When no polylines come back, nothing is shown.
		/// </summary>
		protected async void LoadPolylineOnMap(FrameLayout layout, CancellationToken ct)
		{
			if (!SharedUtility.IsConnectionAvailable())
			{
				ViewUtility.DisplayAlertNoConnection(Activity);
				return;
			}

			try
			{
				if (ct.IsCancellationRequested)
				{
					return;
				}

				LineePolyline lines = null;

				// Requests the polylines for all lines in a single call.
				var tmp = await new WsLineeController().GetAsyncMultipleLineePolyline(m_listLines);
				lines = tmp;
				if (ct.IsCancellationRequested)
				{
					return;
				}
				if (lines != null && lines.polylines != null && lines.polylines.Count > 0)
				{
					// The panel gets 48 units per line, for example 3 lines give a panel of
					// DpToPixelsInt(144). The map's bottom margin is set to the same value so the
					// list does not cover it.
					var slidingLayoutHeight = Utility.DpToPixelsInt(m_listLines.Count * 48);
					try
					{
						var param = (ViewGroup.MarginLayoutParams)layout.LayoutParameters;
						// Runs on a pool thread, so the margin change is posted to the main
						// thread.
						MainThread.BeginInvokeOnMainThread(() =>
						{
							param.SetMargins(0, 0, 0, slidingLayoutHeight);
							layout.LayoutParameters = param;
						});
					}
					catch (Exception exc)
					{
						Console.Write(exc.Message);
					}

					// The map fragment receives the whole polyline result as JSON and draws it in
					// MultiLine mode inside layoutMapPoi.
					googleMapPoiFragment = GoogleMapPoiFragment.NewInstance(GoogleMapPoiFragment.MapTypes.MultiLine, JsonConvert.SerializeObject(lines));

					Activity.SupportFragmentManager
							.BeginTransaction()
							.Replace(Resource.Id.layoutMapPoi, googleMapPoiFragment, "GoogleMapPoiFragment")
							.Commit();

					m_context.RunOnUiThread(() =>
					{
						// The adapter receives lines.colors together with the same list that
						// ListBusStop_ItemClick indexes.
						listBusStop.Adapter = new FindLinesMapAdapter(m_context, m_listLines, lines.colors);
						slidingLayout.PanelHeight = slidingLayoutHeight;
					});
				}
			}
			catch (Exception exc)
			{
				FirebaseAnalyticsManager.TrackError(Activity, "FindLinesMapFragment - LoadPolylineOnMap" + exc.Message);
			}
		}
	}
}
