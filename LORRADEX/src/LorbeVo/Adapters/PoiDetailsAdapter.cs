/*
 * Shows a point of interest's details as label and value rows, one row per dictionary entry, using
 * the poiDetailsRow layout. Values starting with "http" become clickable and open through a view
 * intent started from the hosting activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace LorbeVo.Adapters
{
    public class PoiDetailsAdapter: BaseAdapter
    {
        private Dictionary<string, string> m_items;
        private DetailsActivity m_context;

        public PoiDetailsAdapter(DetailsActivity context, Dictionary<string, string> items)
        {
            m_context = context;
            m_items = items;
        }

        /// <summary>
        /// Returns the position converted to a Java object, not the dictionary entry.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A missing dictionary gives an empty list rather than an exception.
        /// </summary>
        public override int Count
        {
            get
            {
                // Dimensione di m_items
                if (m_items == null)
                    return 0;

                return m_items.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView == null ? m_context.LayoutInflater.Inflate(Resource.Layout.poiDetailsRow, null) : convertView;

            TextView titleTextView = view.FindViewById<TextView>(Resource.Id.titleDetailPoi);
            TextView detailTextView = view.FindViewById<TextView>(Resource.Id.textDetailPoi);

            if (m_items != null)
            {
                // Rows follow the dictionary's enumeration order. ElementAt walks the entries up
                // to the position for each row.
                titleTextView.Text = m_items.ElementAt(position).Key;
                detailTextView.Text = m_items.ElementAt(position).Value;

                // A recycled view may still carry the handler from an earlier row, so the handler
                // is removed first. Removing before adding also keeps it from being attached
                // twice.
                detailTextView.Click -= textDetails_Click_OpenWebView;
                // The ordinal, case-sensitive prefix check also covers "https" but not "HTTP".
                if (detailTextView.Text.StartsWith("http", StringComparison.Ordinal))
                {
                    detailTextView.Click += textDetails_Click_OpenWebView;
                }
            }

            return view;
        }

        private void textDetails_Click_OpenWebView(object sender, EventArgs e)
        {
            // The URL is read from the clicked view at click time, so it reflects whatever row
            // that view shows now.
            string url = (sender as TextView).Text;

            var uri = Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView, uri);
            m_context.StartActivity(intent);
        }
    }
}
