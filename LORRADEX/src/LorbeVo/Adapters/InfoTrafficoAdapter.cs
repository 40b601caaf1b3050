/*
 * Supplies traffic news items to an Android list view, one row per item showing its title, and
 * lets the list be narrowed by typed text. The nested filter saves the first full list in
 * m_originalData and always searches that saved list, so each new query starts from all items
 * rather than from the last result. Matches are converted to Java objects for the filter's
 * results. When published, they are converted back into m_items and the list view is told to
 * redraw.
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
using Android.OS;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo.Adapters
{
    public class InfoTrafficoAdapter : BaseAdapter<NewsInfoTraffico>, IFilterable
    {
        /// <summary>
        /// Rows currently shown; replaced by each published filter result.
        /// </summary>
        private List<NewsInfoTraffico> m_items;
        /// <summary>
        /// Captured from m_items the first time filtering runs and kept from then on; every later
        /// query searches it.
        /// </summary>
        private List<NewsInfoTraffico> m_originalData;
        private Activity m_context;

        public InfoTrafficoAdapter() { }
        public InfoTrafficoAdapter(Activity context)
        {
            m_context = context;
            m_items = new List<NewsInfoTraffico>();
            // The filter holds this adapter so it can read and replace the adapter's private
            // lists.
            Filter = new NewsFilter(this);
        }
        public InfoTrafficoAdapter(Activity context, List<NewsInfoTraffico> items)
        {
            m_context = context;
            m_items = items;
            Filter = new NewsFilter(this);
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so an item's id changes when a filter changes which rows are
            // shown.
            return position;
        }


        public override NewsInfoTraffico this[int position]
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

        public List<NewsInfoTraffico> GetFilteredItems()
        {
            return m_items;
        }

        public Filter Filter { get; private set; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses a recycled row when the list view offers one; otherwise inflates the
            // platform's single-text row layout.
            View view = convertView ??
                        m_context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text =
                "\n" + m_items[position].title + "\n";

            return view;
        }

        private class NewsFilter : Filter
        {
            private readonly InfoTrafficoAdapter m_adapter;

            public NewsFilter(InfoTrafficoAdapter adapter)
            {
                m_adapter = adapter;
            }

            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults results = new FilterResults();
                List<NewsInfoTraffico> items = new List<NewsInfoTraffico>();

                // Runs before the null check below, so even a null query fixes the saved list.
                if (m_adapter.m_originalData == null)
                    m_adapter.m_originalData = m_adapter.m_items;

                if (constraint == null || constraint.ToString() == null)
                    return results;

                // Matches when the title contains the query, ignoring case, or when lines contains
                // it wrapped in single quotes; e.g. query "12" matches a lines value containing
                // '12' but not one containing only '120'. An empty query matches every title and
                // gives back the full list.
                if (m_adapter.m_originalData != null && m_adapter.m_originalData.Any())
                    items.AddRange(m_adapter.m_originalData.Where(news => news.title.ToLower().Contains(constraint.ToString().ToLower()) || news.lines.ToLower().Contains("'" + constraint.ToString().ToLower() + "'")));

                results.Values = FromArray(items.Select(r => r.ToJavaObject()).ToArray());
                results.Count = items.Count;
                constraint.Dispose();
                return results;
            }

            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                // Rebuilds m_items from the published Java array, and the using block disposes the
                // array wrapper afterwards.
                using (Java.Lang.Object values = results.Values)
                    m_adapter.m_items = values.ToArray<Java.Lang.Object>()
                        .Select(r => r.ToNetObject<NewsInfoTraffico>()).ToList();

                m_adapter.NotifyDataSetChanged();

                // Free resources
                constraint.Dispose();
                results.Dispose();
            }


        }
    }
}
