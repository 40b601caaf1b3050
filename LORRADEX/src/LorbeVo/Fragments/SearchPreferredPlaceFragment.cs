/*
 * Shows a list of saved places the user can pick from, and reports the choice, or a request to
 * open another search screen, to the host activity through ISearchPreferredPlace. The host must
 * implement that interface. The fragment id passed to NewInstance shapes the screen: with id 3 the
 * route choice is hidden and a "my position" row comes before the list. LoadFavouritesInfo builds
 * one sectioned adapter from recents, saved addresses, favourite stops and favourite points of
 * interest read from the data controllers. OnListItemClick maps a tapped position back to that
 * adapter's item and calls the matching OnRowSelected overload, while MyPositionAdapter supplies
 * the lone "my position" row when there are no favourites.
 */
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LorbeVo.Adapters;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using System;
using static LORRADEX.CoreShared.Utils.LocationManager;
using LorbeVo.GlobalItems;
using System.Collections.Generic;
using System.Linq;
using static Android.Views.View;
using static Android.Widget.AdapterView;
using static AndroidX.AppCompat.Widget.Toolbar;
using LORRADEX.CoreShared.Utils;
using static Android.Content.Res.Resources;
using Xamarin.Essentials;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// The host is held in mCallback from OnAttach on, so every tap handler below needs the
    /// fragment to be attached.
    /// </summary>
    public class SearchPreferredPlaceFragment : Fragment
    {

        #region --- Fields ---

        /// <summary>
        /// The host activity implements this contract. Each OnRowSelected overload receives one
        /// kind of selected row, and FinishActivityWithParams receives a FragmentID value cast to
        /// int.
        /// </summary>
        public interface ISearchPreferredPlace
        {
            void OnRowSelected(Recenti recente);
            void OnRowSelected(FavouriteAddresses recente);
            void OnRowSelected(CustomStatusPoi recente);
            /// <summary>
            /// Used only for the "my position" row: the device location plus its reverse-geocoded
            /// address, or the localized fallback label.
            /// </summary>
            void OnRowSelected(LatLng location, string address);
            void FinishActivityWithParams(int fragmentId);
        }

        /// <summary>
        /// Bundle key that NewInstance writes and OnCreate reads back.
        /// </summary>
        private const string FRAG_ID = "fragId";
        private ListView listFavourites;
        private FavouritesSectionedListAdapter favSectionsAdapter;
        /// <summary>
        /// Stays 0 when the arguments carry no id; the value 3 turns on the my-position row and
        /// hides the route choice.
        /// </summary>
        private int m_fragmentId;
        private ISearchPreferredPlace mCallback;
        #endregion

        #region --- Activity Lifecycle ---

        [Android.Annotation.TargetApi(Value = (int)BuildVersionCodes.M)]
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                // A context that doesn't implement the interface fails here, when the fragment
                // attaches, rather than on the first tap.
                mCallback = (ISearchPreferredPlace)context;
            }
            catch (InvalidCastException ex)
            {
                // The caught exception's message is appended to the rethrown one.
                throw new InvalidCastException(context + " must implement IShowPlace" + ex.Message);
            }
        }

        /// <summary>
        /// Use this factory rather than the constructor. The id travels in Arguments, which Android
        /// keeps when it recreates the fragment, so OnCreate can read it back.
        /// </summary>
        public static SearchPreferredPlaceFragment NewInstance(int fragId)
        {
            Log.Info("SearchPreferredPlaceFragment", "NewInstance");
            var fragment = new SearchPreferredPlaceFragment();

            var args = new Bundle();
            args.PutInt(FRAG_ID, fragId);
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // A missing id is thrown and then caught just below, so it is only logged and
                // m_fragmentId keeps its default of 0.
                if (Arguments != null && Arguments.ContainsKey(FRAG_ID))
                {
                    m_fragmentId = Arguments.GetInt(FRAG_ID);
                }
                else
                {
                    throw new Exception("fragId null");
                }
            }
            catch (Exception ex)
            {
                Log.Debug("SearchPreferredPlaceFragment", "Error: " + ex.Message);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The layout is inflated without a parent, so the XML root's layout params are not
            // resolved against the container.
            return inflater.Inflate(Resource.Layout.fragment_search_preferred_place, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Each of the three tappable areas asks the host to leave this screen for another
            // search screen; their labels come from LocalizedString.
            view.FindViewById<ConstraintLayout>(Resource.Id.searchRoute).Click += textPath_Click;
            view.FindViewById<TextView>(Resource.Id.searchRoutetext).Text = LocalizedString.Percorso;

            view.FindViewById<ConstraintLayout>(Resource.Id.searchLine).Click += textFindLine_Click;
            view.FindViewById<TextView>(Resource.Id.searchLinetext).Text = LocalizedString.CercaLinee;

            view.FindViewById<ConstraintLayout>(Resource.Id.searchStop).Click += textFindStop_Click;
            view.FindViewById<TextView>(Resource.Id.searchStopLinetext).Text = LocalizedString.CercaFermate;

            if (m_fragmentId == 3) // Partenza non ci puo' essere il percorso
            {
                view.FindViewById<LinearLayout>(Resource.Id.linearLayoutRoute).Visibility = Android.Views.ViewStates.Gone;
            }

            listFavourites = view.FindViewById<ListView>(Resource.Id.listFavourites);
            listFavourites.ItemClick += OnListItemClick;

            // The adapter is created here but is attached to the list only inside
            // LoadFavouritesInfo, after its sections have been added.
            favSectionsAdapter = new FavouritesSectionedListAdapter(Activity);

            LoadFavouritesInfo();

        }

        private void textFindStop_Click(object sender, EventArgs e)
        {
            // The value passed is the FragmentID MainActivity shows: FindStop, FindLines or Path.
            mCallback.FinishActivityWithParams((int)FragmentID.FindStop);
        }

        private void textFindLine_Click(object sender, EventArgs e)
        {
            mCallback.FinishActivityWithParams((int)FragmentID.FindLines);
        }

        private void textPath_Click(object sender, EventArgs e)
        {
            mCallback.FinishActivityWithParams((int)FragmentID.Path);
        }


        #endregion

        #region --- Events ---

        /// <summary>
        /// Turns a ListView position into a selection. With id 3 the positions include the
        /// my-position row: position 0 is that row, and every other position is shifted down by one
        /// to index the sectioned adapter. For example, position 2 becomes row 1.
        /// </summary>
        async void OnListItemClick(object sender, ItemClickEventArgs args)
        {
            FavouritesSectionedListAdapter wAdapter;

            int row = args.Position;

            if (m_fragmentId == 3) // posso avere "La tua posizione " all'inizio
            {
                //***** scelta di inserimento tramite lat e lon de sistema *****


                if (row == 0 )
                {
                    try
                    {
                        // verifico che mi abia rilevato la posizione
                        if (LocationManager._UserLocation == null)
                        {
                            ViewUtility.ShowToast(LocalizedString.AttLocalizzazione, ToastLength.Short);
                            return;
                        }

                        string address = string.Empty;
                        try
                        {
                            // Reverse geocoding may fail or return nothing; in both cases the
                            // localized "my position" label is used as the address.
                            address = await LocationManager.GetReverseLocationAsync(LocationManager.UserLocation.Latitude, LocationManager.UserLocation.Longitude);
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }

                        if (string.IsNullOrEmpty(address))
                        {
                            address = LocalizedString.MiaPosizione;
                        }

                        mCallback.OnRowSelected(LocationManager.UserLocation, address);

                        return;
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                    }
                }
                else     // tolgo la prima riga MiaPosizione
                {
                    row--;
                }
                // With id 3 and at least one section, AddHeaderView made the ListView wrap its
                // adapter in a HeaderViewListAdapter, so the sectioned adapter is unwrapped here.
                wAdapter = ((sender as ListView).Adapter as HeaderViewListAdapter).WrappedAdapter as FavouritesSectionedListAdapter;
            }
            else
            {
                wAdapter = (sender as ListView).Adapter as FavouritesSectionedListAdapter;
            }


          //*** scelta  della destinazione da un elenco dei preferiti  preso da DB e presentati in lista in 3 cat. recenti/indirizzi/Fen*****

            JavaObjectHandler wItem = wAdapter.GetItem(row) as JavaObjectHandler; // ci sono 3 categorie di preferiti che si scelgono: recenti/indirizzi/Fer

            // Only the next row is tried; if GetItem is null there too, the tap has no effect.
            if (wItem == null)  // aggiunta per evitare che vada in ecc quando clicco su un  titolo di categ. EG: "Indirizzi", questo penso sia dovuto alla confusione che c'è con la prima riga di Mia Posizione.
                wItem = wAdapter.GetItem(row + 1) as JavaObjectHandler;

            // The wrapped instance's type picks the overload, checked in the order address,
            // stop/POI row, recent; any other type is ignored.
            if (wItem != null)
            {
                if(wItem.Instance is FavouriteAddresses)
                    mCallback.OnRowSelected(wItem.Instance as FavouriteAddresses);
                else if (wItem.Instance is CustomStatusPoi)
                {
                    mCallback.OnRowSelected(wItem.Instance as CustomStatusPoi);
                }
                else if (wItem.Instance is Recenti)
                {
                    mCallback.OnRowSelected(wItem.Instance as Recenti);
                }
            }
        }
        #endregion

        #region --- Methods ---

        /// <summary>
        /// Adds up to four sections in a fixed order (recents, addresses, stops, points of
        /// interest), skips any that is empty, then attaches the adapter to the list.
        /// </summary>
        public void LoadFavouritesInfo()
        {
            // preleva dal DB la lista dei preferiti di tipo RECENTI suddiviso in: recenti/indirizzi/Fer
			var recentList = DataRecentiController.GetRecentis()
					.Where(x => !x.indSee)
					.OrderByDescending(x => x.DataVisualizzazione).Take(SharedUtility.Instance().RecentsCountMax)
					.ToList();

			// Recents leave out rows with indSee set, put the newest DataVisualizzazione first and
			// stop at SharedUtility's RecentsCountMax. With a cap of 5 and eight eligible rows,
			// only the five most recent are shown.
			if (recentList != null && recentList.Count > 0)
            {
                // The FavouritesType object only carries the title and the list into the section
                // adapter.
                FavouritesType type = new FavouritesType() { Type = TableTypeSeach.Recenti, title = LocalizedString.Recenti, listRecenti = recentList };
                favSectionsAdapter.AddSection(type.title, new FavouritesItemsRecentiAdapter(Activity, type.listRecenti));
            }

            List<FavouriteAddresses> addressesList = DataFavouriteAddressesController.GetFavouriteAddresses().ToList();
            if (addressesList != null && addressesList.Count > 0)
            {
                FavouritesType type = new FavouritesType() { Type = TableTypeSeach.Preferiti, title = LocalizedString.Indirizzo, listAddresses = addressesList };

                favSectionsAdapter.AddSection(type.title, new FavouriteItemsAddressesAdapter(Activity, type.listAddresses, true));
            }

            //FERMATE caricamento lista fermate preferite
            #region favouriteStops
            var poiStatus = new List<CustomStatusPoi>();
            // Stop ids from the favourites table select the matching Poi rows, and the stop
            // section is shown only when at least one Poi is found.
            List<FavouriteStops> favouriteStops = DataFavouriteStopsController.GetFavouriteStops().ToList();
            // confronto le due liste: il primo è la lista dei poi in favoriti, il secondo è la lista dei POI
            List<Poi> pois = DataPoiController.GetPoisByPoiObjectIds(favouriteStops.Select(x => x.Poi_id).ToArray(), string.Empty).ToList();
            if (favouriteStops != null
                && favouriteStops.Count > 0
                && pois != null
                && pois.Any())
            {
                // Each Poi found becomes a CustomStatusPoi name row with no status. The lookup
                // takes the first Poi with the same poi_id, so a repeated id gives the first match
                // every time.
                pois.ForEach(itemStatus =>
                {
                    var row = pois.FirstOrDefault(x => x.poi_id == itemStatus.poi_id);
                    
                    poiStatus.Add(new CustomStatusPoi { myTypeRow = Adapters.TypeRow.PoiName, myStatus = null, myPoi = row });
                });

                favSectionsAdapter.AddSection(LocalizedString.Fermate, new FavouritesItemsFermataAdapter(Activity, poiStatus, true));
            }
            #endregion


            #region  favouriteWaypoins
            var poiStatus2 = new List<CustomStatusPoi>();
            
            // Favourite points of interest are matched by id together with their Poi_type, which
            // is passed as strings in the same order as the ids.
            List<FavouritePois> favouriteStops2 = DataFavouritePoisController.GetFavouritePois().ToList();

            // confronto le due liste: il primo è la lista dei poi in favoriti, il secondo è la lista dei POI
            var pois2 = DataPoiController.GetPoisByPoiObjectIdsFiltered(favouriteStops2.Select(x => x.Poi_id).ToArray(), favouriteStops2.Select(x => x.Poi_type.ToString()).ToArray()).ToList();
            if (favouriteStops2 != null
                && favouriteStops2.Count > 0
                && pois2 != null
                && pois2.Any())
            {
                pois2.ForEach(itemStatus =>
                {
                    Poi row = pois2.FirstOrDefault(x => x.poi_id == itemStatus.poi_id);
                    poiStatus2.Add(new CustomStatusPoi { myTypeRow = Adapters.TypeRow.PoiName, myStatus = null, myPoi = row });
                });

                // This section uses the same row adapter as favourite stops.
                favSectionsAdapter.AddSection(LocalizedString.ServiziPOI, new FavouritesItemsFermataAdapter(Activity, poiStatus2, true));
            }
            #endregion

            if (favSectionsAdapter != null)
            {

                
                if (favSectionsAdapter.Count > 0)
                {
                    // The header is added before the adapter is set, so the ListView wraps the
                    // adapter; OnListItemClick relies on that wrapping when the id is 3.
                    if (m_fragmentId == 3) // posso avere "La tua posizione " all'inizio
                    { 
                    View view = View.Inflate(Activity, Resource.Layout.item_search_my_position, null);
                    view.FindViewById<TextView>(Resource.Id.LabelMyPosition).Text = LocalizedString.MiaPosizione;
                    listFavourites.AddHeaderView(view);
                    }

                    listFavourites.Adapter = favSectionsAdapter;
                }
                else
                {

                    // With no favourites, id 3 still offers a single my-position row through
                    // MyPositionAdapter. That adapter is not wrapped, so position 0 reaches the
                    // my-position branch directly. Other ids get no adapter at all.
                    if (m_fragmentId == 3) // posso avere "La tua posizione " all'inizio
                        listFavourites.Adapter = new MyPositionAdapter(Activity, LocalizedString.MiaPosizione);
                }

            }
        }

        #endregion

        /// <summary>
        /// Disposes the managed wrappers of the adapter and the list after the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (favSectionsAdapter != null)
                favSectionsAdapter.Dispose();
            if (listFavourites != null)
                listFavourites.Dispose();
        }
    }

    /// <summary>
    /// Adapter with a single label row. Count is 1 for a non-null label and 0 for null, and the
    /// indexer returns that label for any position.
    /// </summary>
    public class MyPositionAdapter : BaseAdapter<string>
    {
        #region Variablilis locali
        string m_item;
        private Activity m_context;
        #endregion

        #region Costruttore
        public MyPositionAdapter(Activity m_context, string m_item)
        {
            this.m_context = m_context;

            this.m_item = m_item;
        }
        #endregion

        #region BaseAdapter Methods
        /// <summary>
        /// The position doubles as the row id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override string this[int position]
        {
            get
            {
                return m_item;
            }
        }
        public override int Count
        {
            get
            {
                if (m_item != null)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// A new row is inflated on every call; convertView is not reused.
        /// </summary>
        public override View GetView(int position,  View convertView, ViewGroup parent)
        {
            View rowView = m_context.LayoutInflater.Inflate(Resource.Layout.item_search_my_position, null);
            rowView.FindViewById<TextView>(Resource.Id.LabelMyPosition).Text = m_item;

            return rowView;
        }
        #endregion
    }
}
