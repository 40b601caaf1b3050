/*
 * Shows recent entries as single-line rows, setting each row's text from the entry's descr. Items
 * come from the list given to the constructor, and GetItem wraps them in JavaObjectHandler for
 * code that reads rows back from the list.
 */
namespace LorbeVo.Adapters
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using LORRADEX.BL.Entity;

    public class FavouritesItemsRecentiAdapter : BaseAdapter<Recenti>
    {
        private Activity m_context;
        private List<Recenti> m_items;

        public FavouritesItemsRecentiAdapter(Activity context, List<Recenti> items)
        {
            m_context = context;
            m_items = items;
        }

        public override Recenti this[int index] => m_items[index];

        public override int Count => m_items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Returns the adapter's own list, not a copy.
        /// </summary>
        public List<Recenti> GetListLines()
        {
            return m_items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Recenti recenti = this[position];

            // A new row is inflated on every call, and convertView is not reused.
            View view = m_context.LayoutInflater.Inflate(Resource.Layout.rllinesearchheaderrow, parent, false);

            TextView textRecenty = view.FindViewById<TextView>(Resource.Id.textRecenty);
            textRecenty.Text = recenti.descr;

            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            if (position < m_items.Count)
            {
                return new JavaObjectHandler(m_items[position]);
            }

            return null;
        }
    }
}
