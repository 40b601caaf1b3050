/*
 * Feeds news items to an Android list view as single-text rows showing each title, with a nested
 * filter that narrows the rows by a case-insensitive title match. The first filtering stores the
 * current list in m_originalData, and every query searches that saved list, so both narrowing and
 * widening start from all items. Results travel from the filter as Java objects and are converted
 * back into m_items when published, followed by a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

using LORRADEX.BL.Entity;

namespace LorbeVo.Adapters
{
    public class LorradexInformaAdapter : BaseAdapter<NewsLorradexInforma>
    {
        /// <summary>
        /// Rows on display; the constructor stores the caller's list itself, and a published filter
        /// result replaces it.
        /// </summary>
        private List<NewsLorradexInforma> m_items;
        private List<NewsLorradexInforma> m_originalData;
        private Activity m_context;


        public LorradexInformaAdapter(Activity context, List<NewsLorradexInforma> items)
        {
            m_context = context;
            m_items = items;
            Filter = new NewsFilter(this);
        }

        public override long GetItemId(int position)
        {
            // Position doubles as id, so ids are not stable across filtering.
            return position;
        }


        public override NewsLorradexInforma this[int position]
        {
            get
            {
                return m_items[position];
            }
        }

        public override int Count
        {
            get
            {
                return m_items.Count;
            }
        }

        public Filter Filter { get; private set; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused as is, since only its text is overwritten below.
            View view = convertView ??
                        m_context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text =
                "\n" + m_items[position].title + "\n";

            return view;
        }

        private class NewsFilter : Filter
        {
            private readonly LorradexInformaAdapter m_adapter;

            public NewsFilter(LorradexInformaAdapter adapter)
            {
                m_adapter = adapter;
            }

            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults results = new FilterResults();
                List<NewsLorradexInforma> items = new List<NewsLorradexInforma>();

                // The saved list is the same list object as the initial m_items, not a copy.
                if (m_adapter.m_originalData == null)
                    m_adapter.m_originalData = m_adapter.m_items;

                if (constraint == null || constraint.ToString() == null)
                    return results;

                if (m_adapter.m_originalData != null && m_adapter.m_originalData.Any())
                    items.AddRange(m_adapter.m_originalData.Where(news => news.title.ToLower().Contains(constraint.ToString().ToLower())));

                results.Values = FromArray(items.Select(r => r.ToJavaObject()).ToArray());
                results.Count = items.Count;
                constraint.Dispose();
                return results;
            }

            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                using (Java.Lang.Object values = results.Values)
                    m_adapter.m_items = values.ToArray<Java.Lang.Object>()
                        .Select(r => r.ToNetObject<NewsLorradexInforma>()).ToList();

                // Makes the list view re-read Count and redraw its rows from the new m_items.
                m_adapter.NotifyDataSetChanged();

                // Free resources
                constraint.Dispose();
                results.Dispose();
            }
        }
    }
}
