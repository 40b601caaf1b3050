/*
 * Lists search result rows, each with a name and a point-type icon. The rows live in an internal
 * list that callers change through AddListData, ReplaceAllItems or CleanAllItems, and each of
 * these calls NotifyDataSetChanged so the list view redraws. At bind time the icon comes from the
 * drawable named "icon" plus the row's id_poitype, and the "point" drawable is used when no such
 * drawable exists.
 */
namespace LorbeVo.Adapters
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using LORRADEX.BL.Entity;

    public class SearchPathAdapter : BaseAdapter<Row>
    {
        private List<Row> m_items;
        private readonly Activity m_context;

        public SearchPathAdapter(Activity activity)
        {
            this.m_items = new List<Row>();
            this.m_context = activity;
        }

        /// <summary>
        /// Keeps the passed list itself, so the methods that change items also change the caller's
        /// list.
        /// </summary>
        public SearchPathAdapter(Activity activity, List<Row> pathItems)
        {
            this.m_items = pathItems;
            this.m_context = activity;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Appends after the current rows; a null argument would reach AddRange, unlike in
        /// ReplaceAllItems.
        /// </summary>
        public void AddListData(List<Row> items)
        {
            this.m_items.AddRange(items);
            this.NotifyDataSetChanged();
        }

        public void ReplaceAllItems(List<Row> items)
        {
            // A null argument leaves the current rows untouched, while an empty list clears them.
            if (items == null)
            {
                return;
            }

            this.m_items.Clear();
            this.m_items.AddRange(items);
            this.NotifyDataSetChanged();
        }

        public void CleanAllItems()
        {
            this.m_items.Clear();
            this.NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? m_context.LayoutInflater.Inflate(Resource.Layout.itemSearchResult, null);
            Row temp = m_items[position];
            view.FindViewById<TextView>(Resource.Id.titleInfoPartenza)
                .Text = temp.name;

            var ImgTypePoint = view.FindViewById<ImageView>(Resource.Id.icopoint);
            // GetIdentifier returns 0 when no resource has that name. For example, id_poitype 7
            // looks up "icon7"; if that drawable is absent the result is 0 and the row falls back
            // to "point".
            int RecDrawables = m_context.ApplicationContext.Resources.GetIdentifier("icon" + temp.id_poitype, "drawable", m_context.PackageName);

            if (RecDrawables != 0)
            {
                ImgTypePoint.SetImageResource(RecDrawables);
                return view;
            }
            else
                ImgTypePoint.SetImageResource(m_context.ApplicationContext.Resources.GetIdentifier("point", "drawable", m_context.PackageName));

            return view;

        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override Row this[int position]
        {
            get { return m_items[position]; }
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
    }
}
