/*
 * Hosts the navigation drawer and swaps one section fragment at a time into the content frame.
 * SetFragmentToShow is the single switch for this: it builds the fragment, sets the toolbar logo
 * or title, checks the drawer item and records the section in the static lastSelectedSection.
 * Drawer taps, the back button, results from child activities and callbacks from the map, search
 * and favourites fragments all lead into that switch, so lastSelectedSection decides where back
 * presses and cancelled results return. Push intents are read in OnCreate and OnNewIntent and open
 * a reservation detail, the travel cards section or a news page fetched in the background. A
 * cancellation source shared by LoadNewsPush and CancelTasks lets teardown keep a pending news
 * load from opening its page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using LorbeVo.Fragments;
using LorbeVo.MobileTicketing;
using Google.Android.Material.Navigation;
using Microsoft.AppCenter.Analytics;
using Android.Util;
using Fragment = AndroidX.Fragment.App.Fragment;
using Message = LORRADEX.BL.Entity.Message;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LorbeVo
{
    /// <summary>
    /// Locks the activity to portrait, so turning the device does not recreate it; state that must
    /// outlive a recreation for other reasons is kept in statics such as lastSelectedSection.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class MainActivity : AppCompatActivity, GoogleMapFragment.IGoogleMap, AroundMeFragment.IAroundMeFragment, FindStopFragment.IFindStop, FavouritesFragment.IFavourites, HomeFragment.IFavourites
    {
        #region Statics and fields
       
        /// <summary>
        /// Token passed to the news web calls in LoadNewsPush; it is taken from tokenUpdateSource
        /// when that source is created and is checked after the fetch, before any page is opened.
        /// </summary>
        protected CancellationToken tokenUpdate;
        /// <summary>
        /// Created on demand by LoadNewsPush and cancelled, disposed and set to null by
        /// CancelTasks, so the first push after a cancel gets a fresh source.
        /// </summary>
        protected CancellationTokenSource tokenUpdateSource;
        protected NavigationView navView;
        /// <summary>
        /// Set by the FindPlace and FindPlaceFromAroundMe cases before the search activity starts;
        /// OnActivityResult reads it to choose between AroundMe and Home when that search is
        /// cancelled.
        /// </summary>
        protected bool isFromAroundMe;
        /// <summary>
        /// Static, so every instance writes to the same field; OnCreate reassigns it from the
        /// freshly inflated header, and UpdateNavheader fills it with the stored username.
        /// </summary>
        static protected TextView textNavHeader;
        
        /// <summary>
        /// In this class it is read only in OnBackPressed, when leaving NewsDetails.
        /// </summary>
        public bool MustLoadNewsMain = true; // dice se devo ricaricare al back in quale sezione stavo
        
        /// <summary>
        /// Written at the start of every SetFragmentToShow call and rewritten by
        /// CallSearchActivity; because it is static it outlives the activity, and OnCreate reopens
        /// the section it names unless it is NullFragment.
        /// </summary>
        public static FragmentID lastSelectedSection = FragmentID.NullFragment;  // ultima sezione dalla quale si è uscito
        public DrawerLayout drawerLayout;
        public IMenu navigationMenu;
        public SearchView searchView;
        public TextView textSelectLines;
        public Toolbar toolbar;
        /// <summary>
        /// Set in OnCreate to the newest instance, giving static access to the activity; each later
        /// instance replaces the earlier one here.
        /// </summary>
        public static MainActivity mainActivityContext;
        /// <summary>
        /// Static copies of the last push extras; ShowPush and ShowPushRadiobus overwrite both on
        /// every non-card push, storing null when an extra is missing.
        /// </summary>
        public static String pushDataId;
        public static String pushDataType;

        #endregion

        #region Internals

        /// <summary>
        /// Runs when the already running activity receives a new intent; the intent passed in is
        /// used directly, because this callback does not replace the activity's own Intent
        /// property.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // With the section cleared, the next back press leads to Home, because OnBackPressed
            // sends every section other than Home there.
            MainActivity.lastSelectedSection = FragmentID.NullFragment;
            // Intents carrying the custom "atmapp" URI scheme are kept out of push handling; every
            // other intent goes through ShowPush, which opens nothing when the push extras are
            // absent.
            if (intent.Scheme != "atmapp")
            {
                ShowPush(intent);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Log.Debug("MainActivity", "OnCreate");

            // Passing null to base.OnCreate means the fragment manager restores no saved
            // fragments; the section is rebuilt further down from lastSelectedSection instead.
            savedInstanceState = null;
            base.OnCreate(savedInstanceState);
            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_main);


            mainActivityContext = this;


            // ActivityCompat.RequestPermissions returns at once, so location setup starts without
            // waiting for the user's answer to the prompt.
            RequestPermissions();
            LocationManager.InitLocation(this);

            // Define the toolbar
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            // The toolbar takes the place of the action bar, and its home button shows a
            // DrawerArrowDrawable that toggles the drawer through OnOptionsItemSelected; the
            // built-in title is hidden because each section writes its name into txtSectionTitle
            // instead.
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(new DrawerArrowDrawable(toolbar.Context));

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // Opening the drawer hides the soft keyboard, and closing it invalidates the options
            // menu so that the menu is rebuilt.
            drawerLayout.DrawerOpened += OnDrawerOpened;
            drawerLayout.DrawerClosed += OnDrawerClosed;
            navView = FindViewById<NavigationView>(Resource.Id.nav_view);
            // A null tint keeps the menu icons in their own colours rather than the default tint.
            navView.ItemIconTintList = null;
            // Each drawer tap closes the drawer and then, 250 ms later on the main looper, maps
            // the item id to a section; an id not listed does nothing, so a new drawer item needs
            // a branch here as well as a title line below.
            navView.NavigationItemSelected += (sender, e) =>
            {
                drawerLayout.CloseDrawer(navView);
                new Handler(MainLooper).PostDelayed(() =>
                {
                    if (e.MenuItem.ItemId == Resource.Id.nav_home)
                    {
                        SetFragmentToShow(FragmentID.Home);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_around_me)
                    {
                        SetFragmentToShow(FragmentID.AroundMe);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_favourites)
                    {
                        SetFragmentToShow(FragmentID.Favourites);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_path)
                    {
                        SetFragmentToShow(FragmentID.Path);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_lines)
                    {
                        SetFragmentToShow(FragmentID.FindPlace);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_orari_per_viaggiare)
                    {
                        SetFragmentToShow(FragmentID.OrariPerViaggiare);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_metro)
                    {
                        SetFragmentToShow(FragmentID.Metro);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_radiobus)
                    {
                        SetFragmentToShow(FragmentID.Radiobus);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_tickets)
                    {
                        SetFragmentToShow(FragmentID.Tickets);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_track_cards)
                    {
                        SetFragmentToShow(FragmentID.TravelCards);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_lorradex_point)
                    {
                        SetFragmentToShow(FragmentID.LORRADEXPoint);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_news)
                    {
                        SetFragmentToShow(FragmentID.News);
                    }
                    else if (e.MenuItem.ItemId == Resource.Id.nav_about)
                    {
                        SetFragmentToShow(FragmentID.About);
                    }
                }, 250);
            };
            navView.InflateMenu(Resource.Menu.drawer_view);// il menu viene inflato prima che cambi la lingua
            // navigationMenu must be assigned before the first SetFragmentToShow, because almost
            // every section case checks its drawer item through it.
            navigationMenu = navView.Menu;

            //re imposto per il cambio lingua
            navigationMenu.FindItem(Resource.Id.nav_home).SetTitle(LORRADEX.CoreShared.LocalizedString.Home);
            // Every id looked up here must exist in drawer_view, since the result of FindItem is
            // used without a null check.
            navigationMenu.FindItem(Resource.Id.nav_around_me).SetTitle(LORRADEX.CoreShared.LocalizedString.IntornoAme);
            navigationMenu.FindItem(Resource.Id.nav_favourites).SetTitle(LORRADEX.CoreShared.LocalizedString.Preferiti);
            navigationMenu.FindItem(Resource.Id.nav_path).SetTitle(LORRADEX.CoreShared.LocalizedString.Percorso);
            navigationMenu.FindItem(Resource.Id.nav_lines).SetTitle(LORRADEX.CoreShared.LocalizedString.Cerca);
            navigationMenu.FindItem(Resource.Id.nav_orari_per_viaggiare).SetTitle(LORRADEX.CoreShared.LocalizedString.OrarioPerViaggiare);
            navigationMenu.FindItem(Resource.Id.nav_metro).SetTitle(LORRADEX.CoreShared.LocalizedString.StatoMetro);
            navigationMenu.FindItem(Resource.Id.nav_tickets).SetTitle(LORRADEX.CoreShared.LocalizedString.Biglietti);
            navigationMenu.FindItem(Resource.Id.nav_track_cards).SetTitle(LORRADEX.CoreShared.LocalizedString.Abbonamenti);
            navigationMenu.FindItem(Resource.Id.nav_radiobus).SetTitle(LORRADEX.CoreShared.LocalizedString.Radiobus);
            navigationMenu.FindItem(Resource.Id.nav_lorradex_point).SetTitle(LORRADEX.CoreShared.LocalizedString.LorradexPointEInfopoint);
            navigationMenu.FindItem(Resource.Id.nav_news).SetTitle(LORRADEX.CoreShared.LocalizedString.NewsMenu);
            navigationMenu.FindItem(Resource.Id.nav_about).SetTitle(LORRADEX.CoreShared.LocalizedString.Informazioni);

            // Inizializzazione del componente textNavHeader
            var headerView = navView.InflateHeaderView(Resource.Layout.nav_menu_header);
            // The static header text also works as a profile link: tapping it opens the setup
            // screen and closes the drawer.
            textNavHeader = headerView.FindViewById<TextView>(Resource.Id.txtUtenteLoggato);

            // Aggiungere il listener per il click
            textNavHeader.Click += (sender, e) =>
            {
                CallSetupActivity();
                drawerLayout.CloseDrawer(navView);

            };

            // NullFragment is both the initial value and the value OnNewIntent resets to, and
            // either way the app starts at Home; any other value reopens the section that was last
            // shown.
            if (lastSelectedSection == FragmentID.NullFragment)
            {
                SetFragmentToShow(FragmentID.Home);
            }
            else
                SetFragmentToShow(lastSelectedSection);

            // Push extras are handled last, after the menu and the first section exist, because
            // the travel card push calls SetFragmentToShow, which needs navigationMenu and the
            // toolbar views.
            if (this.Intent != null)
            {
                ShowPush(this.Intent);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The header name is refreshed on every resume, so a login or logout made in another
            // activity appears when the user comes back.
            UpdateNavheader();
            // Only a Home fragment that is present and visible is refreshed; HandleRefresh is
            // called directly with a null sender, as if its own refresh had fired.
            HomeFragment iif = (HomeFragment)SupportFragmentManager.FindFragmentByTag("HomeFragment");

            if (iif != null)
            {
                if (iif.IsVisible)
                {
                    iif.HandleRefresh(null, new EventArgs());
                }
            }
            // Reset to true on every resume, whatever value another screen left behind.
            Utility.ShowMapLink = true;
        }

        /// <summary>
        /// Results arrive from POI detail screens started with request code 1 and from the search
        /// and setup screens started with another code; the result code and the EXTRA_DATA section
        /// id decide which section is shown next.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);


            // Request code 1 with Ok means a detail screen returned a route request in "REQ",
            // which opens Path with that request; when Tickets was the last section, Tickets is
            // shown again and the request is not used.
            if (requestCode == 1 && lastSelectedSection != FragmentID.Tickets && resultCode == Result.Ok)
            {
                String request = data.GetStringExtra("REQ");
                SetFragmentToShow(FragmentID.Path, request);
            }
            else if (requestCode == 1 && resultCode == Result.Ok)
            {
                SetFragmentToShow(lastSelectedSection);
            }
            // For any other request code, an Ok result names the target section in EXTRA_DATA; ids
            // outside the four cases leave the current screen unchanged.
            if (resultCode == Result.Ok && requestCode != 1)
            {
                int result = data.GetIntExtra("EXTRA_DATA", -1);
                switch (result)
                {
                    case (int)FragmentID.AroundMe:
                        // The "POI" extra is forwarded; if AroundMe is already on screen, the POI
                        // is added to the existing map rather than opening a new fragment.
                        String d = data.GetStringExtra("POI");
                        SetFragmentToShow(FragmentID.AroundMe, d);
                        break;
                    case (int)FragmentID.Path:
                        String res = data.GetStringExtra("REQ");
                        // An empty or missing REQ opens a blank PathFragment; otherwise the JSON
                        // request is handed to PathFragment.NewInstance.
                        if (String.IsNullOrEmpty(res))
                        {
                            SetFragmentToShow(FragmentID.Path);
                        }
                        else
                        {
                            SetFragmentToShow(FragmentID.Path, res);
                        }
                        break;
                    case (int)FragmentID.FindLines:
                        SetFragmentToShow(FragmentID.FindLines);
                        break;
                    case (int)FragmentID.FindStop:
                        SetFragmentToShow(FragmentID.FindStop);
                        break;
                    default:
                        break;
                }
            }
            else if (resultCode == Result.Canceled && data != null)
            {
                int result = data.GetIntExtra("EXTRA_DATA", -1);
                switch (result)
                {
                    case (int)FragmentID.AroundMe:
                        // isFromAroundMe records where the cancelled search was started: from
                        // AroundMe the app returns there with an empty param, so a visible map is
                        // left as it is; otherwise it goes to Home.
                        if (isFromAroundMe)
                        {
                            SetFragmentToShow(FragmentID.AroundMe, string.Empty);
                        }
                        else
                        {
                            SetFragmentToShow(FragmentID.Home);
                        }
                        break;
                    case (int)FragmentID.FindLines:
                        SetFragmentToShow(FragmentID.FindLines);
                        break;
                    default:
                        // The default case restores lastSelectedSection as CallSearchActivity
                        // rewrote it: AroundMe after a search started from the drawer, Path after
                        // a search started from AroundMe.
                        SetFragmentToShow(lastSelectedSection);
                        break;
                }
            }
            else if (resultCode == Result.Canceled)
            {
                if (lastSelectedSection == FragmentID.Preference)
                {
                    SetFragmentToShow(FragmentID.AroundMe);
                }
                else
                    SetFragmentToShow(lastSelectedSection);
            }
        }

        public override void OnBackPressed()
        {
            // An open drawer takes the back press first, and nothing else happens on that press.
            if (drawerLayout.IsDrawerOpen(navView))
            {
                drawerLayout.CloseDrawers();
            }
            else
            {
                // The lines map steps back to the lines list instead of going to Home.
                if (lastSelectedSection == FragmentID.FindLinesMap)
                {
                    SetFragmentToShow(FragmentID.FindLines);
                }
                else if (lastSelectedSection == FragmentID.Preference)
                {
                    // The preference overlay was added over the content with AddToBackStack, so
                    // this step restores the AroundMe title and the drawer toggle, and
                    // base.OnBackPressed pops the overlay; lastSelectedSection still reads
                    // Preference afterwards.
                    var titleAroundMe = FindViewById<TextView>(Resource.Id.txtSectionTitle);
                    titleAroundMe.Text = LORRADEX.CoreShared.LocalizedString.IntornoAme;
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowTitleEnabled(false);
                    SupportActionBar.SetHomeButtonEnabled(true);
                    SupportActionBar.SetHomeAsUpIndicator(new DrawerArrowDrawable(toolbar.Context));

                    base.OnBackPressed();
                }
                else if (lastSelectedSection == FragmentID.NewsDetails && MustLoadNewsMain)
                {
                    // Back from a news detail reopens the pager at the static
                    // NewsFragment.CurrentPagePosition passed as text; for example page 2 becomes
                    // "2" and then NewsFragment.NewInstance(2). When MustLoadNewsMain is false
                    // this step is skipped and the press goes to Home.
                    SetFragmentToShow(FragmentID.News, NewsFragment.CurrentPagePosition.ToString());
                }
                else
                {
                    // Every other section returns to Home first, so the activity can only be left
                    // from Home: there the Home item is checked, the default back runs and Finish
                    // closes the activity.
                    if (lastSelectedSection != FragmentID.Home)
                    {
                        SetFragmentToShow(FragmentID.Home);
                    }
                    else
                    {
                        navigationMenu.FindItem(Resource.Id.nav_home).SetChecked(true);
                        base.OnBackPressed();

                        Finish();
                    }
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home: // attuale freccia back
                    // The home button works as back only while Preference is the recorded section
                    // and its fragment is actually on screen; otherwise it opens the drawer.
                    if (item.ItemId == Android.Resource.Id.Home && lastSelectedSection == FragmentID.Preference && IsFragmentVisible("Preference"))
                    {
                        OnBackPressed();
                        return true;
                    }
                    else if (!drawerLayout.IsDrawerOpen(navView))
                    {
                        drawerLayout.OpenDrawer((int)GravityFlags.Start);
                        return true;
                    }
                    else if (drawerLayout.IsDrawerOpen(navView))
                    {
                        drawerLayout.CloseDrawer((int)GravityFlags.End);
                        return true;
                    }
                    else
                    {
                        OnBackPressed();
                        return true;
                    }

                // The profile menu item opens the same setup screen as a tap on the drawer header.
                case Resource.Id.item_Profilo:
                    CallSetupActivity();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Up navigation goes through the same back logic as the hardware button.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();

            return true;
        }

        protected override void OnDestroy()
        {
            // Pending news loads are cancelled before location updates stop and before the base
            // teardown runs.
            CancelTasks();
            LocationManager.StopUpdatingLocation();
            base.OnDestroy();
        }

        #endregion

        /// <summary>
        /// Asks for the whole list in one call with request code 0; the system shows a prompt only
        /// for the permissions that need the user's consent at runtime.
        /// </summary>
        protected void RequestPermissions()
        {
            List<string> perms = new List<string>
            {
                Manifest.Permission.AccessFineLocation,
                Manifest.Permission.AccessCoarseLocation,
                Manifest.Permission.AccessLocationExtraCommands,
                Manifest.Permission.InstallLocationProvider,
                Manifest.Permission.ControlLocationUpdates,
                Manifest.Permission.AccessWifiState,
                Manifest.Permission.AccessNetworkState,
                Manifest.Permission.Internet,
                Manifest.Permission.BindInputMethod,
                Manifest.Permission.ExpandStatusBar,
                Manifest.Permission.ReceiveBootCompleted,
                Manifest.Permission.WriteGservices,
                Manifest.Permission.WakeLock
            };
            ActivityCompat.RequestPermissions(this, perms.ToArray(), 0);
        }

        /// <summary>
        /// Posts to the UI thread so it can be called from any thread; AppPreferences.Username is
        /// read when the posted action runs, not when the call is made.
        /// </summary>
        public void UpdateNavheader()
        {
            RunOnUiThread(() =>
            {
                textNavHeader.Text = AppPreferences.Username;
            });
        }
        /// <summary>
        /// The source is cancelled before it is disposed so that awaiting calls observe the
        /// cancellation; setting it to null makes LoadNewsPush create a new one, and a second call
        /// does nothing.
        /// </summary>
        protected void CancelTasks()
        {
            if (tokenUpdateSource != null)
            {
                tokenUpdateSource.Cancel();
                tokenUpdateSource.Dispose();
            }
            tokenUpdateSource = null;
        }

        /// <summary>
        /// The type extra picks the route: "radiobus" opens a reservation, "card" opens
        /// TravelCards, and anything else is treated as a news push that needs both an id and a
        /// type. HasExtra is checked first, so a missing type never reaches Equals.
        /// </summary>
        protected void ShowPush(Intent intent)
        {
            if (intent.HasExtra("PUSH_Data_Type") && intent.GetStringExtra("PUSH_Data_Type").Equals("radiobus"))
            {
                ShowPushRadiobus(intent);
            }
            else if (intent.HasExtra("PUSH_Data_Type") && intent.GetStringExtra("PUSH_Data_Type").Equals("card"))
            {
                ShowPushTravelCard();
            }
            else
            {
                pushDataId = intent.GetStringExtra("PUSH_Data_Id");
                pushDataType = intent.GetStringExtra("PUSH_Data_Type");

                if (!string.IsNullOrEmpty(pushDataId) && !string.IsNullOrEmpty(pushDataType))
                {
                    try
                    {
                        // The news load runs on the thread pool and is not awaited; LoadNewsPush
                        // logs its own fetch failures and returns to the UI thread before it
                        // starts an activity.
                        Task.Run(() =>
                        {
                            return LoadNewsPush(pushDataId, pushDataType);
                        });
                    }
                    catch (Exception ex)
                    {
                        FirebaseAnalyticsManager.TrackError(this, "MainActivity - ShowPush" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Started without being awaited from ShowPush, so every failure is caught and tracked
        /// here. Only the id is required. A result with an empty Data list opens nothing; otherwise
        /// the first entry is serialized to JSON and passed under "DETAILS_RESERVETION".
        /// </summary>
        protected async void ShowPushRadiobus(Intent intent)
        {
            pushDataId = intent.GetStringExtra("PUSH_Data_Id");
            pushDataType = intent.GetStringExtra("PUSH_Data_Type");

            if (!string.IsNullOrEmpty(pushDataId))
            {
                try
                {

                    ReservationResult reservationResult = null;

                    // GetReservationResultData already turns failures into null, logging the user
                    // out when the failure is an authorization error.
                    reservationResult = await GetReservationResultData(pushDataId);

                    if (reservationResult != null && reservationResult.Data.FirstOrDefault() != null)
                    {
                        ReservationResultData reservationResultData = reservationResult.Data.First();

                        Intent intentDetail = new Intent(this, typeof(DettaglioPrenotazioneActivity));
                        intentDetail.PutExtra("DETAILS_RESERVETION", Newtonsoft.Json.JsonConvert.SerializeObject(reservationResultData));

                        StartActivity(intentDetail);
                    }
                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(this, "MainActivity - ShowPushRadiobus" + ex.Message);
                }
            }
        }

        /// <summary>
        /// TravelCards shows the travel card wallet list when the user is logged in and the generic
        /// WalletFragment when not.
        /// </summary>
        protected void ShowPushTravelCard()
        {
            SetFragmentToShow(FragmentID.TravelCards);
        }

        /// <summary>
        /// Fetches one news item of the pushed type and opens it in WebViewActivity, returning 0 in
        /// every case. Four type strings are recognised; any other type leaves strHtml empty, so
        /// nothing is opened.
        /// </summary>
        public async Task<int> LoadNewsPush(string id, String type)
        {
            string strTitle = string.Empty;
            string strHtml = string.Empty;
            // A source is created only when none exists, so overlapping pushes share one source
            // and a single CancelTasks call stops all of them.
            if (tokenUpdateSource == null)
            {
                tokenUpdateSource = new CancellationTokenSource();
                tokenUpdate = tokenUpdateSource.Token;
                Log.Warn("MAIN_ACTIVITY", "Token created");
            }

            switch (type)
            {
                case "LorradexInforma":
                    NewsLorradexInforma newsLorradex = null;
                    try
                    {
                        newsLorradex = await new WsNewsController().GetAsyncNewsLorradexInformaDett(id, tokenUpdate);
                    }
                    catch (Exception ex)
                    {
                        FirebaseAnalyticsManager.TrackError(this, "MainActivity - LoadNewsPush - LorradexInforma" + ex.Message);
                    }
                    if (newsLorradex != null)
                    {
                        strTitle = LocalizedString.ATMinforma;
                        strHtml = newsLorradex.descr;
                    }
                    break;
                case "Twitter":
                    NewsTwitter newsTwitter = null;
                    try
                    {
                        newsTwitter = await new WsNewsController().GetAsyncNewsTwitterDett(id, tokenUpdate);
                    }
                    catch (Exception ex)
                    {
                        FirebaseAnalyticsManager.TrackError(this, "MainActivity - LoadNewsPush - Twitter" + ex.Message);
                    }
                    if (newsTwitter != null)
                    {
                        strTitle = LocalizedString.Twitter;
                        // The tweet title is used as the page body.
                        strHtml = newsTwitter.title;
                    }
                    break;
                case "Infotraffico":
                    NewsInfoTraffico newsInfo = null;
                    try
                    {
                        newsInfo = await new WsNewsController().GetAsyncNewsInfoTrafficDett(id, tokenUpdate);
                    }
                    catch (Exception ex)
                    {
                        FirebaseAnalyticsManager.TrackError(this, "MainActivity - LoadNewsPush - InfoTraffico" + ex.Message);
                    }
                    if (newsInfo != null)
                    {
                        strTitle = LocalizedString.NewsMenu;
                        strHtml = newsInfo.descr;
                    }
                    break;
                case "Alert":
                    Message newsAlert = null;
                    try
                    {
                        newsAlert = await new WsNewsController().GetAsyncNewsAlertById(id, tokenUpdate);
                    }
                    catch (Exception ex)
                    {
                        FirebaseAnalyticsManager.TrackError(this, "MainActivity - LoadNewsPush - Alert" + ex.Message);
                    }
                    if (newsAlert != null)
                    {
                        // Alert messages provide both the page title and the body.
                        strTitle = newsAlert.AlertTitle;
                        strHtml = newsAlert.AlertText;
                    }
                    break;
            }

            // Checked after the await, so a load that finishes after CancelTasks opens no page; an
            // empty body, whether from a failed fetch or an unknown type, opens nothing either.
            if (!tokenUpdate.IsCancellationRequested)
                this.RunOnUiThread(() =>
                {
                    if (!string.IsNullOrEmpty(strHtml))
                    {
                        Intent intent = new Intent(this, typeof(WebViewActivity));
                        intent.PutExtra("TITLE_Data", strTitle);
                        intent.PutExtra("HTML_Data", strHtml);
                        StartActivity(intent);
                    }
                });
            return 0;
        }

        /// <summary>
        /// Failed calls never throw out of this method: UnauthorizedAccessException logs the user
        /// out and returns null, and any other exception is tracked and returns null, so callers
        /// only need to check for null.
        /// </summary>
        protected async Task<ReservationResult> GetReservationResultData(string reservationId)
        {
            try
            {
                return await new WsRDQController().GetReservationAsync(reservationId);
            }
            catch (UnauthorizedAccessException)
            {
                AppPreferences.Logout(true, this);
                return null;
            }
            catch (Exception e)
            {
                FirebaseAnalyticsManager.TrackError(this, "MainActivity - GetReservationResultData" + e.Message);
                return null;
            }
        }

        void OnDrawerOpened(object sender, EventArgs args)
        {
            Utility.HideSoftKeyboard(this);
        }

        /// <summary>
        /// Invalidating lets the current section's options menu be created again once the drawer no
        /// longer covers it.
        /// </summary>
        void OnDrawerClosed(object sender, EventArgs args)
        {
            InvalidateOptionsMenu();
        }

        /// <summary>
        /// Show the specified section.
        /// </summary>
        public void SetFragmentToShow(FragmentID fragName)
        {
            // Both short overloads pass no html, no url and false, so only sections that need
            // nothing beyond param can be opened through them; a NewsDetails call made this way
            // builds no fragment.
            SetFragmentToShow(fragName, null, null, null, false);
        }

        public void SetFragmentToShow(FragmentID fragName, string param)
        {
            SetFragmentToShow(fragName, param, null, null, false);
        }

        /// <summary>
        /// For NewsDetails, param is a news source index that is turned into a title: 0 gives
        /// NewsMenu, 1 ATMinforma, 2 Twitter, anything else News. Convert.ToInt32 returns 0 for
        /// null and throws on non-numeric text. The title, not the index, is passed on as the
        /// section title, and the view is tracked as "dettaglio_news_" followed by the title in
        /// lower case with spaces removed.
        /// </summary>
        public void SetFragmentToShow(FragmentID fragName, string param, string html)
        {

            string analyticsTitle = "";
            if (fragName.Equals(FragmentID.NewsDetails))
            {
                switch (Convert.ToInt32(param))
                {
                    case 0:
                        analyticsTitle = LocalizedString.NewsMenu;
                        break;
                    case 1:
                        analyticsTitle = LocalizedString.ATMinforma;
                        break;
                    case 2:
                        analyticsTitle = LocalizedString.Twitter;
                        break;
                    default:
                        analyticsTitle = LocalizedString.News;
                        break;
                }
            }
            SetFragmentToShow(fragName, analyticsTitle, html, null, false);

            analyticsTitle = analyticsTitle.ToLower().Replace(" ", "");
            FirebaseAnalyticsManager.TrackView(this, "dettaglio_news_" + analyticsTitle.ToLower().Replace(" ", ""));
        }

        /// <summary>
        /// Records fragId first, so even cases that build no fragment (FindPlace, a NewsDetails
        /// without content, a wallet already on screen) still change where back presses and
        /// cancelled results lead. Each case sets the fragment, its tag, the logo or title and the
        /// drawer check, and one Replace at the end swaps the content frame. A visible AroundMe and
        /// Preference return early, so both the final route reset and the replace are skipped.
        /// </summary>
        public void SetFragmentToShow(FragmentID fragId, String param, string html, string url,bool il)
        {
            Log.Debug("MainActivity", "SetFragmentToShow - FragmendId " + fragId.ToString());
            lastSelectedSection = fragId;
            Fragment fragment = null;
            string tag = null;

            // Home shows the logo and hides the section title; every other section that builds a
            // fragment does the reverse.
            ImageView img = FindViewById<ImageView>(Resource.Id.imgLogo);
            TextView titleSection = FindViewById<TextView>(Resource.Id.txtSectionTitle);

            switch (fragId)
            {
                case FragmentID.Home:
                    fragment = new HomeFragment();
                    tag = "HomeFragment";
                    img.Visibility = ViewStates.Visible;
                    titleSection.Visibility = ViewStates.Gone;

                    navigationMenu.FindItem(Resource.Id.nav_home).SetChecked(true);
                    break;
                case FragmentID.AroundMe:
                    // The new instance is built before the visibility check; when the map is
                    // already on screen it is discarded, and a non-empty param, which is POI JSON,
                    // is added to the existing map so the map keeps its state.
                    fragment = AroundMeFragment.NewInstance(param);
                    tag = "AroundMeFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.IntornoAme;

                    if (IsFragmentVisible(tag))
                    {
                        if (!string.IsNullOrEmpty(param))
                        {
                            ((AroundMeFragment)SupportFragmentManager.FindFragmentByTag(tag)).AddPoiOnMap(param);
                        }
                        return;
                    }
                    else
                    {
                        navigationMenu.FindItem(Resource.Id.nav_around_me).SetChecked(true);
                    }
                    break;
                // FindPlace opens no fragment: it starts the search activity, whose result picks
                // the next section in OnActivityResult. Only this case checks the drawer entry;
                // FindPlaceFromAroundMe leaves the drawer selection as it was.
                case FragmentID.FindPlace:
                    isFromAroundMe = false;
                    navigationMenu.FindItem(Resource.Id.nav_lines).SetChecked(true);
                    CallSearchActivity();
                    break;
                case FragmentID.FindPlaceFromAroundMe:
                    isFromAroundMe = true;
                    CallSearchActivity();
                    break;
                case FragmentID.FindLines:
                    fragment = new FindLinesFragment();
                    tag = "FindLinesFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.CercaLinee;
                    navigationMenu.FindItem(Resource.Id.nav_lines).SetChecked(true);
                    break;
                case FragmentID.FindStop:
                    fragment = new FindStopFragment();
                    tag = "FindStopFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.CercaFermate;
                    navigationMenu.FindItem(Resource.Id.nav_lines).SetChecked(true);
                    break;
                case FragmentID.Path:
                    if (string.IsNullOrEmpty(param))
                        fragment = new PathFragment();
                    else
                    {
                        fragment = PathFragment.NewInstance(param);
                    }
                    tag = "PathFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.Percorso;
                    navigationMenu.FindItem(Resource.Id.nav_path).SetChecked(true);
                    break;
                case FragmentID.Metro:
                    fragment = new MetroStatusFragment();
                    tag = "MetroStatusFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.StatoMetro;
                    navigationMenu.FindItem(Resource.Id.nav_metro).SetChecked(true);
                    break;
                case FragmentID.News:
                    // A null param opens the first page; otherwise param is parsed as a page index
                    // and must be numeric.
                    if (param == null)
                        fragment = NewsFragment.NewInstance(0);
                    else
                        fragment = NewsFragment.NewInstance(Convert.ToInt32(param));
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    // The title is read from the static CurrentPagePosition and taken from
                    // titlesIT when the language is "it" and from titlesEN for any other language,
                    // so that position must be valid in both arrays.
                    titleSection.Text = AppPreferences.LanguageApp == "it" ? NewsPagerAdapter.titlesIT[NewsFragment.CurrentPagePosition] : NewsPagerAdapter.titlesEN[NewsFragment.CurrentPagePosition];
                    tag = "NewsFragment";
                    navigationMenu.FindItem(Resource.Id.nav_news).SetChecked(true);
                    break;
                case FragmentID.About:
                    // A url passed by the caller takes precedence; otherwise the info page for the
                    // app language is loaded, and only that default call passes true as the fourth
                    // argument and this activity as the last.
                    if (url != null)
                    {
                        fragment = WebViewFragment.NewInstance(null, url, true, false, null);
                    }
                    else
                    {
                        fragment = WebViewFragment.NewInstance(null, LORRADEX.CoreShared.Utils.AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().InfoUrlIT : SharedUtility.Instance().InfoUrlEN, true, true, this);
                    }
                    tag = "WebViewFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.Informazioni;
                    navigationMenu.FindItem(Resource.Id.nav_about).SetChecked(true);
                    FirebaseAnalyticsManager.TrackView(this, "informazioni");
                    break;
                case FragmentID.Radiobus:
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    // Login state chooses between the reservations home and the generic Radiobus
                    // page, each with its own tag and title.
                    if (AppPreferences.IsUserLogged)
                    {
                        fragment = new RadiobusHomeFragment();
                        tag = "RadiobusHomeFragment";
                        titleSection.Text = LORRADEX.CoreShared.LocalizedString.RadiobusPrenotazioniTitle;
                    }
                    else
                    {
                        fragment = new RadiobusFragment();
                        tag = "RadiobusFragment";
                        titleSection.Text = LORRADEX.CoreShared.LocalizedString.Radiobus;
                    }
                    navigationMenu.FindItem(Resource.Id.nav_radiobus).SetChecked(true);
                    break;
                case FragmentID.Tickets:
                    // The tag is preset to the logged-in list's tag so IsFragmentVisible can look
                    // it up; when that list is on screen, OnResume is called on the existing
                    // instance and fragment stays null, so nothing is replaced.
                    tag = "WalletTicketsFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.Biglietti;
                    // setto il check sulla voce di menu, necessario se richiamato da altre fragment
                    navigationMenu.FindItem(Resource.Id.nav_tickets).SetChecked(true);
                    // controllo se la fragment è già stata istanziata
                    if (IsFragmentVisible(tag))
                    {
                        ((WalletTicketsFragment)SupportFragmentManager.FindFragmentByTag("WalletTicketsFragment")).OnResume();
                    }
                    else
                    {
                        // A logged-out user gets WalletFragment, which is tagged "WalletFragment"
                        // for both Tickets and TravelCards and is given the section id it was
                        // opened for.
                        if (AppPreferences.IsUserLogged)
                        {
                            fragment = new WalletTicketsFragment();
                            tag = "WalletTicketsFragment";
                        }
                        else
                        {
                            fragment = new WalletFragment(FragmentID.Tickets);
                            tag = "WalletFragment";
                            titleSection.Text = LORRADEX.CoreShared.LocalizedString.Biglietti;
                        }
                    }

                    break;
                case FragmentID.TravelCards:
                    // Follows the same steps as Tickets, using the travel card list and its own
                    // tag.
                    tag = "WalletTravelCardsFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.Abbonamenti;
                    // setto il check sulla voce di menu, necessario se richiamato da altre fragment
                    navigationMenu.FindItem(Resource.Id.nav_track_cards).SetChecked(true);
                    // controllo se la fragment è già stata istanziata
                    if (IsFragmentVisible(tag))
                    {
                        ((WalletTravelCardsFragment)SupportFragmentManager.FindFragmentByTag("WalletTravelCardsFragment")).OnResume();
                    }
                    else
                    {
                        if (AppPreferences.IsUserLogged)
                        {
                            fragment = new WalletTravelCardsFragment();
                            tag = "WalletTravelCardsFragment";
                        }
                        else
                        {
                            fragment = new WalletFragment(FragmentID.TravelCards);
                            tag = "WalletFragment";
                            titleSection.Text = LORRADEX.CoreShared.LocalizedString.Abbonamenti;
                        }
                    }
                    break;
                case FragmentID.LORRADEXPoint:
                    fragment = new LORRADEXPointHomeFragment();
                    tag = "LORRADEXPointHomeFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.LorradexPoint;
                    navigationMenu.FindItem(Resource.Id.nav_lorradex_point).SetChecked(true);
                    break;
                case FragmentID.Preference:
                    // The preference fragment is added over the current content instead of
                    // replacing it, under the tag "Preference" and on the back stack; the early
                    // return leaves lastSelectedSection at Preference and skips the route reset
                    // below.
                    PreferencePoiFragment fr = PreferencePoiFragment.NewInstance(false);

                    SupportFragmentManager.BeginTransaction().Add(Resource.Id.content_frame, fr, "Preference").AddToBackStack(null).Commit();
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.IntornoAme;
                    return;
                case FragmentID.NewsDetails:

                    // A detail needs html or a url; with neither, fragment stays null and the
                    // screen does not change, although lastSelectedSection now reads NewsDetails.
                    // param here is the title already resolved by the three-argument overload.
                    if (html != null || url != null)
                    {
                        fragment = WebViewFragment.NewInstance(html, url, il, false, null);
                        img.Visibility = ViewStates.Gone;
                        titleSection.Visibility = ViewStates.Visible;
                        titleSection.Text = param;
                        tag = "WebViewFragment";
                        navigationMenu.FindItem(Resource.Id.nav_news).SetChecked(true);
                    }
                    break;
                case FragmentID.Favourites:
                    fragment = new FavouritesFragment();
                    tag = "FavouritesFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.Preferiti;
                    navigationMenu.FindItem(Resource.Id.nav_favourites).SetChecked(true);
                    break;
                case FragmentID.OrariPerViaggiare:
                    // The timetable page URL is chosen by the app language, in the same way as the
                    // default About page.
                    string urlIt = LORRADEX.CoreShared.Utils.AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().OrariPerViaggiareInfoIT : SharedUtility.Instance().OrariPerViaggiareInfoEN;                   
                    fragment = WebViewFragment.NewInstance(null, urlIt, true,false,null);
                    tag = "WebViewFragment";
                    img.Visibility = ViewStates.Gone;
                    titleSection.Visibility = ViewStates.Visible;
                    titleSection.Text = LORRADEX.CoreShared.LocalizedString.OrarioPerViaggiare;
                    navigationMenu.FindItem(Resource.Id.nav_orari_per_viaggiare).SetChecked(true);
                    FirebaseAnalyticsManager.TrackView(this, "orari_per_viaggiare");
                    break;
            }

            // The shared route draft in SharedUtility.tempReq is reset for every section except
            // Path, so a partly built route survives only while Path is shown again. Both search
            // cases reset it too, because the check uses fragId and not the section that
            // CallSearchActivity records.
            if (fragId != FragmentID.Path)
                SharedUtility.tempReq = new LORRADEX.BL.Entity.RequestPercorso();

            if (fragment != null)
            {
                // CommitAllowingStateLoss lets the replace run from OnActivityResult or from the
                // delayed drawer handler after the state has been saved, without throwing; a
                // commit made that way can be lost if the activity is later restored.
                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment, tag).CommitAllowingStateLoss();
            }
        }


        // false se non è ancora stata istanziata, viene istanziata al OnResume
        private bool IsFragmentVisible(string tag)
        {
            // All three conditions must hold: found by tag, visible and holding a view. A fragment
            // that was added but has not built its view yet counts as not visible, so callers
            // create a new instance.
            var objfragment = SupportFragmentManager.FindFragmentByTag(tag);
            if (objfragment != null && objfragment.IsVisible && objfragment.View != null)
            {
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// Binds the search view to this activity's searchable configuration and forwards text
        /// changes to the static event only while News is the recorded section; changes made in any
        /// other section are dropped. Each call adds one more handler to the view.
        /// </summary>
        public void NewsSearch(IMenuItem item)
        {
            SearchManager manager = (SearchManager)GetSystemService(Context.SearchService);
            searchView = (SearchView)item.ActionView;
            searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
            searchView.SetIconifiedByDefault(false);

            searchView.QueryTextChange += (s, args) =>
            {
                if (lastSelectedSection == FragmentID.News)
                {
                    NewsSearchViewTextChange?.Invoke(null, args);
                }
            };
        }

        /// <summary>
        /// Static event raised with a null sender; subscribers stay referenced until they remove
        /// their handlers.
        /// </summary>
        public static event EventHandler<SearchView.QueryTextChangeEventArgs> NewsSearchViewTextChange;

        /// <summary>
        /// When the search action collapses while News is the recorded section, subscribers receive
        /// an empty query, as if the text had been cleared; expanding is always allowed.
        /// </summary>
        class SearchViewExpandListener : Java.Lang.Object, IMenuItemOnActionExpandListener
        {
            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                var NewsArgs = new SearchView.QueryTextChangeEventArgs(false, "");

                if (lastSelectedSection == FragmentID.News)
                {
                    NewsSearchViewTextChange?.Invoke(null, NewsArgs);
                }

                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item) { return true; }
        }


        /// <summary>
        /// Rewrites lastSelectedSection after SetFragmentToShow set it to the search case: AroundMe
        /// for a search started from the drawer, Path for one started from AroundMe.
        /// OnActivityResult's default branches reopen that section when the search is cancelled.
        /// </summary>
        private void CallSearchActivity()
        {
            lastSelectedSection = (isFromAroundMe == true) ? FragmentID.Path : FragmentID.AroundMe;
            Intent intent = new Intent(this, typeof(SearchViewActivity));
            intent.PutExtra("FRAGMENT_ID", (Int32)FragmentID.FindPlace);
            // The request code is the numeric value of FragmentID.FindPlace, which is not 1, so the
            // result goes through the EXTRA_DATA switch in OnActivityResult.
            StartActivityForResult(intent, (Int32)FragmentID.FindPlace);
        }

        /// <summary>
        /// Uses the same request code as the search screen, so its result goes through the same
        /// EXTRA_DATA handling, and a plain cancel reopens the recorded section.
        /// </summary>
        private void CallSetupActivity()
        {
            Intent intent = new Intent(this, typeof(DetailsActivity));
            intent.PutExtra("FRAGMENT_ID", DetailsActivity.SetupFragment);
            intent.PutExtra("DETAILS_TITLE", LORRADEX.CoreShared.LocalizedString.Profilo);
            StartActivityForResult(intent, (Int32)FragmentID.FindPlace);
        }

        /// <summary>
        /// Each builder returns a DetailsActivity intent that carries the item serialized to JSON
        /// and its title; this one uses the POI type id itself as FRAGMENT_ID, while the other
        /// builders use fixed section ids.
        /// </summary>
        private Intent IntentOfBusMetroDetail(Poi poi)
        {
            Intent intent = new Intent(this, typeof(DetailsActivity));
            intent.PutExtra("FRAGMENT_ID", poi.PoiType.id);
            intent.PutExtra("POI", Newtonsoft.Json.JsonConvert.SerializeObject(poi));
            intent.PutExtra("DETAILS_TITLE", poi.title);
            return intent;
        }

        private Intent IntentOfWebViewPoiDetail(Poi poi)
        {
            Intent intent = new Intent(this, typeof(DetailsActivity));
            intent.PutExtra("FRAGMENT_ID", (int)FragmentID.WebViewPoiDetail);
            intent.PutExtra("POI", Newtonsoft.Json.JsonConvert.SerializeObject(poi));
            intent.PutExtra("DETAILS_TITLE", poi.title);
            return intent;
        }

        /// <summary>
        /// Custom POIs travel under "CUSTOM_POI" instead of "POI" and carry a title read from
        /// Title, not from title.
        /// </summary>
        private Intent IntentOfWebViewCustomPoiDetail(CustomPoi customPoi)
        {
            Intent intent = new Intent(this, typeof(DetailsActivity));
            intent.PutExtra("FRAGMENT_ID", (int)FragmentID.WebViewCustomPoiDetail);
            intent.PutExtra("CUSTOM_POI", Newtonsoft.Json.JsonConvert.SerializeObject(customPoi));
            intent.PutExtra("DETAILS_TITLE", customPoi.Title);
            return intent;
        }


        private Intent IntentOfGenericPoiDetail(Poi poi)
        {
            Intent intent = new Intent(this, typeof(DetailsActivity));
            intent.PutExtra("DETAILS_TITLE", poi.title);
            intent.PutExtra("FRAGMENT_ID", (int)FragmentID.PoiDetail);
            intent.PutExtra("POI", Newtonsoft.Json.JsonConvert.SerializeObject(poi));
            return intent;
        }

        #region AroundMeFragmentInterface

        /// <summary>
        /// Standard POIs are looked up by numeric id and routed by ShowDetailsOfPoi.
        /// </summary>
        public void OnMarkerInfoClicked(int idPoi)
        {
            ShowDetailsOfPoi(idPoi);
        }

        /// <summary>
        /// Custom POIs are found by id among the AroundMe fragment's currently visible custom POIs,
        /// so that fragment must be attached under "AroundMeFragment"; request code 1 lets an Ok
        /// result carrying REQ open Path.
        /// </summary>
        public void OnMarkerInfoClicked(string idPoi)
        {
            var fr = (AroundMeFragment)SupportFragmentManager.FindFragmentByTag("AroundMeFragment");
            var poi = fr.visibleCustomPois.FirstOrDefault(p => p.Id == idPoi);

            Intent intent = IntentOfWebViewCustomPoiDetail(poi);
            StartActivityForResult(intent, 1);
            FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
        }

        public void OnMarkerInfoClicked(CustomPoi customPoi)
        {
            Intent intent = IntentOfWebViewCustomPoiDetail(customPoi);
            StartActivityForResult(intent, 1);
            FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
        }

        /// <summary>
        /// Bus stops, metro stops and IFM stations open the bus/metro detail. Any other POI needs
        /// url_detail or PoiJsonDetail: url_detail takes precedence and opens the web detail,
        /// otherwise the generic detail opens. For example, an empty url_detail with a non-empty
        /// PoiJsonDetail opens PoiDetail. A POI that is not found, or that has neither field, opens
        /// nothing, and only the non-stop details are tracked.
        /// </summary>
        public void ShowDetailsOfPoi(int id_poi)
        {
            var poi = LORRADEX.Core.BusinessLayer.Controller.Data.DataPoiController.GetPoiById(id_poi);

            if ((poi?.PoiType.id == (int)ENUM_POI_TYPE.BUS_STOP) ||
                (poi?.PoiType.id == (int)ENUM_POI_TYPE.METRO_STOP) ||
                (poi?.PoiType.id == (int)ENUM_POI_TYPE.IFM_STATION))
            {
                Intent busMetroIntent = IntentOfBusMetroDetail(poi);
                StartActivityForResult(busMetroIntent, 1);
                return;
            }
            else if (poi != null && poi.PoiType != null)
            {
                if (!string.IsNullOrEmpty(poi?.PoiType.url_detail) || !string.IsNullOrEmpty(poi.PoiJsonDetail))
                {
                    Intent webDetailIntent = !string.IsNullOrEmpty(poi?.PoiType.url_detail)
                        ? IntentOfWebViewPoiDetail(poi)
                        : IntentOfGenericPoiDetail(poi);

                    StartActivityForResult(webDetailIntent, 1);
                    FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
                }
            }
        }

        /// <summary>
        /// The zoom level is ignored; the bounds are forwarded only when the AroundMe fragment is
        /// attached.
        /// </summary>
        public void OnMapCameraChange(LatLngBounds bbox, double zoom)
        {
            AroundMeFragment fr = (AroundMeFragment)SupportFragmentManager.FindFragmentByTag("AroundMeFragment");
            if (fr != null)
            {
                fr.OnMapCameraChange(bbox);
            }
        }

        /// <summary>
        /// Always opens the bus/metro detail, whatever the POI's type.
        /// </summary>
        public void OnPoiSelected(Poi poi)
        {
            Intent intent = IntentOfBusMetroDetail(poi);
            // FragmentID.AroundMe is 1, the POI detail request code, so an Ok result opens Path.
            StartActivityForResult(intent, (int)FragmentID.AroundMe);
        }

        public void OnPoiSelected(int idPoi)
        {
            ShowDetailsOfPoi(idPoi);
        }

        /// <summary>
        /// Uses the same lookup among visible custom POIs as the string overload of
        /// OnMarkerInfoClicked.
        /// </summary>
        public void OnCustomPoiSelected(string idPoi)
        {
            var fr = (AroundMeFragment)SupportFragmentManager.FindFragmentByTag("AroundMeFragment");
            var poi = fr.visibleCustomPois.FirstOrDefault(p => p.Id == idPoi);

            Intent intent = IntentOfWebViewCustomPoiDetail(poi);
            StartActivityForResult(intent, 1);
            FirebaseAnalyticsManager.TrackView(this, "dettaglio_POI");
        }

        public void OnPolylineClicked(WsLineeParameter param)
        {
        }

        /// <summary>
        /// The request travels as JSON in the string param and is parsed by
        /// PathFragment.NewInstance; because fragId is Path, the route draft is not reset.
        /// </summary>
        public void ShowPathFragment(LORRADEX.BL.Entity.RequestPercorso request)
        {
            SetFragmentToShow(FragmentID.Path, Newtonsoft.Json.JsonConvert.SerializeObject(request));
        }

        /// <summary>
        /// The POI travels as JSON; a map already on screen adds it in place, otherwise a new
        /// AroundMe fragment is created with it.
        /// </summary>
        public void ShowAroundMeFragment(Poi poi)
        {
            SetFragmentToShow(FragmentID.AroundMe, Newtonsoft.Json.JsonConvert.SerializeObject(poi));
        }

        /// <summary>
        /// Sends a URL under "URL_Data", whereas LoadNewsPush sends inline markup under
        /// "HTML_Data"; the page is started without waiting for a result.
        /// </summary>
        public void ShowWebviewDetail(string url, string title)
        {
            Intent intent = new Intent(this, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", title);
            intent.PutExtra("URL_Data", url);
            StartActivity(intent);
        }

        #endregion
    }
}
