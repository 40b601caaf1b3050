/*
 * Runs a route-calculation screen that builds one shared request object, SharedUtility.tempReq,
 * and sends it to a route service. OnCreate fills that request from the serialized arguments or
 * creates a new one. The search launches, the date and time pickers, the spinners, the invert icon
 * and the saved-route list then edit or replace that same static object. UpdateUI copies its
 * descriptions and date back into the text views. The calculate button runs
 * CheckParamsForPathCalculation and then CalculatePath, which turns the spinner keys into numeric
 * codes, calls WsGeoCoderController, saves a recent entry and opens ShowResultPathActivity with
 * the result.
 */
using System;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;
using LORRADEX.CoreShared.Utils;
using Android.Util;
using LorbeVo;
using System.Linq;
using LorbeVo.GlobalItems;
using Xamarin.Essentials;
using Android.Content.PM;
using Android.Locations;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android;
using Android.Gms.Location;
using static LorbeVo.Fragments.PathFragment;
using LORRADEX.BL.Entity;
using LorbeVo.Adapters;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using WebViewActivity = LorbeVo.WebViewActivity;
using Newtonsoft.Json;
using LORRADEX.CoreShared;
using AndroidX.Core.App;

namespace LorbeVo.Fragments
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
	public class PathFragment : Fragment
	{

		/// <summary>
		/// Bundle key under which NewInstance stores the serialized request; the search launches
		/// reuse it as the extra name for the same JSON.
		/// </summary>
		const string REQ = "REQ";

		public static readonly string TAG = typeof(PathFragment).Name.ToUpper();

		/// <summary>
		/// Display keys currently chosen in the two spinners. They stay null until OnCreateView
		/// fills the adapters, and CalculatePath looks them up in the route dictionaries to get
		/// numeric codes.
		/// </summary>
		string myKeyPathBy = null;
		string myKeyPathMode = null;

		TextView searchFromText;
		TextView searchToText;
		TextView whenText;

		MainActivity mainActivity = null;
		FavouritesSectionedListAdapter favouritesSectionedListAdapter = null;

		ListView listFavourites;
		ProgressBar progressBar = null;

		/// <summary>
		/// Date and time being assembled by the two pickers; each picker callback replaces only its
		/// own part and keeps the other part from this field.
		/// </summary>
		DateTime selectedDate;

		/// <summary>
		/// The string is stored unchanged; a null or empty value makes OnCreate start from a fresh
		/// RequestPercorso.
		/// </summary>
		public static PathFragment NewInstance(string requestPathSerialized)
		{
			Log.Info(TAG, "NewInstance");

			PathFragment fragment = new PathFragment();
			Bundle args = new Bundle();
			args.PutString(REQ, requestPathSerialized);
			fragment.Arguments = args;

			return fragment;
		}


		public override void OnCreate(Bundle savedInstanceState)
		{


			base.OnCreate(savedInstanceState);
			mainActivity = (MainActivity)Activity;
			// When the argument is present it always replaces the shared request, even one left by
			// an earlier screen. An empty string yields null here, which the next check turns into
			// a new request. Without the argument, any previous tempReq is kept as it is.
			if (Arguments != null && Arguments.ContainsKey(REQ))
			{
				var requestSerialized = Arguments.GetString(REQ);

				SharedUtility.tempReq =
						!String.IsNullOrEmpty(requestSerialized) ?
						Newtonsoft.Json.JsonConvert.DeserializeObject<RequestPercorso>(requestSerialized)
						: null;

			}

			// From here on tempReq is assumed non-null; most methods below dereference it without
			// checking.
			if (SharedUtility.tempReq == null)
			{
				SharedUtility.tempReq = new RequestPercorso();
			}

			Utility.ShowMapLink = false;
			HasOptionsMenu = true;
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.fragment_path, null);
			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
			view.FindViewById<TextView>(Resource.Id.label_calcola_percorso).Text = LORRADEX.CoreShared.LocalizedString.CalcolaPercorso;
			view.FindViewById<TextView>(Resource.Id.label_da).Text = LORRADEX.CoreShared.LocalizedString.Da;
			view.FindViewById<TextView>(Resource.Id.label_a).Text = LORRADEX.CoreShared.LocalizedString.A;
			view.FindViewById<TextView>(Resource.Id.labe_when).Text = LORRADEX.CoreShared.LocalizedString.Quando;
			view.FindViewById<TextView>(Resource.Id.labe_modality).Text = LORRADEX.CoreShared.LocalizedString.Modalita;
			view.FindViewById<TextView>(Resource.Id.labe_mean).Text = LORRADEX.CoreShared.LocalizedString.Mezzi;


			searchFromText = view.FindViewById<TextView>(Resource.Id.search_from_text);
			searchFromText.Hint = LORRADEX.CoreShared.LocalizedString.PlaceholderPartenza;
			searchToText = view.FindViewById<TextView>(Resource.Id.search_to_text);
			searchToText.Hint = LORRADEX.CoreShared.LocalizedString.PlaceholderDestinazione;


			// The current position is used as the origin only when no start latitude is set yet.
			// On API 23 and above both location permissions must already be granted; below 23
			// runtime permissions do not exist, so the call is always made.
			if (SharedUtility.tempReq.latStart == null)
			{
				if (((int)Android.OS.Build.VERSION.SdkInt >= 23 &&
							Context.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted &&
							Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted) ||
							(int)Android.OS.Build.VERSION.SdkInt < 23)
				{
					SetMiaPosizione(searchFromText);
				}
			}

			searchFromText.Click += SearchFromText_Click;
			searchToText.Click += SearchToText_Click;


			whenText = view.FindViewById<TextView>(Resource.Id.search_when_text);
			whenText.Click += WhenHandleAction;

			// This shows the current time at first, but OnStart calls UpdateUI, which overwrites
			// the text from tempReq.Date.
			whenText.Text = DateExtension.FormatDateInText(DateTime.Now);
			selectedDate = DateTime.Now;

			ImageView changeUserTypeImageView = view.FindViewById<ImageView>(Resource.Id.invert_icon);
			changeUserTypeImageView.Click += delegate
			{
				this.InvertPath();
			};

			Spinner spinnerPathBy = view.FindViewById<Spinner>(Resource.Id.spinner_path_by);
			spinnerPathBy.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(SpinnerBy_ItemSelected);
			Spinner spinnerPathMode = view.FindViewById<Spinner>(Resource.Id.spinner_path_mode);
			spinnerPathMode.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(SpinnerMode_ItemSelected);


			ArrayAdapter<string> adapterPathBy = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item);
			ArrayAdapter<string> adapterPathMode = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item);


			// Setup Spinner
			if (SharedUtility.Instance() != null && SharedUtility.Instance().RouteAllOptionIT != null && SharedUtility.Instance().RouteTransportMeanIT != null)
			{
				// Any language other than "it" uses the EN dictionaries. The dictionary keys are
				// the texts shown in the spinners, and their int values are the codes sent with
				// the request.
				if (AppPreferences.LanguageApp == "it")
				{
					foreach (var vitem in SharedUtility.Instance().RouteAllOptionIT)
					{
						adapterPathBy.Add(vitem.Key);
					}
					foreach (var vitem in SharedUtility.Instance().RouteTransportMeanIT)
					{
						adapterPathMode.Add(vitem.Key);
					}
				}
				else
				{
					foreach (var vitem in SharedUtility.Instance().RouteAllOptionEN)
					{
						adapterPathBy.Add(vitem.Key);
					}
					foreach (var vitem in SharedUtility.Instance().RouteTransportMeanEN)
					{
						adapterPathMode.Add(vitem.Key);
					}
				}
				// The stored keys default to the first entries. Clearing option and transportMean
				// makes CalculatePath derive both codes from the spinner selection rather than
				// from values carried in the incoming request.
				myKeyPathBy = adapterPathBy.GetItem(0);
				myKeyPathMode = adapterPathMode.GetItem(0);
				SharedUtility.tempReq.option = null;
				SharedUtility.tempReq.transportMean = null;
			}


			adapterPathBy.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			// Apply the adapter to the spinner
			spinnerPathBy.Adapter = adapterPathBy;

			adapterPathMode.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			// Apply the adapter to the spinner
			spinnerPathMode.Adapter = adapterPathMode;




			TextView calculateButton = view.FindViewById<TextView>(Resource.Id.show_path_text);
			calculateButton.Text = LORRADEX.CoreShared.LocalizedString.Calcola;
			// Validation can return false and still lead to a calculation: in the out-of-hours
			// case its dialog confirm action calls CalculatePath itself.
			calculateButton.Click += async (object o, EventArgs e) =>
			{
				if (this.CheckParamsForPathCalculation())
				{
					await this.CalculatePath();
				}
			};



			// Setup ListView
			listFavourites = view.FindViewById<ListView>(Resource.Id.listFavourites);
			listFavourites.ItemClick += ListFavourites_ItemClick;
			listFavourites.Focusable = false;

			return view;
		}

		/// <summary>
		/// Refreshes the text views from tempReq each time the fragment starts, so they show
		/// whatever the shared request holds at that moment.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			FirebaseAnalyticsManager.TrackView(RequireContext(), "calcola_percorso");
			this.UpdateUI();
		}

		public override void OnResume()
		{
			base.OnResume();

			// The old adapter is detached and disposed before a new one is built, and
			// LoadFavouritesInfo then fills the new one. Without this, each resume would add the
			// sections again.
			if (favouritesSectionedListAdapter != null)
			{
				listFavourites.Adapter = null;
				favouritesSectionedListAdapter.Dispose();
			}

			favouritesSectionedListAdapter = new FavouritesSectionedListAdapter(mainActivity);

			this.LoadFavouritesInfo();
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			// Only the two search handlers are removed; the handlers on whenText, the spinners and
			// the list are left attached.
			searchFromText.Click -= SearchFromText_Click;
			searchToText.Click -= SearchToText_Click;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.menu_tariffe, menu);
			menu.FindItem(Resource.Id.tariffe).SetTitle(LORRADEX.CoreShared.LocalizedString.Tariffe);
			base.OnCreateOptionsMenu(menu, inflater);

		}


		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			switch (item.ItemId)
			{
				case Resource.Id.tariffe:
					{
						this.ShowTariffe();
						return true;
					}
			}
			return base.OnOptionsItemSelected(item);
		}

		protected void ShowTariffe()
		{
			// The page is picked by language, with the same "it" versus any other rule used
			// elsewhere, and shown in WebViewActivity through two string extras.
			var url = AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().STIMBInfoIT : SharedUtility.Instance().STIMBInfoEN;

			var Intent = new Android.Content.Intent(Activity, typeof(WebViewActivity));
			Intent.PutExtra("TITLE_Data", LORRADEX.CoreShared.LocalizedString.Tariffe);
			Intent.PutExtra("URL_Data", url);
			StartActivity(Intent);
		}
		protected void WhenHandleAction(object sender, EventArgs e)
		{
			System.Console.WriteLine("WhenHandleAction");

			try
			{
				// Date and time are chosen in sequence. If selectedDate is 14:30 and another day
				// is picked, the value becomes that day at 14:30; the request and text are updated
				// and the time picker opens. Picking 09:15 then gives that day at 09:15:00.
				// Seconds are always 0.
				var fragment = DatePickerFragment.NewInstance(delegate (DateTime dateDateTime)
				{
					this.selectedDate = new DateTime(dateDateTime.Year, dateDateTime.Month, dateDateTime.Day, selectedDate.Hour, selectedDate.Minute, 0);

					SharedUtility.tempReq.UpdateDateTime(selectedDate);

					whenText.Text = DateExtension.FormatDateInText(selectedDate);

					var timeFragment = TimePickerFragment.NewInstance(delegate (DateTime timeDateTime)
					{
						this.selectedDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, timeDateTime.Hour, timeDateTime.Minute, 0);
						SharedUtility.tempReq.UpdateDateTime(selectedDate);

						whenText.Text = DateExtension.FormatDateInText(selectedDate);
					});

					timeFragment.Show(Activity.SupportFragmentManager, TimePickerFragment.TAG);
				}, false);
				fragment.Show(Activity.SupportFragmentManager, DatePickerFragment.TAG);
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
			}
		}

		/// <summary>
		/// The reverse-geocoding call is awaited only for its side effects: its result is discarded
		/// and any error is just logged. The start coordinates and label are then set from the user
		/// location whether or not that call succeeded.
		/// </summary>
		protected async void SetMiaPosizione(TextView text)
		{
			try
			{
				await LORRADEX.CoreShared.Utils.LocationManager.GetReverseLocationAsync(
						LORRADEX.CoreShared.Utils.LocationManager.UserLocation.Latitude,
						LORRADEX.CoreShared.Utils.LocationManager.UserLocation.Longitude);
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc.Message);
			}

			// Only latStart and lonStart are read from this temporary request; the start
			// description is set separately to the same label.
			var referenceGeo = new RequestPercorso(true, LocalizedString.MiaPosizione, LORRADEX.CoreShared.Utils.LocationManager.UserLocation.Latitude, LORRADEX.CoreShared.Utils.LocationManager.UserLocation.Longitude);
			SharedUtility.tempReq.latStart = referenceGeo.latStart;
			SharedUtility.tempReq.lonStart = referenceGeo.lonStart;
			SharedUtility.tempReq.startDescr = LocalizedString.MiaPosizione;

			MainThread.BeginInvokeOnMainThread(() =>
			{
				this.UpdateUI();
			});
		}

		protected void UpdateUI()
		{
			// Posts to the main thread, so this can be called from async continuations. Any
			// exception, for example while converting tempReq.Date, is logged and the views keep
			// their old text.
			MainThread.BeginInvokeOnMainThread(() =>
			{

				try
				{
					if (SharedUtility.tempReq != null)
					{
						this.searchToText.Text = SharedUtility.tempReq.endDescr;
						this.searchFromText.Text = SharedUtility.tempReq.startDescr;
						this.whenText.Text = DateExtension.FormatDateInText(DateExtension.ToDateTime(SharedUtility.tempReq.Date));
					}
				}
				catch (Exception exc)
				{
					System.Console.WriteLine(exc.Message);
				}
			});
		}

		protected void SearchFromText_Click(object sender, EventArgs e)
		{
			// Opens the search screen with request code 1. IS_FROM marks the origin side,
			// QUERY_INFO carries the current origin text, and REQ carries the whole request as
			// JSON, or an empty string when there is none. The result goes to the hosting
			// activity, because it is started through Activity.StartActivityForResult.
			var Intent = new Android.Content.Intent(Activity, typeof(SearchViewActivity));
			Intent.PutExtra("FRAGMENT_ID", 3);
			Intent.PutExtra("IS_FROM", true);
			Intent.PutExtra("QUERY_INFO", SharedUtility.tempReq?.startDescr ?? string.Empty);
			Intent.PutExtra(REQ, SharedUtility.tempReq != null ? Newtonsoft.Json.JsonConvert.SerializeObject(SharedUtility.tempReq) : string.Empty);
			Activity.StartActivityForResult(Intent, 1);
		}

		protected void SearchToText_Click(object sender, EventArgs e)
		{
			// Same launch as the origin search, except that IS_FROM is false and the query is the
			// destination text.
			var Intent = new Android.Content.Intent(Activity, typeof(SearchViewActivity));
			Intent.PutExtra("FRAGMENT_ID", 3);
			Intent.PutExtra("IS_FROM", false);
			Intent.PutExtra("QUERY_INFO", SharedUtility.tempReq?.endDescr ?? string.Empty);
			Intent.PutExtra(REQ, SharedUtility.tempReq != null ? Newtonsoft.Json.JsonConvert.SerializeObject(SharedUtility.tempReq) : string.Empty);
			Activity.StartActivityForResult(Intent, 1);
		}


		protected async void ListFavourites_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Rows that are not a JavaObjectHandler give null and are ignored, as are wrapped
			// objects other than RecentiPercorso. A matching row replaces the shared request and
			// runs the calculation directly, without CheckParamsForPathCalculation.
			var sectionedAdapter = (sender as ListView).Adapter as FavouritesSectionedListAdapter;
			var item = sectionedAdapter.GetItem(e.Position) as JavaObjectHandler;

			if (item != null && item.Instance is RecentiPercorso)
			{
				SharedUtility.tempReq = new RequestPercorso(item.Instance as RecentiPercorso);
				this.UpdateUI();
				await this.CalculatePath();
			}
		}

		private void LoadFavouritesInfo()
		{
			// Saved routes are split in two. Favourites are all kept, newest DataVisualizzazione
			// first. Non-favourites are ordered the same way and cut to RecentsCountMax. The
			// recents section is added before the favourites section.
			var listRecents = DataRecentiPercorsoController.GetRecentiPercorsos().ToList();

			if (listRecents != null && listRecents.Count > 0)
			{
				// Inside this block this local list hides the listFavourites ListView field; after
				// the block the name refers to the field again.
				var listFavourites = listRecents.Where(x => x.indPreferito == true).OrderByDescending(x => x.DataVisualizzazione).ToList();
				var listRecenti = listRecents.Where(x => x.indPreferito == false).OrderByDescending(x => x.DataVisualizzazione).Take(SharedUtility.Instance().RecentsCountMax).ToList();

				if (listRecenti != null && listRecenti.Count > 0)
				{
					FavouritesType favouritesType = new FavouritesType
					{
						Type = TableTypeSeach.Percorso,
						title = LORRADEX.CoreShared.LocalizedString.Recenti,
						listRecentiPercorso = listRecenti
					};

					favouritesSectionedListAdapter.AddSection(favouritesType.title, new RecentiPercorsoAdapter(mainActivity, favouritesType.listRecentiPercorso));
				}

				if (listFavourites != null && listFavourites.Count > 0)
				{
					FavouritesType favouritesType = new FavouritesType
					{
						Type = TableTypeSeach.Percorso,
						title = LORRADEX.CoreShared.LocalizedString.Preferiti,
						listRecentiPercorso = listFavourites
					};

					favouritesSectionedListAdapter.AddSection(favouritesType.title, new RecentiPercorsoAdapter(mainActivity, favouritesType.listRecentiPercorso));
				}
			}

			if (favouritesSectionedListAdapter != null && favouritesSectionedListAdapter.Count > 0)
			{

				// The list height is fixed to the item count times 80 converted by DpToPixelsInt. For
				// example, 5 items give 5 × DpToPixelsInt(80). With no items the height and adapter
				// stay unchanged.
				var sizeItem = favouritesSectionedListAdapter.Count * Utility.DpToPixelsInt(80);
				listFavourites.LayoutParameters.Height = sizeItem;
				listFavourites.Adapter = favouritesSectionedListAdapter;
			}
		}
		/// <summary>
		/// The swap is delegated to the request's Inverti method; UpdateUI then shows the new
		/// values.
		/// </summary>
		public void InvertPath()
		{
			SharedUtility.tempReq.Inverti();

			// Aggiorno l'interfaccia
			this.UpdateUI();
		}

		/// <summary>
		/// The option code is cleared only when the key actually changes, so that CalculatePath
		/// derives it again from the new key. A selection event that repeats the stored key, such
		/// as the first one fired after the adapter is set, keeps the current option.
		/// </summary>
		protected void SpinnerBy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			Spinner spinner = (Spinner)sender;
			var key = (string)spinner.GetItemAtPosition(e.Position);
			if (key != myKeyPathBy)
			{
				SharedUtility.tempReq.option = null;
			}
			myKeyPathBy = key;

		}
		/// <summary>
		/// Same rule as the option spinner, applied to transportMean and myKeyPathMode.
		/// </summary>
		protected void SpinnerMode_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			Spinner spinner = (Spinner)sender;
			var key = (string)spinner.GetItemAtPosition(e.Position);
			if (key != myKeyPathMode)
			{
				SharedUtility.tempReq.transportMean = null;
			}
			myKeyPathMode = key;
		}

		/// <summary>
		/// The checks run in this order: connection, origin text, destination text, time window.
		/// The first failure shows an alert and returns false. The two fields are checked through
		/// their displayed text, not through coordinates.
		/// </summary>
		protected bool CheckParamsForPathCalculation()
		{
			if (!SharedUtility.IsConnectionAvailable())
			{
				ViewUtility.DisplayAlertNoConnection(Activity);
				return false;
			}

			if (string.IsNullOrEmpty(searchFromText.Text))
			{
				ViewUtility.DisplayAlert(
						(Android.App.Activity)Activity,
						LORRADEX.CoreShared.LocalizedString.Attenzione,
						LORRADEX.CoreShared.LocalizedString.SelezionaDa);
				return false;
			}

			if (string.IsNullOrEmpty(searchToText.Text))
			{
				ViewUtility.DisplayAlert(
						(Android.App.Activity)Activity,
						LORRADEX.CoreShared.LocalizedString.Attenzione,
						LORRADEX.CoreShared.LocalizedString.SelezionaA);
				return false;
			}

			var fasceOrariePercorso = SharedUtility.Instance().CalcolaPercorsoMsgFuoriOrario;

			// The message appears only when the request time is strictly after the window start
			// and strictly before its end. With a window of 01:00–05:00, 03:00 shows the message
			// but exactly 01:00 does not. Confirming the dialog calculates; the method still
			// returns false, so the click handler does not calculate a second time.
			if (fasceOrariePercorso != null)
			{
				if ((TimeSpan.Compare(fasceOrariePercorso.GetStartTime(), SharedUtility.tempReq.GetDatetime().TimeOfDay) == -1))
				{
					if ((TimeSpan.Compare(SharedUtility.tempReq.GetDatetime().TimeOfDay, fasceOrariePercorso.GetEndTime()) == -1))
					{
						ViewUtility.DisplayAlert(mainActivity, LocalizedString.Attenzione,
							AppPreferences.LanguageApp == "it" ? fasceOrariePercorso.MessageIt : fasceOrariePercorso.MessageEn,
						 LocalizedString.OK, LocalizedString.No,
							async () =>
							{
								await this.CalculatePath();
							});

						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Spinner keys are resolved to codes, but only for fields that are still null, so codes
		/// kept in the request stay as they are. A key missing from the dictionary leaves
		/// TryGetValue's out value at 0, which is then sent as "0".
		/// </summary>
		public async Task CalculatePath()
		{

			ShowProgressBar(true);

			if (SharedUtility.Instance() != null && SharedUtility.Instance().RouteAllOptionIT != null && SharedUtility.Instance().RouteTransportMeanIT != null)
			{
				int keyPathBy;
				int keyMode;

				if (AppPreferences.LanguageApp == "it")
				{
					SharedUtility.Instance().RouteAllOptionIT.TryGetValue(myKeyPathBy, out keyPathBy);
					SharedUtility.Instance().RouteTransportMeanIT.TryGetValue(myKeyPathMode, out keyMode);
				}
				else
				{
					SharedUtility.Instance().RouteAllOptionEN.TryGetValue(myKeyPathBy, out keyPathBy);
					SharedUtility.Instance().RouteTransportMeanEN.TryGetValue(myKeyPathMode, out keyMode);
				}

				if (SharedUtility.tempReq.option == null)
				{
					SharedUtility.tempReq.option = keyPathBy.ToString();
				}
				if (SharedUtility.tempReq.transportMean == null)
				{
					SharedUtility.tempReq.transportMean = keyMode.ToString();
				}
			}

			PercorsoData percorsoData = null;

			// Any exception from the service is reported to analytics and handled like a null
			// result, which shows the could-not-calculate alert.
			try
			{
				percorsoData = await new WsGeoCoderController().GetAsyncPercorso(SharedUtility.tempReq);
			}
			catch (Exception exc)
			{
				FirebaseAnalyticsManager.TrackError(Activity, "PathFragment - GetAsyncPercorso" + exc.Message);
			}

			if (percorsoData != null)
			{
				try
				{
					// A failure while saving the recent entry is only logged; the result screen
					// still opens.
					SharedUtility.tempReq.CreateRecente();

					// The record returned by the controller replaces tempReq.recente.
					SharedUtility.tempReq.recente = DataRecentiPercorsoController.InsertOrUpdateRecentiPercorso(SharedUtility.tempReq.recente);
				}
				catch (Exception exc)
				{
					System.Console.WriteLine(exc.Message);
				}

				// The result screen receives both the route data and the request as JSON and is
				// started with request code 1. The progress bar is hidden just before the launch.
				var Intent = new Android.Content.Intent(Activity, typeof(ShowResultPathActivity));
				Intent.PutExtra("DATI_PERCORSO", JsonConvert.SerializeObject(percorsoData));
				Intent.PutExtra("COORDINATE_PERCORSO", JsonConvert.SerializeObject(SharedUtility.tempReq));
				ShowProgressBar(false);
				Activity.StartActivityForResult(Intent, 1);
			}
			else
			{
				ShowProgressBar(false);
				ViewUtility.DisplayAlert((Android.App.Activity)Activity,
						LORRADEX.CoreShared.LocalizedString.Attenzione,
						LORRADEX.CoreShared.LocalizedString.ImpCalcPerc);
			}

		}

		/// <summary>
		/// Posted to the main thread so it can be called after awaits. The null check covers calls
		/// made before OnCreateView has found the bar.
		/// </summary>
		public void ShowProgressBar(bool show)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				if (progressBar != null)
				{
					progressBar.Visibility = show ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
				}
			});
		}
	}
}
