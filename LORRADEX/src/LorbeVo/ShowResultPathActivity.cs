/*
 * Shows computed route results in a single fragment container. The list fragment is built from the
 * DATI_PERCORSO and COORDINATE_PERCORSO extras. Choosing a journey swaps in a map fragment on the
 * back stack, so Back and Up pop the map or the "Preference" fragment before the activity
 * finishes. Marker and line clicks open DetailsActivity in a mode chosen by POI type, JSON detail
 * or web URL. An OK result from any of those details is passed back to this activity's caller, and
 * the activity then finishes.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using LorbeVo.Fragments;
using Android.Gms.Maps.Model;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LORRADEX.BL.Entity;
using static LorbeVo.Fragments.ShowGoogleMapFragment;
using Android.Content.PM;
using Newtonsoft.Json;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace LorbeVo
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]

	public class ShowResultPathActivity : AppCompatActivity,
															GoogleMapPoiFragment.IGoogleMap,
															Fragments.ShowResultPathFragment.IShowResultPathFragment
	{

		Fragments.ShowResultPathFragment showResultPathFragment;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// The saved bundle is discarded, so the list fragment is always created again from the
			// intent extras rather than restored.
			savedInstanceState = null;
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_show_result_path);

			var datiPercorso = Intent.GetStringExtra("DATI_PERCORSO");
			var coordinatePercorso = Intent.GetStringExtra("COORDINATE_PERCORSO");

			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.SetDisplayShowTitleEnabled(false);

			var toolbarImage = FindViewById<ImageView>(Resource.Id.toolbar_logo);
			var toolbarSubTitle = FindViewById<TextView>(Resource.Id.sottotitolo_toolbar);
			toolbarImage.Visibility = ViewStates.Gone;
			toolbarSubTitle.Visibility = ViewStates.Visible;
			toolbarSubTitle.Text = LocalizedString.Direzioni;

			showResultPathFragment = Fragments.ShowResultPathFragment.NewInstance(datiPercorso, coordinatePercorso);
			// The list fragment is not added to the back stack, so it is the root that Back
			// finishes from. CommitAllowingStateLoss does not throw if the state has already been
			// saved.
			SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentShowResultPath, showResultPathFragment, "showResultPathFragment").CommitAllowingStateLoss();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				// If an overlay fragment is showing, it is popped. Otherwise the activity finishes
				// when the list is visible, or falls back to the default back handling.
				Fragment fragTag = SupportFragmentManager.FindFragmentByTag(showResultPathFragment.Tag);
				if (IsFragmentVisible("Preference") || IsFragmentVisible("showGoogleMapFragment"))
				{
					SupportFragmentManager.PopBackStack();
				}
				else if (fragTag.IsVisible)
				{
					Finish();
				}
				else
					base.OnBackPressed();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

        public override void OnBackPressed()
		{
			Log.Debug("DetailsActivity", "OnBackPressed");
			// Mirrors the Up handling: an overlay is popped first, and the activity finishes only
			// when none is visible.
			if (IsFragmentVisible("Preference") || IsFragmentVisible("showGoogleMapFragment"))
			{
				SupportFragmentManager.PopBackStack();
				return;
			}

			Finish();
		}

		private bool IsFragmentVisible(string tag)
		{
			Fragment fragTag = SupportFragmentManager.FindFragmentByTag(tag);
			if (fragTag != null && fragTag.IsVisible && fragTag.View != null)
				return true;

			return false;
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (e.KeyCode == Keycode.Back)
			{
				// The suggestions label is hidden before the normal back handling runs.
				var suggestionsPoints = FindViewById<TextView>(Resource.Id.suggestions_point);
				if (suggestionsPoints != null)
					suggestionsPoints.Visibility = ViewStates.Invisible;
			}

			return base.OnKeyDown(keyCode, e);
		}

		#region IGoogleMap

		public void OnMarkerInfoClicked(int idPoi)
		{
			ShowDetailsOfPoi(idPoi);
		}

		/// <summary>
		/// This overload receives a line serialized as JSON, not a POI id, and opens that line's
		/// bus details. A parse failure is only written to the console.
		/// </summary>
		public void OnMarkerInfoClicked(string idPoi)
		{
			try
			{
				Linee myLine = JsonConvert.DeserializeObject<Linee>(idPoi);
				Intent intent = new Intent(this, typeof(DetailsActivity));
				intent.PutExtra("FRAGMENT_ID", DetailsActivity.BusDetailsLineByLineId);
				intent.PutExtra("LINE_ID", myLine.id.ToString());
				intent.PutExtra("DETAILS_TITLE", LocalizedString.Radiobus + " " + myLine.name);
				StartActivityForResult(intent, AttraversamentoActivity.eResultCodeDetails);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		private void ShowDetailsOfPoi(int id_poi)
		{
			Poi myPoi = DataPoiController.GetPoiById(id_poi);
			// Metro stops, surface stops and radiobus POIs open DetailsActivity with the POI type
			// id as the detail mode.
			if (myPoi != null && myPoi.PoiType != null && (myPoi.PoiType.id == (int)PoiTypeID.Metro || myPoi.PoiType.id == (int)PoiTypeID.FermateSup || myPoi.PoiType.id == (int)PoiTypeID.Radiobus))
			{
				Intent intent = new Intent(this, typeof(DetailsActivity));
				intent.PutExtra("FRAGMENT_ID", myPoi.PoiType.id);
				intent.PutExtra("POI", JsonConvert.SerializeObject(myPoi));
				intent.PutExtra("DETAILS_TITLE", myPoi.title);
				StartActivityForResult(intent, AttraversamentoActivity.eResultCodeDetails);
				return;
			}
			if (myPoi == null || myPoi.PoiType == null)
				return;

			// A POI with neither a detail URL nor JSON detail has nothing to show, so nothing
			// opens.
			if (string.IsNullOrEmpty(myPoi.PoiType.url_detail) && string.IsNullOrEmpty(myPoi.PoiJsonDetail))
				return;

			// A detail URL takes precedence over the generic JSON content.
			Intent intentDetailPoi = !string.IsNullOrEmpty(myPoi?.PoiType.url_detail) ?
												IntentOfWebViewPoiDetail(myPoi) :
												IntentOfGenericPoiDetail(myPoi);

			StartActivityForResult(intentDetailPoi, AttraversamentoActivity.eResultCodeDetails);

			FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
		}
		#endregion

		/// <summary>
		/// Map camera changes need no handling on this screen.
		/// </summary>
		public void OnMapCameraChange(LatLngBounds bbox, double zoom)
		{
		}


		#region IShowResultPathFragment
		public void OnPolylineClicked(WsLineeParameter param)
		{
			// The click is forwarded only while the map fragment is attached.
			Fragments.ShowGoogleMapFragment fragTag = (Fragments.ShowGoogleMapFragment)SupportFragmentManager.FindFragmentByTag("showGoogleMapFragment");
			if (fragTag != null)
			{
				fragTag.OnPolylineClicked(param);
			}
		}

		public void ShowDettaglioPercorso(Journey percoso, RequestPercorso request)
		{
			// The map is added to the back stack so that Back or Up returns to the result list.
			var showGoogleMapPercorsoFragment = Fragments.ShowGoogleMapFragment.NewInstance(percoso, request);
			if (showGoogleMapPercorsoFragment != null)
				SupportFragmentManager.BeginTransaction()
										.Replace(Resource.Id.fragmentShowResultPath, showGoogleMapPercorsoFragment, "showGoogleMapFragment")
										.AddToBackStack(null)
										.Commit();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// The flag is set after every returning activity, whatever its result.
			Utility.ShowMapLink = true;

			if (requestCode == AttraversamentoActivity.eResultCodeDetails && resultCode == Result.Ok)
			{
				// An OK result from a details screen is passed on unchanged to the caller, closing
				// this screen too.
				SetResult(resultCode, data);
				Finish();
			}
		}

		private Intent IntentOfWebViewPoiDetail(Poi poi)
		{
			Intent intent = new Intent(this, typeof(DetailsActivity));
			intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.eDetailsType.DetailWebPoi);
			intent.PutExtra("POI", JsonConvert.SerializeObject(poi));
			intent.PutExtra("DETAILS_TITLE", poi.title);
			return intent;
		}

		private Intent IntentOfGenericPoiDetail(Poi poi)
		{
			Intent intent = new Intent(this, typeof(DetailsActivity));
			intent.PutExtra("DETAILS_TITLE", poi.title);
			intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.eDetailsType.DetailGenericContent);
			intent.PutExtra("POI", JsonConvert.SerializeObject(poi));
			return intent;
		}

		#endregion IShowResultPathFragment

		#region ShowGoogleMapFragment.ICustomPoi
		/// <summary>
		/// Custom POIs always open the custom detail mode, carried as JSON under CUSTOM_POI.
		/// </summary>
		public void OnMarkerInfoClicked(CustomPoi customPoi)
		{
			Intent intentDetailPoi = IntentOfWebViewCustomPoiDetail(customPoi);

			StartActivityForResult(intentDetailPoi, AttraversamentoActivity.eResultCodeDetails);
			FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
		}

		private Intent IntentOfWebViewCustomPoiDetail(CustomPoi customPoi)
		{
			Intent intent = new Intent(this, typeof(DetailsActivity));
			intent.PutExtra("FRAGMENT_ID", (int)DetailsActivity.eDetailsType.DetailCustomPoi);
			intent.PutExtra("CUSTOM_POI", JsonConvert.SerializeObject(customPoi));
			intent.PutExtra("DETAILS_TITLE", customPoi.Title);
			return intent;
		}


		#endregion IShowGoogleMapFragment.ICustomPoi
	}
}
