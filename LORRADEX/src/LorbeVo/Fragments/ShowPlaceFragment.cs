/*
 * Lists place search results and turns a tapped row into coordinates for the host. The host fills
 * or clears the list through UpdateSearchResults and CleanSearchResults. A tap resolves
 * coordinates from the row's own values, then from a POI id lookup, then from an address geocode.
 * A resolved place is saved or refreshed in the recent places and passed to the host through
 * IShowPlace; an unresolved one only shows an error toast.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace LorbeVo.Fragments
{
    public class ShowPlaceFragment : Fragment
    {
        public ListView listView;
        /// <summary>
        /// Upper-cased type name, for use as a fragment tag or log tag.
        /// </summary>
        public static readonly string TAG = typeof(ShowPlaceFragment).Name.ToUpper();
        /// <summary>
        /// Created in OnViewCreated, so UpdateSearchResults and CleanSearchResults must not be
        /// called before the view exists.
        /// </summary>
        private SearchPathAdapter searchAdapter;
        /// <summary>
        /// Set in OnAttach from the host context, which must implement IShowPlace.
        /// </summary>
        private IShowPlace mCallback;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.showplace_fragment, null);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            listView = view.FindViewById<ListView>(Resource.Id.listViewCommands);
            listView.ItemClick += OnListItemClick;

            searchAdapter = new SearchPathAdapter(Activity);
            listView.Adapter = searchAdapter;


        }

        public void UpdateSearchResults(List<Row> searchResults)
        {
            searchAdapter.ReplaceAllItems(searchResults);
        }
        public void CleanSearchResults()
        {
            searchAdapter.CleanAllItems();
        }

        /// <summary>
        /// Async void handler: the clicked position indexes the adapter, and a null result means no
        /// lookup produced coordinates.
        /// </summary>
        public async void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            //This is the item you clicked on, get it from the datasource/adapter
            Row rowSelected = searchAdapter[e.Position];
            Coordinates coordinates = await GetCoordinate(rowSelected);
            if (coordinates == null)
            {
                ViewUtility.ShowToast(LocalizedString.ErrorPosizionePunto, ToastLength.Short);
            }
            else
            {
                AddPlaceToRecent(rowSelected, coordinates);
                mCallback.OnRowSelected(rowSelected, coordinates);
            }
        }

        /// <summary>
        /// Geocodes the row's place, address and house number; an exception or a result without
        /// coordinates yields null.
        /// </summary>
        private async Task<Coordinates> GetLatLonByAddress(string place, string address, string houseNumber)
        {
            Coordinates coord = null;
            try
            {
                var result = await new WsGeoCoderController().GetAsyncGeoSearch(place, address, houseNumber);

                if (result != null && result.poiCoordinates != null)
                {
                    coord = result.poiCoordinates;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return coord;
        }

        private async Task<Coordinates> GetCoordinate(Row rowSelected)
        {
            Coordinates coord = null;
            // The row holds its coordinates as longitude then latitude, parsed with the invariant
            // culture so a dot is always the decimal separator. For example, ["7.68", "45.07"]
            // gives lat 45.07 and lon 7.68. Fewer than two entries fall through to the lookups
            // below.
            if (rowSelected.coordinates != null && rowSelected.coordinates.Count > 1)
            {
                coord = new Coordinates()
                {
                    lat = Convert.ToDouble(rowSelected.coordinates[1], CultureInfo.InvariantCulture),
                    lon = Convert.ToDouble(rowSelected.coordinates[0], CultureInfo.InvariantCulture)
                };
            }
            else
            {
                int id_poitype;
                // A failed parse leaves 0, so a missing or non-numeric POI type uses the address
                // geocode; for example "12" queries POI 12, while "" geocodes the address.
                int.TryParse(rowSelected.id_poitype, out id_poitype);

                coord = id_poitype != 0
                    ? await GetLatLonByPoiId(id_poitype)
                    : await GetLatLonByAddress(rowSelected.place, rowSelected.address, rowSelected.house_number);
            }
            return coord;
        }

        /// <summary>
        /// The POI lookup's exceptions are written to the console and turned into a null result.
        /// </summary>
        private async Task<Coordinates> GetLatLonByPoiId(int id_poitype)
        {
            Coordinates coord = null;
            try
            {
                coord = await new WsGeoCoderController().GetAsyncLatLonPoi(id_poitype.ToString());
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return coord;
        }

        /// <summary>
        /// Builds a new recent entry from the row, then looks for an existing one: by local POI
        /// when the row's id matches a POI, otherwise by the row's name. A found entry only gets
        /// its viewing time refreshed and is updated; otherwise the new entry, with POI fields and
        /// a stop flag for FermateSup or Metro POIs, is inserted.
        /// </summary>
        private void AddPlaceToRecent(Row rowSelected, Coordinates coordinate)
        {
            var recent = new Recenti()
            {
                descr = rowSelected.name,
                indFermata = false,
                lat = coordinate.lat,
                lon = coordinate.lon,
                DataVisualizzazione = DateTime.Now
            };
            // Despite its name, this flag is true when an existing recent entry was found, which
            // selects update instead of insert.
            var idRecent = false;
            Poi poi = DataPoiController.GetPoiByPoiId(rowSelected.id);
            if (poi != null)
            {
                Recenti recentPoi = DataRecentiController.GetRecentiByPoiId(poi);
                if (recentPoi != null)
                {
                    recent = recentPoi;
                    recent.DataVisualizzazione = DateTime.Now;
                    idRecent = true;
                }
                else
                {
                    recent.idPoi = poi.id;
                    recent.id_Poi = poi.poi_id;
                    recent.indFermata = poi.poi_type == (int)PoiTypeID.FermateSup ||
                                        poi.poi_type == (int)PoiTypeID.Metro;
                    recent.id_PoiType = poi.poi_type;
                    recent.DataVisualizzazione = DateTime.Now;
                }
            }
            else
            {
                var recentPoi = DataRecentiController.GetRecentiByDescr(rowSelected.name);
                if (recentPoi != null)
                {
                    recent = recentPoi;
                    recent.DataVisualizzazione = DateTime.Now;
                    idRecent = true;
                }
            }

            if (idRecent == false)
            {
                DataRecentiController.InsertRecenti(recent);
            }
            else
            {
                DataRecentiController.UpdateRecenti(recent);
            }
        }

        /// <summary>
        /// Contract the host context must implement to receive the selected row and its resolved
        /// coordinates.
        /// </summary>
        public interface IShowPlace
        {
            void OnRowSelected(Row rowSelected, Coordinates coordinate);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);

            try
            {
                // A host that does not implement the interface fails here at attach time, with the
                // context named in the rethrown message.
                mCallback = (IShowPlace)context;
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(context + " must implement IShowPlace"
                                                                   + e.Message);
            }
        }
    }

}
