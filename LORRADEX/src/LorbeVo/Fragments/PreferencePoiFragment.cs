using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Newtonsoft.Json;

namespace LorbeVo.Fragments
{
    /// <summary>
    /// The choice of the POI types shown on the map, one check box per type. Around me keeps the
    /// choice in IndVisualizzaSuMappa; the other maps (alternate) in IndVisualizzaSuMappaAlternate,
    /// which GoogleMapPoiFragment resets when it is destroyed. The map underneath is refreshed when
    /// this screen is popped.
    /// </summary>
    public class PreferencePoiFragment : Fragment
    {
        const string POI_TYPES = "POI_TYPES";
        const string ALTERNATE = "ALTERNATE";
        List<PoiType> m_poiTypes;
        bool m_alternate;

        public static PreferencePoiFragment NewInstance(bool alternate) => NewInstance(null, alternate);

        public static PreferencePoiFragment NewInstance(List<PoiType> poiTypes, bool alternate)
        {
            var fragment = new PreferencePoiFragment();
            var args = new Bundle();
            args.PutBoolean(ALTERNATE, alternate);
            if (poiTypes != null)
                args.PutString(POI_TYPES, JsonConvert.SerializeObject(poiTypes));
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            m_alternate = Arguments?.GetBoolean(ALTERNATE, false) ?? false;
            var poiTypes = Arguments?.GetString(POI_TYPES);
            // Without a list from the caller the types are read from the store.
            m_poiTypes = poiTypes != null ? JsonConvert.DeserializeObject<List<PoiType>>(poiTypes) : DataPoiTypeController.GetPoiTypes().ToList();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_preference_poi, container, false);
            var layout = view.FindViewById<LinearLayout>(Resource.Id.layoutPreferencePoiTypes);
            foreach (PoiType poiType in m_poiTypes)
            {
                var check = new CheckBox(Activity) { Text = PoiTypeName(poiType.id), Checked = m_alternate ? poiType.IndVisualizzaSuMappaAlternate : poiType.IndVisualizzaSuMappa };
                check.SetCompoundDrawablesWithIntrinsicBounds(Activity.ApplicationContext.Resources.GetIdentifier("icon" + poiType.id, "drawable", Activity.PackageName), 0, 0, 0);
                check.CheckedChange += (s, e) => ChoosePoiType(poiType, e.IsChecked);
                layout.AddView(check);
            }
            return view;
        }

        /// <summary>
        /// The types have no name in the database: the stop types take the section names, the
        /// others the generic one with their id.
        /// </summary>
        static string PoiTypeName(int id)
        {
            switch (id)
            {
                case 10: return LocalizedString.Metro;
                case 11: return LocalizedString.Bus;
                case 27: return LocalizedString.Radiobus;
                default: return LocalizedString.Poi + " " + id;
            }
        }

        void ChoosePoiType(PoiType poiType, bool visible)
        {
            if (m_alternate)
                poiType.IndVisualizzaSuMappaAlternate = visible;
            else
                poiType.IndVisualizzaSuMappa = visible;
            try
            {
                FirebaseAnalyticsManager.TrackEvent(Activity, m_alternate ? "preferenze_poi_alt" : "preferenze_poi", poiType.id.ToString(), visible ? "on" : "off");
                DataPoiTypeController.InsertOrReplacePoiType(poiType);
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "PreferencePoiFragment - ChoosePoiType" + ex.Message);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Only when popped: the map below is still there and reloads its types and points.
            if (!IsRemoving || Activity == null)
                return;
            if (m_alternate)
                (Activity.SupportFragmentManager.FindFragmentByTag("GoogleMapPoiFragment") as GoogleMapPoiFragment)?.LoadPoi(m_poiTypes);
            else
                (Activity.SupportFragmentManager.FindFragmentByTag("AroundMeFragment") as AroundMeFragment)?.OnResume();
        }
    }
}
