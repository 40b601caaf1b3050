/*
 * The Poi reaches the fragment as JSON in its arguments bundle. OnCreate reads it back, and
 * OnCreateView fills the description and the details list from it. OnViewCreated wires the three
 * footer buttons to FooterActions and looks up the stored favourite. From then on, m_favourite
 * holds that FavouritePois or null, and each favourite tap toggles it through FavouriteManager and
 * repaints the star. The trip buttons hand a RequestPercorso to the host through the IFooter
 * reference that OnAttach takes.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Newtonsoft.Json;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// Shows a point of interest's details from its PoiJsonDetail, with footer actions to plan a
    /// trip from or to it and to add or remove it from the favourites. The host activity must be
    /// a DetailsActivity (IFooter).
    /// </summary>
    public class PoiDetailsFragment : Fragment
    {
        /// <summary>
        /// Log tag: the class name in upper case.
        /// </summary>
        public static readonly string TAG = typeof(PoiDetailsFragment).Name.ToUpper();
        protected const string POI = "POI";
        protected IFooter mCallback;
        protected Poi m_poi;
        FavouritePois m_favourite;
        Button buttonFavourite;

        public static PoiDetailsFragment NewInstance(Poi poi) => WithPoi(new PoiDetailsFragment(), poi);

        /// <summary>
        /// Generic, so a subclass can be built with the same argument bundle. Keeping the Poi in
        /// Arguments lets OnCreate read it again when the system re-creates the fragment.
        /// </summary>
        protected static T WithPoi<T>(T fragment, Poi poi) where T : Fragment
        {
            var args = new Bundle();
            args.PutString(POI, JsonConvert.SerializeObject(poi));
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var poi = Arguments?.GetString(POI);
            // A missing or empty argument leaves m_poi null. The views then show nothing for it,
            // and footer taps fail inside FooterActions' catch.
            m_poi = !string.IsNullOrEmpty(poi) ? JsonConvert.DeserializeObject<Poi>(poi) : null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_poi_details, container, false);
            view.FindViewById<TextView>(Resource.Id.textPoiDescr).Text = m_poi?.descr;
            // Activity as DetailsActivity gives null when the host is another activity. Poidetail
            // is parsed from PoiJsonDetail on this read and is null when that JSON is empty.
            view.FindViewById<ListView>(Resource.Id.listViewPoiDetails).Adapter = new PoiDetailsAdapter(Activity as DetailsActivity, m_poi?.Poidetail);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var buttonFrom = view.FindViewById<Button>(Resource.Id.buttonPoiFrom);
            buttonFrom.Text = LocalizedString.DaQui;
            buttonFrom.Click += delegate { FooterActions(1); };
            var buttonTo = view.FindViewById<Button>(Resource.Id.buttonPoiTo);
            buttonTo.Text = LocalizedString.Aqui;
            buttonTo.Click += delegate { FooterActions(2); };
            buttonFavourite = view.FindViewById<Button>(Resource.Id.buttonPoiFavourite);
            buttonFavourite.Text = LocalizedString.Preferiti;
            buttonFavourite.Click += delegate { FooterActions(3); };
            // The lookup uses poi_object_id, the key under which favourites store places. It comes
            // after buttonFavourite is found, because UpdateFavouritesButton paints that button.
            m_favourite = m_poi != null ? FavouriteManager.IsFavouritePoi(m_poi.poi_object_id) : null;
            UpdateFavouritesButton(m_favourite != null);
        }

        public override void OnStart()
        {
            base.OnStart();
            // The screen name carries the type, for example poi_type 10 gives "dettaglio_POI_10".
            FirebaseAnalyticsManager.TrackView(Activity, "dettaglio_POI_" + m_poi?.poi_type.ToString());
        }

        /// <summary>
        /// 1 plans a trip from here, 2 to here, 3 adds or removes the favourite.
        /// </summary>
        void FooterActions(int sender)
        {
            try
            {
                switch (sender)
                {
                    case 1:
                        Log.Debug(TAG, "Clicked From");
                        // true marks the point as the trip's start; case 2 passes false to make it
                        // the destination.
                        mCallback.SetResultActivityForPath(new RequestPercorso(true, m_poi.title, m_poi.lat, m_poi.lon));
                        break;
                    case 2:
                        Log.Debug(TAG, "Clicked To");
                        mCallback.SetResultActivityForPath(new RequestPercorso(false, m_poi.title, m_poi.lat, m_poi.lon));
                        break;
                    case 3:
                        Log.Debug(TAG, "Clicked Favourite");
                        // No stored favourite means this tap adds one; otherwise it removes it.
                        // The flag is read before the update so the star can show the new state.
                        bool isToAdd = m_favourite == null;
                        // The returned FavouritePois replaces m_favourite, so the next tap decides
                        // from the result of this one.
                        m_favourite = FavouriteManager.UpdateFavouritePois(m_favourite, m_poi.poi_object_id, m_poi.poi_type, isToAdd, true);
                        UpdateFavouritesButton(isToAdd);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any error from an action, such as a null m_poi or mCallback, is only written to
                // the console.
                Console.WriteLine(ex.Message);
            }
        }

        void UpdateFavouritesButton(bool isFavourite)
        {
            // A yellow star marks a favourite, and the plain star icon marks a place that is not
            // one.
            buttonFavourite.SetCompoundDrawablesWithIntrinsicBounds(isFavourite ? Resource.Drawable.icon_star_yellow : Resource.Drawable.icon_favorite_star, 0, 0, 0);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            try
            {
                // A host that does not implement IFooter fails here, when the fragment is
                // attached, rather than at the first footer tap.
                mCallback = (IFooter)context;
            }
            catch (InvalidCastException ex)
            {
                // The message joins the context's text, the requirement and the cast error's
                // message with no separator.
                throw new InvalidCastException(context?.ToString() + " must implement IFooter" + ex.Message);
            }
        }
    }
}
