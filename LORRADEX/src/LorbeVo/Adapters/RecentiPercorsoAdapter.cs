/*
 * Shows recently searched routes. Each row gives the start and end descriptions and, when the
 * saved search has both a transport mean and an option, a phrase naming them. The codes are stored
 * as strings and turned into words by finding the entry with that numeric value in the shared
 * route dictionaries: Italian ones when the app language is "it", English ones otherwise. GetItem
 * wraps an entry in a JavaObjectHandler, because the base adapter's items are Java objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Java.Lang;

namespace LorbeVo.Adapters
{
    public class RecentiPercorsoAdapter : BaseAdapter<RecentiPercorso>
    {
        Android.App.Activity m_context;
        List<RecentiPercorso> m_items;

        public RecentiPercorsoAdapter(Android.App.Activity context,
                                      List<RecentiPercorso> items) : base()
        {
            m_context = context;
            m_items = items;
        }

        public override RecentiPercorso this[int index] => m_items[index];
        public override int Count => m_items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Returns the live list rather than a copy; changes to it appear once the list view
        /// redraws.
        /// </summary>
        public List<RecentiPercorso> GetListRecentiPercorso()
        {
            return m_items;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            RecentiPercorso item = this[position];

            // Inflates a new row each time, using parent only for layout parameters without
            // attaching the row to it.
            var view = m_context.LayoutInflater.Inflate(Resource.Layout.recentiPercorsoItem, parent, false);
            view.FindViewById<TextView>(Resource.Id.tvSeparatoreDa).Text = LocalizedString.Da;
            view.FindViewById<TextView>(Resource.Id.tvSeparatoreA).Text = LocalizedString.A;
            view.FindViewById<TextView>(Resource.Id.tvPercorsoRicercaDa).Text = item.descStart;
            view.FindViewById<TextView>(Resource.Id.tvPercorsoRicercaA).Text = item.descEnd;
            TextView tvSoluzione = view.FindViewById<TextView>(Resource.Id.tvPercorsoSoluzione);

            // Both codes must be present; otherwise the phrase is cleared, so a row never shows
            // partial text.
            if (!string.IsNullOrEmpty(item.option) && !string.IsNullOrEmpty(item.transportMean))
            {
                try
                {
                    // E.g. transportMean "2" selects the key whose value is 2, lowercased. The
                    // text becomes CON, that word, E and the option's word, separated by spaces.
                    if (AppPreferences.LanguageApp == "it")
                    {
                        tvSoluzione.Text = string.Format("{0} {1} {2} {3}", LocalizedString.CON,
                            SharedUtility.Instance().RouteTransportMeanIT.Where(x => x.Value == Convert.ToInt32(item.transportMean)).SingleOrDefault().Key.ToString().ToLower(),
                            LocalizedString.E,
                            SharedUtility.Instance().RouteAllOptionIT.Where(x => x.Value == Convert.ToInt32(item.option)).SingleOrDefault().Key.ToString().ToLower());
                    }
                    else
                    {
                        tvSoluzione.Text = string.Format("{0} {1} {2} {3}", LocalizedString.CON,
                            SharedUtility.Instance().RouteTransportMeanEN.Where(x => x.Value == Convert.ToInt32(item.transportMean)).SingleOrDefault().Key.ToString().ToLower(),
                            LocalizedString.E,
                            SharedUtility.Instance().RouteAllOptionEN.Where(x => x.Value == Convert.ToInt32(item.option)).SingleOrDefault().Key.ToString().ToLower());
                    }
                }
                catch (System.Exception)
                {
                    // Any failure, such as a non-numeric code or more than one entry with the same
                    // value, clears the text instead of breaking the row.
                    tvSoluzione.Text = string.Empty;
                }
            }
            else
            {
                tvSoluzione.Text = string.Empty;
            }

            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Positions past the end give null instead of an exception.
            if (position < m_items.Count)
                return new JavaObjectHandler(m_items[position]);
            return null;
        }
    }
}
