/*
 * Presents short news posts as list rows, each showing the title after a bold time stamp, with a
 * filter that narrows rows by case-insensitive title text. The stamp uses the publish time in
 * local time: hour and minute for posts from today, day and month for older ones. It is built as
 * an HTML string. The nested filter saves the first full list, always searches it, publishes
 * matches back into m_items and asks the list view to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Java.Lang;

using LORRADEX.BL.Entity;


namespace LorbeVo.Adapters
{
    public class TwitterAdapter : BaseAdapter<NewsTwitter>, IFilterable
    {
        /// <summary>
        /// Rows shown now; replaced by each published filter result.
        /// </summary>
        private List<NewsTwitter> m_items;
        /// <summary>
        /// Full list taken from m_items the first time filtering runs; later queries search it.
        /// </summary>
        private List<NewsTwitter> m_originalData;
        private Activity m_context;

        public TwitterAdapter(Activity context, List<NewsTwitter> items)
        {
            m_context = context;
            m_items = items;
            Filter = new NewsFilter(this);
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        public override NewsTwitter this[int position]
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
            View view = convertView ??
                        m_context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);

            TextView text = view.FindViewById<TextView>(Android.Resource.Id.Text1);

            // The leading break puts space above the text, and the closing break adds space below.
            string formattedContent = "<br>";
            // Converted to local time before the date comparison, so "today" follows the device's
            // time zone.
            DateTime date = Convert.ToDateTime(m_items[position].tsdatepublish).ToLocalTime();

            // E.g. a post at 09:05 today gives "<b>09:05: </b>title"; one from 3 March of an
            // earlier day gives "<b>03/03: </b>title".
            if (DateTime.Today == date.Date)
                formattedContent += $"<b>{date.Hour:00}:{date.Minute:00}: </b>{m_items[position].title}<br>";
            else
                formattedContent += $"<b>{date.Day:00}/{date.Month:00}: </b>{m_items[position].title}<br>";

            text = Utility.HTMLFrom(formattedContent, text);

            return view;
        }

        private class NewsFilter : Filter
        {
            private readonly TwitterAdapter m_adapter;

            public NewsFilter(TwitterAdapter adapter)
            {
                m_adapter = adapter;
            }

            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults results = new FilterResults();
                List<NewsTwitter> items = new List<NewsTwitter>();

                if (m_adapter.m_originalData == null)
                    m_adapter.m_originalData = m_adapter.m_items;

                // A null query returns an empty result object, with the saved list already set
                // above.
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
                        .Select(r => r.ToNetObject<NewsTwitter>()).ToList();

                // Redraws after m_items is replaced, so Count and rows reflect the matches.
                m_adapter.NotifyDataSetChanged();

                // Free resources
                constraint.Dispose();
                results.Dispose();
            }
        }
    }
}
