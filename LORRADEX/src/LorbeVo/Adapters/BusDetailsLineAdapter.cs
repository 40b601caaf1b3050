/*
 * Shows a bus line's stops in an Android list, mixing plain string markers with ItemTableBusStop
 * rows in one object list. GetView checks each entry in a fixed order: the "ALERT" string at
 * position 0, then "LIST_FOOTER", then ALT_PATH and SEPARATOR stops, and last a normal stop. Each
 * branch tags its view with the layout id, so a recycled view is kept only for the same kind of
 * row. The add methods leave NotifyDataSetChanged to the caller. AlertSelectionChanged becomes the
 * click handler of the alert banner.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using LORRADEX.CoreShared;
using LorbeVo.GlobalItems;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Mixes string markers ("ALERT", "LIST_FOOTER") and ItemTableBusStop rows; any other type
    /// reaches the final cast and throws.
    /// </summary>
    public class BusDetailsLineAdapter : BaseAdapter<object>
    {
        protected List<object> m_items;
        protected Activity m_context;

        /// <summary>
        /// The banner's Click gets the delegate this event holds when the banner is first inflated,
        /// so handlers must be added before the list draws its first row.
        /// </summary>
        public event EventHandler AlertSelectionChanged;

        public BusDetailsLineAdapter(Activity context)
        {
            m_context = context;
            m_items = new List<object>();
        }

        public BusDetailsLineAdapter(Activity context, List<object> items)
        {
            m_context = context;
            m_items = items;
        }

        /// <summary>
        /// Neither add method calls NotifyDataSetChanged, so the caller must do it after adding.
        /// </summary>
        public void AddItem(object item)
        {
            m_items.Add(item);
        }

        public void AddListData(List<object> items)
        {
            foreach (object item in items)
            {
                m_items.Add(item);
            }
        }

        /// <summary>
        /// GetView treats "ALERT" as the banner only at position 0, so add it before any stops.
        /// </summary>
        public void AddAlertBanner()
        {
            m_items.Add("ALERT");

        }

        public void AddFooter()
        {
            // Unlike "ALERT", this marker is recognized at any position, although normally it is
            // added last.
            m_items.Add("LIST_FOOTER");
        }

        /// <summary>
        /// Row values other than AlternativePath and Separator add nothing.
        /// </summary>
        public void AddSpecialItem(string text, TypeRow row)
        {
            if (row == TypeRow.AlternativePath)
            {
                // ALT_PATH rows carry their text in real_time.
                m_items.Add(new ItemTableBusStop() { title = "ALT_PATH", alert = false, real_time = text });
            }
            else if (row == TypeRow.Separator)
            {
                // SEPARATOR rows have no text; GetView reads only their title.
                m_items.Add(new ItemTableBusStop() { title = "SEPARATOR", alert = false, real_time = null });
            }
        }
        public void RemoveAllData()
        {
            // m_items is null only if the list constructor was given null.
            if (m_items != null)
			{
				m_items.Clear();
			}
        }

        public void ReplaceListData(List<object> items)
        {
            // When a different list comes in, the old one is cleared, and that may be the caller's
            // list passed to the constructor.
            if (m_items != items)
            {
                RemoveAllData();
            }
            m_items = items;
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so it is not stable when items move.
            return position;
        }

        public override object this[int position]
        {
            get { return m_items[position]; }
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is kept when its Tag shows the same layout, so each branch refills only
            // the fields that can change.
            View view = convertView;

            // The click handler is attached only when the view is first made, so a reused alert
            // view keeps its old handler.
            if (position == 0 && m_items[position] is string && (string)m_items[position] == "ALERT")
            {
				if (view == null || (int)view.Tag != Resource.Layout.item_linestop_footer)
				{
				// Inflating with a null parent ignores the layout params on the layout's root.
				view = m_context.LayoutInflater.Inflate(Resource.Layout.item_linestop_footer, null);
					TextView txvAlert = view.FindViewById<TextView>(Resource.Id.textViewDescr);

					// Utility.HTMLFrom returns the TextView it is given; the reassignment keeps
					// that same reference.
					txvAlert = Utility.HTMLFrom("<small>" + LocalizedString.Attenzione + "</small><br/>" +
								  "<medium>" + LocalizedString.NewsMenu + "</medium>", txvAlert);

					view.Tag = Resource.Layout.item_linestop_footer;
					// A recycled banner skips this block, so it keeps its text and its handler.
					view.Click += AlertSelectionChanged;
				}
            }
            else if (m_items[position] is string && (string)m_items[position] == "LIST_FOOTER")
            {
                if (view == null || (int)view.Tag != Resource.Layout.item_linestop_attribution)
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.item_linestop_attribution, parent, false);
                    view.Tag = Resource.Layout.item_linestop_attribution;
                }
            }
            else if (m_items[position] is ItemTableBusStop && ((ItemTableBusStop)(m_items[position])).title == "ALT_PATH")
            {
                if (view == null || (int)view.Tag != Resource.Layout.item_linestop_alternative)
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.item_linestop_alternative, null);
                    view.Tag = Resource.Layout.item_linestop_alternative;
                }

                var image = view.FindViewById<ImageView>(Resource.Id.imageViewAlternative);
                TextView descr = view.FindViewById<TextView>(Resource.Id.textViewDescr);
                descr.Text = ((ItemTableBusStop)(m_items[position])).real_time;
                image.SetImageResource(Resource.Drawable.devianza);
            }
            else if (m_items[position] is ItemTableBusStop && ((ItemTableBusStop)(m_items[position]))!= null && ((ItemTableBusStop)(m_items[position])).title == "SEPARATOR")
            {
                if (view == null || (int)view.Tag != Resource.Layout.item_linestop_separator)
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.item_linestop_separator, null);
                    view.Tag = Resource.Layout.item_linestop_separator;
                }
            }
            else
            {
                if (view == null || (int)view.Tag != Resource.Layout.item_linestop)
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.item_linestop, null);
                    view.Tag = Resource.Layout.item_linestop;
                }

                TextView textViewTitle = view.FindViewById<TextView>(Resource.Id.textViewDescr);
                TextView textViewSort = view.FindViewById<TextView>(Resource.Id.textViewSort);

                // A null terminal means a normal stop: its sort number is shown unless it is 0.
                if (((ItemTableBusStop)(m_items[position])).terminal == null)
                {
					textViewTitle.Text = ((ItemTableBusStop)(m_items[position])).poi.title;
                    // For example, sort 0 hides the number, and sort 3 shows "3".
                    if (((ItemTableBusStop)(m_items[position])).sort == 0)
                    {
                        textViewSort.Visibility = ViewStates.Gone;
                    }
                    else 
                    {
                        textViewSort.Text = (((ItemTableBusStop)(m_items[position])).sort).ToString();
                        textViewSort.Visibility = ViewStates.Visible;
                    }

                }
                else {
                    textViewTitle.Text = ((ItemTableBusStop)(m_items[position])).poi.title;
                    // A non-null terminal means a terminus, so its sort number is set but stays
                    // hidden.
                    textViewSort.Visibility = ViewStates.Gone;
					textViewSort.Text = (((ItemTableBusStop)(m_items[position])).sort).ToString();
                    // Bold is reset first so a recycled view does not keep bold from a terminal
                    // row.
                    textViewTitle.SetTypeface(textViewSort.Typeface, TypefaceStyle.Normal);

                    // true draws the title in bold, while false keeps the normal style set just
                    // above.
                    if ((bool)((ItemTableBusStop)(m_items[position])).terminal)
                    {
                        textViewTitle.SetTypeface(textViewSort.Typeface, TypefaceStyle.Bold);
                    }
				}
            }
            // The returned view is either a new inflation or the recycled convertView with fresh
            // data.
            return view;
        }
    }
}
